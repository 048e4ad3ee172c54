// Stand-in for UnityEngine.Texture and Texture2D: pixels in memory, PNG written and read for real (8-bit RGB/RGBA);
// ReadPixels reads a blank (black) screen, since nothing is drawn here.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;

        internal Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.format = format; Resize(width, height); }

        public TextureFormat format { get; private set; }

        void Resize(int w, int h) { width = w; height = h; m_pixels = new Color[w * h]; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = color;
        }

        /// <summary>Bilinear sample at (u, v) in 0..1, the texture repeating beyond its edges.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            return Color.Lerp(Color.Lerp(Pixel(x0, y0), Pixel(x0 + 1, y0), fx), Color.Lerp(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), fx), fy);
        }

        Color Pixel(int x, int y) { return m_pixels[(y % height + height) % height * width + (x % width + width) % width]; }

        /// <summary>
        /// This has no effect here; Unity uploads the changed pixels to the GPU, while this texture
        /// only keeps its pixels in memory.
        /// </summary>
        public void Apply(bool updateMipmaps) { }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }

        public byte[] EncodeToPNG()
        {
            int channels = format == TextureFormat.RGB24 ? 3 : 4;
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = m_pixels[y * width + x];
                    raw.WriteByte(Byte(c.r)); raw.WriteByte(Byte(c.g)); raw.WriteByte(Byte(c.b));
                    if (channels == 4) raw.WriteByte(Byte(c.a));
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BE(header, 0, width); BE(header, 4, height);
            header[8] = 8; header[9] = (byte)(channels == 3 ? 2 : 6);
            Chunk(png, "IHDR", header);
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Takes the size and pixels of a PNG (8-bit RGB or RGBA, not interlaced); false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 33 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            int w = ReadBE(data, 16), h = ReadBE(data, 20), channels = data[25] == 6 ? 4 : data[25] == 2 ? 3 : 0;
            if (data[24] != 8 || channels == 0 || data[28] != 0) return false;
            var packed = new MemoryStream();
            for (int pos = 8; pos + 8 <= data.Length; pos += 12 + ReadBE(data, pos))
                if (Encoding.ASCII.GetString(data, pos + 4, 4) == "IDAT") packed.Write(data, pos + 8, ReadBE(data, pos));
            packed.Position = 0;
            int stride = w * channels;
            byte[] raw = new byte[h * (stride + 1)], prev = new byte[stride], cur = new byte[stride];
            using (var z = new ZLibStream(packed, CompressionMode.Decompress)) z.ReadExactly(raw);
            Resize(w, h);
            format = channels == 3 ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            for (int y = 0; y < h; y++)
            {
                int filter = raw[y * (stride + 1)];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                    int predict = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
                    cur[i] = (byte)(raw[y * (stride + 1) + 1 + i] + predict);
                }
                for (int x = 0; x < w; x++)
                    m_pixels[(h - 1 - y) * w + x] = new Color(cur[x * channels] / 255f, cur[x * channels + 1] / 255f, cur[x * channels + 2] / 255f, channels == 4 ? cur[x * channels + 3] / 255f : 1f);
                byte[] swap = prev; prev = cur; cur = swap;
            }
            return true;
        }

        static byte Byte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
        static int ReadBE(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
        static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] body = new byte[data.Length + 4], length = new byte[4], crc = new byte[4];
            Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            uint c = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            BE(length, 0, data.Length); BE(crc, 0, (int)~c);
            png.Write(length); png.Write(body); png.Write(crc);
        }
    }
}
