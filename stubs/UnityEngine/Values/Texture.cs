// Stand-in for UnityEngine.Texture, Texture2D and Graphics.CopyTexture (Unity engine): a real RGBA32 pixel buffer, no GPU.
using System;

namespace UnityEngine
{
    public partial class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        protected Texture() { }

        public virtual int width => m_Width;
        public virtual int height => m_Height;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    public partial class Texture2D : Texture
    {
        // Rows bottom-up, 4 bytes (RGBA) per pixel, as Unity's GetPixels order.
        private byte[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored and every format is kept as 4 RGBA bytes per pixel, so there is only
        /// ever one mip level. Unity builds mip levels when mipChain is true and stores pixels in
        /// the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture dimensions must not be negative");
            m_Width = width;
            m_Height = height;
            format = textureFormat;
            m_Pixels = new byte[width * height * 4];
        }

        public TextureFormat format { get; private set; }

        protected internal override Object CloneForInstantiate()
        {
            var copy = (Texture2D)base.CloneForInstantiate();
            copy.m_Pixels = (byte[])m_Pixels.Clone();
            return copy;
        }

        private int WrapCoord(int v, int size)
        {
            if (size == 0) return 0;
            switch (wrapMode)
            {
                case TextureWrapMode.Repeat:
                    v %= size;
                    return v < 0 ? v + size : v;
                case TextureWrapMode.Mirror:
                {
                    int period = size * 2;
                    v %= period;
                    if (v < 0) v += period;
                    return v < size ? v : period - 1 - v;
                }
                case TextureWrapMode.MirrorOnce:
                    if (v < 0) v = -v - 1;
                    return Math.Min(v, size - 1);
                default:
                    return v < 0 ? 0 : v >= size ? size - 1 : v;
            }
        }

        private Color32 ReadAt(int index) =>
            new Color32(m_Pixels[index], m_Pixels[index + 1], m_Pixels[index + 2], m_Pixels[index + 3]);

        private void WriteAt(int index, Color32 c)
        {
            if (format == TextureFormat.RGB24) c.a = 255;
            m_Pixels[index] = c.r;
            m_Pixels[index + 1] = c.g;
            m_Pixels[index + 2] = c.b;
            m_Pixels[index + 3] = c.a;
        }

        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return Color.clear;
            return ReadAt((WrapCoord(y, m_Height) * m_Width + WrapCoord(x, m_Width)) * 4);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (m_Width == 0 || m_Height == 0) return;
            WriteAt((WrapCoord(y, m_Height) * m_Width + WrapCoord(x, m_Width)) * 4, color);
        }

        public Color[] GetPixels() => GetPixels(0, 0, m_Width, m_Height);

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            var result = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                int src = ((y + row) * m_Width + x) * 4;
                for (int col = 0; col < blockWidth; col++, src += 4)
                    result[row * blockWidth + col] = ReadAt(src);
            }
            return result;
        }

        public Color32[] GetPixels32()
        {
            var result = new Color32[m_Width * m_Height];
            for (int i = 0; i < result.Length; i++) result[i] = ReadAt(i * 4);
            return result;
        }

        public void SetPixels(Color[] colors) => SetPixels(0, 0, m_Width, m_Height, colors);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            for (int row = 0; row < blockHeight; row++)
            {
                int dst = ((y + row) * m_Width + x) * 4;
                for (int col = 0; col < blockWidth; col++, dst += 4)
                    WriteAt(dst, colors[row * blockWidth + col]);
            }
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            if (colors.Length < m_Width * m_Height) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < m_Width * m_Height; i++) WriteAt(i * 4, colors[i]);
        }

        /// <summary>
        /// Empty in this stub, so nothing is uploaded and makeNoLongerReadable is ignored. Unity
        /// uploads the pixels to the GPU here, and when makeNoLongerReadable is true, later pixel
        /// reads on the texture fail.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        public byte[] EncodeToPNG() => PngEncoder.Encode(m_Width, m_Height, m_Pixels);

        private void CheckBlock(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
                throw new ArgumentException(string.Format(
                    "Texture rectangle is out of bounds ({0},{1},{2},{3}) for a {4}x{5} texture", x, y, blockWidth, blockHeight, m_Width, m_Height));
        }

        internal static void CopyRegion(Texture2D src, int srcX, int srcY, int w, int h, Texture2D dst, int dstX, int dstY)
        {
            for (int row = 0; row < h; row++)
                Buffer.BlockCopy(src.m_Pixels, ((srcY + row) * src.m_Width + srcX) * 4,
                    dst.m_Pixels, ((dstY + row) * dst.m_Width + dstX) * 4, w * 4);
        }
    }

    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst)
        {
            if (src.width != dst.width || src.height != dst.height)
            {
                Debug.LogError("Graphics.CopyTexture called with mismatching texture sizes");
                return;
            }
            CopyTexture(src, 0, 0, 0, 0, src.width, src.height, dst, 0, 0, 0, 0);
        }

        // The stand-in keeps one mip level, so copying mip 0 of element 0 copies the whole texture.
        public static void CopyTexture(Texture src, int srcElement, int srcMip, Texture dst, int dstElement, int dstMip) =>
            CopyTexture(src, dst);

        public static void CopyTexture(Texture src, int srcElement, int srcMip, int srcX, int srcY, int srcWidth, int srcHeight,
            Texture dst, int dstElement, int dstMip, int dstX, int dstY)
        {
            if (!(src is Texture2D s) || !(dst is Texture2D d))
            {
                Debug.LogError("Graphics.CopyTexture: only Texture2D is supported by the stand-in");
                return;
            }
            if (srcX < 0 || srcY < 0 || srcWidth < 0 || srcHeight < 0 || srcX + srcWidth > s.width || srcY + srcHeight > s.height)
            {
                Debug.LogError("Graphics.CopyTexture called with invalid source region");
                return;
            }
            if (dstX < 0 || dstY < 0 || dstX + srcWidth > d.width || dstY + srcHeight > d.height)
            {
                Debug.LogError("Graphics.CopyTexture called with region not fitting in destination");
                return;
            }
            Texture2D.CopyRegion(s, srcX, srcY, srcWidth, srcHeight, d, dstX, dstY);
        }
    }
}
