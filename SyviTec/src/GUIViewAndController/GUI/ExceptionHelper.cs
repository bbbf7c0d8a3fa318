using System.Windows.Forms;

namespace SyviTec.GUIViewAndController.GUI
{
    public static class ExceptionHelper
    {
        public static void ShowErrorMessage(string message)
        {
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
