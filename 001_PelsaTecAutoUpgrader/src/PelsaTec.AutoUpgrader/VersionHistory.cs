/*
 * Loads and saves the list of installed package versions as XML. GetVersionHistory returns an
 * empty instance when the file is missing, so DownloaderDB then treats every server package as not
 * yet installed. Save overwrites the file with the current state.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 本机已安装的升级包，保存在程序目录下的 VersionHistory.xml
    /// </summary>
    public class VersionHistory
    {
        public List<string> History { get; set; }

        public string CurrentVersionID { get; set; }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor, and these defaults remain
        /// when the XML leaves the elements out.
        /// </summary>
        public VersionHistory()
        {
            History = new List<string>();
            CurrentVersionID = "";
        }

        static string FileName
        {
            get { return Path.Combine(Application.StartupPath, "VersionHistory.xml"); }
        }

        public static VersionHistory GetVersionHistory()
        {
            if (!File.Exists(FileName)) return new VersionHistory();
            return (VersionHistory)MyXmlSerializer.Deserialize(typeof(VersionHistory), FileName);
        }

        public void Save()
        {
            MyXmlSerializer.Serialize(this, FileName);
        }
    }
}
