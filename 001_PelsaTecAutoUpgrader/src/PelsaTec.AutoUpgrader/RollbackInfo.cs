namespace PelsaTec.AutoUpgrader
{
    using System;

    /// <summary>
    /// 回滚相关信息
    /// </summary>
    public class RollbackInfo
    {
        /// <summary>回滚的版本号</summary>
        public string VersionNo { get; set; }

        /// <summary>回滚的文件数量</summary>
        public int FileCount { get; set; }

        /// <summary>回滚进行时间</summary>
        public DateTime UpgradeTime { get; set; }
    }
}
