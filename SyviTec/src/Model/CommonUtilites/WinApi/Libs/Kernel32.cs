using System;
using System.Runtime.InteropServices;

namespace SyviTec.Model.CommonUtilites.WinApi.Libs
{
    /// <summary>
    /// kernel32.dll declarations for process handles and WOW64.
    /// </summary>
    public static class Kernel32
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CloseHandle(IntPtr handle);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWow64Process(IntPtr processHandle, [MarshalAs(UnmanagedType.Bool)] out bool wow64Process);
    }
}
