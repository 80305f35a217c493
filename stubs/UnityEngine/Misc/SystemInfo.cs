// Stand-in for the Unity engine: SystemInfo (facts of this machine).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static string deviceModel { get { return System.Environment.MachineName; } }
    }
}
