namespace Ixberex
{
    /// <summary>
    /// Handler of a message on the EventSystem bus; key is the message's int value.
    /// </summary>
    public delegate void OnEvent(int key, params object[] param);
}
