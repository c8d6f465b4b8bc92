// Stand-in for UnityEngine.Texture, Texture2D (pixels in memory, EncodeToPNG writes a real PNG), RenderTexture and Sprite.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

    public class Texture : Object
    {
        internal int widthValue, heightValue;
        public int width { get { return widthValue; } }
        public int height { get { return heightValue; } }
    }

    public class Texture2D : Texture
    {
        internal Color32[] pixels;

        // A blank placeholder (missing art).
        internal Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture dimensions must be positive.");
            widthValue = width; heightValue = height;
            pixels = new Color32[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            // Coordinates outside the texture are ignored here. Unity clamps or repeats them
            // according to the texture's wrap mode.
            if (x < 0 || y < 0 || x >= widthValue || y >= heightValue) return;
            pixels[y * widthValue + x] = color;
        }
        /// <summary>
        /// An empty body. Unity uploads the pixels to the GPU here, while this stub keeps them only
        /// in memory, where EncodeToPNG already reads them.
        /// </summary>
        public void Apply() { }

        /// <summary>Reads from the screen (or the active render texture), which shows nothing here: the pixels read become the
        /// screen's blank colour (opaque black). Pixels outside the screen are left as they were.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int screenW = RenderTexture.active != null ? RenderTexture.active.width : Screen.width;
            int screenH = RenderTexture.active != null ? RenderTexture.active.height : Screen.height;
            int sx = Mathf.RoundToInt(source.x), sy = Mathf.RoundToInt(source.y);
            int w = Mathf.RoundToInt(source.width), h = Mathf.RoundToInt(source.height);
            if (sx < 0 || sy < 0 || sx + w > screenW || sy + h > screenH)
                Debug.LogError("Trying to read pixel out of bounds");
            Color32 blank = new Color32(0, 0, 0, 255);
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                {
                    int px = sx + i, py = sy + j;
                    if (px < 0 || py < 0 || px >= screenW || py >= screenH) continue;
                    SetPixel(destX + i, destY + j, blank);
                }
        }

        /// <summary>Encodes the pixels as a PNG file (8-bit RGBA).</summary>
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[heightValue * (1 + widthValue * 4)];
            int o = 0;
            for (int y = heightValue - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < widthValue; x++)
                {
                    Color32 c = pixels[y * widthValue + x];
                    raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
                }
            }
            byte[] compressed;
            using (MemoryStream z = new MemoryStream())
            {
                using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
                compressed = z.ToArray();
            }
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                byte[] ihdr = new byte[13];
                WriteBE(ihdr, 0, (uint)widthValue);
                WriteBE(ihdr, 4, (uint)heightValue);
                ihdr[8] = 8; ihdr[9] = 6; ihdr[10] = 0; ihdr[11] = 0; ihdr[12] = 0;
                WriteChunk(png, "IHDR", ihdr);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        static void WriteBE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc32.Update(Crc32.Update(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            WriteBE(tail, 0, crc);
            s.Write(tail, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        internal RenderTexture() { }
        internal static void HostReset() { active = null; }
    }

    public class Sprite : Object
    {
        // A blank placeholder (missing art).
        internal Sprite() { }
    }

    /// <summary>CRC-32 (IEEE) as PNG chunks and Animator.StringToHash use it.</summary>
    internal static class Crc32
    {
        static readonly uint[] table = MakeTable();
        static uint[] MakeTable()
        {
            uint[] t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }
        internal static uint Update(uint crc, byte[] data, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++) crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
        internal static uint Compute(byte[] data) { return Update(0xFFFFFFFFu, data, 0, data.Length) ^ 0xFFFFFFFFu; }
    }
}
