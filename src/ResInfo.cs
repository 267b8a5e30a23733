namespace zws7
{
    /// <summary>
    /// 图包中的一个文件
    /// </summary>
    public class ResInfo
    {
        // One entry of a package: its bytes, the layout code it was stored in, and its size and
        // stored size.
        public byte[] data;
        public int isZip;
        public int size;
        public int zipSize;
    }
}
