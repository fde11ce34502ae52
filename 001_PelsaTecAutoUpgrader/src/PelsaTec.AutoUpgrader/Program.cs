/*
 * Entry point that passes the command-line arguments unchanged to UpgraderController.Run on an STA
 * thread, which Windows Forms dialogs require.
 */
using System;

namespace PelsaTec.AutoUpgrader
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点：无参数打开主界面，state/update 供主程序调用
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            UpgraderController.Run(args);
        }
    }
}
