// Stand-in for the Unity engine (UnityEngine and its sub-namespaces): no engine runs here.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.Error.WriteLine(message);
        }
    }
}
