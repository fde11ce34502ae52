/*
 * Fetches patch packages and the upgrader program from the upgrade database through DBHelper, and
 * writes check and download events to its log. GetServerPackageFile filters the server's package
 * rows against the local VersionHistory to build download descriptors. The list overload of
 * DownloadFile then writes and unpacks each of those files, reporting progress through the
 * optional ProgressUI. DestinationPath must be set first, because client paths and the upgrader
 * INI path are built from it. DownloadSuccess and DownloadFailed only ever grow on one instance.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using PelsaTec.AutoUpgrader.Core;
using PelsaTec.AutoUpgrader.DAL;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 从升级数据库下载补丁包（DBHelper 按 UpgraderConfig.Default 连接，TestConnection 时初始化）
    /// </summary>
    public class DownloaderDB : IDownloader
    {
        DBHelper helper = new DBHelper();

        public string Name
        {
            get { return "DownloaderDB"; }
        }

        public string DestinationPath { get; set; }

        public int DownloadSuccess { get; private set; }

        public int DownloadFailed { get; private set; }

        public IProgressUI ProgressUI { get; set; }

        public bool TestConnection()
        {
            // Uses the shared UpgraderConfig.Default, whose SystemName also filters the package
            // rows and tags the log rows.
            return helper.TestConnection(UpgraderConfig.Default);
        }

        /// <summary>
        /// 本系统尚未安装的升级包，按上传顺序
        /// </summary>
        public List<DownloadFileInfo> GetServerPackageFile()
        {
            var history = VersionHistory.GetVersionHistory();
            var list = new List<DownloadFileInfo>();
            foreach (DataRow row in helper.GetPackageTable(UpgraderConfig.Default.SystemName).Rows)
            {
                // Versions are matched as exact strings, so a row is skipped only when its
                // VersionNo text appears verbatim in the installed history.
                if (history.History.Contains(row["VersionNo"].ToString())) continue;
                // FullPathAtServer holds only the file name, and the download looks files up by
                // FileName. CreationTime becomes null when the column is DBNull or is not a
                // DateTime.
                list.Add(new DownloadFileInfo
                {
                    FileName = row["FileName"].ToString(),
                    FullPathAtServer = row["FileName"].ToString(),
                    FullPathAtClient = Path.Combine(DestinationPath, Setting.UpgradeFolderName, row["FileName"].ToString()),
                    CreationTime = row["CreationTime"] as System.DateTime?,
                    Remark = row["Remark"].ToString()
                });
            }
            WriteUpgradeLog("检查更新，可用升级包：" + list.Count, "");
            return list;
        }

        public List<DownloadResult> DownloadFile(List<DownloadFileInfo> files)
        {
            var result = new List<DownloadResult>();
            if (ProgressUI != null)
            {
                ProgressUI.ShowUI();
                ProgressUI.ShowTotalInfo(files.Count);
            }
            for (int i = 0; i < files.Count; i++)
            {
                if (ProgressUI != null) ProgressUI.ShowCopyInfo(files[i].FileName);
                result.Add(DownloadFile(files[i]));
                // Reports a 1-based count of finished files, e.g. 2 of 5 after the second. A file
                // missing on the server still advances the count, because it yields a failed
                // result rather than an exception.
                if (ProgressUI != null) ProgressUI.ShowCopyIndex(i + 1, files.Count);
            }
            if (ProgressUI != null) ProgressUI.CloseUI();
            return result;
        }

        public DownloadResult DownloadFile(DownloadFileInfo file)
        {
            return DownloadFile(file.FileName, file.FullPathAtClient);
        }

        /// <summary>
        /// 下载补丁文件到升级目录，读出补丁包
        /// </summary>
        public DownloadResult DownloadFile(string fileName, string destFileName)
        {
            // The upgrade folder has to exist before File.WriteAllBytes runs, since WriteAllBytes
            // does not create directories.
            UpgraderController.CreateUpgradeFolder();
            DataTable dt = helper.DownloadFile(fileName);
            // No matching row means the server does not have the file, so the failure is counted
            // and the result carries no FileBody.
            if (dt.Rows.Count == 0)
            {
                DownloadFailed++;
                return new DownloadResult { IsPackage = false, FileName = destFileName };
            }
            File.WriteAllBytes(destFileName, (byte[])dt.Rows[0]["FileBody"]);
            DownloadSuccess++;
            WriteUpgradeLog("下载升级包", fileName);
            // The package is read back from the file just written, so FileBody holds the unpacked
            // PackageFile.
            return new DownloadResult { IsPackage = true, FileBody = PackageFile.Unpacking(destFileName), FileName = destFileName };
        }

        /// <summary>
        /// 下载最新的升级程序，记录其版本号
        /// </summary>
        public bool DownloadUpgrader(string upgraderFileName, string destFileName)
        {
            DataTable dt = helper.DownloadUpgrader();
            if (dt.Rows.Count == 0) return false;
            // If the destination is an existing directory, upgraderFileName is appended to it; any
            // other value is used as the full file path.
            if (Directory.Exists(destFileName)) destFileName = Path.Combine(destFileName, upgraderFileName);
            File.WriteAllBytes(destFileName, (byte[])dt.Rows[0]["FileBody"]);
            // Stores the downloaded version under [Local] UpgraderVersion in the upgrader INI file
            // inside DestinationPath.
            new IniFile(Path.Combine(DestinationPath, UpgraderConfig.UpgraderConfigFile)).IniWriteValue("Local", "UpgraderVersion", dt.Rows[0]["VersionNo"].ToString());
            return true;
        }

        public string GetServerUpgraderVersion()
        {
            return helper.GetServerUpgraderVersion();
        }

        public int UploadUpgrader(UpgraderFileInfo fileInfo)
        {
            return helper.UploadUpgrader(fileInfo);
        }

        public int UploadPackageFile(PackageFileInfo fileInfo)
        {
            return helper.UploadPackageFile(fileInfo);
        }

        public int GetUpgraderPackages(string currentVersionID)
        {
            return helper.GetUpgraderPackages(currentVersionID);
        }

        void WriteUpgradeLog(string message, string file)
        {
            helper.WriteUpgradeLog(message, file, IPHelper.GetLocalIP(), IPHelper.GetInterNetIP(), UpgraderConfig.Default.SystemName);
        }
    }
}
