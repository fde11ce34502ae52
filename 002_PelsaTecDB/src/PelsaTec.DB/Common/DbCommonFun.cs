using System.Data;
using PelsaTec.DB.Common;

namespace PelsaTec.DB.Common
{
    /// <summary>
    /// 数据结构转换类
    /// </summary>
    public class DataTypeConverter
    {
        /// <summary>
        /// 将SqlServer类型转成.Net解析类型
        /// </summary>
        /// <param name="sqlTypeString">
        ///     sql类型隐形值
        /// </param>
        /// <returns>
        /// .Net类型名称
        /// </returns>
        public static string SqlTypeName2DotNetType(string sqlTypeString)
        {
            // Returns the short name: "bigint" gives "Int64", and unknown SQL names give "String".
            return DBDataTypes.GetNetTypeByMsSql(sqlTypeString).Name;
        }

        /// <summary>
        /// 将SQL类型转换成通用的数据类型
        /// </summary>
        /// <param name="sqlTypeString">
        ///     Sql Server数据库中列类型
        /// </param>
        /// <returns>
        /// 通用数据类型
        /// </returns>
        public static DbType SqlTypeName2DbType(string sqlTypeString)
        {
            return DBDataTypes.GetDbTypeByMsSqlType(sqlTypeString);
        }

        /// <summary>
        /// 将.Net类型转换成通用的SQL数据类型
        /// </summary>
        /// <param name="dotNetTypeString">.Net隐形类型</param>
        /// <returns>通用数据类型</returns>
        public static DbType DotNetType2DbType(string dotNetTypeString)
        {
            // A name lacking "system." gets that prefix, so "Int32" resolves. Aliases such as
            // "int" match no type and give String.
            return DBDataTypes.GetDbType(dotNetTypeString);
        }
    }
}
