using System;
using System.Runtime.InteropServices;

namespace zws7
{
    public class Save
    {
        [DllImport("3dmsm7res.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern void SaveData_Decode(IntPtr orgdata, int orgdatalen,int method);

        [DllImport("3dmsm7res.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern void SaveData_Encode(IntPtr orgdata, int orgdatalen, int method);

        public static void decode(ref  byte[] data, int type)
        {
            // The native helper transforms the copied buffer in place at the same length. The
            // result is read back into a new array that replaces the caller's.
            IntPtr buffer = Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, buffer, data.Length);
            SaveData_Decode(buffer, data.Length, type);
            byte[] result = new byte[data.Length];
            Marshal.Copy(buffer, result, 0, data.Length);
            data = result;
            Marshal.FreeHGlobal(buffer);
        }

        public static void encode(ref  byte[] data, int type)
        {
            // Same round trip as decode, through SaveData_Encode.
            IntPtr buffer = Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, buffer, data.Length);
            SaveData_Encode(buffer, data.Length, type);
            byte[] result = new byte[data.Length];
            Marshal.Copy(buffer, result, 0, data.Length);
            data = result;
            Marshal.FreeHGlobal(buffer);
        }
    }
}
