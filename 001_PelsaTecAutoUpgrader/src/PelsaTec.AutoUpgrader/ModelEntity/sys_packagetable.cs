/*
 * A plain property bag for one stored package file: an ID, the system name, version strings, file
 * name, type and size, the raw bytes in FileBody, a creation time and a remark.
 */
using System;

namespace PelsaTec.AutoUpgrader.ModelEntity
{
    /// <summary>
    /// 实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class sys_packagetable
    {
        public sys_packagetable()
        { }
        #region Model

        public int ISID { get; set; }

        public string SystemName { get; set; }

        public string VersionNo { get; set; }

        public string FileVersion { get; set; }

        public string FileName { get; set; }

        public string FileType { get; set; }

        public decimal FileSize { get; set; }

        /// <summary>
        /// Nothing in this class keeps FileBody's length in step with FileSize.
        /// </summary>
        public byte[] FileBody { get; set; }

        public DateTime CreationTime { get; set; }

        public string Remark { get; set; }
        #endregion Model

    }
}
