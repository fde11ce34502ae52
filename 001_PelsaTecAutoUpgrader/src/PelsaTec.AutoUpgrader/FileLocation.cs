using System.Windows.Forms;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 升级文件的位置：根目录 + "\" + 相对路径，根目录在客户端解包时换成实际路径
    /// </summary>
    public class FileLocation
    {
        /// <summary>
        /// 程序目录（解包时为应用程序路径）
        /// </summary>
        public const string AppPath = "[程序目录]";

        /// <summary>
        /// Only the program directory is a known root; both the picker and Split use this list.
        /// </summary>
        static readonly string[] roots = { AppPath };

        public static void LoadPicker(ComboBox picker)
        {
            picker.Items.Clear();
            picker.Items.AddRange(roots);
        }

        /// <summary>
        /// 拆分为 {根目录, 相对路径}；没有根目录时只返回 {文件位置}
        /// </summary>
        public static string[] Split(string location)
        {
            // Null is treated as an empty location, which comes back as a single element.
            location = location ?? "";
            foreach (string root in roots)
            {
                // Slashes after the root are trimmed: "[程序目录]\bin\a.dll" gives {"[程序目录]",
                // "bin\a.dll"}.
                if (location.StartsWith(root))
                    return new string[] { root, location.Substring(root.Length).TrimStart('\\', '/') };
            }
            return new string[] { location };
        }

        /// <summary>
        /// 文件位置的相对路径（回滚记录用）
        /// </summary>
        public static string GetRelativePath(string location)
        {
            string[] ss = Split(location);
            // This is the part after the root when one matched, otherwise the whole location.
            return ss[ss.Length - 1];
        }
    }
}
