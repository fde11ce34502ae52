using System.Collections.Generic;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// Contract for one transfer backend. It covers listing and downloading package files, fetching
    /// the upgrader, uploading upgraders and packages, and testing the connection. DestinationPath
    /// and ProgressUI can be set by callers, but DownloadSuccess and DownloadFailed can only be
    /// read through this interface. The batch DownloadFile returns one DownloadResult per file
    /// rather than a single flag. The int results of the upload methods and GetUpgraderPackages
    /// have no meaning declared here.
    /// </summary>
    public interface IDownloader
    {
        /// <summary>
        /// 下载器名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 下载到本地的目录
        /// </summary>
        string DestinationPath { get; set; }

        /// <summary>
        /// 下载成功次数
        /// </summary>
        int DownloadSuccess { get; }
        
        /// <summary>
        /// 下载失败次数
        /// </summary>
        int DownloadFailed { get; }

        /// <summary>
        /// 获取服务器所有升级包文件
        /// </summary>
        /// <returns></returns>
        List<DownloadFileInfo> GetServerPackageFile();

        /// <summary>
        /// 批量下载文件
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        List<DownloadResult> DownloadFile(List<DownloadFileInfo> files);

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        DownloadResult DownloadFile(DownloadFileInfo file);

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="destFileName"></param>
        /// <returns></returns>
        DownloadResult DownloadFile(string fileName, string destFileName);

        /// <summary>
        /// 下载升级程序
        /// </summary>
        /// <param name="upgraderFileName"></param>
        /// <param name="destFileName"></param>
        /// <returns></returns>
        bool DownloadUpgrader(string upgraderFileName, string destFileName);

        /// <summary>
        /// 进度接口
        /// </summary>
        IProgressUI ProgressUI { get; set; }

        /// <summary>
        /// 获取服务器升级程序版本
        /// </summary>
        /// <returns></returns>
        string GetServerUpgraderVersion();

        /// <summary>
        /// 测试与服务器连接是否成功
        /// </summary>
        /// <returns></returns>
        bool TestConnection();

        #region 上传

        /// <summary>
        /// 上传升级程序
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        int UploadUpgrader(UpgraderFileInfo fileInfo);

        /// <summary>
        /// 上传升级包
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        int UploadPackageFile(PackageFileInfo fileInfo);
        #endregion
        /// <summary>
        /// 获取升级包列表
        /// </summary>
        /// <returns></returns>
        int GetUpgraderPackages(string currentVersionID);
    }
}
