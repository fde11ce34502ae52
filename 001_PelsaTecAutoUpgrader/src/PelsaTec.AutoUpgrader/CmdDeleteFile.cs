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
            this.Script = "";
            this.Script = script;
        }
        public bool Execute()
        {
            try
            {
                UpgraderLog.AddLog("处理要删除的文件：");
                string[] texts = this.Script.Split(new string[]
                {
                    "|", "\r\n", "\n"
                }, StringSplitOptions.RemoveEmptyEntries);
                string[] array = texts;
                for (int i = 0; i < array.Length; i++)
                {
                    string text = array[i];
                    string text2 = System.IO.Path.Combine(Application.StartupPath, text);
                    if (text2.IndexOf("*") > 0)
                    {
                        string directoryName = System.IO.Path.GetDirectoryName(text2);
                        string fileName = System.IO.Path.GetFileName(text2);
                        if (!System.IO.Directory.Exists(directoryName))
                        {
                            continue;
                        }
                        string[] files = System.IO.Directory.GetFiles(directoryName, fileName);
                        string[] array2 = files;
                        for (int j = 0; j < array2.Length; j++)
                        {
                            string text3 = array2[j];
                            try
                            {
                                UpgraderLog.AddLog("delete file:" + text3);
                                System.IO.File.Delete(text3);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        if (System.IO.File.Exists(text2))
                        {
                            System.IO.File.Delete(text2);
                        }
                    }
                }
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
