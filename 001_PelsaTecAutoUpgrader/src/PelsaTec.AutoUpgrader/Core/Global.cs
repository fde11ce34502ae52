namespace PelsaTec.AutoUpgrader.Core
{
    /// <summary>
    /// 全局定义常量
    /// </summary>
    public class Global
    {
        /// <summary>
        /// 程序名称
        /// </summary>
        public const string PROGRAM_NAME = "C/S系统自动升级软件";

        /// <summary>
        /// 软件版本
        /// </summary>
        public const string PROGRAM_VERSION = "v1.2 - LastEdition:20210713";

        /// <summary>
        /// 作者
        /// </summary>
        public const string AUTHOR = "作者：示例作者(Sample Author)";

        /// <summary>
        /// 版权
        /// </summary>
        public const string COPY_RIGHTS = "版权：www.vendor.example 示例软件网";

        /// <summary>
        /// 状态信息
        /// </summary>
        public const string STATUS_INFO = "www.vendor.example 示例软件网 ,2007-{0} 版权所有。";
    }
}
