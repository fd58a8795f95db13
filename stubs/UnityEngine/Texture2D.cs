// Stand-in of the Unity engine: Texture2D. The pixels are kept as Color values (8 bits per channel, as RGBA32 and
// RGB24 store them), row by row from the bottom as in Unity. EncodeToPNG writes a real PNG and LoadImage reads PNG
// files (8- and 16-bit, grey, RGB, palette, with alpha, not interlaced). Nothing is uploaded or drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        private static readonly uint[] s_Crc = BuildCrcTable();
        private static readonly byte[] s_Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;
        [SerializeField] private TextureFormat m_Format = TextureFormat.RGBA32;
        [SerializeField] private Color[] m_Pixels = new Color[0];

        // A blank texture (Resources placeholder) is 0 x 0.
        public Texture2D() { }

        /// <summary>
        /// mipChain is ignored and only the full-size level is stored, whereas Unity also allocates
        /// the smaller mip levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture dimensions must not be negative");
            m_Width = width;
            m_Height = height;
            m_Format = textureFormat;
            m_Pixels = new Color[width * height];
        }

        public override int width { get { return m_Width; } set { throw new NotSupportedException("Texture2D.width cannot be set"); } }
        public override int height { get { return m_Height; } set { throw new NotSupportedException("Texture2D.height cannot be set"); } }

        // Writes outside the texture are ignored.
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = Store(color);
        }

        // Reads outside the texture repeat it (Unity's default wrap mode).
        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return new Color(0f, 0f, 0f, 0f);
            x %= m_Width; if (x < 0) x += m_Width;
            y %= m_Height; if (y < 0) y += m_Height;
            return m_Pixels[y * m_Width + x];
        }

        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            if (colors.Length < m_Pixels.Length) throw new ArgumentException("SetPixels: the array has fewer than width * height colours");
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Store(colors[i]);
        }

        /// <summary>
        /// Both arguments are ignored and the pixels stay readable; in Unity, makeNoLongerReadable
        /// true drops the CPU copy, so later GetPixel calls fail.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        // Nothing is rendered, so there is nothing to read: the texture keeps its size and pixels.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

        private Color Store(Color c)
        {
            // Every format is rounded to 8-bit steps and clamped to 0..1, so a float format loses
            // finer values and values above 1, unlike in Unity.
            c = new Color(Quantize(c.r), Quantize(c.g), Quantize(c.b), Quantize(c.a));
            if (m_Format == TextureFormat.RGB24) c.a = 1f;
            return c;
        }

        private static float Quantize(float v) { return ToByte(v) / 255f; }
        private static byte ToByte(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f); }

        #region PNG

        public byte[] EncodeToPNG()
        {
            bool alpha = m_Format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            int stride = m_Width * channels;
            byte[] raw = new byte[(stride + 1) * m_Height];
            for (int row = 0; row < m_Height; row++)
            {
                int y = m_Height - 1 - row;
                int o = row * (stride + 1) + 1;   // filter byte 0 (none)
                for (int x = 0; x < m_Width; x++)
                {
                    Color c = m_Pixels[y * m_Width + x];
                    raw[o++] = ToByte(c.r);
                    raw[o++] = ToByte(c.g);
                    raw[o++] = ToByte(c.b);
                    if (alpha) raw[o++] = ToByte(c.a);
                }
            }
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);

            MemoryStream png = new MemoryStream();
            png.Write(s_Signature, 0, s_Signature.Length);
            byte[] header = new byte[13];
            WriteBE(header, 0, (uint)m_Width);
            WriteBE(header, 4, (uint)m_Height);
            header[8] = 8;                        // bit depth
            header[9] = (byte)(alpha ? 6 : 2);    // colour type: RGBA or RGB
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Replaces size and pixels with the PNG's (the texture becomes RGBA32); false, with nothing changed, if the data
        // is not a PNG it can read.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            try
            {
                // Only PNG data is decoded, so JPEG, which Unity's LoadImage also reads, gives
                // false. markNonReadable is ignored, while in Unity true leaves the texture
                // unreadable.
                if (!DecodePNG(data, out int w, out int h, out Color[] pixels)) return false;
                m_Width = w;
                m_Height = h;
                m_Format = TextureFormat.RGBA32;
                m_Pixels = pixels;
                return true;
            }
            catch (InvalidDataException)
            {
                return false;
            }
        }

        private static bool DecodePNG(byte[] data, out int width, out int height, out Color[] pixels)
        {
            width = height = 0;
            pixels = null;
            if (data == null || data.Length < 8) return false;
            for (int i = 0; i < 8; i++) if (data[i] != s_Signature[i]) return false;
            int bitDepth = 0, colorType = -1, interlace = 0;
            byte[] palette = null, paletteAlpha = null;
            MemoryStream idat = new MemoryStream();
            int pos = 8;
            bool ended = false;
            while (!ended && pos + 12 <= data.Length)
            {
                int length = (int)ReadBE(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (length < 0 || start + length + 4 > data.Length) return false;
                switch (type)
                {
                    case "IHDR":
                        if (length < 13) return false;
                        width = (int)ReadBE(data, start);
                        height = (int)ReadBE(data, start + 4);
                        bitDepth = data[start + 8];
                        colorType = data[start + 9];
                        interlace = data[start + 12];
                        break;
                    case "PLTE": palette = new byte[length]; Array.Copy(data, start, palette, 0, length); break;
                    case "tRNS": paletteAlpha = new byte[length]; Array.Copy(data, start, paletteAlpha, 0, length); break;
                    case "IDAT": idat.Write(data, start, length); break;
                    case "IEND": ended = true; break;
                }
                pos = start + length + 4;
            }
            int channels = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
            if (width <= 0 || height <= 0 || channels == 0 || interlace != 0) return false;
            bool depthOk = bitDepth == 8 || bitDepth == 16 || (bitDepth < 8 && (colorType == 0 || colorType == 3) && (bitDepth == 1 || bitDepth == 2 || bitDepth == 4));
            if (!depthOk || (colorType == 3 && (palette == null || bitDepth == 16))) return false;

            int bitsPerPixel = channels * bitDepth;
            int bpp = Math.Max(1, bitsPerPixel / 8);
            int stride = (width * bitsPerPixel + 7) / 8;
            byte[] raw = new byte[(long)(stride + 1) * height];
            idat.Position = 0;
            using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int read = 0, n;
                while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0) read += n;
                if (read < raw.Length) return false;
            }

            pixels = new Color[width * height];
            byte[] prev = new byte[stride], cur = new byte[stride];
            float max = (1 << bitDepth) - 1;
            for (int row = 0; row < height; row++)
            {
                int o = row * (stride + 1);
                int filter = raw[o];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int x = raw[o + 1 + i];
                    switch (filter)
                    {
                        case 0: break;
                        case 1: x += a; break;
                        case 2: x += b; break;
                        case 3: x += (a + b) >> 1; break;
                        case 4: x += Paeth(a, b, c); break;
                        default: return false;
                    }
                    cur[i] = (byte)x;
                }
                int y = height - 1 - row;
                for (int px = 0; px < width; px++)
                {
                    Color col;
                    if (colorType == 3)
                    {
                        int index = (int)Sample(cur, px, 0, 1, bitDepth);
                        if (index * 3 + 2 >= palette.Length) return false;
                        float alpha = paletteAlpha != null && index < paletteAlpha.Length ? paletteAlpha[index] / 255f : 1f;
                        col = new Color(palette[index * 3] / 255f, palette[index * 3 + 1] / 255f, palette[index * 3 + 2] / 255f, alpha);
                    }
                    else
                    {
                        float s0 = Sample(cur, px, 0, channels, bitDepth) / max;
                        col = channels switch
                        {
                            1 => new Color(s0, s0, s0, 1f),
                            2 => new Color(s0, s0, s0, Sample(cur, px, 1, channels, bitDepth) / max),
                            3 => new Color(s0, Sample(cur, px, 1, channels, bitDepth) / max, Sample(cur, px, 2, channels, bitDepth) / max, 1f),
                            _ => new Color(s0, Sample(cur, px, 1, channels, bitDepth) / max, Sample(cur, px, 2, channels, bitDepth) / max, Sample(cur, px, 3, channels, bitDepth) / max),
                        };
                    }
                    pixels[y * width + px] = new Color(Quantize(col.r), Quantize(col.g), Quantize(col.b), Quantize(col.a));
                }
                byte[] t = prev; prev = cur; cur = t;
            }
            return true;
        }

        private static uint Sample(byte[] row, int pixel, int channel, int channels, int bitDepth)
        {
            if (bitDepth == 8) return row[pixel * channels + channel];
            if (bitDepth == 16) { int i = (pixel * channels + channel) * 2; return (uint)(row[i] << 8 | row[i + 1]); }
            int bit = pixel * bitDepth;
            int shift = 8 - bitDepth - (bit & 7);
            return (uint)(row[bit >> 3] >> shift) & (uint)((1 << bitDepth) - 1);
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8; i++) crc = s_Crc[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (byte b in data) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            byte[] tail = new byte[4];
            WriteBE(tail, 0, ~crc);
            s.Write(tail, 0, 4);
        }

        private static void WriteBE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        private static uint ReadBE(byte[] b, int o) { return (uint)(b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]); }

        private static uint[] BuildCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        #endregion
    }
}
