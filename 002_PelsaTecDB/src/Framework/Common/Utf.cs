using System;
using PelsaTec.DB.Common;

namespace PelsaTec.Utf
{
    /// <summary>
    /// 对象转换扩展方法，转换规则同 ConvertHelper
    /// </summary>
    internal static class ObjectExtensions
    {
        public static DateTime ToDateTime(this object e)
        {
            return ConvertHelper.ToDateTime(e);
        }

        public static decimal ToDecimal(this object e)
        {
            return ConvertHelper.ToDecimal(e);
        }
    }

    /// <summary>
    /// 时间帮助类
    /// </summary>
    internal static class Time
    {
        /// <summary>
        /// 数据库可用的最小时间，即 ConvertHelper 转换日期的下限
        /// </summary>
        public static DateTime GetSqlTimeMin()
        {
            return ConvertHelper.ToDateTime(null);
        }
    }
}
