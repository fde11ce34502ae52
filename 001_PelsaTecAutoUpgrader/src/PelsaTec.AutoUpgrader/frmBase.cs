using System.Windows.Forms;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 对话框窗体基类
    /// </summary>
    public class frmBase : Form
    {
        public frmBase()
        {
            // Dialogs derived from this open centred on screen and stay out of the taskbar.
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
        }
    }
}
