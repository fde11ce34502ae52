/*
 * Runs one delete command on a fixed local config path, as a hand check of the CmdDeleteFile
 * command.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// </summary>
    public class Tester
    {
        /// <summary>
        /// </summary>
        internal static void TestCmdDeleteFile()
        {
            string path = @"D:\Myprojects\PelsaTec\PelsaTec\VS2010\PelsaTec.AutoUpdater\PackageDll.config";
            new CmdDeleteFile(path).Execute();
        }
    }
}
