using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 列出待升级的补丁包，询问是否升级
    /// </summary>
    public class frmPackageInfo : frmBase
    {
        private Label lblTitle;
        private ListView lvPackages;
        private Panel pnlBottom;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// Private, so the form is created only through Show. A missing CreationTime shows as a
        /// blank cell.
        /// </summary>
        private frmPackageInfo(List<DownloadFileInfo> items)
        {
            InitializeComponent();
            lblTitle.Text = string.Format("共有 {0} 个升级包，是否现在升级？", items.Count);
            foreach (DownloadFileInfo item in items)
            {
                string time = item.CreationTime.HasValue ? item.CreationTime.Value.ToString("yyyy-MM-dd HH:mm:ss") : "";
                lvPackages.Items.Add(new ListViewItem(new string[] { item.FileName, time, item.Remark }));
            }
        }

        /// <summary>
        /// 显示升级包信息，确定升级时返回 true
        /// </summary>
        public static bool Show(List<DownloadFileInfo> items)
        {
            // Returns true only for OK, from the Upgrade button or Enter. Cancel, Esc or closing
            // the window return false.
            using (frmPackageInfo frm = new frmPackageInfo(items))
                return frm.ShowDialog() == DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lvPackages = new ListView();
            this.pnlBottom = new Panel();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = DockStyle.Top;
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Padding = new Padding(12, 0, 0, 0);
            this.lblTitle.Size = new Size(560, 40);
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lvPackages
            // 
            this.lvPackages.Columns.Add("补丁文件", 200);
            this.lvPackages.Columns.Add("上传时间", 150);
            this.lvPackages.Columns.Add("说明", 200);
            this.lvPackages.Dock = DockStyle.Fill;
            this.lvPackages.FullRowSelect = true;
            this.lvPackages.Name = "lvPackages";
            this.lvPackages.View = View.Details;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Image = global::PelsaTec.AutoUpgrader.Properties.Resources.Upgrade;
            this.btnOk.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnOk.Location = new Point(300, 12);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(110, 38);
            this.btnOk.Text = "升级";
            this.btnOk.TextAlign = ContentAlignment.MiddleRight;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Image = global::PelsaTec.AutoUpgrader.Properties.Resources.Cancel;
            this.btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new Point(425, 12);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(110, 38);
            this.btnCancel.Text = "取消";
            this.btnCancel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = Color.FromArgb(64, 64, 64);
            this.pnlBottom.Controls.Add(this.btnOk);
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Dock = DockStyle.Bottom;
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new Size(560, 62);
            // 
            // frmPackageInfo
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(560, 320);
            this.Controls.Add(this.lvPackages);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlBottom);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPackageInfo";
            this.Text = "升级提示";
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
