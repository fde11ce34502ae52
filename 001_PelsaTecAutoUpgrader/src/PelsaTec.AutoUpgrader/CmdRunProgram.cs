/*
 * Wraps a program's bytes so they can travel inside an upgrade package and be run later. The
 * constructor reads the file into FileBody. Execute writes those bytes to a uniquely named file in
 * the startup folder and launches it.
 */
namespace PelsaTec.AutoUpgrader
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// 执行程序的命令
    /// </summary>
    [Serializable]
    public class CmdRunProgram : PackageFileItem, IMyCommand
    {
        public CmdRunProgram()
        {
        }
        /// <summary>
        /// Loads the whole file, keeps only its bare name and stamps the current time.
        /// </summary>
        public CmdRunProgram(string programFile)
        {
            this.LoadProgramCodeFromFile(programFile);
            this.FileName = Path.GetFileName(programFile);
            this.CreateDate = DateTime.Now;
        }
        private void LoadProgramCodeFromFile(string fileName)
        {
            using (FileStream fs = File.OpenRead(fileName))
            {
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, (int)fs.Length);
                this.FileBody = buffer;
                this.FileSize = buffer.Length;
            }
        }
        public bool Execute()
        {
            try
            {
                // The name is the prefix plus the GUID's 32 hex digits and the original extension,
                // so "setup.exe" becomes "runTempProgram" + 32 hex digits + ".exe".
                string fileName = "runTempProgram" + Guid.NewGuid().ToString().Replace("-", "") + Path.GetExtension(this.FileName);
                string path = Path.Combine(Application.StartupPath, fileName);
                File.WriteAllBytes(path, this.FileBody);
                UpgraderLog.AddLog("运行临时程序:" + path);
                // Process.Start returns once the program is launched; true means started, not
                // finished.
                System.Diagnostics.Process.Start(path);
                return true;
            }
            catch
            {
                // A failed write or launch is reported only as false.
                return false;
            }
        }
    }
}
