// Stand-in for the Java class com.unity3d.player.UnityPlayer (the current activity and UnitySendMessage).
using System.Collections.Generic;

namespace com.unity3d.player
{
    /// <summary>
    /// The Java player: currentActivity is the game's activity, and UnitySendMessage hands a
    /// message to a named GameObject on the next frame.
    /// </summary>
    public static class UnityPlayer
    {
        public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        // PROVISIONAL until the engine's delivery lands.
        private static readonly Queue<string[]> m_queueMessages = new Queue<string[]>();

        public static void UnitySendMessage(string objectName, string method, string text)
        {
            m_queueMessages.Enqueue(new string[] { objectName, method, text });
        }
    }
}
