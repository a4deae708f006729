/*
 * Checks that MemCard decodes a block's Shift-JIS title and its 4-bit palette icon.
 */
using System;
using System.Drawing;
using System.Text;
using Suikoden2SaveEditor.PSX;
using Xunit;

namespace Suikoden2SaveEditor.Tests
{
    public class MemCardTests
    {
        [Fact]
        public void Title_is_decoded_from_shift_jis_and_cut_at_its_end()
        {
            Byte[] card = new Byte[131072];
            // In code page 932 the full-width letters take two bytes each, and the space and
            // digits one.
            Byte[] title = Encoding.GetEncoding(932).GetBytes("ＳＡＶＥ 01");
            Array.Copy(title, 0, card, 2 * 8192 + 4, title.Length);
            // The X sits one byte past the zero that follows the title, so reading must stop at
            // that zero.
            card[2 * 8192 + 4 + title.Length + 1] = (Byte)'X';

            Assert.Equal("ＳＡＶＥ 01", MemCard.GetBlockTitle(2, card));
        }

        [Fact]
        public void Icon_pixels_take_their_palette_colours()
        {
            Byte[] card = new Byte[131072];
            Int32 block = 3 * 8192;
            // colour 1: red 31; colour 2: green 16, blue 8
            card[block + 96 + 2] = 0x1F;
            // Colour 2 is 16 << 5 | 8 << 10 = 0x2200, stored low byte first as 0x00 then 0x22; it
            // decodes to 16 × 8 = 128 green and 8 × 8 = 64 blue.
            card[block + 96 + 4] = 16 << 5 & 0xFF;
            card[block + 96 + 5] = (16 >> 3) | (8 << 2);
            // row 1, pixels 2 and 3
            card[block + 128 + 8 + 1] = 0x21;

            // Byte 0x21 at row 1, byte 1 gives pixel 2 its low nibble 1 (red) and pixel 3 its high
            // nibble 2.
            Bitmap icon = MemCard.GetBlockIcon(card, 3);

            Assert.Equal(Color.FromArgb(248, 0, 0).ToArgb(), icon.GetPixel(2, 1).ToArgb());
            Assert.Equal(Color.FromArgb(0, 128, 64).ToArgb(), icon.GetPixel(3, 1).ToArgb());
            // An untouched pixel uses colour 0, whose bytes are all zero.
            Assert.Equal(Color.FromArgb(0, 0, 0).ToArgb(), icon.GetPixel(2, 0).ToArgb());
        }
    }
}
