using System;
using System.Collections.Generic;
using System.Linq;

namespace zws7.Tests
{
    /// <summary>
    /// Builds the package layouts that ResUtils reads.
    /// </summary>
    static class Packages
    {
        /// <summary>
        /// Offset table: count at 0, then start and size of each entry from 4, then the entries.
        /// </summary>
        public static byte[] Table(params byte[][] entries)
        {
            int start = 4 + entries.Length * 8;
            List<byte> output = new List<byte>(BitConverter.GetBytes(entries.Length));
            foreach (byte[] entry in entries)
            {
                output.AddRange(BitConverter.GetBytes(start));
                output.AddRange(BitConverter.GetBytes(entry.Length));
                start += entry.Length;
            }
            return output.Concat(entries.SelectMany(entry => entry)).ToArray();
        }

        /// <summary>
        /// Chunked stream of 64 KiB chunks, padded to 128: zlib chunks behind their length, or
        /// raw chunks with no length.
        /// </summary>
        public static byte[] Stream(byte[] data, bool zlib = true)
        {
            const int chunkSize = 0x10000;
            int prefix = zlib ? 4 : 0;
            List<byte[]> chunks = data.Chunk(chunkSize).Select(chunk => zlib ? LGlib.Zlib.Instance.ZIP(chunk, 9) : chunk).ToList();
            List<byte> output = new List<byte>();
            output.AddRange(BitConverter.GetBytes(chunkSize));
            output.AddRange(BitConverter.GetBytes(chunks.Count));
            output.AddRange(BitConverter.GetBytes(data.Length));
            chunks.ForEach(chunk => output.AddRange(BitConverter.GetBytes(chunk.Length + prefix)));
            foreach (byte[] chunk in chunks)
            {
                Pad(output);
                output.AddRange(BitConverter.GetBytes(chunk.Length).Take(prefix));
                output.AddRange(chunk);
            }
            Pad(output);
            return output.ToArray();
        }

        /// <summary>
        /// length bytes that vary enough to keep zlib from shrinking them to nothing.
        /// </summary>
        public static byte[] Data(int length, int seed)
        {
            return Enumerable.Range(0, length).Select(i => (byte)((i * seed) ^ (i >> 7))).ToArray();
        }

        private static void Pad(List<byte> output)
        {
            output.AddRange(new byte[(128 - output.Count % 128) % 128]);
        }
    }
}
