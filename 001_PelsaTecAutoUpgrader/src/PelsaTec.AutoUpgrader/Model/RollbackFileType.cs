namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// Tells whether a file overwrote an existing one or was newly added.
    /// </summary>
    public enum RollbackFileType
    {
        /// <summary>
        /// 替换文件
        /// </summary>
        Replace,
        /// <summary>
        /// 新文件
        /// </summary>
        NewFile
    }
}
