namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 升级包类型
    /// </summary>
    public enum PackageType
    {
        /// <summary>
        /// 文件（替换）类型
        /// </summary>
        File,
        /// <summary>
        /// 命令类型
        /// </summary>
        Command
    }
}
