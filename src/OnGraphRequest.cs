using LitJson;

/// <summary>
/// A graph request answered: {"path": string, "result": object} (no "result" on failure).
/// </summary>
public delegate void OnGraphRequest(JsonData result);
