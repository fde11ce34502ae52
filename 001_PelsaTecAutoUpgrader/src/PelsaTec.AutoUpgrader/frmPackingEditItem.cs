/*
 * A modal dialog that edits the location of one package file item in two parts: a location picked
 * from a drop-down list and a file name typed in a text box. The constructor fills the picker,
 * splits the item's current FileLocation with FileLocation.Split and shows the parts. OK joins
 * them back and writes the result onto the same item object, so the caller sees the change once
 * Execute returns. Cancel closes the dialog and leaves the item as it was.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Drawing;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// </summary>
    public class frmPackingEditItem : frmBase
    {
        /// <summary>
        /// </summary>
        PackageFileItem packageFileItem = null;

        private IContainer components = null;
        private Button btnOk;
        private Button btnCancel;
        private Label label1;
        private ComboBox cbPath;
        private TextBox txFileName;
        private Panel panel1;

        /// <summary>
        /// Initializes a new instance of the <see cref="frmPackingEditItem"/> class.
        /// </summary>
        private frmPackingEditItem(PackageFileItem fileItem)
        {
            InitializeComponent();
            FileLocation.LoadPicker(this.cbPath);
            packageFileItem = fileItem;
            // When Split gives two parts, the first goes to the picker and the second to the name
            // box. Any other count puts the first part in the name box and selects the first
            // picker entry.
            string[] ss = FileLocation.Split(fileItem.FileLocation);
            
            if (ss.Length == 2)
            {
                this.cbPath.Text = ss[0];
                this.txFileName.Text = ss[1];
            }
            else
            {
                this.cbPath.SelectedIndex = 0;
                this.txFileName.Text = ss[0];
            }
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
        /// 编辑文件信息.
        /// </summary>
        /// <param name="fileItem">The file item.</param>
        public static void Execute(PackageFileItem fileItem)
        {
            // The form is disposed as soon as the dialog closes. The dialog result is not read,
            // because the item is edited in place.
            using (frmPackingEditItem frm = new frmPackingEditItem(fileItem))
                frm.ShowDialog();
        }

        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the btnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // With a null item, OK does nothing and the dialog stays open.
            if (packageFileItem != null)
            {
                // Spaces are trimmed and backslashes removed before the test, so a name made only
                // of spaces or backslashes counts as empty.
                if (this.txFileName.Text.Trim().Replace(@"\","") == "")
                {
                    Msg.ShowError("文件名不能为空");
                    txFileName.Focus();
                    return;
                }
                // Path.Combine with a leading backslash puts a separator in front of the name:
                // picker "P" and name "a.dll" give "P\a.dll". A name that already starts with a
                // backslash is returned unchanged by Path.Combine, so the result is still
                // "P\a.dll" with no doubled separator.
                packageFileItem.FileLocation = this.cbPath.Text 
                                    + Path.Combine(@"\",this.txFileName.Text);
                this.Close();
            }
        }

        private void cbPath_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Creates and lays out the controls and wires their handlers. cbPath uses DropDownList
        /// style, so the location can only be one of the entries that LoadPicker added.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.label1 = new Label();
            this.cbPath = new ComboBox();
            this.txFileName = new TextBox();
            this.btnOk = new Button();
            this.panel1 = new Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Image = PelsaTec.AutoUpgrader.Properties.Resources.Cancel;
            this.btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new Point(333, 24);
            this.btnCancel.Margin = new Padding(3, 4, 3, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Padding = new Padding(0, 0, 7, 0);
            this.btnCancel.Size = new Size(99, 38);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            this.btnCancel.TextAlign = ContentAlignment.MiddleRight;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 37);
            this.label1.Name = "label1";
            this.label1.Size = new Size(79, 20);
            this.label1.TabIndex = 3;
            this.label1.Text = "文件位置:";
            // 
            // cbPath
            // 
            this.cbPath.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPath.DropDownWidth = 130;
            this.cbPath.FormattingEnabled = true;
            this.cbPath.Location = new Point(97, 34);
            this.cbPath.Margin = new Padding(3, 4, 3, 4);
            this.cbPath.Name = "cbPath";
            this.cbPath.Size = new Size(155, 27);
            this.cbPath.TabIndex = 4;
            this.cbPath.SelectedIndexChanged += new EventHandler(this.cbPath_SelectedIndexChanged);
            // 
            // txFileName
            // 
            this.txFileName.Location = new Point(255, 36);
            this.txFileName.Margin = new Padding(3, 4, 3, 4);
            this.txFileName.Name = "txFileName";
            this.txFileName.Size = new Size(362, 24);
            this.txFileName.TabIndex = 5;
            // 
            // btnOk
            // 
            this.btnOk.Image = PelsaTec.AutoUpgrader.Properties.Resources.OK;
            this.btnOk.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnOk.Location = new Point(218, 24);
            this.btnOk.Margin = new Padding(3, 4, 3, 4);
            this.btnOk.Name = "btnOk";
            this.btnOk.Padding = new Padding(0, 0, 7, 0);
            this.btnOk.Size = new Size(99, 38);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "确定";
            this.btnOk.TextAlign = ContentAlignment.MiddleRight;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.FromArgb(64, 64, 64);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOk);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 101);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(629, 96);
            this.panel1.TabIndex = 6;
            // 
            // frmPackingEditItem
            // 
            this.AutoScaleDimensions = new SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(629, 197);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txFileName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbPath);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Margin = new Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "frmPackingEditItem";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "编辑文件";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
