/*
 * Holds Win32 window message and hit-test codes as static read-only integers, of which only the
 * first two are visible outside the class.
 */
using System.Windows.Forms;

namespace SyviTec.Model.CommonUtilites.WinApi
{
    public static class WindowsMessages
    {
        public static readonly int WM_NCLBUTTONDOWN = 0xA1;
        public static readonly int HT_CAPTION = 0x2;
        
        static readonly int WM_NCHITTEST = 0x84;
        static readonly int HTCLIENT = 0x1;
        static readonly int HTCAPTION = 0x2;
    }
}
