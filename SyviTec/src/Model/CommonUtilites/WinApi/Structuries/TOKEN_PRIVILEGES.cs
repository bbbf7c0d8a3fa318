using System.Runtime.InteropServices;

namespace SyviTec.Model.CommonUtilites.WinApi.Structuries
{
    /// <summary>
    /// Holds one privilege, the count that Privileges.TakePrivileges sets.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TOKEN_PRIVILEGES
    {
        public uint PrivilegeCount;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public LUID_AND_ATTRIBUTES[] Privileges;
    }
}
