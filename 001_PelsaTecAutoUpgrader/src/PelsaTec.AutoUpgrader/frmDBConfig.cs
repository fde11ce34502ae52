/*
 * Handles the events of the settings form. On load it fills the database-type list from the
 * DatabaseType enum, copies the saved UpgraderConfig into the fields, and fetches business system
 * names if a connection test passes. Save copies every field into the shared
 * UpgraderConfig.Default, writes it, initializes the database and closes the form. Diagnose copies
 * only the connection fields and system name, and writes only after a successful connection test.
 * LoadSystemNames rebuilds the system-name list from the database and reselects the configured
 * name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PelsaTec.AutoUpgrader.DAL;
using PelsaTec.AutoUpgrader.Model;
using PelsaTec.DB;

namespace PelsaTec.AutoUpgrader
{
    public partial class frmDBConfig : Form
    {
		private void frmDBConfig_Load(object sender, EventArgs e)
		{
			try
			{
				cmbDBType.Items.Clear();
				cmbDBType.Items.AddRange(Enum.GetNames(typeof(DatabaseType)));
				// The enum's default value stays selected if ReadConfig throws before the saved
				// type is assigned.
				cmbDBType.Text = default(DatabaseType).ToString();

				UpgraderConfig.ReadConfig();
				txtPath.Text = UpgraderConfig.Default.AppPath;
				txtPassword.Text = UpgraderConfig.Default.SQLPassword;
				txtServer.Text = UpgraderConfig.Default.SQLServerIP;
				txtUserId.Text = UpgraderConfig.Default.SQLUserID;
				txtSQLDB.Text = UpgraderConfig.Default.SQLServerDB;
				cmbDBType.Text = UpgraderConfig.Default.DatabaseType;
				txtPort.Text = UpgraderConfig.Default.Port.ToString();
				cmbSystemName.Text = UpgraderConfig.Default.SystemName;
				chkRandom.Checked = UpgraderConfig.Default.ForcedUpdate;
				chkRollback.Checked = UpgraderConfig.Default.Rollback;

				// The empty catch lets the form open even when reading or connecting fails,
				// keeping whatever fields were set before the error.
				if (new DBHelper().TestConnection(UpgraderConfig.Default))
					LoadSystemNames(false);
			}
			catch
			{
			}
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			try
			{
				UpgraderConfig.Default.AppPath = txtPath.Text;
				UpgraderConfig.Default.SQLPassword = txtPassword.Text;
				UpgraderConfig.Default.SQLServerIP = txtServer.Text;
				UpgraderConfig.Default.SQLUserID = txtUserId.Text;
				UpgraderConfig.Default.SQLServerDB = txtSQLDB.Text;
				UpgraderConfig.Default.DatabaseType = cmbDBType.Text;
				// A non-numeric or empty port such as "80a" makes int.Parse throw, so nothing is
				// written. Fields already assigned above stay changed in UpgraderConfig.Default.
				UpgraderConfig.Default.Port = int.Parse(txtPort.Text);
				UpgraderConfig.Default.SystemName = cmbSystemName.Text;
				UpgraderConfig.Default.SystemList = UpgraderConfig.AppendSystemName(cmbSystemName.Text);
				UpgraderConfig.Default.ForcedUpdate = chkRandom.Checked;
				UpgraderConfig.Default.Rollback = chkRollback.Checked;
				UpgraderConfig.WriteConfig(UpgraderConfig.Default);
				DBHelper.InitDatabase(UpgraderConfig.Default);
				Msg.ShowInformation("保存成功！");
				this.Close();
			}
			catch (Exception ex)
			{
				Msg.ShowException(ex);
			}
		}

		private void btnDiagnose_Click(object sender, EventArgs e)
		{
			try
			{
				UpgraderConfig.Default.SQLPassword = txtPassword.Text;
				UpgraderConfig.Default.SQLServerIP = txtServer.Text;
				UpgraderConfig.Default.SQLUserID = txtUserId.Text;
				UpgraderConfig.Default.SQLServerDB = txtSQLDB.Text;
				UpgraderConfig.Default.DatabaseType = cmbDBType.Text;
				UpgraderConfig.Default.Port = int.Parse(txtPort.Text);
				UpgraderConfig.Default.SystemName = cmbSystemName.Text;

				DownloaderDB db = new DownloaderDB();
				// Config is written only after the test passes, so a failed test leaves the saved
				// file alone.
				if (db.TestConnection())
				{
					UpgraderConfig.WriteConfig(UpgraderConfig.Default);
					DBHelper.InitDatabase(UpgraderConfig.Default);
					LoadSystemNames(false);
					Msg.ShowInformation("连接数据库成功！");
				}
				else
				{
					Msg.ShowError("连接数据库失败！");
				}
			}
			catch (Exception ex)
			{
				Msg.ShowException(ex);
			}
		}

		/// <summary>
		/// Closes without writing anything. Values a prior Diagnose put into UpgraderConfig.Default
		/// remain in memory.
		/// </summary>
		private void btnResetDB_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void cmbSystemName_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Swallowing every key means both combo boxes can only be changed by picking from the
			// list.
			e.KeyChar = '\0';
			e.Handled = true;
		}

		private void button3_Click(object sender, EventArgs e)
		{
			DownloaderDB db = new DownloaderDB();
			if (db.TestConnection())
			{
				new frmSystemNameManager().ShowDialog();
				// Reloads after the modal dialog closes, so names added there show up at once.
				LoadSystemNames(true);
			}
			else
			{
				Msg.ShowError("连接数据库失败，请先配置数据库！");
			}
		}

		private void LoadSystemNames(bool dropDown = false)
		{
			List<sys_SystemName> list = new DBHelper().GetSystemInfo();
			cmbSystemName.Items.Clear();
			foreach (sys_SystemName item in list)
				cmbSystemName.Items.Add(item.SystemName);
			cmbSystemName.Text = UpgraderConfig.Default.SystemName;
			if (dropDown)
				cmbSystemName.DroppedDown = list.Count > 0;
		}

		private void cmbSystemName_DropDown(object sender, EventArgs e)
		{
			if (cmbSystemName.Items.Count == 0)
				Msg.Warning("没有业务系统，请先添加！");
		}
	}
}
