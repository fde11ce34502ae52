using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PelsaTec.AutoUpgrader.Core;
using PelsaTec.Net;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 主界面：参数设置、生成并上传补丁、上传升级程序、检查更新、回滚
    /// </summary>
    public class frmMain : Form
    {
        private Button btnConfig;
        private Button btnCommandPatch;
        private Button btnFilePatch;
        private Button btnUploadUpgrader;
        private Button btnCheckUpdate;
        private Button btnRollback;

        public frmMain()
        {
            InitializeComponent();
            this.Text = Global.PROGRAM_NAME + " " + Global.PROGRAM_VERSION;
        }

        private void btnConfig_Click(object sender, EventArgs e)
        {
            new frmDBConfig().ShowDialog();
        }

        private void btnCommandPatch_Click(object sender, EventArgs e)
        {
            frmPackingCommand.Execute();
        }

        /// <summary>
        /// 选择文件，编辑每个文件的位置，打成一个文件包上传
        /// </summary>
        private void btnFilePatch_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Multiselect = true;
            if (ofd.ShowDialog() != DialogResult.OK) return;

            PackageFile package = new PackageFile(PackageFile.GeneratePackageVersion());
            package.PackageType = PackageType.File;
            package.Remark = "文件补丁";
            foreach (string fileName in ofd.FileNames)
            {
                byte[] body = File.ReadAllBytes(fileName);
                PackageFileItem item = new PackageFileItem
                {
                    FileName = Path.GetFileName(fileName),
                    FileBody = body,
                    FileSize = body.Length,
                    CreateDate = DateTime.Now,
                    FileLocation = FileLocation.AppPath + "\\" + Path.GetFileName(fileName)
                };
                frmPackingEditItem.Execute(item);
                package.Files.Add(item);
            }

            string file = Path.Combine(Application.StartupPath, "Packing", package.PackingNo + ".zip");
            // If Packing returns false, nothing is uploaded and no message is shown.
            if (package.Packing(package.PackingNo, true, file))
            {
                bool upresult = new PackageUploader().AddFile(UpgraderConfig.Default.SystemName, package.PackingNo, file, package.Remark);
                // The zip under Packing is deleted after the upload attempt, whether the upload
                // succeeded or not.
                File.Delete(file);
                if (upresult)
                    Msg.ShowInformation("上传补丁文件：" + package.Remark);
                else
                    Msg.ShowError("上传补丁文件失败：" + package.Remark);
            }
        }

        private void btnUploadUpgrader_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            if (ofd.ShowDialog() != DialogResult.OK) return;

            IDownloader downloader = UpgraderController.CreateDownloader();
            // Returns silently when the connection test fails.
            if (!downloader.TestConnection()) return;
            UpgraderFileInfo fileInfo = new UpgraderFileInfo
            {
                UpgraderName = Path.GetFileName(ofd.FileName),
                FileBody = File.ReadAllBytes(ofd.FileName),
                VersionNo = PackageFile.GeneratePackageVersion(),
                UploadUser = Environment.UserName
            };
            // Only a positive return counts as a successful upload.
            if (downloader.UploadUpgrader(fileInfo) > 0)
                Msg.ShowInformation("上传升级程序成功，版本号：" + fileInfo.VersionNo);
            else
                Msg.ShowError("上传升级程序失败！");
        }

        private void btnCheckUpdate_Click(object sender, EventArgs e)
        {
            IDownloader downloader = UpgraderController.CreateDownloader();
            if (!downloader.TestConnection()) return;
            downloader.ProgressUI = frmUpdateProgress.GetInstance();
            // Passes an empty argument list.
            UpgraderController.ExecuteByMainProgramCall(downloader, new string[0]);
        }

        private void btnRollback_Click(object sender, EventArgs e)
        {
            string versionNo;
            if (!UpgraderRollback.Instance.IsExistsRoolback(out versionNo))
            {
                Msg.ShowInformation("没有可以回滚的文件！");
                return;
            }
            int count = UpgraderRollback.Instance.Roolback();
            Msg.ShowInformation(string.Format("回滚完成，共回滚{0}个文件", count));
        }

        /// <summary>
        /// Lays out three buttons per row: index % 3 gives the column and index / 3 the row. For
        /// example, index 5 gives (20+2*170, 20+1*80) = (360, 100).
        /// </summary>
        private Button NewButton(string name, string text, int index, EventHandler click)
        {
            Button button = new Button();
            button.Location = new Point(20 + (index % 3) * 170, 20 + (index / 3) * 80);
            button.Name = name;
            button.Size = new Size(150, 60);
            button.Text = text;
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.btnConfig = NewButton("btnConfig", "参数设置", 0, this.btnConfig_Click);
            this.btnCommandPatch = NewButton("btnCommandPatch", "命令补丁", 1, this.btnCommandPatch_Click);
            this.btnFilePatch = NewButton("btnFilePatch", "文件补丁", 2, this.btnFilePatch_Click);
            this.btnUploadUpgrader = NewButton("btnUploadUpgrader", "上传升级程序", 3, this.btnUploadUpgrader_Click);
            this.btnCheckUpdate = NewButton("btnCheckUpdate", "检查更新", 4, this.btnCheckUpdate_Click);
            this.btnRollback = NewButton("btnRollback", "回滚", 5, this.btnRollback_Click);
            this.ClientSize = new Size(530, 180);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
