// Stand-in for UnityEngine.SystemInfo (Unity engine): facts about a plain device with no graphics hardware; the
// device id is made once per persistent data folder and kept in <persistentDataPath>/device-id.txt.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";

        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
                var id = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, id);
                return id;
            }
        }

        public static string deviceModel => "Stand-in Device";
        public static DeviceType deviceType => Application.isMobilePlatform ? DeviceType.Handheld : DeviceType.Desktop;
        public static string graphicsDeviceVersion => "Null Device";
        public static CopyTextureSupport copyTextureSupport => CopyTextureSupport.Basic;
    }
}
