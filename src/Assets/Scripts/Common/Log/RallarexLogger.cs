using UnityEngine;

namespace Assets.Scripts.Common.Log
{
    /// <summary>
    /// The app's log. No error-reporting backend is part of the app, so SendError only logs.
    /// </summary>
    public static class RallarexLogger
    {
        public static void Error(string message)
        {
            Debug.LogError(message);
        }

        public static void Warning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void ELog(string message)
        {
            Debug.Log(message);
        }

        public static void SendError(string message)
        {
            Debug.LogError(message);
        }
    }
}
