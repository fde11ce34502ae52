/*
 * Integration tests that build Client folders, run the test assembly inside them as the upgrader
 * or as a Scenarios method, and then check files in the folder and rows in the database through
 * Server. Admin folders publish packages and client folders consume them, against a server that
 * the constructor resets before each test. The collection attribute keeps these tests from running
 * in parallel with one another.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PelsaTec.AutoUpgrader.Tests
{
    /// <summary>
    /// Each upgrader job against MariaDB, the program run as its own process in a folder of its own.
    /// </summary>
    [Collection("upgrader")]
    public class UpgraderTests : IDisposable
    {
        public UpgraderTests()
        {
            Server.Reset();
        }

        public void Dispose()
        {
            // Clearing the list after deleting keeps the next test from deleting the same folders
            // again.
            foreach (string folder in Client.Folders) Directory.Delete(folder, true);
            Client.Folders.Clear();
        }

        /// <summary>
        /// Publishes a command patch and a file patch from the main window of an administrator's folder.
        /// </summary>
        static void Publish(string systemName)
        {
            // The admin is configured for the system the packages are published under.
            // PublishPackages then packs a delete of old1/old2 and hello.txt placed at
            // sub\hello.txt.
            var admin = new Client("admin").Configure(systemName);
            admin.Write("payload/hello.txt", "new content");
            admin.Scenario("PublishPackages");
        }

        static Client ClientWithOldFiles(string systemName, string databaseType = "MySQL")
        {
            var client = new Client("client", databaseType).Configure(systemName);
            client.Write("old1.txt", "1");
            client.Write("old2.txt", "2");
            client.Write("keep.txt", "3");
            client.Write("sub/hello.txt", "old content");
            // A copy of the test exe named TestMain.exe acts as the main program for update. Run
            // with no arguments, it only appends to main-started.txt.
            File.Copy(client["PelsaTec.AutoUpgrader.Tests.exe"], client["TestMain.exe"]);
            return client;
        }

        [Fact]
        public void MainWindow_HasOneButtonPerPart()
        {
            new Client("main").Configure("PT").Scenario("MainWindow");
        }

        [Fact]
        public void Settings_AreDiagnosedSavedAndKeptAcrossARestart()
        {
            var client = new Client("settings");
            client.Scenario("Settings");

            var ini = new IniFile(client[UpgraderConfig.UpgraderConfigFile]);
            Assert.Equal("PT-TEST", ini.IniReadValue("Server", "SystemName"));
            Assert.Equal("PT-TEST", ini.IniReadValue("Server", "SystemList"));
            // The stored password must differ from the clear text typed into the form.
            Assert.NotEqual(Server.Env("PELSATEC_DB_PASSWORD"), ini.IniReadValue("Server", "SQLPassword"));
            // Adding the system in frmSystemNameManager must have written exactly one row.
            Assert.Equal(1, Server.Count("select count(*) from sys_SystemName where SystemID = 'S01' and SystemName = 'PT-TEST'"));
            client.Scenario("SettingsReloaded");
        }

        [Fact]
        public void Packages_AreCountedAppliedWithRollbackAndRolledBack()
        {
            var admin = new Client("admin").Configure("PT");
            admin.Write("payload/two.txt", "a new file");
            admin.Write("payload/three.txt", "another new file");
            // The new-files patch is published before Publish, so Rollback meets it second.
            admin.Scenario("PublishNewFiles");
            Publish("PT");
            // Three packages: the two-file patch, the command patch and the file patch.
            Assert.Equal(3, Server.Count("select count(*) from sys_packagetable where SystemName = 'PT'"));
            var client = ClientWithOldFiles("PT");

            // state writes the number of waiting packages to count.txt: 3 here, 0 once they are
            // applied.
            Assert.Equal(0, client.Upgrader("state", "count.txt"));
            Assert.Equal("3", client.Read("count.txt"));

            // update applies the packages and then starts TestMain.exe, which main-started.txt
            // proves.
            Assert.Equal(0, client.Upgrader("update", "TestMain.exe"));
            Assert.False(File.Exists(client["old1.txt"]));
            Assert.False(File.Exists(client["old2.txt"]));
            Assert.True(File.Exists(client["keep.txt"]));
            Assert.Equal("new content", client.Read("sub/hello.txt"));
            // The overwritten file is recorded for rollback.
            Assert.Contains("sub/hello.txt", client.Read("RollbackInfo.xml"));
            VersionHistory history = (VersionHistory)MyXmlSerializer.Deserialize(typeof(VersionHistory), client["VersionHistory.xml"]);
            Assert.Equal(3, history.History.Count);
            // History holds one entry per package, and the current version is the highest of them.
            Assert.Equal(history.History.Max(), history.CurrentVersionID);
            Assert.True(File.Exists(client["main-started.txt"]));
            // The upgrade folder is left with no files after the packages are applied.
            Assert.Empty(Directory.GetFiles(client[Setting.UpgradeFolderName]));
            // One Client_Upgrader log row is written per applied package.
            Assert.Equal(3, Server.Count("select count(*) from sys_log where LogType = 'Client_Upgrader'"));

            Assert.Equal(0, client.Upgrader("state", "count.txt"));
            Assert.Equal("0", client.Read("count.txt"));

            client.Scenario("Rollback");
        }

        [Fact]
        public void Packages_OfAnotherSystem_AreNotOffered()
        {
            // The packages go under OTHER while the client reads PT, so none of them is counted.
            Publish("OTHER");
            var client = ClientWithOldFiles("PT");

            Assert.Equal(0, client.Upgrader("state", "count.txt"));

            Assert.Equal("0", client.Read("count.txt"));
        }

        [Fact]
        public void CheckForUpdates_ListsThePackagesAndAppliesThem()
        {
            Publish("PT");
            var client = ClientWithOldFiles("PT");

            client.Scenario("CheckForUpdates");

            Assert.Equal("new content", client.Read("sub/hello.txt"));
            Assert.False(File.Exists(client["old1.txt"]));
            // Applying from the check-for-updates window does not start the main program, unlike
            // the update job.
            Assert.False(File.Exists(client["main-started.txt"]));
            client.Scenario("CheckForUpdatesWhenNone");
        }

        [Fact]
        public void Upgrader_IsUploadedAndDownloadedByTheMainProgram()
        {
            var admin = new Client("admin").Configure("PT");
            admin.Write("payload/upgrader_client.zip", "new upgrader");
            admin.Scenario("UploadUpgrader");

            new Client("client").Configure("PT").Scenario("MainProgramCalls");
        }

        [Fact]
        public void SqlServer_SettingsPublishStateAndUpdate()
        {
            var admin = new Client("mssql-admin", "SqlServer");
            admin.Scenario("Settings");
            // A body of 20000 characters checks that SQL Server stores a large file and returns it
            // whole.
            string big = new string('x', 20000);
            admin.Write("payload/hello.txt", big);
            admin.Scenario("PublishPackages");
            var client = ClientWithOldFiles("PT-TEST", "SqlServer");

            Assert.Equal(0, client.Upgrader("state", "count.txt"));
            // Two packages: the command patch and the file patch from PublishPackages.
            Assert.Equal("2", client.Read("count.txt"));
            Assert.Equal(0, client.Upgrader("update", "TestMain.exe"));

            Assert.Equal(big, client.Read("sub/hello.txt"));
            Assert.False(File.Exists(client["old1.txt"]));
            Assert.True(File.Exists(client["main-started.txt"]));
        }

        [Fact]
        public void MainProgram_WithAWrongToken_IsRefused()
        {
            // This runs in the test process itself rather than a client folder, and an unknown
            // first argument is refused with this exact message.
            var ex = Assert.Throws<Exception>(() => new UpgraderController().GetUpgraderPackages("guess", ""));
            Assert.Equal("非法访问升级接口。", ex.Message);
        }

        [Fact]
        public void State_WithoutServer_ReportsTheFailure()
        {
            // The second argument makes the folder unable to reach the database, as
            // StateWithoutServer expects.
            var client = new Client("offline").Configure("PT", 1);

            client.Scenario("StateWithoutServer");

            // A failed connection must leave no count file behind.
            Assert.False(File.Exists(client["count.txt"]));
        }
    }
}
