namespace Assets.Scripts.Common.FlashToUnity.F2UDm
{
    /// <summary>
    /// One frame of a sprite sheet: its area in the sheet and, for trimmed frames, its offset and
    /// size in the untrimmed frame.
    /// </summary>
    public class F2URect
    {
        public float x;
        public float y;
        public float width;
        public float height;
        public float frameX;
        public float frameY;
        public float frameWidth;
        public float frameHeight;
    }
}
