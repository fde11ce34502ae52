using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Versioning;
using System.Drawing;
using System.Windows.Forms;

namespace PelsaTec.AutoUpgrader
{
    public partial class frmDBConfig
    {
		private System.ComponentModel.IContainer components = null;
		private Button btnSave;
		private GroupBox groupBox2;
		private Label label2;
		private TextBox txtServer;
		private TextBox txtUserId;
		private Label label19;
		private Label label18;
		private TextBox txtPassword;
		private Label label17;
		private TextBox txtSQLDB;
		private Button btnResetDB;
		private Label label11;
		private TextBox txtPath;
		private Label label12;
		private Label label13;
		private Button btnDiagnose;
		private Label label10;
		private Label label16;
		private Label label15;
		private TextBox txtPort;
		private Label label14;
		private ComboBox cmbDBType;
		private Label label9;
		private Label label1;
		private Label label3;
		private CheckBox chkRandom;
		private Label label4;
		private Panel panel1;
		private Button button3;
		private ComboBox cmbSystemName;
		private CheckBox chkRollback;
		[DebuggerNonUserCode()]
		public frmDBConfig()
		{
            UpgraderConfig.SwitchCultureInfo(CultureType.zh_CN);
			//This call is required by the designer.
			InitializeComponent();
		}
		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmDBConfig));
			this.groupBox2 = new GroupBox();
			this.button3 = new Button();
			this.chkRollback = new CheckBox();
			this.chkRandom = new CheckBox();
			this.label9 = new Label();
			this.cmbSystemName = new ComboBox();
			this.cmbDBType = new ComboBox();
			this.label10 = new Label();
			this.txtPort = new TextBox();
			this.label16 = new Label();
			this.label15 = new Label();
			this.label14 = new Label();
			this.label4 = new Label();
			this.txtServer = new TextBox();
			this.txtUserId = new TextBox();
			this.label19 = new Label();
			this.label18 = new Label();
			this.txtPassword = new TextBox();
			this.label17 = new Label();
			this.txtSQLDB = new TextBox();
			this.btnResetDB = new Button();
			this.btnDiagnose = new Button();
			this.txtPath = new TextBox();
			this.label13 = new Label();
			this.label2 = new Label();
			this.label1 = new Label();
			this.btnSave = new Button();
			this.label11 = new Label();
			this.panel1 = new Panel();
			this.label12 = new Label();
			this.label3 = new Label();
            this.groupBox2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			//
			//groupBox2
			//
			this.groupBox2.Controls.Add(this.button3);
			this.groupBox2.Controls.Add(this.chkRollback);			
			this.groupBox2.Controls.Add(this.label9);
			this.groupBox2.Controls.Add(this.chkRandom);
			this.groupBox2.Controls.Add(this.cmbSystemName);
			this.groupBox2.Controls.Add(this.cmbDBType);
			this.groupBox2.Controls.Add(this.label10);
			this.groupBox2.Controls.Add(this.txtPort);
			this.groupBox2.Controls.Add(this.label16);
			this.groupBox2.Controls.Add(this.label15);
			this.groupBox2.Controls.Add(this.label14);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.txtServer);
			this.groupBox2.Controls.Add(this.txtUserId);
			this.groupBox2.Controls.Add(this.label19);
			this.groupBox2.Controls.Add(this.label18);
			this.groupBox2.Controls.Add(this.txtPassword);
			this.groupBox2.Controls.Add(this.label17);
			this.groupBox2.Controls.Add(this.txtSQLDB);
			this.groupBox2.Controls.Add(this.label12);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Controls.Add(this.btnDiagnose);
			this.groupBox2.Controls.Add(this.txtPath);
			this.groupBox2.Controls.Add(this.label13);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Location = new Point(0, 0);
			this.groupBox2.Margin = new Padding(8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Padding = new Padding(4, 5, 4, 5);
			this.groupBox2.Size = new Size(639, 424);
			this.groupBox2.TabIndex = 9;
			this.groupBox2.TabStop = false;
			this.groupBox2.Tag = "";
			this.groupBox2.Text = "自动升级服务配置(&N)：";
			//
			//button3
			//
			this.button3.Location = new Point(314, 252);
			this.button3.Name = "button3";
			this.button3.Size = new Size(30, 29);
			this.button3.TabIndex = 39;
			this.button3.Text = "...";
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			//
			//chkRandom
			//
			this.chkRandom.AutoSize = true;
			this.chkRandom.Checked = true;
			this.chkRandom.CheckState = CheckState.Checked;
			this.chkRandom.Enabled = false;
			this.chkRandom.ForeColor = Color.Gray;
			this.chkRandom.Location = new Point(125, 365);
			this.chkRandom.Margin = new Padding(4, 5, 4, 5);
			this.chkRandom.Name = "chkRandom";
			this.chkRandom.Size = new Size(196, 24);
			this.chkRandom.TabIndex = 10;
			this.chkRandom.Text = "随机获取应用服务器地址";
			this.chkRandom.UseVisualStyleBackColor = true;

			//chkRollback
			//
			this.chkRollback.AutoSize = true;
			this.chkRollback.Checked = true;
			this.chkRollback.CheckState = CheckState.Checked;
			this.chkRollback.Location = new Point(125, 393);
			this.chkRollback.Margin = new Padding(4, 5, 4, 5);
			this.chkRollback.Name = "chkRollback";
			this.chkRollback.Size = new Size(294, 24);
			this.chkRollback.TabIndex = 10;
			this.chkRollback.Text = "升级失败网站回滚到升级前的时间点";
			this.chkRollback.UseVisualStyleBackColor = true;

			//label9
			//
			this.label9.AutoSize = true;
			this.label9.Location = new Point(20, 43);
			this.label9.Margin = new Padding(4, 0, 4, 0);
			this.label9.Name = "label9";
			this.label9.Size = new Size(93, 20);
			this.label9.TabIndex = 38;
			this.label9.Text = "数据库类型：";
			//
			//cmbSystemName
			//
			this.cmbSystemName.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbSystemName.Location = new Point(121, 253);
			this.cmbSystemName.Margin = new Padding(4, 5, 4, 5);
			this.cmbSystemName.Name = "cmbSystemName";
			this.cmbSystemName.Size = new Size(191, 27);
			this.cmbSystemName.TabIndex = 37;
			this.cmbSystemName.DropDown += new System.EventHandler(this.cmbSystemName_DropDown);
			this.cmbSystemName.KeyPress += new KeyPressEventHandler(this.cmbSystemName_KeyPress);
			//
			//cmbDBType
			//
			this.cmbDBType.Items.AddRange(new Object[] {
				"MSSQL",
				"MySQL",
				"OracleDB"
			});
			this.cmbDBType.Location = new Point(121, 42);
			this.cmbDBType.Margin = new Padding(4, 5, 4, 5);
			this.cmbDBType.Name = "cmbDBType";
			this.cmbDBType.Size = new Size(223, 27);
			this.cmbDBType.TabIndex = 37;
            this.cmbDBType.KeyPress += new KeyPressEventHandler(this.cmbSystemName_KeyPress);
			//
			//label10
			//
			this.label10.AutoSize = true;
			this.label10.Location = new Point(62, 116);
			this.label10.Margin = new Padding(4, 0, 4, 0);
			this.label10.Name = "label10";
			this.label10.Size = new Size(51, 20);
			this.label10.TabIndex = 36;
			this.label10.Text = "端口：";
			//
			//txtPort
			//
			this.txtPort.Location = new Point(121, 114);
			this.txtPort.Margin = new Padding(4, 5, 4, 5);
			this.txtPort.Name = "txtPort";
			this.txtPort.Size = new Size(223, 24);
			this.txtPort.TabIndex = 35;
			this.txtPort.Text = "8080";
			//
			//label16
			//
			this.label16.Font = new Font("微软雅黑", 9f);
			this.label16.ForeColor = Color.FromArgb(64, 64, 64);
			this.label16.Location = new Point(351, 259);
			this.label16.Margin = new Padding(4, 0, 4, 0);
			this.label16.Name = "label16";
			this.label16.Size = new Size(256, 19);
			this.label16.TabIndex = 34;
			this.label16.Text = "不能为空";
			//
			//label15
			//
			this.label15.AutoSize = true;
			this.label15.Font = new Font("微软雅黑", 9f);
			this.label15.ForeColor = Color.FromArgb(64, 64, 64);
			this.label15.Location = new Point(353, 46);
			this.label15.Margin = new Padding(4, 0, 4, 0);
			this.label15.Name = "label15";
			this.label15.Size = new Size(174, 17);
			this.label15.TabIndex = 34;
			this.label15.Text = "指定升级数据库类型";
			//
			//label14
			//
			this.label14.AutoSize = true;
			this.label14.Font = new Font("微软雅黑", 9f);
			this.label14.ForeColor = Color.FromArgb(64, 64, 64);
			this.label14.Location = new Point(353, 117);
			this.label14.Margin = new Padding(4, 0, 4, 0);
			this.label14.Name = "label14";
			this.label14.Size = new Size(140, 17);
			this.label14.TabIndex = 34;
			this.label14.Text = "指定升级服务端口";
			//
			//label4
			//
			this.label4.AutoSize = true;
			this.label4.Font = new Font("微软雅黑", 9f);
			this.label4.ForeColor = Color.FromArgb(64, 64, 64);
			this.label4.Location = new Point(353, 81);
			this.label4.Margin = new Padding(4, 0, 4, 0);
			this.label4.Name = "label4";
			this.label4.Size = new Size(101, 17);
			this.label4.TabIndex = 34;
			this.label4.Text = "服务器IP地址";
			//
			//txtServer
			//
			this.txtServer.Location = new Point(121, 78);
			this.txtServer.Margin = new Padding(4, 5, 4, 5);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new Size(223, 24);
			this.txtServer.TabIndex = 11;
			this.txtServer.Text = "127.0.0.1";
			//
			//txtUserId
			//
			this.txtUserId.Location = new Point(121, 184);
			this.txtUserId.Margin = new Padding(4, 5, 4, 5);
			this.txtUserId.Name = "txtUserId";
			this.txtUserId.Size = new Size(223, 24);
			this.txtUserId.TabIndex = 12;
			this.txtUserId.Text = "sa";
			//
			//label19
			//
			this.label19.AutoSize = true;
			this.label19.Font = new Font("微软雅黑", 9f);
			this.label19.ForeColor = Color.FromArgb(192, 0, 0);
			this.label19.Location = new Point(353, 154);
			this.label19.Margin = new Padding(4, 0, 4, 0);
			this.label19.Name = "label19";
			this.label19.Size = new Size(221, 17);
			this.label19.TabIndex = 33;
			this.label19.Text = "指定数据库需要设置大小写不敏感";
			//
			//label18
			//
			this.label18.AutoSize = true;
			this.label18.Font = new Font("微软雅黑", 9f);
			this.label18.ForeColor = Color.FromArgb(192, 0, 0);
			this.label18.Location = new Point(296, 341);
			this.label18.Margin = new Padding(4, 0, 4, 0);
			this.label18.Name = "label18";
			this.label18.Size = new Size(263, 17);
			this.label18.TabIndex = 33;
			this.label18.Text = "指定网站路径为网站网站根目录的路径";
			//
			//label17
			//
			this.label17.AutoSize = true;
			this.label17.Font = new Font("微软雅黑", 9f);
			this.label17.ForeColor = Color.FromArgb(64, 64, 64);
			this.label17.Location = new Point(119, 341);
			this.label17.Margin = new Padding(4, 0, 4, 0);
			this.label17.Name = "label17";
			this.label17.Size = new Size(176, 17);
			this.label17.TabIndex = 31;
			this.label17.Text = "如：D:/Projects/autoupgrade";
			//
			//label13
			//
			this.label13.AutoSize = true;
			this.label13.Location = new Point(34, 291);
			this.label13.Margin = new Padding(4, 0, 4, 0);
			this.label13.Name = "label13";
			this.label13.Size = new Size(79, 20);
			this.label13.TabIndex = 30;
			this.label13.Text = "网站路径：";
			//
			//txtPath
			//
			this.txtPath.Location = new Point(121, 290);
			this.txtPath.Margin = new Padding(4, 5, 4, 5);
			this.txtPath.Multiline = true;
			this.txtPath.Name = "txtPath";
			this.txtPath.Size = new Size(411, 42);
			this.txtPath.TabIndex = 29;
			//
			//btnDiagnose
			//
			this.btnDiagnose.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
			this.btnDiagnose.Image = global::PelsaTec.AutoUpgrader.Properties.Resources.DiagnoseConnect24;
			this.btnDiagnose.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnDiagnose.Location = new Point(356, 184);
			this.btnDiagnose.Margin = new Padding(4, 5, 4, 5);
			this.btnDiagnose.Name = "btnDiagnose";
			this.btnDiagnose.Size = new Size(128, 59);
			this.btnDiagnose.TabIndex = 28;
			this.btnDiagnose.Text = "诊断服务";
			this.btnDiagnose.UseVisualStyleBackColor = true;
			this.btnDiagnose.Click += new System.EventHandler(this.btnDiagnose_Click);
			//
			//label12
			//
			this.label12.AutoSize = true;
			this.label12.Location = new Point(20, 257);
			this.label12.Margin = new Padding(4, 0, 4, 0);
			this.label12.Name = "label12";
			this.label12.Size = new Size(93, 20);
			this.label12.TabIndex = 27;
			this.label12.Text = "业务系统：";
			//
			//label3
			//
			this.label3.AutoSize = true;
			this.label3.Location = new Point(48, 151);
			this.label3.Margin = new Padding(4, 0, 4, 0);
			this.label3.Name = "label3";
			this.label3.Size = new Size(65, 20);
			this.label3.TabIndex = 27;
			this.label3.Text = "服务器：";
			//
			//txtSQLDB
			//
			this.txtSQLDB.Location = new Point(121, 149);
			this.txtSQLDB.Margin = new Padding(4, 5, 4, 5);
			this.txtSQLDB.Name = "txtSQLDB";
			this.txtSQLDB.Size = new Size(223, 24);
			this.txtSQLDB.TabIndex = 26;
			//
			//label11
			//
			this.label11.AutoSize = true;
			this.label11.Location = new Point(62, 221);
			this.label11.Margin = new Padding(4, 0, 4, 0);
			this.label11.Name = "label11";
			this.label11.Size = new Size(51, 20);
			this.label11.TabIndex = 17;
			this.label11.Text = "密码：";
			//
			//txtPassword
			//
			this.txtPassword.Location = new Point(121, 219);
			this.txtPassword.Margin = new Padding(4, 5, 4, 5);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new Size(223, 24);
			this.txtPassword.TabIndex = 16;
			//
			//label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new Point(62, 187);
			this.label2.Margin = new Padding(4, 0, 4, 0);
			this.label2.Name = "label2";
			this.label2.Size = new Size(51, 20);
			this.label2.TabIndex = 15;
			this.label2.Text = "户名：";
			//
			//label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new Point(48, 79);
			this.label1.Margin = new Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(65, 20);
			this.label1.TabIndex = 13;
			this.label1.Text = "服务器：";
			//
			//btnResetDB
			//
			this.btnResetDB.Image = (Image)resources.GetObject("btnResetDB.Image");
			this.btnResetDB.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnResetDB.Location = new Point(328, 14);
			this.btnResetDB.Margin = new Padding(4, 5, 4, 5);
			this.btnResetDB.Name = "btnResetDB";
			this.btnResetDB.Size = new Size(109, 42);
			this.btnResetDB.TabIndex = 1;
			this.btnResetDB.Text = "重建库";
			this.btnResetDB.UseVisualStyleBackColor = true;
			this.btnResetDB.Click += new System.EventHandler(this.btnResetDB_Click);
			//
			//btnSave
			//
			this.btnSave.Image = global::PelsaTec.AutoUpgrader.Properties.Resources.Save24;
			this.btnSave.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnSave.Location = new Point(212, 14);
			this.btnSave.Margin = new Padding(4, 5, 4, 5);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new Size(109, 42);
			this.btnSave.TabIndex = 1;
			this.btnSave.Text = "保存";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			//
			//panel1
			//
			this.panel1.BackColor = Color.FromArgb(64, 64, 64);
			this.panel1.Controls.Add(this.btnSave);
			this.panel1.Controls.Add(this.btnResetDB);
			this.panel1.Dock = DockStyle.Bottom;
			this.panel1.Location = new Point(0, 427);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(639, 76);
			this.panel1.TabIndex = 10;
			//
			//frmDBConfig
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 19f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(639, 503);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.groupBox2);
			this.Font = new Font("微软雅黑", 10f);
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.Margin = new Padding(4, 5, 4, 5);
			this.MaximizeBox = false;
			this.Name = "frmDBConfig";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "参数设置";
			this.Load += new System.EventHandler(this.frmDBConfig_Load);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			
		}
	}
}
