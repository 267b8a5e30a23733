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
            IntPtr test = Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, test, data.Length);
            SaveData_Decode(test, data.Length, type);
            byte[] actual = new byte[data.Length];
            Marshal.Copy(test, actual, 0, data.Length);
            data = actual;
            Marshal.FreeHGlobal(test);
            test = IntPtr.Zero;
        }

        public static void encode(ref  byte[] data, int type)
        {
            // Same round trip as decode, through SaveData_Encode.
            IntPtr test = Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, test, data.Length);
            SaveData_Encode(test, data.Length, type);
            byte[] actual = new byte[data.Length];
            Marshal.Copy(test, actual, 0, data.Length);
            data = actual;
            Marshal.FreeHGlobal(test);
            test = IntPtr.Zero;
        }
    }
}
