using System;
using System.Collections.Generic;
using System.Text;


namespace zws7
{
    /// <summary>
    /// 读取图包的方法
    /// </summary>
    public class ResUtils
    {
        /// <summary>
        /// 判断数据包类型
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static int checkType(byte[] bytes)
        {
            // Returns 1 for an offset-table package, 2 for a chunked stream, and 3 for anything
            // else, including data under 8 bytes. Type 2 is tested first, so a header matching
            // both counts as 2.
            byte[] temp = new byte[8];
            if (bytes.Length < 8)
            {
                return 3;
            }
            Array.Copy(bytes, 0, temp, 0, 8);
            string hex = bytesToHex(temp);
            // Type 2 needs bytes 0, 1, 3 and 6 zero, byte 2 non-zero and a chunk count under 1000
            // at offset 4, so the chunk size at offset 0 is a multiple of 0x10000. Example: 00 00
            // 01 00 03 00 00 00 gives chunk size 65536 and 3 chunks.
            if (hex.StartsWith("0000") && hex.Substring(6, 2).Equals("00") && int.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) > 0 && hex.Substring(12, 2).Equals("00") && BitConverter.ToUInt32(temp, 4) < 1000)
            {
                return 2;
            }
            else if (hex.EndsWith("000000") && temp[0] > 0 && !hex.Substring(8, 8).Equals("00000000"))
            {
                // Type 1 needs bytes 5 to 7 zero and bytes 0 and 4 non-zero, so the first-entry
                // offset at 4 lies in 1..255.
                return 1;
            }
            return 3;
        }

        /// <summary>
        /// 判断文件类型
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string checkFileType(byte[] bytes)
        {
            if (bytes.Length < 4) {
                return "未知";
            }
            // Only the first four bytes are compared. GT1G marks an image and _M1G a model;
            // anything else, or fewer than four bytes, is unknown.
            string fileType = System.Text.Encoding.Default.GetString(bytes, 0, 4);
            if (fileType.Equals("GT1G")) {
                return "图片";
            } else if (fileType.Equals("_M1G"))
            {
                return "模型";
            }
            return "未知";
            
        }

        /// <summary>
        /// 获取idx文件类型
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static int getBinIndex(int index)
        {
            // Maps an entry index to BIN file number 0 to 3. The range bounds differ between the
            // two game types; for example, 600 gives 1 for game type 0.
            if (ResForm.gameType == 0) {
                if (index < 540)
                {
                    return 0;
                }
                else if (index >= 540 && index < 14936)
                {
                    return 1;
                }
                else if (index >= 14936 && index < 15685)
                {
                    return 2;
                }
                else
                {
                    return 3;
                }
            }
            else {
                if (index < 541)
                {
                    return 0;
                }
                else if (index >= 541 && index < 15232)
                {
                    return 1;
                }
                else if (index >= 15232 && index < 15675)
                {
                    return 2;
                }
                else
                {
                    return 3;
                }
            }
        }

        /// <summary>
        /// 查找IDX和BIN中一个包
        /// </summary>
        /// <param name="baseStr"></param>
        /// <param name="basePath"></param>
        /// <returns></returns>
        public static byte[] readPartByIdxIndex(string baseStr,string basePath)
        {
            // baseStr must hold the entry number before the first '_' and the BIN suffix after it.
            // Without a '_' the split leaves one part, and reading part 1 throws.
            string[] fileTitle = baseStr.Split('_');
            if (!basePath.EndsWith("\\")) {
                basePath += "\\";
            }
            byte[] idxBytes = LGlib.LG.Instance.readBytes(basePath + "LINKDATA.IDX");
            // IDX records are 32 bytes and entry numbers start at 1, so entry 3 begins at byte 64.
            // The BIN start is at +0 and the length at +16.
            int offset = (int.Parse(fileTitle[0]) - 1) * 32;
            int start = BitConverter.ToInt32(idxBytes, offset);
            int startPadding = BitConverter.ToInt32(idxBytes, offset + 8);
            int size = BitConverter.ToInt32(idxBytes, offset + 16);
            int sizePadding = BitConverter.ToInt32(idxBytes, offset + 24);
            byte[] outData = LGlib.LG.Instance.readBytes(start, size,basePath + "LINKDATA" + fileTitle[1] + ".BIN");
            return outData;
        }

        /// <summary>
        /// 解析图包
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="pks"></param>
        /// <returns></returns>
        public static List<ResInfo> UncompressPackage(byte[] bytes,ref int zipType)
        {
            // zipType reports how the package was stored so compressPackage can rebuild it. Nested
            // parsing may change it from 2 to 4.
            int dataType = checkType(bytes);
            List<ResInfo> pks = new List<ResInfo>();
            if (dataType == 1)
            {
                zipType = 1;
                UncompressNormalPackageHasHead(bytes, ref pks,false,ref zipType);
            }
            else if (dataType == 2)
            {
                zipType = 2;
                UncompressNormalPackage(bytes, ref pks,false,ref zipType);
            }
            else if (dataType == 3)
            {
                zipType = 3;
                // Type 3 is returned whole as a single entry.
                unZipFile(bytes, ref pks,zipType);
            }         
            return pks;
        }

        /// <summary>
        /// 压缩每一个图包
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="package"></param>
        /// <param name="index"></param>
        public static void compressPackage(ref byte[] bytes,byte[] package,int zipType,int index)
        {
            // zipType selects the layout to rebuild, not the type detected from the bytes.
            if (zipType == 1)
            {
                compressNormalPackageHasHead(ref bytes, package, index, zipType);
            }
            else if (zipType == 2)
            {
                compressNormalPackage(ref bytes, package, zipType);
            }
            else if (zipType == 4)  //有2保存方式为1的
            {
                // Type 4 is a chunked stream holding an offset table. Unpack the stream, replace
                // entry index in the table, then recompress the whole table into bytes; the table
                // must be final before it is compressed.
                byte[] unzipData = UncompressNormalPackage2(bytes,true,ref zipType);
                compressNormalPackageHasHead(ref unzipData, package, index, zipType);
                compressNormalPackage(ref bytes, unzipData, zipType);
            }
            else if (zipType == 5)  //有1保存方式为2的
            {
                // Type 5 is an offset table whose entry index is a chunked stream. Pull that entry
                // out, recompress the new data into it, then write it back, which shifts later
                // entries.
                byte[] unzipData = UncompressNormalPackageHasHead2(bytes, index, true, ref zipType);
                compressNormalPackage(ref unzipData, package, zipType);
                compressNormalPackageHasHead(ref bytes, unzipData, index, zipType);
            }           
        }

        /// <summary>
        /// 图包是文件
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="pks"></param>
        private static void unZipFile(byte[] bytes, ref List<ResInfo> pks,int zipType)
        {
            // Size and compressed size are both the stored length. isZip keeps the layout code for
            // repacking.
            ResInfo pk = new ResInfo();
            pk.data = bytes;
            pk.isZip = zipType;
            pk.size = bytes.Length;
            pk.zipSize = bytes.Length;
            pks.Add(pk);
        }

        private static bool isZip(byte[] bytes)
        {
            // Checks whether the first entry of an offset table is a chunked stream whose first
            // chunk is zlib; 0x78 is the first byte of a zlib header.
            int offset = BitConverter.ToInt32(bytes, 4);
            uint count = BitConverter.ToUInt32(bytes, offset + 4);
            // The chunk header is 12 bytes plus 4 per chunk, padded to 128, and each chunk has a
            // 4-byte length prefix, so zlib data starts at pos + 4. Example: 3 chunks give 24,
            // padded to 128, so byte 132 is checked.
            uint pos = count * 4 + 12;
            pos = get80size(pos);
            if (pos + 4 > bytes.Length)
            {
                return false;
            }
            if (bytes[offset + pos + 4] == 0x78)
            {
                return true;
            }
            return false;
        }

        private static bool isZip2(byte[] bytes)
        {
            // Same test, applied to a chunked stream at the start of the array.
            uint count = BitConverter.ToUInt32(bytes,4);
            uint pos = count* 4+12;
            pos = get80size(pos);
            if (pos + 4 > bytes.Length)
            {
                return false;
            }
            if (bytes[pos + 4] == 0x78)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 普通图包并且文件头指明数据肯定集了图包包头
        /// 存储方式 1
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="pks"></param>
        private static void UncompressNormalPackageHasHead(byte[] bytes, ref List<ResInfo> pks,bool hasCall,ref int zipType)
        {
            // Layout: the uint32 at 4 is the start of entry 0 and also the end of the table. Entry
            // i has its start at 4 + i*8 and its size at 8 + i*8. Example: offset 36 gives (36 -
            // 4) / 8 = 4 entries.
            int offset = BitConverter.ToInt32(bytes, 4);
            if (offset < 4 || offset > bytes.Length)
            {
                // An offset below 4 or past the end yields no entries.
                return;
            }
            int count = (offset - 4) / 8;
            int[] starts = new int[count];
            int[] sizes = new int[count];
            for (int i = 0; i < starts.Length; i++)
            {
                // Each entry records the layout code as it stands when this entry is parsed.
                int zType = zipType;
                if (i == 0)
                {
                    starts[i] = offset;
                }
                else
                {
                    starts[i] = BitConverter.ToInt32(bytes, 4 + i * 8);
                }
                sizes[i] = BitConverter.ToInt32(bytes, 8 + i * 8);
                // Entries over 16 MiB or outside the data are added as empty entries, so list
                // positions keep matching table indexes.
                if (sizes[i] > 1024 * 1024 * 16 || starts[i] <= 0 || sizes[i] < 0 || starts[i] > bytes.Length || sizes[i] > bytes.Length - starts[i])
                {
                    byte[] temp = new byte[0];
                    unZipFile(temp, ref pks,zType);
                }
                else
                {
                    byte[] temp = new byte[sizes[i]];
                    Array.Copy(bytes, starts[i], temp, 0, sizes[i]);
                    int entryType = checkType(temp);
                    //确实有文件头套文件头的情况
                    if (entryType == 2 && !hasCall )
                    {
                        // hasCall stops the two parsers from nesting more than one level deep. A
                        // nested chunked stream is expanded into its own entries.
                        UncompressNormalPackage(temp,ref pks,true,ref zType);
                    }
                    else
                    {
                        if (zipType == 2) {
                            // A chunked stream holding this table becomes layout 4, so repacking
                            // unpacks and recompresses the outer stream.
                            zipType = 4;
                        }
                        unZipFile(temp, ref pks,zipType);
                        
                    }
                }              
            }            
        }

        /// <summary>
        /// 普通图包并且文件头指明数据肯定集了图包包头
        /// 存储方式 5  只解析出来某一张图
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="pks"></param>
        private static byte[] UncompressNormalPackageHasHead2(byte[] bytes,int index, bool hasCall, ref int zipType)
        {
            // Returns only entry index as a copy; later entries are not read. If index is past the
            // last entry, the last entry is returned; with no entries the result is null.
            int offset = BitConverter.ToInt32(bytes, 4);
            int count = (offset - 4) / 8;
            int[] starts = new int[count];
            int[] sizes = new int[count];
            byte[] temp = null;
            for (int i = 0; i < starts.Length; i++)
            {
                if (i == 0)
                {
                    starts[i] = offset;
                }
                else
                {
                    starts[i] = BitConverter.ToInt32(bytes, 4 + i * 8);
                }
                sizes[i] = BitConverter.ToInt32(bytes, 8 + i * 8);
                if (sizes[i] > 1024 * 1024 * 16 || starts[i] <= 0 || sizes[i] < 0 || starts[i] > bytes.Length || sizes[i] > bytes.Length - starts[i])
                {
                    temp = new byte[0];
                }
                else
                {   
                    temp = new byte[sizes[i]];
                    Array.Copy(bytes, starts[i], temp, 0, sizes[i]);
                    
                }
                if (i == index)
                {
                    break;
                }
            }
            return temp;
        }

        /// <summary>
        /// 压缩存储方式1图包
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="pks"></param>
        private static void compressNormalPackageHasHead(ref byte[] bytes, byte[] inputBytes,int index,int zipType)
        {
            // Replaces entry index in place and moves the following data by the size change.
            // starts keeps the old positions, which the moves and the final copy rely on.
            int offset = BitConverter.ToInt32(bytes, 4);
            int count = (offset - 4) / 8;
            int[] starts = new int[count];
            int[] sizes = new int[count];
            for (int i = 0; i < starts.Length; i++)
            {
                if (i == 0)
                {
                    starts[i] = offset;
                }
                else
                {
                    starts[i] = BitConverter.ToInt32(bytes, 4 + i * 8);
                }
                sizes[i] = BitConverter.ToInt32(bytes, 8 + i * 8);
            }
            // Negative when the new entry is smaller. Example: old 100 and new 130
            // move later data 30 bytes right.
            int sizeChange = inputBytes.Length - sizes[index];
            Array.Copy(BitConverter.GetBytes(inputBytes.Length), 0, bytes, 8 + index * 8, 4);
            if (count == 1)
            {
                // A single entry is the last one, so only the array end moves.
                Array.Resize(ref bytes, bytes.Length + sizeChange);
            }
            else
            {
                for (int i = index + 1; i < count; i++)
                {
                    Array.Copy(BitConverter.GetBytes(starts[i] + sizeChange), 0, bytes, 4 + i * 8, 4);
                }
                // When growing, enlarge first and then move the tail right. When shrinking, move
                // the tail left first and then truncate, or the tail would be cut off before it
                // moved. Array.Copy handles overlapping ranges within one array.
                if (sizeChange >= 0)
                {
                    int oldLength = bytes.Length;
                    Array.Resize(ref bytes, oldLength + sizeChange);
                    // The last entry has no tail to move.
                    if (index != count - 1)
                    {
                        Array.Copy(bytes, starts[index + 1], bytes, starts[index + 1] + sizeChange, oldLength - starts[index + 1]);
                    }
                }
                else
                {
                    int oldLength = bytes.Length;
                    if (index != count - 1)
                    {
                        Array.Copy(bytes, starts[index + 1], bytes, starts[index + 1] + sizeChange, oldLength - starts[index + 1]);
                    }
                    Array.Resize(ref bytes, oldLength + sizeChange);
                }                
            }            
            Array.Copy(inputBytes, 0, bytes, starts[index], inputBytes.Length);
        }

        /// <summary>
        /// 普通图包,文件头不指明数据内包含图包的包头
        /// 存储方式 2
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="pks"></param>
        private static void UncompressNormalPackage(byte[] bytes,ref List<ResInfo> pks,bool hasCall,ref int zipType)
        {
            // Chunked layout: the uint32 at 0 is the chunk size, at 4 the chunk count, at 8 the
            // total unpacked size, then one size per chunk from 12. Chunk data starts after the
            // header padded to 128, and each chunk takes its size padded to 128.
            uint mSize = BitConverter.ToUInt32(bytes, 0);
            uint count = BitConverter.ToUInt32(bytes, 4);
            uint size = BitConverter.ToUInt32(bytes, 8);
            // More than 10000 chunks is taken as not this layout and yields no entries.
            if (count > 10000)
            {
                return;
            }
            byte[] newBytes = new byte[size];
            uint pos = count * 4 + 12;
            pos = get80size(pos);
            uint[] starts = new uint[count];
            uint[] sizes = new uint[count];
            uint[] zipSizes = new uint[count];
            //列出文件包中总共包含了几个图包
            int index = 0;
            for (int i = 0; i < count; i++)
            {
                if (i == 0)
                {
                    starts[i] = pos;
                }
                else
                {
                    // Example: 2 chunks give a 20-byte header padded to 128. Chunk sizes 300 and
                    // 50 place chunk 0 at 128 and chunk 1 at 512.
                    starts[i] = starts[i - 1] + zipSizes[i - 1];
                }
                sizes[i] = BitConverter.ToUInt32(bytes, i * 4 + 12);
                zipSizes[i] = get80size(sizes[i]);
                byte[] zipBytes = null;
                // ulong sums keep a large start or size from wrapping past the bounds test. Any
                // chunk outside the data stops with no entries.
                if ((ulong)starts[i] + 4 >= (ulong)bytes.Length || (ulong)starts[i] + sizes[i] > (ulong)bytes.Length)
                {
                    return;
                }

                // A 0x78 after the 4-byte length prefix marks a zlib chunk. The stored size
                // includes the prefix, so the compressed data is size - 4 bytes; otherwise the
                // chunk is copied raw.
                if (bytes[starts[i] + 4] == 0x78)
                {
                    if (sizes[i] < 4)
                    {
                        return;
                    }
                    zipBytes = new byte[sizes[i] - 4];
                    Array.Copy(bytes, starts[i] + 4, zipBytes, 0, zipBytes.Length);
                    if (count == 1)
                    {
                        // A single chunk may unpack to the whole total size; with several chunks,
                        // each unpacks to at most the chunk size.
                        zipBytes = LGlib.Zlib.Instance.unZIP2(zipBytes, size);
                    }
                    else
                    {
                        zipBytes = LGlib.Zlib.Instance.unZIP2(zipBytes, mSize);
                    }
                }
                else
                {
                    zipBytes = new byte[sizes[i]];
                    Array.Copy(bytes, starts[i], zipBytes, 0, zipBytes.Length);
                }
                // Unpacked output past the declared total stops with no entries.
                if (zipBytes.Length > newBytes.Length - index)
                {
                    return;
                }
                Array.Copy(zipBytes, 0, newBytes, index, zipBytes.Length);
                index += zipBytes.Length;
            }
            int unpackedType = checkType(newBytes);
            if (unpackedType == 1 && !hasCall)
            {
                // An unpacked offset table is split into its own entries, but only when not
                // already nested.
                UncompressNormalPackageHasHead(newBytes,ref pks,true,ref zipType);
            }
            else
            {
                if (zipType == 1) {
                    // Layout 5 marks a chunked stream found inside an offset table, which
                    // repacking writes back into that table.
                    zipType = 5;
                }
                unZipFile(newBytes, ref pks,zipType);
            }            
        }

        /// <summary>
        /// 普通图包,文件头不指明数据内包含图包的包头
        /// 存储方式 2
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="pks"></param>
        private static byte[] UncompressNormalPackage2(byte[] bytes, bool hasCall, ref int zipType)
        {
            // Same parse as UncompressNormalPackage, but returns the unpacked bytes. On any
            // failure the input array is returned unchanged.
            uint mSize = BitConverter.ToUInt32(bytes, 0);
            uint count = BitConverter.ToUInt32(bytes, 4);
            uint size = BitConverter.ToUInt32(bytes, 8);
            if (count > 10000)
            {
                return bytes;
            }
            byte[] newBytes = new byte[size];
            uint pos = count * 4 + 12;
            pos = get80size(pos);
            uint[] starts = new uint[count];
            uint[] sizes = new uint[count];
            uint[] zipSizes = new uint[count];
            //列出文件包中总共包含了几个图包
            int index = 0;
            for (int i = 0; i < count; i++)
            {
                if (i == 0)
                {
                    starts[i] = pos;
                }
                else
                {
                    starts[i] = starts[i - 1] + zipSizes[i - 1];
                }
                sizes[i] = BitConverter.ToUInt32(bytes, i * 4 + 12);
                zipSizes[i] = get80size(sizes[i]);
                byte[] zipBytes = null;
                if ((ulong)starts[i] + 4 >= (ulong)bytes.Length || (ulong)starts[i] + sizes[i] > (ulong)bytes.Length)
                {
                    return bytes;
                }

                if (bytes[starts[i] + 4] == 0x78)
                {
                    if (sizes[i] < 4)
                    {
                        return bytes;
                    }
                    zipBytes = new byte[sizes[i] - 4];
                    Array.Copy(bytes, starts[i] + 4, zipBytes, 0, zipBytes.Length);
                    if (count == 1)
                    {
                        zipBytes = LGlib.Zlib.Instance.unZIP2(zipBytes, size);
                    }
                    else
                    {
                        zipBytes = LGlib.Zlib.Instance.unZIP2(zipBytes, mSize);
                    }
                }
                else
                {
                    zipBytes = new byte[sizes[i]];
                    Array.Copy(bytes, starts[i], zipBytes, 0, zipBytes.Length);
                }
                if (zipBytes.Length > newBytes.Length - index)
                {
                    return bytes;
                }
                Array.Copy(zipBytes, 0, newBytes, index, zipBytes.Length);
                index += zipBytes.Length;
            }
            return newBytes;           
        }

        //压缩存储方式2
        private static void compressNormalPackage(ref byte[] bytes,byte[] inputBytes,int zipType)
        {
            // Rebuilds a chunked stream around inputBytes, keeping the original first four bytes
            // (the chunk size).
            int mSize = BitConverter.ToInt32(bytes, 0);
            uint count = BitConverter.ToUInt32(bytes, 4);
            uint size = BitConverter.ToUInt32(bytes, 8);
            int fileSize = inputBytes.Length;
            byte[] output = null;
            byte[] zipBytes = null;
            
            if (count == 1)
            {
                // With one chunk, the header pads to 128 and the data follows the 4-byte prefix,
                // so byte 132 tells whether the old chunk was zlib. The new data is compressed
                // only if it was; raw data is stored with no prefix, as UncompressNormalPackage
                // reads it.
                int prefix = 4;
                if (bytes[132] == 0x78)
                {
                    zipBytes = LGlib.Zlib.Instance.ZIP(inputBytes, 9);
                }
                else
                {
                    zipBytes = inputBytes;
                    prefix = 0;
                }
                // Example: 1000 compressed bytes plus the prefix pad to 1024, giving 1152 bytes in
                // all.
                int length = 128 + get80size(zipBytes.Length + prefix);
                output = new byte[length];
                Array.Copy(bytes, 0,output, 0, 4);
                Array.Copy(BitConverter.GetBytes(1), 0, output, 4, 4);
                Array.Copy(BitConverter.GetBytes(fileSize), 0, output, 8, 4);
                Array.Copy(BitConverter.GetBytes(zipBytes.Length + prefix), 0, output, 12, 4);
                Array.Copy(BitConverter.GetBytes(zipBytes.Length), 0, output, 128, prefix);
                Array.Copy(zipBytes, 0, output, 128 + prefix, zipBytes.Length);
            }
            else
            {
                // Splits into chunks of the kept chunk size, rounded up: 150000 bytes at 65536
                // make 3 chunks, the last holding 18928. Every chunk here is zlib level 9.
                int zcount = 0;
                if (fileSize % mSize > 0)
                {
                    zcount = fileSize / mSize + 1;
                }
                else
                {
                    zcount = fileSize / mSize;
                }
                int dataStart=zcount*4+12;
                dataStart=get80size(dataStart);
                int outputLength =dataStart;
                List<byte[]> chunks = new List<byte[]>();
                for (int i = 0; i < zcount; i++)
                {
                    byte[] input = new byte[mSize];
                    if (i == zcount - 1)
                    {
                        input = new byte[fileSize - (zcount - 1) * mSize];
                    }
                    Array.Copy(inputBytes, i * mSize, input, 0, input.Length);
                    input = LGlib.Zlib.Instance.ZIP(input, 9);
                    chunks.Add(input);
                   outputLength += get80size(input.Length + 4);
                }
                // Padding bytes stay zero because the array is new.
                output = new byte[outputLength];

                Array.Copy(bytes, 0, output, 0, 4);
                Array.Copy(BitConverter.GetBytes(zcount), 0, output, 4, 4);
                Array.Copy(BitConverter.GetBytes(fileSize), 0, output, 8, 4);
                int chunkStart = dataStart;
                for (int i = 0; i < zcount; i++)
                {
                    byte[] temp = chunks[i];
                    // Chunk sizes in the header include the 4-byte prefix, matching what the
                    // unpacker subtracts.
                    Array.Copy(BitConverter.GetBytes(temp.Length + 4), 0, output, 12 + i * 4, 4);
                    Array.Copy(BitConverter.GetBytes(temp.Length), 0, output, chunkStart, 4);
                    Array.Copy(temp, 0, output, chunkStart + 4, temp.Length);
                    chunkStart += get80size(temp.Length + 4);
                }
            }
            bytes = output;
        }

        /// <summary>
        /// 字节数组转hex字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private static string bytesToHex(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte value in bytes)
            {
                // Uppercase hex with two digits per byte, so byte k sits at characters 2k and
                // 2k+1.
                sb.Append(string.Format("{0:x2}", value).ToUpper());
            }
            return sb.ToString();
        }
        
        private static uint get80size(uint source)
        {
            // Rounds up to a multiple of 128: 20 gives 128, 128 stays 128, 129 gives 256, and 0
            // stays 0.
            uint padding=0;
            if (source % 128 > 0)
            {
                padding=(source / 128 + 1) * 128;
            }
            else
            {
                padding=source / 128 * 128;
            }
            return padding;
        }

        private static int get80size(int source)
        {
            int padding = 0;
            if (source % 128 > 0)
            {
                padding = (source / 128 + 1) * 128;
            }
            else
            {
                padding = source / 128 * 128;
            }
            return padding;
        }

        /// <summary>
        /// 找到文件中zlib的起始位置
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] unZipZlib(byte[] data)
        {
            // Data of 8 bytes or less is returned unchanged. So is data without a zlib byte after
            // the 4-byte length, or with a length that does not fit.
            if (data.Length <= 8)
            {
                return data;
            }
            byte[] outByte = null;
            //起始位置 0x789c
            if (data[4] == 0x78)
            {
                //长度
                int zipL = BitConverter.ToInt32(data, 0);
                if (zipL < 0 || zipL > data.Length - 4)
                {
                    return data;
                }
                outByte = new byte[zipL];
                Array.Copy(data, 4, outByte, 0, zipL);
                outByte = LGlib.Zlib.Instance.unZIP(outByte);               
            }
            else
            {
                outByte = data;
            }
            return outByte;
        }

        /// <summary>
        /// 将文件压缩为zlib格式
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] zipZlib(byte[] data)
        {
            byte[] zipByte = null;
            byte[] outByte = null;
            // Output is a 4-byte length followed by the zlib stream, the form unZipZlib reads.
            // Empty input returns null.
            if (data.Length > 0)
            {
                zipByte = LGlib.Zlib.Instance.ZIP(data, 9);
                outByte = new byte[zipByte.Length + 4];
                Array.Copy(BitConverter.GetBytes(zipByte.Length), 0, outByte, 0, 4);
                Array.Copy(zipByte, 0, outByte, 4, zipByte.Length);
                return outByte;
            }
            return outByte;
        }
    } 
}
