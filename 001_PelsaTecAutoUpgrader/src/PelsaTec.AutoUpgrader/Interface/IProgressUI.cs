namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// Progress display that an IDownloader can use through its ProgressUI property. ShowCopyIndex
    /// takes a current position together with the total.
    /// </summary>
    public interface IProgressUI
    {
        /// <summary>
        /// 显示当前执行程序信息
        /// </summary>
        /// <param name="filePath"></param>
        void ShowCopyInfo(string filePath);

        /// <summary>
        /// 显示当前执行进度
        /// </summary>
        /// <param name="current"></param>
        /// <param name="total"></param>
        void ShowCopyIndex(int current, int total);

        /// <summary>
        /// 显示总文件数量
        /// </summary>
        /// <param name="total"></param>
        void ShowTotalInfo(int total);

        /// <summary>
        /// 显示进度窗口
        /// </summary>
        void ShowUI();

        /// <summary>
        /// 关闭进度窗口
        /// </summary>
        void CloseUI();
    }
}
