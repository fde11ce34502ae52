/*
 * A plain property bag for one stored upgrader file: an ID, the raw bytes in FileBody, a version
 * string, the upload time and user, and a name.
 */
using System;

namespace PelsaTec.AutoUpgrader.ModelEntity
{
    /// <summary>
    /// 实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class sys_upgraderversion
    {
        public sys_upgraderversion()
        { }
        #region Model

        public int isid { get; set; }

        public byte[] FileBody { get; set; }

        public string VersionNo { get; set; }

        public DateTime UploadTime { get; set; }

        public string UploadUser { get; set; }

        public string UpgraderName { get; set; }
        #endregion Model

    }
}
