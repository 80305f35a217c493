using UnityEngine;

/// <summary>
/// What SceneBuilder.Build made: the scene's main objects, for the tests.
/// </summary>
public class GameScene
{
    public Camera camera;
    public UIMgr uiMgr;
    public GameManager gameManager;
}
