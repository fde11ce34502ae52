/*
 * DownloaderDB sets FileBody to the unpacked PackageFile when IsPackage is true, and leaves it
 * null otherwise.
 */
namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 下载结果，FileBody 为读出的补丁包
    /// </summary>
    public class DownloadResult
    {
        public bool IsPackage { get; set; }

        public object FileBody { get; set; }

        public string FileName { get; set; }
    }
}
