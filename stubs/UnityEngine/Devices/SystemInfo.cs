// Stand-in for UnityEngine's SystemInfo (Unity engine is not available here): host-set device facts, this machine's where real.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static SystemInfo() { DeviceState.EnsureInit(); }

        public const string unsupportedIdentifier = "n/a";

        // Stable for one data folder (the installation), unless the host sets one.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (DeviceState.deviceUniqueIdentifier != null) return DeviceState.deviceUniqueIdentifier;
                using (MD5 md5 = MD5.Create())
                {
                    byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Application.persistentDataPath));
                    return Convert.ToHexString(hash).ToLowerInvariant();
                }
            }
        }

        public static string deviceModel { get { return DeviceState.deviceModel; } }
        public static string deviceName { get { return DeviceState.deviceName; } }
        public static string operatingSystem { get { return DeviceState.operatingSystem; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// The memory the .NET runtime lets this process use, which can be less than the installed
        /// RAM that Unity reports.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        /// <summary>
        /// Fixed at 1024 here; Unity reports the graphics card's memory.
        /// </summary>
        public static int graphicsMemorySize { get { return 1024; } }
        public static bool supportsGyroscope { get { return DeviceState.supportsGyroscope; } }
        public static bool supportsLocationService { get { return DeviceState.supportsLocationService; } }
        public static bool supportsAccelerometer { get { return DeviceState.supportsAccelerometer; } }
        public static bool supportsVibration { get { return DeviceState.supportsVibration; } }
    }
}
