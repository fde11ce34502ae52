namespace PelsaTec.AutoUpgrader
{
    using System;

    /// <summary>
    /// 升级程序创建的回滚文件对象
    /// </summary>
    public class RollbackFile
    {
        /// <summary>回溯ID</summary>
        public string id { get; set; }

        /// <summary>最后的版本号</summary>
        public string LastVersionNo { get; set; }

        /// <summary>原始文件名</summary>
        public string SourceFile { get; set; }

        /// <summary>回滚文件名</summary>
        public string DestFile { get; set; }

        /// <summary>回滚文件类型</summary>
        public RollbackFileType Type { get; set; }

        /// <summary>创建日期</summary>
        public DateTime CreationTime { get; set; }

        /// <summary>回滚文件原序位置(相对路径)</summary>
        public string Location { get; set; }
    }
}
