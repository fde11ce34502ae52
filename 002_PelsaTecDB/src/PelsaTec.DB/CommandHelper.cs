/*
 * Wraps one DbCommand and manages its parameter collection, passing every parameter name through
 * one prefixing rule before it is added, looked up, changed or removed. The helper is built either
 * from an IDatabase, which creates the command and handles name parsing and parameter creation, or
 * from an existing command plus a prefix string, in which case the helper prefixes names itself
 * and creates parameters from the command. Command exposes the wrapped command for execution,
 * after which output values can be read back by the same prefixed or unprefixed names.
 */
using PelsaTec.Utf;
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace PelsaTec.DB
{
    /// <summary>
    /// DbCommand帮助类
    /// </summary>
    public class CommandHelper
    {
        /// <summary>
        /// Null when built from a bare DbCommand; whether it is set decides if naming and parameter
        /// creation go through the database object or through _paramPrefix and the command.
        /// </summary>
        private IDatabase _db;
        private string _paramPrefix;
        /// <summary>
        /// parseParamName reads this only when no IDatabase was supplied; with one, setting it has
        /// no effect on name handling.
        /// </summary>
        public string ParamPrefix
        {
            get
            {
                return _paramPrefix;
            }
            set
            {
                _paramPrefix = value;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="sql">sql语句</param>
        /// <param name="type">类型</param>
        public CommandHelper(IDatabase db, string sql, CommandType type)
        {
            _db = db;
            _cmd = db.CreateCommand(sql, type);
            // Copied so callers can read it; in this mode parseParamName still delegates to
            // db.ParseParamName instead of using this value.
            _paramPrefix = db.ParamSymboName;
        }
        public CommandHelper(DbCommand cmd, string paramPrefix)
        {
            _cmd = cmd;
            _paramPrefix = paramPrefix;
            // _db is left null on this path, so parseParamName prefixes every name with
            // paramPrefix.
            if (cmd == null)
                throw new Exception("DbCommand参数不能为null。");
        }
        protected DbCommand _cmd;
        public DbCommand Command
        {
            get
            {
                return _cmd;
            }
        }
        /// <summary>
        /// 清空参数
        /// </summary>
        public void ClearParam()
        {
            _cmd.Parameters.Clear();
        }
        /// <summary>
        /// Normalizes a caller-supplied name so that add, lookup and removal all use the same
        /// stored form.
        /// </summary>
        private string parseParamName(string parameterName)
        {
            if (_db != null)
            {
                return _db.ParseParamName(parameterName);
            }
            else
            {
                // An empty prefix or an empty name passes through unchanged.
                if (string.IsNullOrEmpty(_paramPrefix) || string.IsNullOrEmpty(parameterName))
                {
                    return parameterName;
                }
                else
                {
                    // A name that already starts with the prefix is kept, so with prefix '@' both
                    // 'id' and '@id' resolve to '@id'.
                    if (parameterName.IndexOf(_paramPrefix) == 0)
                        return parameterName;
                    else
                        return _paramPrefix + parameterName;
                }
            }
        }
        /// <summary>
        /// 删除paramName参数
        /// </summary>
        public void RemoveParam(string parameterName)
        {
            // Removal uses the normalized name, so the caller may pass the name with or without
            // the prefix.
            _cmd.Parameters.RemoveAt(parseParamName(parameterName));
        }
        /// <summary>
        /// 添加输入参数
        /// </summary>
        /// <param name="parameterName">默认前缀是 @</param>
        public DbParameter AddParam(string parameterName, DbType dbType, int size, object value, ParameterDirection direction = ParameterDirection.Input)
        {
            DbParameter param;
            // The database object receives the raw name and value, but the name is overwritten
            // below with the normalized form.
            if (_db != null)
                param = _db.CreateParameter(parameterName, value);
            else
                param = _cmd.CreateParameter();
            param.ParameterName = parseParamName(parameterName);
            param.DbType = dbType;
            param.Size = size;
            // A null value is stored as DBNull.Value, which is how ADO.NET providers represent SQL
            // NULL.
            param.Value = value == null ? System.DBNull.Value : value;
            param.Direction = direction;
            _cmd.Parameters.Add(param);
            return param;
        }
        /// <summary>
        /// 添加输入参数
        /// </summary>
        /// <param name="parameterName">默认前缀是 @</param>
        public DbParameter AddParam(string parameterName, object value, ParameterDirection direction = ParameterDirection.Input)
        {
            DbParameter param;
            if (_db != null)
                param = _db.CreateParameter(parameterName, value);
            else
                param = _cmd.CreateParameter();
            param.ParameterName = parseParamName(parameterName);
            // Without an explicit DbType the provider infers the type from the assigned value.
            param.Value = value == null ? System.DBNull.Value : value;
            param.Direction = direction;
            _cmd.Parameters.Add(param);
            return param;
        }
        /// <summary>
        /// 添加输入参数
        /// </summary> 
        /// <param name="parameterName">默认前缀是 @</param>
        public DbParameter AddParam(string parameterName, DbType dbType, object value, ParameterDirection direction = ParameterDirection.Input)
        {
            DbParameter param;
            if (_db != null)
                param = _db.CreateParameter(parameterName, value);
            else
                param = _cmd.CreateParameter();
            param.ParameterName = parseParamName(parameterName);
            param.DbType = dbType;
            param.Value = value == null ? System.DBNull.Value : value;
            param.Direction = direction;
            _cmd.Parameters.Add(param);
            return param;
        }
        /// <summary>
        /// 添加输出参数 - Oracle函数返回值
        /// </summary>
        /// <param name="parameterName">默认 p_c</param>
        public DbParameter AddParamOracleCursor(string parameterName = "")
        {
            // An empty or omitted name falls back to p_c; unlike the AddParam overloads, this name
            // is not passed through parseParamName.
            string parameterNameTmp = string.IsNullOrEmpty(parameterName) ? "p_c" : parameterName;

            // dynamic reaches the provider-specific OracleDbType property without a compile-time
            // Oracle type; on a command whose parameters lack that property, the runtime binder
            // throws.
            dynamic dynamicTemplate = _cmd.CreateParameter();
            // The enum type comes from the template's property value, so RefCursor is parsed
            // against whatever Oracle parameter type this command creates.
            var oracleTypes = Enum.Parse(dynamicTemplate.OracleDbType.GetType(), "RefCursor");
            var param = _cmd.CreateParameter();
            param.ParameterName = parameterNameTmp;
            param.Direction = ParameterDirection.Output;
            // Reflection sets the property on the real parameter, which stays typed as
            // DbParameter.
            var infoName = param.GetType().GetProperty("OracleDbType");
            infoName.SetValue(param, oracleTypes, null);
            _cmd.Parameters.Add(param);
            return param;
        }
        /// <summary>
        /// 设置指定参数的值
        /// </summary>        
        /// <param name="paramName">参数名称</param>
        /// <param name="value">值为null时，设置为DbNull</param>
        public void SetValue(string paramName, object value)
        {
            // Lookup uses the normalized name, matching how AddParam stored it.
            paramName = parseParamName(paramName);
            DbParameter param = _cmd.Parameters[paramName];
            if (param == null)
                throw new Exception(paramName + "查询参数不存在,更改参数值失败。");
            param.Value = value == null ? System.DBNull.Value : value;
        }

        /// <summary>
        /// 返回指定的参数值
        /// </summary>      
        public object GetValue(string paramName)
        {
            paramName = parseParamName(paramName);
            DbParameter param = _cmd.Parameters[paramName];
            if (param == null)
                throw new Exception(paramName + "查询参数不存在,更改参数值失败。");
            return param.Value;
        }

        /// <summary>
        /// 获取指定的参数
        /// </summary>
        public DbParameter GetParameter(string paramName)
        {
            paramName = parseParamName(paramName);
            // IndexOf is checked first, so a missing name returns null instead of reaching the
            // indexer.
            int index = _cmd.Parameters.IndexOf(paramName);
            if (index < 0)
                return null;
            else
                return _cmd.Parameters[paramName];
        }
    }
}
