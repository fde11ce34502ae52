/*
 * Holds the upgrader program's bytes, version and uploader name, which DownloaderDB.UploadUpgrader
 * passes on to the database.
 */
namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 上传的升级程序
    /// </summary>
    public class UpgraderFileInfo
    {
        public string UpgraderName { get; set; }

        public byte[] FileBody { get; set; }

        public string VersionNo { get; set; }

        public string UploadUser { get; set; }
    }
}
