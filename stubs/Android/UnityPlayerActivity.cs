// Stand-in for the Java class com.unity3d.player.UnityPlayerActivity (the game's Android activity).
namespace com.unity3d.player
{
    /// <summary>
    /// The activity that UnityPlayer.currentActivity holds.
    /// </summary>
    public class UnityPlayerActivity
    {
        /// <summary>
        /// The system back action: the activity finishes, so the game quits.
        /// </summary>
        public void onBackPressed()
        {
            UnityEngine.Application.Quit();
        }
    }
}
