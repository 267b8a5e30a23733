// Replacement of the outside LGlib library's Zlib: hands on to System.IO.Compression.ZLibStream.
using System;
using System.IO;
using System.IO.Compression;

namespace LGlib
{
    public class Zlib
    {
        public static readonly Zlib Instance = new Zlib();

        /// <summary>
        /// 压缩为zlib格式,level为0到9
        /// </summary>
        public byte[] ZIP(byte[] data, int level)
        {
            MemoryStream output = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(output, new ZLibCompressionOptions { CompressionLevel = level }))
            {
                zlib.Write(data, 0, data.Length);
            }
            return output.ToArray();
        }

        /// <summary>
        /// 解压整个zlib数据
        /// </summary>
        public byte[] unZIP(byte[] data)
        {
            using (ZLibStream zlib = new ZLibStream(new MemoryStream(data), CompressionMode.Decompress))
            {
                MemoryStream output = new MemoryStream();
                zlib.CopyTo(output);
                return output.ToArray();
            }
        }

        /// <summary>
        /// 解压最多size个字节,返回实际解出的字节
        /// </summary>
        public byte[] unZIP2(byte[] data, uint size)
        {
            using (ZLibStream zlib = new ZLibStream(new MemoryStream(data), CompressionMode.Decompress))
            {
                byte[] output = new byte[size];
                int read = zlib.ReadAtLeast(output, output.Length, false);
                Array.Resize(ref output, read);
                return output;
            }
        }
    }
}
