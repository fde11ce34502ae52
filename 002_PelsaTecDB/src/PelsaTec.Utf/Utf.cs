using System;
using System.Data.SqlTypes;
using PelsaTec.DB.Common;

namespace PelsaTec.Utf
{
    /// <summary>
    /// 对象转换扩展方法
    /// </summary>
    internal static class ObjectExtensions
    {
        public static DateTime ToDateTime(this object e)
        {
            return Convert.ToDateTime(e);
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
        /// 数据库可用的最小时间，即 SQL 的最小 datetime (1753-01-01)
        /// </summary>
        public static DateTime GetSqlTimeMin()
        {
            return SqlDateTime.MinValue.Value;
        }
    }
}
