/*
 * Enables one named privilege in the current process's access token and turns any failed step into
 * a Win32Exception carrying that step's last error. It opens the token for privilege adjustment,
 * looks the name up as a LUID, and adjusts the token with a one-entry privilege list.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using SyviTec.Model.CommonUtilites.WinApi.Libs;
using SyviTec.Model.CommonUtilites.WinApi.Structuries;

namespace SyviTec.Model.CommonUtilites.WinApi
{
    public static class Privileges
    {
        private const uint TOKEN_ADJUST_PRIVILEGES = 0x0020;
        private const int ERROR_NOT_ALL_ASSIGNED = 1300;

        public static void TakePrivileges(string privilege)
        {
            nint hToken;
            var tp = new TOKEN_PRIVILEGES { Privileges = new LUID_AND_ATTRIBUTES[1] };

            bool isSuccess = Advapi32.OpenProcessToken(Kernel32.GetCurrentProcess(), TOKEN_ADJUST_PRIVILEGES, out hToken);
            // The error is read right after each call so that a later call cannot overwrite it;
            // the last code captured is the one thrown.
            int errorCode = Marshal.GetLastWin32Error();

            if (isSuccess)
            {
                isSuccess = Advapi32.LookupPrivilegeValue(null, privilege, out tp.Privileges[0].Luid);
                errorCode = Marshal.GetLastWin32Error();

                if (isSuccess)
                {
                    tp.PrivilegeCount = 1;
                    tp.Privileges[0].Attributes = 2;

                    // A true return can still mean not every privilege was assigned, which the last
                    // error tells.
                    isSuccess = Advapi32.AdjustTokenPrivileges(hToken, false, ref tp, Marshal.SizeOf(tp), IntPtr.Zero, IntPtr.Zero);
                    errorCode = Marshal.GetLastWin32Error();
                    // A partial assignment counts as failure, so the exception then carries code
                    // 1300.
                    isSuccess = isSuccess && errorCode != ERROR_NOT_ALL_ASSIGNED;
                }
                // The token is closed after the lookup and adjustment, whether they succeeded or
                // not, but only when opening it succeeded.
                Kernel32.CloseHandle(hToken);
            }

            if (!isSuccess)
                throw new Win32Exception(errorCode);
        }
    }
}
