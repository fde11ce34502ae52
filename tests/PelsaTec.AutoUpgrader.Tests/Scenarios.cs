/*
 * Every public method here is one scenario, which Program invokes by name inside a client folder.
 * Each scenario first queues answers for the windows it expects, using FormDriver.On. It then
 * opens the program with UpgraderController.Run, or opens a form directly. The queued lambdas run
 * on the UI thread when their form becomes the top visible window, and they click buttons and fill
 * fields by control name. An assert that fails inside one of them is stored in FormDriver.Failure
 * and fails the scenario. Once the opening call returns, the scenario checks the message-box texts
 * FormDriver recorded, in the order they appeared.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelsaTec.AutoUpgrader.Core;
using Xunit;
using static PelsaTec.AutoUpgrader.Tests.FormDriver;

namespace PelsaTec.AutoUpgrader.Tests
{
    /// <summary>
    /// What a user does in the program's windows, run by <see cref="Program"/> inside a client folder.
    /// </summary>
    public static class Scenarios
    {
        /// <summary>
        /// Paths resolve against Application.StartupPath, which Program arranges to be the client
        /// folder, so files that the tests wrote there are found.
        /// </summary>
        static string Here(string relativePath)
        {
            return Path.Combine(Application.StartupPath, relativePath);
        }

        public static void MainWindow()
        {
            On("frmMain", f =>
            {
                Assert.Equal(Global.PROGRAM_NAME + " " + Global.PROGRAM_VERSION, f.Text);
                // Button texts are compared in the order of the form's top-level Controls
                // collection, so reordering or nesting the buttons breaks this assert.
                Assert.Equal(new[] { "参数设置", "命令补丁", "文件补丁", "上传升级程序", "检查更新", "回滚" }, f.Controls.OfType<Button>().Select(b => b.Text));
                f.Close();
            });
            UpgraderController.Run(new string[0]);
        }

        /// <summary>
        /// First run: no UpgraderClient.ini. Diagnosed with no port, then the settings are typed in, diagnosed, a system is added, all saved.
        /// </summary>
        public static void Settings()
        {
            // Answers are queued per form type name and used once each, so this single frmMain
            // answer covers only one opening of the main window.
            On("frmMain", f => { Click(f, "btnConfig"); f.Close(); });
            On("frmDBConfig", f =>
            {
                // Port is emptied first so that the first diagnose fails; that failure becomes
                // Messages[0].
                Named<TextBox>(f, "txtPort").Text = "";
                Click(f, "btnDiagnose");
                Named<ComboBox>(f, "cmbDBType").Text = Server.Env("PELSATEC_TEST_DBTYPE");
                Named<TextBox>(f, "txtServer").Text = Server.Env("PELSATEC_DB_HOST");
                Named<TextBox>(f, "txtPort").Text = Server.Env("PELSATEC_TEST_PORT");
                Named<TextBox>(f, "txtSQLDB").Text = Server.Env("PELSATEC_DB_NAME");
                Named<TextBox>(f, "txtUserId").Text = Server.Env("PELSATEC_DB_USER");
                Named<TextBox>(f, "txtPassword").Text = Server.Env("PELSATEC_DB_PASSWORD");
                // The second diagnose uses real settings read from the environment. Its success
                // text is the third recorded message.
                Click(f, "btnDiagnose");
                // Clicking button3 must lead to frmSystemNameManager. The answer queued for that
                // form adds PT-TEST, and cmbSystemName must list it right after the click.
                Click(f, "button3");
                ComboBox systems = Named<ComboBox>(f, "cmbSystemName");
                Assert.Equal(new[] { "PT-TEST" }, systems.Items.Cast<object>().Select(o => o.ToString()));
                systems.SelectedIndex = 0;
                Click(f, "btnSave");
            });
            On("frmSystemNameManager", f =>
            {
                Named<TextBox>(f, "txtSystemID").Text = "S01";
                Named<TextBox>(f, "txtSystemName").Text = "PT-TEST";
                Click(f, "btnAdd");
                Assert.Equal(new[] { "PT-TEST" }, Named<ListBox>(f, "lstSystems").Items.Cast<object>().Select(o => o.ToString()));
                Click(f, "btnClose");
            });
            UpgraderController.Run(new string[0]);
            // Four messages are expected: the failed diagnose, one in between that this scenario
            // does not pin down, the successful diagnose, and the save.
            Assert.Equal(4, Messages.Count);
            Assert.StartsWith("数据库配置错误", Messages[0]);
            Assert.Equal(new[] { "连接数据库成功！", "保存成功！" }, Messages.Skip(2));
        }

        /// <summary>
        /// After a restart the settings window shows what was saved.
        /// </summary>
        public static void SettingsReloaded()
        {
            On("frmDBConfig", f =>
            {
                Assert.Equal(Server.Env("PELSATEC_TEST_DBTYPE"), Named<ComboBox>(f, "cmbDBType").Text);
                Assert.Equal(Server.Env("PELSATEC_DB_PASSWORD"), Named<TextBox>(f, "txtPassword").Text);
                Assert.Equal("PT-TEST", Named<ComboBox>(f, "cmbSystemName").Text);
                f.Close();
            });
            // The form is opened directly rather than through the main window, so it is the only
            // window that needs an answer.
            new frmDBConfig().ShowDialog();
            // Loading saved settings must not raise any message box.
            Assert.Empty(Messages);
        }

        /// <summary>
        /// The administrator publishes a command patch (two files to delete, one a line) and a file patch
        /// (payload/hello.txt placed at sub\hello.txt).
        /// </summary>
        public static void PublishPackages()
        {
            // Both forms are kept so the end of the scenario can check they were disposed, not
            // merely hidden.
            Form packingCommand = null, editItem = null;
            // Both patch buttons are clicked in one answer. Each window they bring up is answered
            // by a handler queued below, once the timer finds it on top.
            On("frmMain", f => { Click(f, "btnCommandPatch"); Click(f, "btnFilePatch"); f.Close(); });
            On("frmPackingCommand", f =>
            {
                packingCommand = f;
                Named<TextBox>(f, "txtCmdDelete").Text = "old1.txt" + Environment.NewLine + "old2.txt";
                Click(f, "btnGenerate");
            });
            // FileDialog is FormDriver's name for Mono's DialogForm; ChooseFile types the path
            // into its editable combo boxes and clicks Open.
            On("FileDialog", f => ChooseFile(f, Here("payload/hello.txt")));
            On("frmPackingEditItem", f =>
            {
                editItem = f;
                Assert.Equal(FileLocation.AppPath, Named<ComboBox>(f, "cbPath").Text);
                Assert.Equal("hello.txt", Named<TextBox>(f, "txFileName").Text);
                // Typing a folder into the name places the file at sub\hello.txt under the program
                // path, which the client and rollback checks rely on.
                Named<TextBox>(f, "txFileName").Text = @"sub\hello.txt";
                Click(f, "btnOk");
            });
            UpgraderController.Run(new string[0]);
            Assert.Equal(new[] { "上传补丁文件：执行删除操作" + Environment.NewLine, "上传补丁文件：文件补丁" }, Messages);
            // Both patch windows must be disposed by the time the run returns.
            Assert.True(packingCommand.IsDisposed && editItem.IsDisposed);
        }

        /// <summary>
        /// A file patch of two files that the client does not have yet: payload/two.txt and three.txt, placed beside the program.
        /// </summary>
        public static void PublishNewFiles()
        {
            On("frmMain", f => { Click(f, "btnFilePatch"); f.Close(); });
            // Two quoted paths go into one text field. Each file then gets its own
            // frmPackingEditItem, which is why two answers are queued.
            On("FileDialog", f => ChooseFile(f, "\"" + Here("payload/two.txt") + "\" \"" + Here("payload/three.txt") + "\""));
            // Accepting the defaults places each file beside the program under its own name.
            On("frmPackingEditItem", f => Click(f, "btnOk"));
            On("frmPackingEditItem", f => Click(f, "btnOk"));
            UpgraderController.Run(new string[0]);
            // One message is expected for the whole two-file patch, not one per file.
            Assert.Equal(new[] { "上传补丁文件：文件补丁" }, Messages);
        }

        /// <summary>
        /// Each 回滚 restores the files of one version, the last first: sub/hello.txt, then the new two.txt and three.txt.
        /// </summary>
        public static void Rollback()
        {
            // Each click works on the newest version still recorded. The first click undoes the
            // PublishPackages patch and the second the PublishNewFiles patch, which UpgraderTests
            // published first. The third finds nothing left.
            On("frmMain", f =>
            {
                Click(f, "btnRollback");
                // The file patch overwrote sub/hello.txt, so rollback must put back the content
                // the client had before.
                Assert.Equal("old content", File.ReadAllText(Here("sub/hello.txt")));
                Assert.True(File.Exists(Here("two.txt")));
                Click(f, "btnRollback");
                // Files that did not exist before the update are deleted, not restored.
                Assert.False(File.Exists(Here("two.txt")) || File.Exists(Here("three.txt")));
                Click(f, "btnRollback");
                f.Close();
            });
            UpgraderController.Run(new string[0]);
            // Counts are per rolled-back version: one file, then two, then a third message once no
            // version remains.
            Assert.Equal(new[] { "回滚完成，共回滚1个文件", "回滚完成，共回滚2个文件", "没有可以回滚的文件！" }, Messages);
        }

        /// <summary>
        /// 检查更新 lists the waiting packages and applies them when the user agrees.
        /// </summary>
        public static void CheckForUpdates()
        {
            On("frmMain", f => Click(f, "btnCheckUpdate"));
            On("frmPackageInfo", f =>
            {
                // Two packages are expected: the command patch and the file patch that Publish
                // made with PublishPackages.
                Assert.Equal(2, Named<ListView>(f, "lvPackages").Items.Count);
                Click(f, "btnOk");
            });
            UpgraderController.Run(new string[0]);
            // Agreeing to apply the packages must not raise any message box.
            Assert.Empty(Messages);
        }

        public static void CheckForUpdatesWhenNone()
        {
            On("frmMain", f => Click(f, "btnCheckUpdate"));
            UpgraderController.Run(new string[0]);
            // With nothing waiting, frmPackageInfo is not answered at all, and a single message
            // box is recorded.
            Assert.Equal(new[] { "没有任何更新！" }, Messages);
        }

        public static void UploadUpgrader()
        {
            On("frmMain", f => { Click(f, "btnUploadUpgrader"); f.Close(); });
            On("FileDialog", f => ChooseFile(f, Here("payload/upgrader_client.zip")));
            UpgraderController.Run(new string[0]);
            Assert.Single(Messages);
            // The message ends with the assigned version number, so only its fixed start is
            // compared.
            Assert.StartsWith("上传升级程序成功，版本号：", Messages[0]);
        }

        /// <summary>
        /// The calls a main program makes.
        /// </summary>
        public static void MainProgramCalls()
        {
            // These calls are made with no window open, as a main program would make them. The
            // final assert requires that none of them shows a message box.
            Assert.True(UpgraderController.CheckConnection());
            Assert.Equal("DownloaderDB", UpgraderController.GetDownloaderName());
            UpgraderController.CreateUpgradeFolder();
            Assert.True(Directory.Exists(Here(Setting.UpgradeFolderName)));

            string dest = Here("download");
            Directory.CreateDirectory(dest);
            // The first download writes the uploaded file into dest and returns its version; a
            // second call into the same folder returns an empty string.
            string version = new UpgraderController().DownloadUpgrader(dest);
            Assert.NotEqual("", version);
            Assert.Equal("new upgrader", File.ReadAllText(Path.Combine(dest, "upgrader_client.zip")));
            Assert.Equal("", new UpgraderController().DownloadUpgrader(dest));
            // With pelsatec2 as the first argument, an unknown version counts more than zero
            // packages and the version just downloaded counts zero. UpgraderTests shows that
            // another first argument throws.
            Assert.True(new UpgraderController().GetUpgraderPackages("pelsatec2", "none") > 0);
            Assert.Equal(0, new UpgraderController().GetUpgraderPackages("pelsatec2", version));
            Assert.Empty(Messages);
        }

        /// <summary>
        /// The database cannot be reached: the main program's call is told so and nothing is counted.
        /// </summary>
        public static void StateWithoutServer()
        {
            // The client folder is set up so that the database cannot be reached. The state job
            // then records two messages, and UpgraderTests checks that no count file is written.
            UpgraderController.Run(new[] { "state", "count.txt" });
            Assert.Equal(2, Messages.Count);
            Assert.StartsWith("数据库配置错误", Messages[0]);
            Assert.Equal("与服务器连接失败，请检查您的网络情况！", Messages[1]);
            Assert.False(UpgraderController.CheckConnection());
        }
    }
}
