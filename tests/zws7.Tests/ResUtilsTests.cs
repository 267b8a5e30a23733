/*
 * Exercises ResUtils end to end on packages that Packages builds in memory: reading an entry from
 * a temporary archive folder, choosing the BIN number per game version, unpacking each layout,
 * naming file types, repacking a replaced entry, and the zlib wrapper. ResForm.gameType is static
 * and read by getBinIndex, so the one test that changes it restores 0 in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace zws7.Tests
{
    public class ResUtilsTests
    {
        private static readonly byte[] Image = Encoding.ASCII.GetBytes("GT1G-image-zero");
        private static readonly byte[] Model = Encoding.ASCII.GetBytes("_M1G-model-one");
        private static readonly byte[] Other = Encoding.ASCII.GetBytes("other-two!!");

        private static List<ResInfo> Unpack(byte[] bytes, out int zipType)
        {
            zipType = 0;
            return ResUtils.UncompressPackage(bytes, ref zipType);
        }

        [Fact]
        public void ReadsAnEntryFromTheArchive()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            // Three 32-byte IDX records, each with its offset at byte 0 and its size at byte 16.
            byte[] idx = new byte[3 * 32];
            int[][] records = { new[] { 0, 4 }, new[] { 4, 15 }, new[] { 19, 2 } };
            for (int i = 0; i < records.Length; i++)
            {
                BitConverter.GetBytes(records[i][0]).CopyTo(idx, i * 32);
                BitConverter.GetBytes(records[i][1]).CopyTo(idx, i * 32 + 16);
            }
            File.WriteAllBytes(Path.Combine(folder, "LINKDATA.IDX"), idx);
            // The BIN starts with four filler bytes, so only the record at offset 4 with size 15
            // covers exactly the 15 bytes of Image.
            File.WriteAllBytes(Path.Combine(folder, "LINKDATA1.BIN"), Encoding.ASCII.GetBytes("skip").Concat(Image).Concat(new byte[2]).ToArray());

            Assert.Equal(Image, ResUtils.readPartByIdxIndex("2_1", folder));

            try
            {
                // Pairs of neighbouring numbers, each pair straddling the end of one BIN range in
                // one of the two game versions.
                int[] entries = { 539, 540, 14935, 14936, 15231, 15232, 15674, 15675, 15684, 15685 };
                ResForm.gameType = 0;
                // With version 0 the ranges change after 539, 14935 and 15684; for example, 14935
                // maps to 1 and 14936 to 2.
                Assert.Equal(new[] { 0, 1, 1, 2, 2, 2, 2, 2, 2, 3 }, entries.Select(ResUtils.getBinIndex));
                ResForm.gameType = 1;
                // With version 1 the ranges change after 540, 15231 and 15674 instead.
                Assert.Equal(new[] { 0, 0, 1, 1, 1, 2, 2, 3, 3, 3 }, entries.Select(ResUtils.getBinIndex));
            }
            finally
            {
                ResForm.gameType = 0;
            }
        }

        [Fact]
        public void UnpacksEachLayout()
        {
            // A plain offset table reports zipType 1 and marks every entry 1.
            List<ResInfo> table = Unpack(Packages.Table(Image, Model, Other), out int zipType);
            Assert.Equal(1, zipType);
            Assert.Equal(new[] { Image, Model, Other }, table.Select(pk => pk.data));
            Assert.All(table, pk => Assert.Equal(1, pk.isZip));

            // 70000 bytes exceed one 64 KiB chunk, so the stream holds two chunks, as the count at
            // offset 4 confirms.
            byte[] large = Packages.Data(70000, 7);
            byte[] stream = Packages.Stream(large);
            Assert.Equal(2, BitConverter.ToInt32(stream, 4));
            ResInfo whole = Assert.Single(Unpack(stream, out zipType));
            Assert.Equal(2, zipType);
            Assert.Equal(large, whole.data);

            // A chunked stream that wraps an offset table is reported as layout 4, and its entries
            // carry 4 as well.
            List<ResInfo> streamOfTable = Unpack(Packages.Stream(Packages.Table(Image, Model, Other)), out zipType);
            Assert.Equal(4, zipType);
            Assert.Equal(new[] { Image, Model, Other }, streamOfTable.Select(pk => pk.data));
            Assert.All(streamOfTable, pk => Assert.Equal(4, pk.isZip));

            // The outer table still reports 1, but the entry that is itself a stream is marked 5.
            List<ResInfo> tableOfStream = Unpack(Packages.Table(Image, Packages.Stream(Model), Other), out zipType);
            Assert.Equal(1, zipType);
            Assert.Equal(new[] { Image, Model, Other }, tableOfStream.Select(pk => pk.data));
            Assert.Equal(new[] { 1, 5, 1 }, tableOfStream.Select(pk => pk.isZip));

            // Bytes that match no layout come back as one entry of type 3 whose size is their own
            // length.
            ResInfo single = Assert.Single(Unpack(Other, out zipType));
            Assert.Equal(3, zipType);
            Assert.Equal(Other, single.data);
            Assert.Equal(Other.Length, single.size);
        }

        [Fact]
        public void NamesTheFileType()
        {
            // The names depend on the leading four bytes: GT1G gives image, _M1G gives model, and
            // anything else gives unknown.
            Assert.Equal("图片", ResUtils.checkFileType(Image));
            Assert.Equal("模型", ResUtils.checkFileType(Model));
            Assert.Equal("未知", ResUtils.checkFileType(Other));
        }

        [Fact]
        public void RepacksAReplacedEntryInEachLayout()
        {
            // A 30-byte value and a 1-byte value test both growing and shrinking every table
            // entry.
            byte[] longer = Packages.Data(30, 3);
            byte[] shorter = Encoding.ASCII.GetBytes("x");
            byte[][] entries = { Image, Model, Other };
            var cases = new List<(byte[] package, int zipType, int index, byte[] value)>();
            for (int index = 0; index < entries.Length; index++)
            {
                cases.Add((Packages.Table(entries), 1, index, longer));
                cases.Add((Packages.Table(entries), 1, index, shorter));
            }
            cases.Add((Packages.Table(Image), 1, 0, longer));
            // The replacement needs more than the two 64 KiB chunks that the original stream had.
            cases.Add((Packages.Stream(Packages.Data(70000, 7)), 2, 0, Packages.Data(140000, 5)));
            cases.Add((Packages.Stream(Other, false), 2, 0, longer));
            cases.Add((Packages.Stream(Packages.Table(entries)), 4, 1, longer));
            cases.Add((Packages.Table(Image, Packages.Stream(Model), Other), 5, 1, longer));

            foreach (var (package, zipType, index, value) in cases)
            {
                byte[] bytes = package;
                // Only the replaced slot may change; every other entry must unpack as before.
                List<byte[]> expected = Unpack(bytes, out _).Select(pk => pk.data).ToList();
                expected[index] = value;

                ResUtils.compressPackage(ref bytes, value, zipType, index);

                Assert.Equal(expected, Unpack(bytes, out _).Select(pk => pk.data));
            }
        }

        [Fact]
        public void WrapsAndUnwrapsOneZlibFile()
        {
            byte[] data = Packages.Data(5000, 11);
            byte[] wrapped = ResUtils.zipZlib(data);
            // The 4-byte prefix holds the length of the zlib data that follows it.
            Assert.Equal(wrapped.Length - 4, BitConverter.ToInt32(wrapped, 0));
            // 0x78 is the usual first byte of a zlib header.
            Assert.Equal(0x78, wrapped[4]);
            Assert.Equal(data, ResUtils.unZipZlib(wrapped));
        }

        [Fact]
        public void ShortOrBrokenDataTakesTheCheckedPaths()
        {
            Assert.Equal(3, ResUtils.checkType(new byte[] { 0, 0, 1, 0, 1, 0, 0 }));
            Assert.Equal("未知", ResUtils.checkFileType(Encoding.ASCII.GetBytes("GT1")));
            Assert.Null(ResUtils.zipZlib(new byte[0]));

            byte[] table = Packages.Table(Image, Model);
            // Offset 16 is the second entry's size field, which is set far past the end of the
            // data.
            BitConverter.GetBytes(1000).CopyTo(table, 16);
            List<ResInfo> entries = Unpack(table, out _);
            Assert.Equal(new[] { Image, new byte[0] }, entries.Select(pk => pk.data));

            byte[] stream = Packages.Stream(Packages.Data(70000, 7));
            // Cutting 200 bytes reaches into the padded last chunk, and the result is an empty
            // list, not an exception.
            Assert.Empty(Unpack(stream.Take(stream.Length - 200).ToArray(), out _));
        }
    }
}
