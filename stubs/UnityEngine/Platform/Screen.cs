// Stand-in for UnityEngine.Screen, Resolution, Display and Cursor (Unity engine): a screen with a size and dpi from
// the environment (UNITY_SCREEN_WIDTH, UNITY_SCREEN_HEIGHT, UNITY_SCREEN_DPI; defaults 1600, 900, 96). The host
// changes the size with SetResolution and the dpi with Screen.SetDpi (the stand-in's own API). The orientation
// follows the size (portrait when taller than wide) until set.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static partial class Screen
    {
        static int widthValue = EnvInt("UNITY_SCREEN_WIDTH", 1600);
        static int heightValue = EnvInt("UNITY_SCREEN_HEIGHT", 900);
        static float dpiValue = EnvInt("UNITY_SCREEN_DPI", 96);
        static ScreenOrientation? orientationValue;

        public static int width => widthValue;
        public static int height => heightValue;
        public static float dpi => dpiValue;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Rect safeArea => new Rect(0, 0, widthValue, heightValue);
        public static Resolution currentResolution => new Resolution { width = widthValue, height = heightValue, refreshRate = 60 };

        public static ScreenOrientation orientation
        {
            get => orientationValue ?? (heightValue > widthValue ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft);
            set => orientationValue = value;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            widthValue = width;
            heightValue = height;
            fullScreen = fullscreen;
        }

        public static void SetDpi(float value) => dpiValue = value;

        static int EnvInt(string name, int fallback) =>
            int.TryParse(Environment.GetEnvironmentVariable(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : fallback;
    }

    public partial class Display
    {
        Display() { }

        public static Display main { get; } = new Display();
        public static Display[] displays { get; } = { main };

        public int systemWidth => Screen.width;
        public int systemHeight => Screen.height;
        public int renderingWidth => Screen.width;
        public int renderingHeight => Screen.height;
    }

    public static partial class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
