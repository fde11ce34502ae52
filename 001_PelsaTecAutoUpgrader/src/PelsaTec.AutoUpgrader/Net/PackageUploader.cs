/*
 * Uploads one local patch file as a package row. It checks the database connection, reads the
 * whole file into memory, uses packingNo as both version fields, and counts the upload as a
 * success only when the helper returns a positive number.
 */
using System;
using System.IO;
using PelsaTec.AutoUpgrader;

namespace PelsaTec.Net
{
    /// <summary>
    /// 上传补丁文件到升级数据库
    /// </summary>
    public class PackageUploader
    {
        public bool AddFile(string systemName, string packingNo, string file, string remark)
        {
            IDownloader downloader = UpgraderController.CreateDownloader();
            if (!downloader.TestConnection()) return false;
            // Backslashes are turned into the platform separator so that Windows-style paths also
            // resolve on other systems.
            file = file.Replace('\\', Path.DirectorySeparatorChar);
            byte[] body = File.ReadAllBytes(file);
            PackageFileInfo info = new PackageFileInfo
            {
                SystemName = systemName,
                VersionNo = packingNo,
                FileVersion = packingNo,
                FileName = Path.GetFileName(file),
                FileType = Path.GetExtension(file),
                FileSize = body.Length,
                FileBody = body,
                CreationTime = DateTime.Now,
                Remark = remark
            };
            return downloader.UploadPackageFile(info) > 0;
        }
    }
}
