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
        public CmdRunProgram(string programFile)
        {
            this.LoadProgramCodeFromFile(programFile);
            base.FileName = System.IO.Path.GetFileName(programFile);
            base.CreateDate = System.DateTime.Now;
        }
        private void LoadProgramCodeFromFile(string fileName)
        {
            using (System.IO.FileStream fs = System.IO.File.OpenRead(fileName))
            {
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, (int)fs.Length);
                base.FileBody = buffer;
                base.FileSize = buffer.Length;
            }
        }
        public bool Execute()
        {
            try
            {
                string text = "runTempProgram" + System.Guid.NewGuid().ToString().Replace("-", "") + System.IO.Path.GetExtension(base.FileName);
                string text2 = System.IO.Path.Combine(Application.StartupPath, text);
                System.IO.File.WriteAllBytes(text2, base.FileBody);
                UpgraderLog.AddLog("运行临时程序:" + text2);
                System.Diagnostics.Process.Start(text2);
                bool result = true;
                return result;
            }
            catch
            {
                bool result = false;
                return result;
            }
        }
    }
}
