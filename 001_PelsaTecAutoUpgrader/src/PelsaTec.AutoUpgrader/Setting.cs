/*
 * Process-wide mutable defaults for the main program's file name, its process name and the name of
 * the upgrade subfolder.
 */
namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 主程序及升级目录设置，update 命令以主程序文件名覆盖
    /// </summary>
    public class Setting
    {
        public static string AppFileName = "Main.exe";

        public static string AppProcessName = "Main";

        public static string UpgradeFolderName = "Upgrade";
    }
}
