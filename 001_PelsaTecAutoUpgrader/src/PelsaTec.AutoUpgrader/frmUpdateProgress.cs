/*
 * A borderless progress window that the upgrade drives through IProgressUI. GetInstance builds a
 * new form, and ShowUI shows it and sets the bar minimum. ShowTotalInfo, ShowCopyInfo and
 * ShowCopyIndex then update the labels and the bar as files are copied, and CloseUI closes the
 * window. Each update invalidates the changed control and calls Application.DoEvents, which
 * handles pending messages so the window repaints between updates without going back to the
 * message loop.
 */
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net.Sockets;
using PelsaTec.DB;
using PelsaTec.AutoUpgrader;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 升级进度界面.
    /// </summary>
    public class frmUpdateProgress : frmBase, IProgressUI
    {
        private IContainer components = null;
        private Label lAction;
        private Panel panel1;
        private PictureBox pictureBox1;
        private Label lFileCount;
        private Label lCurrent;
        private Panel pnlMain;
        public ProgressBar progressBar;
        private PictureBox pictureBox2;

        /// <summary>
        /// Prevents a default instance of the <see cref="frmUpdateProgress"/> class from being created.
        /// </summary>
        private frmUpdateProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <returns>frmUpdateProgress.</returns>
        public static IProgressUI GetInstance()
        {
            // Each call returns a new form. The private constructor makes this the only way to get
            // one.
            return new frmUpdateProgress();
        }

        /// <summary>
        /// 显示当前正在拷贝的文件.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void ShowCopyInfo(string filePath)
        {
            this.lAction.Text = "正在拷贝文件 ... " + filePath;
            this.lAction.Invalidate();
            Application.DoEvents();
        }

        /// <summary>
        /// 为完成拷贝的文件数刷新进度条.
        /// </summary>
        /// <param name="current">The current.</param>
        /// <param name="total">The total.</param>
        public void ShowCopyIndex(int current, int total)
        {
            this.lCurrent.Text = string.Format("完成拷贝文件数:{0}/{1}", current.ToString(),total.ToString());
            this.lCurrent.Invalidate();
            // Maximum is set before Value because Value must stay within Minimum..Maximum. For
            // example, current 3 of total 5 sets Maximum to 5 and then Value to 3. A current
            // outside 0..total throws ArgumentOutOfRangeException.
            this.progressBar.Maximum = total;
            this.progressBar.Value = current;
            this.progressBar.Invalidate();
            Application.DoEvents();
        }

        /// <summary>
        /// 显示等待拷贝的文件总数.
        /// </summary>
        /// <param name="total">The total.</param>
        public void ShowTotalInfo(int total)
        {
            this.lFileCount.Text = "总共需要更新的文件数量:" + total.ToString() + "个";
            this.lFileCount.Invalidate();
            Application.DoEvents();
        }

        /// <summary>
        /// Shows the progress form.
        /// </summary>
        public void ShowUI()
        {
            this.Show();
            // Minimum is fixed at 0 here, so ShowCopyIndex only needs to set Maximum and Value.
            this.progressBar.Minimum = 0;
            Application.DoEvents();
        }

        /// <summary>
        /// 关闭进度界面.
        /// </summary>
        public void CloseUI()
        {
            // Closing a form opened with Show also disposes it, so this instance cannot be shown
            // again. Get a new one from GetInstance.
            this.Close();
        }

        /// <summary>
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if managed resources should be disposed; otherwise, <see langword="false"/>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ControlBox false and FormBorderStyle None give the window no title bar or close box.
        /// </summary>
        private void InitializeComponent()
        {
            this.lAction = new Label();
            this.progressBar = new ProgressBar();
            this.panel1 = new Panel();
            this.lFileCount = new Label();
            this.pictureBox1 = new PictureBox();
            this.lCurrent = new Label();
            this.pnlMain = new Panel();
            this.pictureBox2 = new PictureBox();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlMain.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // lAction
            // 
            this.lAction.AutoSize = true;
            this.lAction.Font = new Font("Tahoma", 10F);
            this.lAction.Location = new Point(27, 96);
            this.lAction.Margin = new Padding(4, 0, 4, 0);
            this.lAction.Name = "lAction";
            this.lAction.Size = new Size(68, 20);
            this.lAction.TabIndex = 0;
            this.lAction.Text = "正在拷贝文件";
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(24, 53);
            this.progressBar.Margin = new Padding(4, 5, 4, 5);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(597, 38);
            this.progressBar.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lFileCount);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Font = new Font("Microsoft Sans Serif", 10F);
            this.panel1.ForeColor = SystemColors.AppWorkspace;
            this.panel1.Location = new Point(19, 134);
            this.panel1.Margin = new Padding(4, 5, 4, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(613, 55);
            this.panel1.TabIndex = 2;
            // 
            // lFileCount
            // 
            this.lFileCount.AutoSize = true;
            this.lFileCount.Font = new Font("Tahoma", 10F);
            this.lFileCount.ForeColor = Color.FromArgb(192, 64, 0);
            this.lFileCount.Location = new Point(61, 19);
            this.lFileCount.Margin = new Padding(4, 0, 4, 0);
            this.lFileCount.Name = "lFileCount";
            this.lFileCount.Size = new Size(264, 20);
            this.lFileCount.TabIndex = 1;
            this.lFileCount.Text = "总共需要更新的文件数量:";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = PelsaTec.AutoUpgrader.Properties.Resources.Info;
            this.pictureBox1.Location = new Point(16, 13);
            this.pictureBox1.Margin = new Padding(4, 5, 4, 5);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(34, 32);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lCurrent
            // 
            this.lCurrent.AutoSize = true;
            this.lCurrent.Font = new Font("Tahoma", 10F);
            this.lCurrent.Location = new Point(75, 17);
            this.lCurrent.Margin = new Padding(4, 0, 4, 0);
            this.lCurrent.Name = "lCurrent";
            this.lCurrent.Size = new Size(82, 20);
            this.lCurrent.TabIndex = 3;
            this.lCurrent.Text = "完成拷贝文件数:";
            // 
            // pnlMain
            // 
            this.pnlMain.BorderStyle = BorderStyle.FixedSingle;
            this.pnlMain.Controls.Add(this.progressBar);
            this.pnlMain.Controls.Add(this.lCurrent);
            this.pnlMain.Controls.Add(this.pictureBox2);
            this.pnlMain.Controls.Add(this.lAction);
            this.pnlMain.Controls.Add(this.panel1);
            this.pnlMain.Dock = DockStyle.Fill;
            this.pnlMain.Location = new Point(0, 0);
            this.pnlMain.Margin = new Padding(4, 5, 4, 5);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new Size(651, 217);
            this.pnlMain.TabIndex = 4;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = PelsaTec.AutoUpgrader.Properties.Resources.Upgrade;
            this.pictureBox2.Location = new Point(24, 10);
            this.pictureBox2.Margin = new Padding(4, 5, 4, 5);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(32, 32);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 0;
            this.pictureBox2.TabStop = false;
            // 
            // frmUpdateProgress
            // 
            this.AutoScaleDimensions = new SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(651, 217);
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Margin = new Padding(4, 8, 4, 8);
            this.MaximizeBox = false;
            this.Name = "frmUpdateProgress";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "系统升级";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            ((ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
