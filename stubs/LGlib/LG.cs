// Replacement of the outside LGlib library's LG: reads whole files or parts of them.
using System.IO;

namespace LGlib
{
    public class LG
    {
        public static readonly LG Instance = new LG();

        /// <summary>
        /// 读取整个文件
        /// </summary>
        public byte[] readBytes(string path)
        {
            return File.ReadAllBytes(localPath(path));
        }

        /// <summary>
        /// 从start读取size个字节
        /// </summary>
        public byte[] readBytes(int start, int size, string path)
        {
            using (FileStream stream = File.OpenRead(localPath(path)))
            {
                byte[] data = new byte[size];
                stream.Position = start;
                stream.ReadExactly(data, 0, size);
                return data;
            }
        }

        private static string localPath(string path)
        {
            // The callers build paths with '\' separators; on this host '\' stands for the
            // directory separator.
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
