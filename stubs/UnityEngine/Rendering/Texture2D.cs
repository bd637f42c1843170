// Stand-in for the game engine (UnityEngine): Texture2D; nothing is drawn, so it encodes to a blank image of its size
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        // Nothing was rendered, so there are no pixels to read.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // A black RGB PNG of the texture's size.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, width);
            BigEndian(ihdr, 4, height);
            ihdr[8] = 8;    // bits a channel
            ihdr[9] = 2;    // RGB
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // A grey baseline JPEG of the texture's size: one channel, every 8x8 block flat; tables of
        // one code each, so a block is two 0 bits (DC difference 0, end of block).
        public byte[] EncodeToJPG()
        {
            var j = new MemoryStream();
            j.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 }, 0, 7);
            for (int i = 0; i < 64; i++) j.WriteByte(1);
            j.Write(new byte[] { 0xFF, 0xC0, 0, 11, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0 }, 0, 13);
            foreach (byte table in new byte[] { 0x00, 0x10 })
            {
                j.Write(new byte[] { 0xFF, 0xC4, 0, 20, table, 1 }, 0, 6);
                j.Write(new byte[15], 0, 15);
                j.WriteByte(0);
            }
            j.Write(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 }, 0, 10);
            long bits = 2L * ((width + 7) / 8) * ((height + 7) / 8);
            j.Write(new byte[bits / 8], 0, (int)(bits / 8));
            if (bits % 8 != 0) j.WriteByte((byte)((1 << (int)(8 - bits % 8)) - 1));
            j.Write(new byte[] { 0xFF, 0xD9 }, 0, 2);
            return j.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            var tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }
}
