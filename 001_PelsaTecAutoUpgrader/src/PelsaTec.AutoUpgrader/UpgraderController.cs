using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace PelsaTec.AutoUpgrader
{
    public class UpgraderController
    {
        #region 检查是否有新版本更新程序的更新程序（更新程序本身也可以更新）

        /// <summary>
        /// 下载应用系统的更新程序
        /// </summary>
        /// <returns></returns>
        public string DownloadUpgrader(string destPath)
        {
            UpgraderConfig.ReadConfig();

            var downloader = UpgraderController.CreateDownloader();
            if (downloader.TestConnection())
            {
                var localIni = new IniFile(Application.StartupPath + "\\" + UpgraderConfig.UpgraderConfigFile);
                var localUpgraderVersion = localIni.IniReadValue("Local", "UpgraderVersion");
                var serverUpgraderVersion = downloader.GetServerUpgraderVersion();
                UpgraderLog.AddLog("本地Upgrader版本：" + localUpgraderVersion + "，服务器Upgrader版本：" + serverUpgraderVersion);
                if (serverUpgraderVersion.CompareTo(localUpgraderVersion) > 0)
                {
                    downloader.DownloadUpgrader("upgrader_client.zip", destPath);
                    return serverUpgraderVersion;
                }
            }
            else
            {
                UpgraderLog.AddLog("无法连接到服务器的升级库，请检查您的网络情况！");
                throw new Exception("无法连接到服务器的升级库，请检查您的网络情况！");
            }
            return "";
        }
        #endregion

        public static string GetDownloaderName()
        {
            return UpgraderController.CreateDownloader().Name;
        }

        public static IDownloader CreateDownloader()
        {
            IDownloader rlt = new DownloaderDB();

            rlt.DestinationPath = Application.StartupPath;
            return rlt;
        }

        #region 判断主应用是否正在运行？

        private static bool CheckMainAppIsRunning()
        {
            Process[] proc = Process.GetProcessesByName(Setting.AppProcessName);
            return proc.Length > 0;
        }
        #endregion

        #region 执行升级动作
        /// <summary>
        /// 执行升级动作
        /// </summary>
        /// <param name="downloader"></param>
        /// <param name="fileList"></param>
        /// <param name="showPackageInfo">升级完成后是否启动主应用</param>
        private static void ExecuteUpgrade(IDownloader downloader, List<DownloadFileInfo> fileList, bool showPackageInfo)
        {
            if (fileList == null || fileList.Count == 0) return;
            try
            {
                List<PackageFileItem> fileActionList = new List<PackageFileItem>();  //文件操作动作
                List<DownloadResult> result = downloader.DownloadFile(fileList); //下载文件   
                var verHistory = VersionHistory.GetVersionHistory();
                UpgraderLog.AddLog("共下载了" + result.Count.ToString() + "个包文件。");
                int success = 0;
                int failed = 0;
                int processFiles = 0;
                if (result.Count > 0)
                {
                    UpgraderLog.AddLog("开始解包...");
                    if (UpgraderConfig.Default.Rollback) UpgraderRollback.Init(true);
                    UpgraderLog.AddLog("开始解包...");

                    foreach (DownloadResult item in result)
                    {
                        if (!item.IsPackage) continue;
                        PackageFile package = item.FileBody as PackageFile;
                        if (package.PackageType == PackageType.Command)
                        {
                            UpgraderLog.AddLog("开始运行脚本，共有" + package.Files.Count.ToString() + "个命令......");
                            PackageCommand.Execute(package.Files);
                        }

                        if (package.PackageType == PackageType.File)
                        {
                            PackageExtract extractor = new PackageExtract(package);
                            string rootPath = UpgraderConfig.Default.AppPath;
                            if (rootPath == "" || !Directory.Exists(rootPath)) rootPath = Application.StartupPath;
                            processFiles += extractor.Extract(fileActionList, rootPath);
                            success += extractor.ExtractSuccess;
                            failed += extractor.ExtractFailed;
                        }

                        verHistory.History.Add(package.PackingNo);
                        if (package.PackingNo.CompareTo(verHistory.CurrentVersionID) > 0)
                            verHistory.CurrentVersionID = package.PackingNo;
                        verHistory.Save();
                        if (File.Exists(item.FileName)) File.Delete(item.FileName);
                    }
                    string precessInfo = "共处理 {0} 个文件包，累计 {1} 个文件升级成功，{2} 升级失败。";
                    string updateInfo = string.Format(precessInfo, result.Count, success.ToString(), failed.ToString());
                    UpgraderLog.AddLog(updateInfo);

                    #region 开启主应用
                    //升级完成后启动主应用
                    if (showPackageInfo)
                    {
                        string appPath = Path.Combine(Application.StartupPath, Setting.AppFileName);
                        if (File.Exists(appPath))
                        {
                            Process.Start(appPath);
                        }
                        else
                        {
                            string err = "无法启动本地应用，找不到指定的文件，请手动启动！文件路径：" + appPath;
                            UpgraderLog.AddLog(err);
                            Msg.Warning(err);
                        }
                        Application.Exit();
                        return;
                    }
                    #endregion

                }
            }
            catch (Exception ex)
            {
                UpgraderLog.AddLog(ex.Message);
                Msg.ShowException(ex);
            }
        }
        #endregion

        #region 供主程序调用的方法

        /// <summary>
        /// 升级程序的主调方法，供外部程序调用
        /// </summary>
        public static void ExecuteByMainProgramCall(IDownloader downloader, string[] args)
        {
            if (args.Length == 2 && args[0] == "state") //state EJ15ME1.txt
            {
                //只返回服务器上提交的更新包数量
                var countFile = Application.StartupPath + "\\" + args[1];
                var items = downloader.GetServerPackageFile();
                UpgraderLog.AddLog("检查可用的升级包数量，共有" + items.Count.ToString());
                File.WriteAllText(countFile, items.Count.ToString());
                Application.Exit();
            }
            else if (args.Length >= 1 && args[0] == "update")
            {
                var items = downloader.GetServerPackageFile();
                UpgraderLog.AddLog("服务器指定的升级包数量有：" + items.Count.ToString());
                if (items.Count > 0)
                {
                    //记录Main主程序属性及升级程序属性
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(2000);
                    Setting.AppFileName = args[1];
                    Setting.AppProcessName = Path.GetFileNameWithoutExtension(args[1]);

                    KillProcess(Setting.AppProcessName);
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(1000);
                    if (!CheckMainAppIsRunning())
                    {
                        UpgraderLog.AddLog("未检测到本地应用程序，开始进行更新...");
                        ExecuteUpgrade(downloader, items, true);
                    }
                    else
                    {
                        UpgraderLog.AddLog("检测到本地应用程序正在运行：" + Setting.AppFileName);
                        Msg.Warning("检测到本地应用程序(" + Setting.AppFileName + ")正在运行，请关闭此应用后重试！");
                    }
                }
                Application.Exit();
            }
            else
            {
                if (args.Length == 0)
                {
                    if (!CheckMainAppIsRunning())
                    {
                        var items = downloader.GetServerPackageFile();
                        if (items.Count > 0)
                        {
                            if (frmPackageInfo.Show(items)) ExecuteUpgrade(downloader, items, false);
                            else Application.Exit();
                        }
                        else if (items.Count == 0) Msg.ShowInformation("没有任何更新！");
                    }
                    else Msg.Warning("检测到本地应用程序(" + Setting.AppFileName + ")正在运行，请关闭此应用后重试！");
                }

                Application.Exit();
            }
        }

        private static void KillProcess(string processName, int errTimes = 10)
        {
            int nTimes = 0;
            var processArr = System.Diagnostics.Process.GetProcessesByName(processName);

            while (processArr.Length != 0)
            {
                processArr[0].Kill();
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(500);
                nTimes++;
                if (nTimes > errTimes)
                {
                    var errMsg = "终止本地应用程序(" + processName + ")运行时遇到异常，应用程序自动重启失败，也可能是没有权限自动终止应用程序导致的。请尝试手动关闭应用程序后，重新点击更新提示界面的确认按钮！";
                    UpgraderLog.AddLog(errMsg);
                    throw new Exception(errMsg);
                }
                processArr = System.Diagnostics.Process.GetProcessesByName(processName);
            }
        }

        #endregion

        #region 创建升级用相关文件夹

        public static void CreateUpgradeFolder()
        {
            try
            {
                string tempPath = Application.StartupPath + "\\" + Setting.UpgradeFolderName;
                if (!Directory.Exists(tempPath)) Directory.CreateDirectory(tempPath);
            }
            catch (Exception ex)
            {
                Msg.ShowException(ex);
                throw ex;
            }
        }
        #endregion

        #region 提供给客户端调用的方法
        /// <summary>
        /// 功能：测试是否可以正确连接到服务器更新包
        /// 使用场景：在主程序启动时调用，以减少更新包文件的下载代码
        /// </summary>
        /// <returns></returns>
        public static bool CheckConnection()
        {
            try
            {
                var downloader = UpgraderController.CreateDownloader();
                return downloader.TestConnection();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 提供给外部程序调用的主动升级方法
        /// 使用场景：本方法供外部应用程序在需要的时机调用，向升级服务器请求，看是否有新的升级包需要下载升级
        /// </summary>
        public static void Run(string[] args)
        {
            #region 启动程序

            if (args == null || args.Length == 0 || (args.Length == 1 && args[0] == ""))
            {
                System.Windows.Forms.Application.Run(new frmMain());
            }
            else
            {
                var downloader = UpgraderController.CreateDownloader();
                if (downloader.TestConnection())
                {
                    downloader.ProgressUI = frmUpdateProgress.GetInstance();
                    ExecuteByMainProgramCall(downloader, args);
                }
                else
                {
                    Msg.Warning("与服务器连接失败，请检查您的网络情况！");
                }
            }
            #endregion
        }
        #endregion

        /// <param name="token">授权码，防止被外部恶意调用</param>
        /// <param name="currentVersionID">当前系统使用的版本，用做升级包的筛选</param>
        /// <returns>返回可用的升级包数量</returns>
        public int GetUpgraderPackages(string token, string currentVersionID)
        {
            if (string.IsNullOrEmpty(token) || token != "pelsatec2") throw new Exception("非法访问升级接口。");
            try
            {
                UpgraderConfig.ReadConfig();
                if (!CheckConnection())
                {
                    Msg.Warning("无法连接到服务器的升级库，请检查您的网络情况！");
                    return 0;
                }

                var downloader = UpgraderController.CreateDownloader();
                return downloader.GetUpgraderPackages(currentVersionID);
            }
            catch (Exception ex)
            {
                Msg.ShowException(ex);
            }
            return 0;
        }
    }
}
