using System.Runtime.InteropServices;

namespace SyviTec.Model.CommonUtilites.WinApi.Structuries
{
    [StructLayout(LayoutKind.Sequential)]
    public struct LUID
    {
        public uint LowPart;
        public int HighPart;
    }
}
