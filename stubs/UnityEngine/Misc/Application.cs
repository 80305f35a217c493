// Stand-in for the Unity engine: Application (data folder from GAME_DATA_DIR; Quit ends the run).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_strDataPath;

        /// <summary>EngineLoop.SetDataFolder, else GAME_DATA_DIR, else a folder "data" under the current directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_strDataPath == null)
                {
                    string strEnv = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    s_strDataPath = Path.GetFullPath(string.IsNullOrEmpty(strEnv) ? "data" : strEnv);
                }
                Directory.CreateDirectory(s_strDataPath);
                return s_strDataPath;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Quits at the end of the frame: OnApplicationQuit and PlayerPrefs saved (see EngineLoop.HasQuit).</summary>
        public static void Quit()
        {
            EngineLoop.s_bQuitRequested = true;
        }
    }
}
