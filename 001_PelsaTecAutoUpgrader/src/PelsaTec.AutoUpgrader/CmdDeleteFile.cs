/*
 * Deletes the files listed in Script, resolved against the application's startup folder. Entries
 * whose file-name part has a "*" are expanded within their folder; other entries are deleted only
 * if they exist. It returns true once every entry has been handled and false if an error escapes
 * the loop.
 */
namespace PelsaTec.AutoUpgrader
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// 删除文件的命令
    /// </summary>
    [Serializable]
    public class CmdDeleteFile : PackageFileItem, IMyCommand
    {
        /// <summary>需要删除的文件列表</summary>
        public string Script { get; set; }
        public CmdDeleteFile()
        {
            this.Script = "";
        }
        public CmdDeleteFile(string script)
        {
            this.Script = script;
        }
        public bool Execute()
        {
            try
            {
                UpgraderLog.AddLog("处理要删除的文件：");
                // Entries may be separated by "|" or by line breaks, and blanks are dropped, so
                // "a.dll|\r\nlogs\*.log" gives two entries.
                string[] texts = this.Script.Split(new string[]
                {
                    "|", "\r\n", "\n"
                }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string text in texts)
                {
                    // Entries are relative to the startup folder; under Path.Combine a rooted
                    // entry replaces that base.
                    string path = Path.Combine(Application.StartupPath, text);
                    if (path.IndexOf("*") > 0)
                    {
                        string directoryName = Path.GetDirectoryName(path);
                        string fileName = Path.GetFileName(path);
                        if (!Directory.Exists(directoryName))
                        {
                            continue;
                        }
                        // The pattern is matched only in that one folder, not in its subfolders.
                        string[] files = Directory.GetFiles(directoryName, fileName);
                        foreach (string file in files)
                        {
                            // Each wildcard match is deleted on its own, so one locked file does
                            // not stop the rest.
                            try
                            {
                                UpgraderLog.AddLog("delete file:" + file);
                                File.Delete(file);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // A missing file is skipped, but a failed delete here goes to the outer
                        // catch, which stops the remaining entries and returns false.
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
