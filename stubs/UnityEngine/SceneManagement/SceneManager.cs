// Stand-in for the Unity engine: UnityEngine.SceneManagement (a script names the namespace and calls nothing in it).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
