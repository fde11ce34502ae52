using System;
using System.Drawing;
using System.Windows.Forms;
using PelsaTec.AutoUpgrader.DAL;
using PelsaTec.AutoUpgrader.Model;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 业务系统管理：列出 sys_SystemName，添加业务系统
    /// </summary>
    public class frmSystemNameManager : frmBase
    {
        private ListBox lstSystems;
        private Label lblSystemID;
        private TextBox txtSystemID;
        private Label lblSystemName;
        private TextBox txtSystemName;
        private Button btnAdd;
        private Button btnClose;

        public frmSystemNameManager()
        {
            InitializeComponent();
            LoadSystems();
        }

        /// <summary>
        /// Only names are listed. The IDs entered with them are not shown.
        /// </summary>
        private void LoadSystems()
        {
            lstSystems.Items.Clear();
            foreach (sys_SystemName item in new DBHelper().GetSystemInfo())
                lstSystems.Items.Add(item.SystemName);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Only the name is required. An empty ID is passed on as "".
            if (txtSystemName.Text.Trim() == "")
            {
                Msg.Warning("业务系统名称不能为空！");
                return;
            }
            try
            {
                new DBHelper().InsertSystem(new sys_SystemName { SystemID = txtSystemID.Text.Trim(), SystemName = txtSystemName.Text.Trim() });
                // The inputs are cleared and the list reloaded only after the insert succeeds. On
                // an exception the typed values stay for correction.
                txtSystemID.Text = "";
                txtSystemName.Text = "";
                LoadSystems();
            }
            catch (Exception ex)
            {
                Msg.ShowException(ex);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lstSystems = new ListBox();
            this.lblSystemID = new Label();
            this.txtSystemID = new TextBox();
            this.lblSystemName = new Label();
            this.txtSystemName = new TextBox();
            this.btnAdd = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // lstSystems
            // 
            this.lstSystems.Location = new Point(12, 12);
            this.lstSystems.Name = "lstSystems";
            this.lstSystems.Size = new Size(200, 220);
            // 
            // lblSystemID
            // 
            this.lblSystemID.AutoSize = true;
            this.lblSystemID.Location = new Point(225, 15);
            this.lblSystemID.Name = "lblSystemID";
            this.lblSystemID.Text = "系统编号：";
            // 
            // txtSystemID
            // 
            this.txtSystemID.Location = new Point(225, 38);
            this.txtSystemID.Name = "txtSystemID";
            this.txtSystemID.Size = new Size(180, 24);
            // 
            // lblSystemName
            // 
            this.lblSystemName.AutoSize = true;
            this.lblSystemName.Location = new Point(225, 75);
            this.lblSystemName.Name = "lblSystemName";
            this.lblSystemName.Text = "系统名称：";
            // 
            // txtSystemName
            // 
            this.txtSystemName.Location = new Point(225, 98);
            this.txtSystemName.Name = "txtSystemName";
            this.txtSystemName.Size = new Size(180, 24);
            // 
            // btnAdd
            // 
            this.btnAdd.Image = global::PelsaTec.AutoUpgrader.Properties.Resources.Save24;
            this.btnAdd.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnAdd.Location = new Point(225, 140);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(180, 38);
            this.btnAdd.Text = "添加";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnClose
            // 
            this.btnClose.Image = global::PelsaTec.AutoUpgrader.Properties.Resources.Close;
            this.btnClose.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnClose.Location = new Point(225, 192);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(180, 38);
            this.btnClose.Text = "关闭";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // frmSystemNameManager
            // 
            this.ClientSize = new Size(420, 245);
            this.Controls.Add(this.lstSystems);
            this.Controls.Add(this.lblSystemID);
            this.Controls.Add(this.txtSystemID);
            this.Controls.Add(this.lblSystemName);
            this.Controls.Add(this.txtSystemName);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSystemNameManager";
            this.Text = "业务系统管理";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
