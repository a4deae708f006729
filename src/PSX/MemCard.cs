using System;
using System.Drawing;
using System.Text;

namespace Suikoden2SaveEditor.PSX
{
    /// <summary>
    /// Reads a save's title and icon out of a memory card image, whose blocks are 8192 bytes.
    /// </summary>
    public static class MemCard
    {
        #region Public Functions
        public static String GetBlockTitle(Byte block, Byte[] buffer)
        {
            // The title is 64 bytes of Shift-JIS from byte 4 of the block, ended by a zero byte.
            Int32 offset = block * 8192 + 4;
            Int32 length = 0;
            while (length < 64 && buffer[offset + length] != 0)
            {
                length++;
            }
            return Encoding.GetEncoding(932).GetString(buffer, offset, length);
        }

        public static Bitmap GetBlockIcon(Byte[] buffer, Byte block)
        {
            Int32 offset = block * 8192;
            Color[] palette = new Color[16];

            // 16 colours of 5 bits each of red, green and blue, from byte 96 of the block
            for (int i = 0; i < 16; i++)
            {
                Int32 colour = buffer[offset + 96 + i * 2] | (buffer[offset + 97 + i * 2] << 8);
                palette[i] = Color.FromArgb((colour & 0x1F) << 3, ((colour >> 5) & 0x1F) << 3, ((colour >> 10) & 0x1F) << 3);
            }

            // 16 rows of 8 bytes from byte 128, the low nibble on the left
            Bitmap icon = new Bitmap(16, 16);
            for (int y = 0; y < 16; y++)
            {
                for (int x = 0; x < 16; x += 2)
                {
                    Byte pixels = buffer[offset + 128 + y * 8 + x / 2];
                    icon.SetPixel(x, y, palette[pixels & 0x0F]);
                    icon.SetPixel(x + 1, y, palette[pixels >> 4]);
                }
            }
            return icon;
        }
        #endregion
    }
}
