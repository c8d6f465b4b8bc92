// Stand-in for the LZMA SDK's SevenZip.Compression.LZMA.SevenZipHelper: the classic "LZMA alone" layout, coded by SharpCompress.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    public static class SevenZipHelper
    {
        // The helper's usual settings: 8 MB dictionary, 128 fast bytes, no end marker (the size is stored instead).
        const int Dictionary = 1 << 23;
        const int NumFastBytes = 128;

        /// <summary>5 properties bytes, the uncompressed size as 8 little-endian bytes, then the LZMA stream.</summary>
        public static byte[] Compress(byte[] inputBytes)
        {
            MemoryStream outStream = new MemoryStream();
            MemoryStream body = new MemoryStream();
            byte[] properties;
            using (LzmaStream encoder = new LzmaStream(new LzmaEncoderProperties(false, Dictionary, NumFastBytes), false, body))
            {
                properties = encoder.Properties;
                encoder.Write(inputBytes, 0, inputBytes.Length);
            }
            outStream.Write(properties, 0, properties.Length);
            long fileSize = inputBytes.Length;
            for (int i = 0; i < 8; i++)
                outStream.WriteByte((byte)(fileSize >> (8 * i)));
            byte[] coded = body.ToArray();
            outStream.Write(coded, 0, coded.Length);
            return outStream.ToArray();
        }

        /// <summary>Reads the layout Compress writes; a size of all ones means "until the end marker".</summary>
        public static byte[] Decompress(byte[] inputBytes)
        {
            MemoryStream inStream = new MemoryStream(inputBytes);
            byte[] properties = new byte[5];
            if (inStream.Read(properties, 0, 5) != 5)
                throw new Exception("input .lzma is too short");
            long outSize = 0;
            for (int i = 0; i < 8; i++)
            {
                int v = inStream.ReadByte();
                if (v < 0)
                    throw new Exception("Can't Read 1");
                outSize |= ((long)(byte)v) << (8 * i);
            }
            if (outSize == 0)
                return new byte[0];
            long compressedSize = inStream.Length - inStream.Position;
            MemoryStream outStream = new MemoryStream();
            using (LzmaStream decoder = new LzmaStream(properties, inStream, compressedSize, outSize))
                decoder.CopyTo(outStream);
            return outStream.ToArray();
        }
    }
}

namespace SevenZip.Compression.LZ
{
    // The LZ match-finder namespace of the LZMA SDK; the game imports it but uses none of its types.
    public static class LZNamespace { }
}
