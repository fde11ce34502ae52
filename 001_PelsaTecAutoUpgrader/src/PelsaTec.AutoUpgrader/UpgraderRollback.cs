/*
 * Keeps a persisted list of files changed by upgrades so the most recent version's changes can be
 * undone. Init loads the list from RollbackInfo.xml in the startup folder and can empty it. Add
 * then records each file. Before it is replaced, the original is copied into RollbackFiles under a
 * generated id, and the entry is tagged with the current version. Roolback reloads the list and
 * undoes every entry with the greatest version string. It then saves the shortened list and
 * updates VersionHistory. All access goes through the shared Instance, and progress is appended to
 * RollbackInfo.log.
 */
namespace PelsaTec.AutoUpgrader
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// 本程序升级器回滚管理类
    /// </summary>
    public class UpgraderRollback
    {
        /// <summary>已升级完成的文件列表</summary>
        List<RollbackFile> _Files;

        static UpgraderRollback m_Instance = null;
        /// <summary>
        /// Set only by Init; until then Add records nothing.
        /// </summary>
        static bool m_Inited = false;
        /// <summary>
        /// One shared generator, so ids created within the same millisecond still get different
        /// random suffixes.
        /// </summary>
        static Random m_Random = new Random();

        public UpgraderRollback()
        {
            this._Files = new List<RollbackFile>();
        }

        /// <summary>
        /// Summarises the loaded entries: how many there are, the newest time and the greatest
        /// version.
        /// </summary>
        internal RollbackInfo GetRollbackInfo()
        {
            RollbackInfo info = new RollbackInfo();
            info.FileCount = this._Files.Count;
            // Max over DateTime throws InvalidOperationException on an empty list, so at least one
            // entry must be loaded.
            info.UpgradeTime = _Files.Max(p => p.CreationTime);
            // Versions are compared as strings, so "2.10" ranks below "2.9".
            info.VersionNo = _Files.Max(p => p.LastVersionNo);
            return info;
        }

        /// <summary>回滚升级时的位置：当前程序的运行路径</summary>
        string UpgraderLocation
        {
            get
            {
                return System.Windows.Forms.Application.StartupPath;
            }
        }

        #region 静态方法
        public static UpgraderRollback Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new UpgraderRollback();
                }
                return m_Instance;
            }
        }

        /// <summary>初始化回滚类</summary>
        /// <param name="clearRollbackList">是否要清空回滚队列</param>
        public static void Init(bool clearRollbackList)
        {
            // Loading comes before Clear, so clearing overwrites the saved XML with an empty list.
            Instance.LoadFiles();
            if (clearRollbackList) Instance.Clear();
            m_Inited = true;
        }

        public static void Add(string originalFile, PackageFileItem file)
        {
            // Calls made before Init are ignored silently.
            if (m_Inited)
            {
                Instance.AddFile(originalFile, file);
            }
        }
        #endregion
        #region 实例方法
        /// <summary>清空所有回滚文件</summary>
        public void Clear()
        {
            this._Files.Clear();
            SaveList(this._Files);
        }

        void SaveList(List<RollbackFile> list)
        {
            // The whole list is rewritten on every change.
            string fileName = Path.Combine(UpgraderLocation, "RollbackInfo.xml");
            MyXmlSerializer.Serialize(list, fileName);

        }

        /// <summary>从文件中读取回滚信息</summary>
        public void LoadFiles()
        {
            // The backup folder is created here so later copies into it cannot fail for lack of a
            // directory.
            string bakPath = Path.Combine(UpgraderLocation, "RollbackFiles");
            if (!Directory.Exists(bakPath)) Directory.CreateDirectory(bakPath);

            string fileName = Path.Combine(UpgraderLocation, "RollbackInfo.xml");
            // Without an XML file, the list already in memory is kept.
            if (File.Exists(fileName))
            {
                object obj = MyXmlSerializer.Deserialize(typeof(List<RollbackFile>), fileName);
                this._Files = obj as List<RollbackFile>;
            }
        }

        /// <summary>添加需要保存的回滚文件</summary>
        /// <param name="originalFile">原本的文件</param>
        /// <param name="file">本次升级要替换的文件</param>
        public void AddFile(string originalFile, PackageFileItem file)
        {
            Log("ORIGINAL FILE:" + originalFile);
            // The id is a 17-digit millisecond timestamp plus a suffix from 100 to 998, since the
            // upper bound of Next is exclusive.
            string id = DateTime.Now.ToString("yyyyMMddHHmmssfff") + m_Random.Next(100, 999);
            string destFileName = id + Path.GetExtension(originalFile);
            string bakPath = Path.Combine(UpgraderLocation, "RollbackFiles");
            string destName = Path.Combine(bakPath, destFileName);
            EnsurePath(destName);
            VersionHistory history = VersionHistory.GetVersionHistory();
            RollbackFile rbFile = new RollbackFile()
            {
                id = id,
                LastVersionNo = history.CurrentVersionID,
                SourceFile = originalFile,
                DestFile = destName,
                CreationTime = DateTime.Now,
                Location = FileLocation.GetRelativePath(file.FileLocation)
            };
            // A file that does not exist yet is marked NewFile, so rolling back deletes it rather
            // than restoring it.
            if (File.Exists(originalFile)) rbFile.Type = RollbackFileType.Replace;
            else rbFile.Type = RollbackFileType.NewFile;
            // Paths are compared case-insensitively. Only the first entry for a path gets its
            // backup copied, so the saved copy is the file from before the first recorded upgrade.
            bool isExists = this._Files.Exists(p => p.SourceFile.ToLower() == originalFile.ToLower());
            if (File.Exists(originalFile) && !isExists)
            {
                Log("COPY:" + destName);
                File.Copy(originalFile, destName, true);
            }
            this._Files.Add(rbFile);
            // Saving after every addition keeps the XML current even if the upgrade stops partway.
            SaveList(this._Files);
        }

        /// <summary>进行一次回滚操作，只还原一个版本的代码</summary>
        public int Roolback()
        {
            List<RollbackFile> delItems = new List<RollbackFile>();
            // Reloads from disk so the undo acts on the saved list, not on in-memory state.
            LoadFiles();
            string lastVersion = _Files.Max(p => p.LastVersionNo);
            for (int i = 0; i < _Files.Count; i++)
            {
                var file = _Files[i];
                if (file.LastVersionNo != lastVersion) continue;
                Log("still existsd file:" + file.SourceFile);
                // For an added file, the installed file and any backup are deleted, then their
                // folders if they are now empty.
                if (file.Type == RollbackFileType.NewFile)
                {
                    if (File.Exists(file.SourceFile))
                    {
                        File.Delete(file.SourceFile);
                        if (File.Exists(file.DestFile))
                            File.Delete(file.DestFile);
                        Log("del:" + file.SourceFile);
                    }
                    DelEmptyFolder(file.SourceFile);
                    DelEmptyFolder(file.DestFile);
                    delItems.Add(file);
                }
                else if (file.Type == RollbackFileType.Replace)
                {
                    if (File.Exists(file.DestFile))
                    {
                        EnsurePath(file.SourceFile);
                        string oldFileName = file.DestFile;
                        string newFileName = file.SourceFile;
                        // The backup overwrites the current file, and it is deleted only once the
                        // restored file is confirmed present.
                        File.Copy(oldFileName, newFileName, true);
                        if (File.Exists(newFileName))
                        {
                            File.Delete(oldFileName);
                            DelEmptyFolder(oldFileName);
                            Log("del:" + newFileName);
                        }
                        else Log("copy file error:" + newFileName);
                    }
                    // The entry is dropped even when its backup is missing.
                    delItems.Add(file);
                }
            }
            if (delItems.Count > 0)
            {
                Log("开始清理回滚列表...");
                foreach (var item in delItems) _Files.Remove(item);
                SaveList(this._Files);
                // The next version is the greatest one left. If VersionHistory already shows it,
                // the current version is cleared; otherwise it is set to that value.
                string maxVersion = _Files.Max(p => p.LastVersionNo);
                Log("最大版本号:" + maxVersion);
                VersionHistory history = VersionHistory.GetVersionHistory();
                if (history.CurrentVersionID == maxVersion) history.CurrentVersionID = "";
                else history.CurrentVersionID = maxVersion;
                history.Save();
            }
            Log(string.Format("回滚完成，共回滚{0}个文件", delItems.Count));
            return delItems.Count;
        }

        /// <summary>
        /// Removes only the immediate parent folder, and only when it is empty; higher folders are
        /// left alone.
        /// </summary>
        void DelEmptyFolder(string sourceFile)
        {
            string path = Path.GetDirectoryName(sourceFile);
            if (Directory.Exists(path) && Directory.GetFileSystemEntries(path).Length == 0) Directory.Delete(path);

        }

        void EnsurePath(string sourceFile)
        {
            string path = Path.GetDirectoryName(sourceFile);
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
        }

        /// <summary>确定是否存在可回滚的版本</summary>
        public bool IsExistsRoolback(out string versionNo)
        {
            versionNo = "";
            string fileName = Path.Combine(UpgraderLocation, "RollbackInfo.xml");
            // Without the XML file no rollback exists, and versionNo stays "".
            if (!File.Exists(fileName)) return false;
            LoadFiles();
            // On an empty list, Max over strings gives null instead of throwing, so versionNo is
            // null when false is returned.
            versionNo = _Files.Max(p => p.LastVersionNo);
            if (_Files.Count == 0) return false;
            return true;
        }

        void Log(string str)
        {
            string fileName = Path.Combine(UpgraderLocation, "RollbackInfo.log");
            str = DateTime.Now.ToString("MM-dd HH:mm:ss.fff") + " : " + str;
            // Each call opens the log, appends one timestamped line and closes it again.
            File.AppendAllLines(fileName, new string[] { str });
        }
        #endregion
    }
}
