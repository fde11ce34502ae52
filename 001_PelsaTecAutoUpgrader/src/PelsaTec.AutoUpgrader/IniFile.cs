/*
 * Reads and writes key=value pairs in an INI file by parsing plain lines. Each call rereads the
 * whole file, and each write rewrites it in full. Section and key names match case-insensitively
 * after trimming. A line with no '=', or with '=' as its first character, is never treated as a
 * key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// INI 配置文件读写（托管代码实现）
    /// </summary>
    public class IniFile
    {
        private string path;

        public IniFile(string iniPath)
        {
            path = iniPath;
        }

        /// <summary>
        /// 读取指定节点的键值，不存在时返回缺省值
        /// </summary>
        public string IniReadValue(string section, string key, string defaultValue = "")
        {
            // A missing file is not an error for reads; the caller's default comes back.
            if (!File.Exists(path)) return defaultValue;
            string current = null;
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2).Trim();
                else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                {
                    // The value is everything after the first '=', trimmed, so "a = b=c" yields
                    // "b=c".
                    int eq = line.IndexOf('=');
                    if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        return line.Substring(eq + 1).Trim();
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// 写入指定节点的键值，节点或键不存在时添加
        /// </summary>
        public void IniWriteValue(string section, string key, string value)
        {
            var lines = new List<string>(File.Exists(path) ? File.ReadAllLines(path, Encoding.UTF8) : new string[0]);
            string entry = key + "=" + (value ?? "");
            string current = null;
            // Ends up as the index just after the section header or after its last non-empty line,
            // so a new key lands after the existing entries and before any trailing blank lines.
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase)) sectionEnd = i + 1;
                }
                else if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first matching key is replaced, and the whole line is rewritten
                        // as key=value, which drops its original spacing.
                        lines[i] = entry;
                        File.WriteAllLines(path, lines.ToArray(), new UTF8Encoding(false));
                        return;
                    }
                    if (line != "") sectionEnd = i + 1;
                }
            }
            // If the section is missing, it is appended at the end of the file. For example,
            // writing (Local, UpgraderVersion, 3) to an empty file produces "[Local]" followed by
            // "UpgraderVersion=3".
            if (sectionEnd < 0)
            {
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            lines.Insert(sectionEnd, entry);
            // Written as UTF-8 without a byte-order mark.
            File.WriteAllLines(path, lines.ToArray(), new UTF8Encoding(false));
        }
    }
}
