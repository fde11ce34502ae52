using System;
using System.Collections.Generic;
using System.IO;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 解包文件包：把每个文件写到根目录下的文件位置，替换或新增前先登记回滚
    /// </summary>
    public class PackageExtract
    {
        PackageFile package;

        public int ExtractSuccess { get; private set; }

        public int ExtractFailed { get; private set; }

        public PackageExtract(PackageFile package)
        {
            this.package = package;
        }

        /// <summary>
        /// 解包到 rootPath，返回处理的文件数
        /// </summary>
        public int Extract(List<PackageFileItem> list, string rootPath)
        {
            int count = 0;
            // The files come from the package given to the constructor; list only collects the
            // items that were written.
            foreach (PackageFileItem item in package.Files)
            {
                // Failures are counted too, so on a fresh instance one call returns ExtractSuccess
                // + ExtractFailed.
                count++;
                string relative = FileLocation.GetRelativePath(item.FileLocation).Replace('\\', Path.DirectorySeparatorChar);
                string target = Path.Combine(rootPath, relative);
                try
                {
                    // The rollback entry comes first so the existing file is copied aside before
                    // it is overwritten; if the write then fails, the entry stays.
                    UpgraderRollback.Add(target, item);
                    // Creates any missing parent folders for files placed in new subfolders.
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.WriteAllBytes(target, item.FileBody);
                    list.Add(item);
                    ExtractSuccess++;
                    UpgraderLog.AddLog("更新文件：" + target);
                }
                catch (Exception ex)
                {
                    ExtractFailed++;
                    UpgraderLog.AddLog("更新文件失败：" + target + "，" + ex.Message);
                }
            }
            return count;
        }
    }
}
