using System.Runtime.InteropServices;

namespace SyviTec.Model.CommonUtilites.WinApi.Structuries
{
    [StructLayout(LayoutKind.Sequential)]
    public struct LUID_AND_ATTRIBUTES
    {
        public LUID Luid;
        public uint Attributes;
    }
}
