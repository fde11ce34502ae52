using PelsaTec.Utf;
using System;
using System.Data.Common;
using System.Data;
using System.Reflection;

namespace PelsaTec.DB
{
    /// <summary>
    /// 给cmd添加参数帮助类
    /// </summary>
    public static class ParameterHelper
    {
        /// <summary>
        /// 为DbCommand添加查询参数
        /// </summary>
        public static DbParameter AddParameter(DbCommand cmd, string ParameterName, object ParameterValue, DbType dbType)
        {
            DbParameter dbParameter = cmd.CreateParameter();
            dbParameter.ParameterName = ParameterName;
            dbParameter.Value = ParameterValue;
            dbParameter.DbType = dbType;
            cmd.Parameters.Add(dbParameter);
            return dbParameter;
        }
        #region 加入查询参数 匿名对象模型
        /// <summary>
        /// 加入查询参数 匿名对象模型
        /// </summary> 
        public static void AddParameter(DbCommand cmd, object parameters, string paramPrefix)
        {
            if (parameters != null)
            {
                Type t = parameters.GetType();
                var infos = t.GetProperties();
                foreach (PropertyInfo info in infos)
                {
                    object obj = info.GetValue(parameters, null);
                    // The name is the prefix plus the property name, e.g. "@" + "Id" gives "@Id".
                    string ParameterName = paramPrefix + info.Name;
                    // Null property values and names already in cmd.Parameters are skipped, so a
                    // parameter added earlier keeps its value and nulls never become parameters.
                    if (obj != null && !cmd.Parameters.Contains(ParameterName))
                    {
                        DbParameter param = cmd.CreateParameter();
                        param.ParameterName = ParameterName;
                        param.Value = obj;
                        param.DbType = DBDataTypes.GetDbType(info.PropertyType);
                        // The parameter is already in the collection here, so the value fixes
                        // below change the added parameter.
                        cmd.Parameters.Add(param);
                        if (param.DbType == System.Data.DbType.DateTime)
                        {
                            // Dates at or below the SQL minimum time are replaced by that minimum.
                            if (obj.ToDateTime() <= Utf.Time.GetSqlTimeMin())
                                param.Value = Utf.Time.GetSqlTimeMin();
                        }
                        if (param.DbType == System.Data.DbType.Int16 || param.DbType == System.Data.DbType.Int32 || param.DbType == System.Data.DbType.Int64 || param.DbType == System.Data.DbType.Single || param.DbType == System.Data.DbType.Double || param.DbType == System.Data.DbType.Decimal)
                        {
                            // Any numeric value equal to zero is replaced by the integer 0.
                            if (obj.ToDecimal() == 0)
                                param.Value = 0;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
