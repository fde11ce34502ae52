using System;

namespace PelsaTec.AutoUpgrader.ModelEntity
{
    /// <summary>
    /// sys_log:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class sys_log
    {
        /// <summary>
        /// Nothing is initialised here, so until assigned the strings stay null, LogTime is
        /// DateTime.MinValue and isid is zero.
        /// </summary>
        public sys_log()
        { }
        #region Model

        public int isid { get; set; }

        /// <summary>
        /// 日志类型
        /// </summary>
        public string LogType { get; set; }

        /// <summary>
        /// 日志时间
        /// </summary>
        public DateTime LogTime { get; set; }

        /// <summary>
        /// 日志内容
        /// </summary>
        public string LogText { get; set; }

        /// <summary>
        /// 更新包名称
        /// </summary>
        public string PkgFileName { get; set; }

        /// <summary>
        /// 本地IP
        /// </summary>
        public string IPLocal { get; set; }

        /// <summary>
        /// 网络IP
        /// </summary>
        public string IPInterNet { get; set; }

        /// <summary>
        /// 系统名称
        /// </summary>
        public string SystemName { get; set; }
        #endregion Model

    }
}
