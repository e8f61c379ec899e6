/*
 * Serializable video quality whose value equals the resolution height, 360 to 1080.
 */
namespace Assets.Scripts.Mdl.Media.Video.VideoDm {
    [System.Serializable]
    public enum VideoQuality
    {
        Low = 360,
        Normal = 480,
        High = 720,
        HD = 1080
    }
}
