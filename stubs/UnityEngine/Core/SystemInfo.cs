// Stand-in for the game engine (UnityEngine): SystemInfo, the device's identity
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // Made once and kept in a file in the data folder.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
        public static string deviceModel { get { return "Stand-in Phone"; } }
        public static string operatingSystem { get { return "Android OS 10 / API-29"; } }
    }
}
