/*
 * Runs every item that implements IMyCommand in list order and skips plain file items; an
 * exception from one command stops all the later ones.
 */
using System.Collections.Generic;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 执行命令包中的命令
    /// </summary>
    public class PackageCommand
    {
        public static void Execute(List<PackageFileItem> files)
        {
            foreach (PackageFileItem item in files)
            {
                IMyCommand command = item as IMyCommand;
                if (command != null) command.Execute();
            }
        }
    }
}
