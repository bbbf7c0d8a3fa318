/*
 * Turns off WOW64 file system redirection while an instance is alive, so a 32-bit process on
 * 64-bit Windows reaches the real system folders, and Dispose turns it back on with the value
 * saved at construction. Both steps are skipped when the operating system is not 64-bit. A failing
 * Windows call is raised as an Exception that wraps a Win32Exception. Instances are meant for a
 * using block, so that the revert follows the disable on every path.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using SyviTec.Model.CommonUtilites.WinApi.Libs;

namespace SyviTec.Model.CommonUtilites.WinApi
{
    public class Wow64FsRedirectionDisabler : IDisposable 
    {
        public static bool Is64BitProcess = (IntPtr.Size == 8);

        /// <summary>
        /// In a 64-bit process this is true at once; a 32-bit process counts the system as 64-bit
        /// only when it runs under WOW64. It is computed once and must stay declared after
        /// Is64BitProcess, because static initializers run in text order.
        /// </summary>
        public static bool Is64BitOperatingSystem = Is64BitProcess || InternalCheckIsWow64();

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool Wow64DisableWow64FsRedirection(ref IntPtr oldValue);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool Wow64RevertWow64FsRedirection(IntPtr oldValue);
        
        /// <summary>
        /// The opaque value returned by the disable call, handed back unchanged to the revert call.
        /// </summary>
        readonly IntPtr _oldValue = IntPtr.Zero;

        public Wow64FsRedirectionDisabler()
        {
            if (!Is64BitOperatingSystem) return;

            if (!Wow64DisableWow64FsRedirection(ref _oldValue))
            {
                throw new Exception("Attempt to disable Wow64 FileSystem Redirection failed.", new System.ComponentModel.Win32Exception());
            }
        }

        public void Dispose()
        {
            if (!Is64BitOperatingSystem) return;
            
            if (!Wow64RevertWow64FsRedirection(_oldValue))
            {
                throw new Exception("Reversion of Wow64 FileSystem Redirection failed.", new System.ComponentModel.Win32Exception());
            }
        }

        public static bool InternalCheckIsWow64()
        {
            // The check runs only on version 5.1 and later; older versions count as not WOW64.
            if ((Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1) || Environment.OSVersion.Version.Major >= 6)
            {
                using (Process p = Process.GetCurrentProcess())
                {
                    bool retVal;

                    // A failing call is reported as not WOW64 and is not thrown.
                    if (!Kernel32.IsWow64Process(p.Handle, out retVal))
                    {
                        return false;
                    }

                    return retVal;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
