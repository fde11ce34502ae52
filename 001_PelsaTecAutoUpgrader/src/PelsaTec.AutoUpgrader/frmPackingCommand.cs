/*
 * A modal WinForms dialog gathers two kinds of client commands: file paths to delete and one
 * executable to run. Both the Generate button and Execute turn the current text-box contents into
 * command packages through GetPackageFiles. Generate zips each package under the startup folder's
 * Packing directory, uploads it with PackageUploader, deletes the local zip and closes the dialog.
 * Execute shows the dialog modally and returns whatever packages the text boxes still describe
 * once it closes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PelsaTec.Net;

namespace PelsaTec.AutoUpgrader
{
    public class frmPackingCommand : frmBase
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txtCmdDelete;
        private System.Windows.Forms.Button btnGenerate;
        private System.Windows.Forms.Label lblDeleteTitle;
        private System.Windows.Forms.Label lblDeleteWarning;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageDelete;
        private System.Windows.Forms.TabPage tabPageProgram;
        private System.Windows.Forms.Label lblDeleteExample;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.PictureBox picDelete;
        private System.Windows.Forms.Label lblDeleteDescription;
        private System.Windows.Forms.PictureBox picProgram;
        private System.Windows.Forms.Label lblProgramTitle;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblProgram;
        private System.Windows.Forms.TextBox txtCmdProgram;
        private System.Windows.Forms.Panel pnlBottom;

        private frmPackingCommand()
        {
            //
            // 必需的设计器支持
            //
            InitializeComponent();
        }

        /// <summary>
        /// Blocks until the dialog closes, then reads the text boxes inside the using block, before
        /// the form is disposed.
        /// </summary>
        public static List<PackageFile> Execute()
        {
            using (frmPackingCommand frm = new frmPackingCommand())
            {
                frm.ShowDialog();
                return frm.GetPackageFiles();
            }
            
        }

        private List<PackageFile> GetPackageFiles()
        {
            List<PackageFile> list = new List<PackageFile>();
            // The whole trimmed multiline text, one path per line, goes into a single
            // CmdDeleteFile in one package.
            if (this.txtCmdDelete.Text.Trim() != "")
            {
                // Each package gets its own version from GeneratePackageVersion, which also serves
                // as its PackingNo when zipping.
                PackageFile deletePackage = new PackageFile(PackageFile.GeneratePackageVersion());
                deletePackage.PackageType = PackageType.Command;
                deletePackage.Remark = "执行删除操作";
                deletePackage.Files.Add(new CmdDeleteFile(this.txtCmdDelete.Text.Trim()));
                list.Add(deletePackage);
            }
            // The program package is added only if the path exists on this machine; otherwise it
            // is silently left out.
            if (this.txtCmdProgram.Text.Trim() != "" && System.IO.File.Exists(this.txtCmdProgram.Text))
            {
                PackageFile programPackage = new PackageFile(PackageFile.GeneratePackageVersion());
                programPackage.PackageType = PackageType.Command;
                programPackage.Remark = "执行程序操作";
                programPackage.Files.Add(new CmdRunProgram(this.txtCmdProgram.Text.Trim()));
                list.Add(programPackage);
            }
            // Holds zero, one or two packages, with the delete package always ahead of the program
            // package.
            return list;
        }
        private void btnGenerate_Click(object sender, EventArgs e)
        {
            StringBuilder msg = new StringBuilder();
            List<PackageFile> list = this.GetPackageFiles();
            if (list.Count > 0)
            {
                foreach (PackageFile p in list)
                {
                    // For example, PackingNo 5 gives StartupPath\Packing\5.zip.
                    string file = System.Windows.Forms.Application.StartupPath + @"\Packing\" + p.PackingNo + ".zip";
                    // If packing fails, that package adds no line to the message and is not
                    // uploaded.
                    if (p.Packing(p.PackingNo, true, file))
                    {
                        bool upresult = new PackageUploader().AddFile( UpgraderConfig.Default.SystemName, p.PackingNo,
                            file, p.Remark );
                        if (upresult)
                            msg.AppendLine("上传补丁文件："+p.Remark);
                        else
                            msg.AppendLine("上传补丁文件失败：" + p.Remark);
                        // The zip is removed whether or not the upload succeeded.
                        System.IO.File.Delete(file);
                    }
                }
                Msg.ShowInformation(msg.ToString());
                // Reached only when at least one package was built; the summary lists one line per
                // upload attempt.
                this.Close();
            }
            else
            {
                // With both inputs empty or invalid, the dialog stays open.
                Msg.Warning("没有任何内容！");
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "可执行文件|*.exe";
                // Cancelling the dialog keeps the earlier path.
                if (System.Windows.Forms.DialogResult.OK == ofd.ShowDialog())
                    this.txtCmdProgram.Text = ofd.FileName;
            }
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the delete and program tabs above a docked bottom panel, and wires the
        /// Generate, Close and Browse buttons to their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCmdDelete = new System.Windows.Forms.TextBox();
            this.lblDeleteTitle = new System.Windows.Forms.Label();
            this.lblDeleteWarning = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageDelete = new System.Windows.Forms.TabPage();
            this.picDelete = new System.Windows.Forms.PictureBox();
            this.lblDeleteDescription = new System.Windows.Forms.Label();
            this.lblDeleteExample = new System.Windows.Forms.Label();
            this.tabPageProgram = new System.Windows.Forms.TabPage();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblProgram = new System.Windows.Forms.Label();
            this.txtCmdProgram = new System.Windows.Forms.TextBox();
            this.picProgram = new System.Windows.Forms.PictureBox();
            this.lblProgramTitle = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnGenerate = new System.Windows.Forms.Button();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.tabControl1.SuspendLayout();
            this.tabPageDelete.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picDelete)).BeginInit();
            this.tabPageProgram.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picProgram)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtCmdDelete
            // 
            this.txtCmdDelete.Font = new System.Drawing.Font("Tahoma", 12F);
            this.txtCmdDelete.Location = new System.Drawing.Point(26, 75);
            this.txtCmdDelete.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtCmdDelete.Multiline = true;
            this.txtCmdDelete.Name = "txtCmdDelete";
            this.txtCmdDelete.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtCmdDelete.Size = new System.Drawing.Size(534, 276);
            this.txtCmdDelete.TabIndex = 0;
            // 
            // lblDeleteTitle
            // 
            this.lblDeleteTitle.AutoSize = true;
            this.lblDeleteTitle.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblDeleteTitle.Location = new System.Drawing.Point(82, 11);
            this.lblDeleteTitle.Name = "lblDeleteTitle";
            this.lblDeleteTitle.Size = new System.Drawing.Size(115, 14);
            this.lblDeleteTitle.TabIndex = 2;
            this.lblDeleteTitle.Text = "删除客户端文件";
            // 
            // lblDeleteWarning
            // 
            this.lblDeleteWarning.AutoSize = true;
            this.lblDeleteWarning.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblDeleteWarning.Location = new System.Drawing.Point(216, 8);
            this.lblDeleteWarning.Name = "lblDeleteWarning";
            this.lblDeleteWarning.Size = new System.Drawing.Size(275, 60);
            this.lblDeleteWarning.TabIndex = 3;
            this.lblDeleteWarning.Text = "注意：删除的文件无法恢复，\r\n请确认文件路径正确。";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageDelete);
            this.tabControl1.Controls.Add(this.tabPageProgram);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(597, 422);
            this.tabControl1.TabIndex = 5;
            // 
            // tabPageDelete
            // 
            this.tabPageDelete.Controls.Add(this.picDelete);
            this.tabPageDelete.Controls.Add(this.txtCmdDelete);
            this.tabPageDelete.Controls.Add(this.lblDeleteDescription);
            this.tabPageDelete.Controls.Add(this.lblDeleteTitle);
            this.tabPageDelete.Controls.Add(this.lblDeleteExample);
            this.tabPageDelete.Controls.Add(this.lblDeleteWarning);
            this.tabPageDelete.Location = new System.Drawing.Point(4, 28);
            this.tabPageDelete.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabPageDelete.Name = "tabPageDelete";
            this.tabPageDelete.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabPageDelete.Size = new System.Drawing.Size(589, 390);
            this.tabPageDelete.TabIndex = 0;
            this.tabPageDelete.Text = "删除文件";
            // 
            // picDelete
            // 
            this.picDelete.Image = global::PelsaTec.AutoUpgrader.Properties.Resources.CommandDelete;
            this.picDelete.Location = new System.Drawing.Point(21, 8);
            this.picDelete.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picDelete.Name = "picDelete";
            this.picDelete.Size = new System.Drawing.Size(61, 60);
            this.picDelete.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picDelete.TabIndex = 4;
            this.picDelete.TabStop = false;
            // 
            // lblDeleteDescription
            // 
            this.lblDeleteDescription.AutoSize = true;
            this.lblDeleteDescription.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblDeleteDescription.ForeColor = System.Drawing.Color.Green;
            this.lblDeleteDescription.Location = new System.Drawing.Point(93, 39);
            this.lblDeleteDescription.Name = "lblDeleteDescription";
            this.lblDeleteDescription.Size = new System.Drawing.Size(84, 14);
            this.lblDeleteDescription.TabIndex = 2;
            this.lblDeleteDescription.Text = "每行一个文件";
            // 
            // lblDeleteExample
            // 
            this.lblDeleteExample.AutoSize = true;
            this.lblDeleteExample.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblDeleteExample.Location = new System.Drawing.Point(26, 359);
            this.lblDeleteExample.Name = "lblDeleteExample";
            this.lblDeleteExample.Size = new System.Drawing.Size(271, 20);
            this.lblDeleteExample.TabIndex = 3;
            this.lblDeleteExample.Text = "文件路径相对于程序安装目录";
            // 
            // tabPageProgram
            // 
            this.tabPageProgram.Controls.Add(this.btnBrowse);
            this.tabPageProgram.Controls.Add(this.lblProgram);
            this.tabPageProgram.Controls.Add(this.txtCmdProgram);
            this.tabPageProgram.Controls.Add(this.picProgram);
            this.tabPageProgram.Controls.Add(this.lblProgramTitle);
            this.tabPageProgram.Location = new System.Drawing.Point(4, 23);
            this.tabPageProgram.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabPageProgram.Name = "tabPageProgram";
            this.tabPageProgram.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabPageProgram.Size = new System.Drawing.Size(589, 466);
            this.tabPageProgram.TabIndex = 1;
            this.tabPageProgram.Text = "执行程序";
            // 
            // btnBrowse
            // 
            this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnBrowse.Image = global::PelsaTec.AutoUpgrader.Properties.Resources.Browse;
            this.btnBrowse.Location = new System.Drawing.Point(537, 134);
            this.btnBrowse.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(27, 31);
            this.btnBrowse.TabIndex = 10;
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblProgram
            // 
            this.lblProgram.AutoSize = true;
            this.lblProgram.Location = new System.Drawing.Point(21, 138);
            this.lblProgram.Name = "lblProgram";
            this.lblProgram.Size = new System.Drawing.Size(79, 20);
            this.lblProgram.TabIndex = 8;
            this.lblProgram.Text = "执行程序：";
            // 
            // txtCmdProgram
            // 
            this.txtCmdProgram.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtCmdProgram.Location = new System.Drawing.Point(103, 134);
            this.txtCmdProgram.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtCmdProgram.Name = "txtCmdProgram";
            this.txtCmdProgram.Size = new System.Drawing.Size(427, 23);
            this.txtCmdProgram.TabIndex = 9;
            // 
            // picProgram
            // 
            this.picProgram.Image = global::PelsaTec.AutoUpgrader.Properties.Resources.CommandProgram;
            this.picProgram.Location = new System.Drawing.Point(31, 27);
            this.picProgram.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picProgram.Name = "picProgram";
            this.picProgram.Size = new System.Drawing.Size(61, 60);
            this.picProgram.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picProgram.TabIndex = 6;
            this.picProgram.TabStop = false;
            // 
            // lblProgramTitle
            // 
            this.lblProgramTitle.AutoSize = true;
            this.lblProgramTitle.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold);
            this.lblProgramTitle.Location = new System.Drawing.Point(98, 39);
            this.lblProgramTitle.Name = "lblProgramTitle";
            this.lblProgramTitle.Size = new System.Drawing.Size(342, 24);
            this.lblProgramTitle.TabIndex = 5;
            this.lblProgramTitle.Text = "升级后在客户端执行程序";
            // 
            // btnClose
            // 
            this.btnClose.Image = global::PelsaTec.AutoUpgrader.Properties.Resources.Close;
            this.btnClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnClose.Location = new System.Drawing.Point(306, 18);
            this.btnClose.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.btnClose.Size = new System.Drawing.Size(128, 50);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "关闭";
            this.btnClose.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnGenerate
            // 
            this.btnGenerate.Image = global::PelsaTec.AutoUpgrader.Properties.Resources.Generate;
            this.btnGenerate.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnGenerate.Location = new System.Drawing.Point(154, 18);
            this.btnGenerate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.btnGenerate.Size = new System.Drawing.Size(127, 50);
            this.btnGenerate.TabIndex = 1;
            this.btnGenerate.Text = "生成补丁";
            this.btnGenerate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnGenerate.UseVisualStyleBackColor = true;
            this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.pnlBottom.Controls.Add(this.btnClose);
            this.pnlBottom.Controls.Add(this.btnGenerate);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 420);
            this.pnlBottom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(597, 88);
            this.pnlBottom.TabIndex = 6;
            // 
            // frmPackingCommand
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(597, 508);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.tabControl1);
            this.Margin = new System.Windows.Forms.Padding(3, 7, 3, 7);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPackingCommand";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "生成命令补丁";
            this.tabControl1.ResumeLayout(false);
            this.tabPageDelete.ResumeLayout(false);
            this.tabPageDelete.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picDelete)).EndInit();
            this.tabPageProgram.ResumeLayout(false);
            this.tabPageProgram.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picProgram)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
