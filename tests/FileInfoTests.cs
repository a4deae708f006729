/*
 * Checks the offsets, sizes and save counts that FileInfo reports for each MemCardFileType, one
 * table row per type.
 */
using System;
using Suikoden2SaveEditor.PSX;
using Xunit;

namespace Suikoden2SaveEditor.Tests
{
    public class FileInfoTests
    {
        /// <summary>
        /// Card types hold 15 saves, and their data starts one 8192-byte block past the header,
        /// e.g. VGM: 64 + 8192 = 8256, with 64 + 131072 = 131136 in all. Single-save types end 8192
        /// bytes after their data start, e.g. PSV: 132 + 8192 = 8324.
        /// </summary>
        [Fact]
        public void Figures_follow_each_type()
        {
            // type, header, saves, data start, size
            var cases = new[]
            {
                Tuple.Create(MemCardFileType.MCR, 0, 15, 8192, 131072),
                Tuple.Create(MemCardFileType.DexDrive, 0xF40, 15, 0xF40 + 8192, 0xF40 + 131072),
                Tuple.Create(MemCardFileType.VGM, 64, 15, 8256, 131136),
                Tuple.Create(MemCardFileType.PSP, 128, 15, 8320, 131200),
                Tuple.Create(MemCardFileType.PSV, 132, 1, 132, 8324),
                Tuple.Create(MemCardFileType.PSX, 54, 1, 54, 8246),
                Tuple.Create(MemCardFileType.SIMPLE, 0, 1, 128, 8320),
                Tuple.Create(MemCardFileType.TEMPLATE, 12, 1, 140, 8332),
                Tuple.Create(MemCardFileType.RAW, 0, 1, 0, 8192),
            };
            foreach (var c in cases)
            {
                var info = new FileInfo { type = c.Item1 };
                Assert.Equal(c.Item2, info.ExtraHeaderLength);
                Assert.Equal(c.Item3, info.MaxNumberOfSaves);
                Assert.Equal(c.Item4, info.DataStartOffset);
                Assert.Equal(c.Item5, info.Size);
                // Every type but RAW is expected to report a header.
                Assert.Equal(c.Item1 != MemCardFileType.RAW, info.ContainsHeader);
            }

            // 4042 is the MCR figure 138 plus the 0xF40 (3904) DexDrive header, just as TEMPLATE's
            // 22 is SIMPLE's 10 plus its 12-byte header.
            Assert.Equal(4042, new FileInfo { type = MemCardFileType.DexDrive }.FirstRegionStringOffset);
            Assert.Equal(138, new FileInfo { type = MemCardFileType.MCR }.FirstRegionStringOffset);
            Assert.Equal(100, new FileInfo { type = MemCardFileType.PSV }.FirstRegionStringOffset);
            Assert.Equal(0, new FileInfo { type = MemCardFileType.PSX }.FirstRegionStringOffset);
            Assert.Equal(10, new FileInfo { type = MemCardFileType.SIMPLE }.FirstRegionStringOffset);
            Assert.Equal(22, new FileInfo { type = MemCardFileType.TEMPLATE }.FirstRegionStringOffset);
            // RAW has no such figure, so reading it must throw.
            Assert.ThrowsAny<Exception>(() => new FileInfo { type = MemCardFileType.RAW }.FirstRegionStringOffset);
        }
    }
}
