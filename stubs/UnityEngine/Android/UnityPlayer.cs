// Stand-in for the Unity engine's Java side: com.unity3d.player.UnityPlayer and its activity.
namespace UnityEngine
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity { get; } = new UnityPlayerActivity();

        /// <summary>Delivered on the next frame: the active object of that name gets SendMessage(methodName, message).</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            EngineLoop.PostMessage(gameObjectName, methodName, message);
        }
    }

    /// <summary>The activity: the back button's default finishes it, which ends the app.</summary>
    public sealed class UnityPlayerActivity
    {
        public void onBackPressed()
        {
            Application.Quit();
        }
    }
}
