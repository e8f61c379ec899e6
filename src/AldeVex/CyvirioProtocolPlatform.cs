using System;
using UnityEngine;

namespace AldeVex
{
    public partial class CyvirioProtocol
    {
        /// <summary>
        /// The version of the operating system the app runs on: the Android release name (for
        /// example "10") on Android, the OS version number elsewhere.
        /// </summary>
        static string GetPlatformVersion()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                var buildVersion = new AndroidJavaClass("android.os.Build$VERSION");
                return buildVersion.GetStatic<string>("RELEASE");
            }

            return Environment.OSVersion.Version.ToString();
        }
    }
}
