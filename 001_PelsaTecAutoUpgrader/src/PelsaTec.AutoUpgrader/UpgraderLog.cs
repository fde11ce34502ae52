/*
 * Appends one line per call, prefixed with the local time to the second. File.AppendAllText
 * creates the file when it is missing.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 升级日志，保存在程序目录下的 UpgraderLog.txt
    /// </summary>
    public class UpgraderLog
    {
        public static void AddLog(string message)
        {
            string fileName = Path.Combine(Application.StartupPath, "UpgraderLog.txt");
            File.AppendAllText(fileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
        }
    }
}
