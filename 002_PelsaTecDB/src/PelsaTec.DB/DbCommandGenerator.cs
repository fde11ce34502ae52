/*
 * Builds parameterised INSERT, UPDATE and DELETE DbCommands by reflecting over a class's public
 * instance properties. The class name is used as the table name, and each property name serves as
 * both the column name and the parameter name. The Type overloads emit parameters with a
 * DBNull.Value placeholder and a DbType taken from DataTypeConverter. The generic overloads fill
 * parameters from a live object through getPropertyValue. Every method gets the empty command, the
 * parameter prefix and the parameters from the injected IDatabase, and sets CommandText only after
 * all parameters are attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Reflection;
using System.Collections;
using System.Data;
using PelsaTec.DB.Common;

namespace PelsaTec.DB
{
    /// <summary>
    /// SQL语句拼接
    /// </summary>
    public class DbCommandGenerator
    {
        /// <summary>
        /// Supplies commands, parameters and the parameter prefix (ParamSymboName) that every
        /// generator method depends on.
        /// </summary>
        private IDatabase m_db;

        public DbCommandGenerator(IDatabase db)
        {
            this.m_db = db;
        }

        #region 不同类型的初始化SQL语句


        /// <summary>
        /// 根据对象拼接Insert语句
        /// </summary>
        /// <param name="model">对象类型</param>
        /// <param name="ignoreFields">忽略字段名集合</param>
        /// <returns></returns>
        public DbCommand GetInsertCommand(Type model, string[] ignoreFields = null)
        {
            DbCommand cmd = m_db.CreateCommand("", CommandType.Text);
            string TableName = model.Name;

            StringBuilder sb = new StringBuilder();
            StringBuilder sbFields = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            PropertyInfo[] props = model.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            sb.Append("Insert into " + TableName + " ( ");
            // Each kept property adds one column, one prefixed placeholder and one parameter, so
            // all three stay in the same order. For a class Customer with Id and Name and
            // ignoreFields {"name"}, the text becomes "Insert into Customer ( Id ) VALUES
            // (<prefix>Id)".
            foreach (PropertyInfo pi in props)
            {
                // Both sides are lowercased before comparing, so "NAME" in ignoreFields skips a
                // property named Name.
                if (ignoreFields != null && ignoreFields.Any(p => p.ToLower() == pi.Name.ToLower())) continue;
                if (!IsInterfaceList(pi.PropertyType))
                {
                    sbFields.Append(pi.Name + ",");
                    sbValues.Append(m_db.ParamSymboName + pi.Name + ",");
                    // The value is a DBNull.Value placeholder for the caller to fill. The DbType
                    // is looked up from the property type's simple name, such as "Int32".
                    cmd.Parameters.Add(m_db.CreateParameter(pi.Name, DataTypeConverter.DotNetType2DbType(pi.PropertyType.Name),
                        0, pi.Name, DBNull.Value));
                }
            }
            // Trim removes the trailing comma that the loop leaves after the last column and the
            // last placeholder.
            sb.Append(sbFields.ToString().Trim(new char[] { ',' }));
            sb.Append(" ) VALUES (");
            sb.Append(sbValues.ToString().Trim(new char[] { ',' }));
            sb.Append(")");
            cmd.CommandText = sb.ToString();
            return cmd;
        }

        /// <summary>
        /// 根据对象拼接Update语句
        /// </summary>
        /// <param name="model">对象类型</param>
        /// <param name="PKs">主键列名</param>        
        /// <param name="ignoreFields">忽略的字段</param>
        /// <returns></returns>
        public DbCommand GetUpdateCommand(Type model, string[] PKs, string[] ignoreFields = null)
        {
            DbCommand cmd = m_db.CreateCommand("", CommandType.Text);
            string TableName = model.Name;
            // Maps matched key property names to their type names. Keys are compared
            // case-insensitively, so "id" in PKs still finds the type recorded under property Id.
            Dictionary<string, string> dicPK = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            StringBuilder sb = new StringBuilder();
            StringBuilder sbFields = new StringBuilder();
            StringBuilder sbWheres = new StringBuilder();
            PropertyInfo[] props = model.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            sb.Append("UPDATE " + TableName + " SET ");
            bool IsPk = false;
            foreach (PropertyInfo pi in props)
            {
                // Key status is decided before the ignore check, so a key column's type is
                // recorded even when that column is also listed in ignoreFields.
                IsPk = PKs.Any(p => p.ToLower() == pi.Name.ToLower());
                if (IsPk) dicPK[pi.Name] = pi.PropertyType.Name;
                if (ignoreFields != null && ignoreFields.Any(p => p.ToLower() == pi.Name.ToLower())) continue;

                // Key columns never enter the SET list; they are bound only in the WHERE clause.
                if (!IsPk && !IsInterfaceList(pi.PropertyType))
                {
                    // sbWheres collects the "Name=<prefix>Name," SET assignments, not the WHERE
                    // conditions.
                    sbWheres.Append(pi.Name + "=" + m_db.ParamSymboName + pi.Name + ",");
                    cmd.Parameters.Add(m_db.CreateParameter(pi.Name, DataTypeConverter.DotNetType2DbType(pi.PropertyType.Name),
                        0, pi.Name, DBNull.Value));
                }
            }
            sb.Append(sbWheres.ToString().Trim(new char[] { ',' }));
            sb.Append(" WHERE ");

            // Keys are written in PKs order using the caller's spelling. The first is written bare
            // and later ones are joined with AND, so PKs {"A","B"} gives "A=<prefix>A AND
            // B=<prefix>B". Array.IndexOf returns the first occurrence, which is how the first key
            // is told apart.
            foreach (string key in PKs)
            {
                if (Array.IndexOf(PKs, key) == 0) sb.Append(key + "=" + m_db.ParamSymboName + key);
                else sb.Append(" AND " + key + "=" + m_db.ParamSymboName + key);
                // A key that matches no property is absent from dicPK, so this lookup throws
                // KeyNotFoundException.
                cmd.Parameters.Add(m_db.CreateParameter(key, DataTypeConverter.DotNetType2DbType(dicPK[key]),
                    0, key, DBNull.Value));
            }
            cmd.CommandText = sb.ToString();
            return cmd;
        }

        /// <summary>
        /// 根据对象拼接Delete语句
        /// </summary>
        /// <param name="model"></param>
        /// <param name="PKs"></param>
        /// <returns></returns>
        public DbCommand GetDeleteCommand(Type model, string[] PKs)
        {
            DbCommand cmd = m_db.CreateCommand("", CommandType.Text);
            string TableName = model.Name;
            Dictionary<string, string> dicPK = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            StringBuilder sb = new StringBuilder();
            PropertyInfo[] props = model.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            sb.Append("Delete from " + TableName + " Where ");

            foreach (PropertyInfo pi in props)
            {
                // Only the key properties' type names are gathered; no other column takes part in
                // a delete.
                if (PKs.Any(p => p.ToLower() == pi.Name.ToLower())) dicPK[pi.Name] = pi.PropertyType.Name;
            }
            foreach (string key in PKs)
            {
                if (Array.IndexOf(PKs, key) == 0) sb.Append(key + "=" + m_db.ParamSymboName + key);
                else sb.Append(" AND " + key + "=" + m_db.ParamSymboName + key);
                cmd.Parameters.Add(m_db.CreateParameter(key, DataTypeConverter.DotNetType2DbType(dicPK[key]),
                    0, key, DBNull.Value));
            }
            cmd.CommandText = sb.ToString();
            return cmd;
        }


        /// <summary>
        /// 根据对象拼接Delete语句
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="PKs"></param>
        /// <returns></returns>
        public DbCommand GetDeleteCommand<T>(T obj, string[] PKs) where T : new()
        {
            DbCommand cmd = m_db.CreateCommand("", CommandType.Text);
            // GetType returns the runtime type, so a derived object uses its own class name and
            // properties rather than those of T.
            Type model = obj.GetType();
            string TableName = model.Name;
            Dictionary<string, string> dicPK = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, object> dicValuePK = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            StringBuilder sb = new StringBuilder();
            PropertyInfo[] props = model.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            sb.Append("Delete from " + TableName + " Where ");

            foreach (PropertyInfo pi in props)
            {
                if (PKs.Any(p => p.ToLower() == pi.Name.ToLower()))
                {
                    dicPK[pi.Name] = pi.PropertyType.Name;
                    // Key values are read now; getPropertyValue turns null and DateTime.MinValue
                    // into DBNull.Value.
                    dicValuePK[pi.Name] = getPropertyValue(obj, pi);
                }
            }
            foreach (string key in PKs)
            {
                if (Array.IndexOf(PKs, key) == 0) sb.Append(key + "=" + m_db.ParamSymboName + key);
                else sb.Append(" AND " + key + "=" + m_db.ParamSymboName + key);
                // Unlike the Type overload, each parameter carries the object's current value
                // instead of a DbType and a placeholder.
                cmd.Parameters.Add(m_db.CreateParameter(key, dicValuePK[key]));
            }
            cmd.CommandText = sb.ToString();
            return cmd;
        }
        /// <summary>
        /// 根据对象拼接Update语句
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="PKs">主键列名</param>        
        /// <param name="ignoreFields">忽略的字段</param>
        /// <returns></returns>
        public DbCommand GetUpdateCommand<T>(T obj, string[] PKs, string[] ignoreFields = null) where T : new()
        {
            DbCommand cmd = m_db.CreateCommand("", CommandType.Text);
            Type model = obj.GetType();
            string TableName = model.Name;
            Dictionary<string, string> dicPK = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, object> dicValuePK = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            StringBuilder sb = new StringBuilder();
            StringBuilder sbFields = new StringBuilder();
            StringBuilder sbWheres = new StringBuilder();
            PropertyInfo[] props = model.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            sb.Append("UPDATE " + TableName + " SET ");
            bool IsPk = false;
            foreach (PropertyInfo pi in props)
            {
                IsPk = PKs.Any(p => p.ToLower() == pi.Name.ToLower());
                if (IsPk)
                {
                    dicPK[pi.Name] = pi.PropertyType.Name;
                    // The key value is captured even if the key is ignored, because the WHERE
                    // clause below still needs it.
                    dicValuePK[pi.Name] = getPropertyValue(obj, pi);
                }
                if (ignoreFields != null && ignoreFields.Any(p => p.ToLower() == pi.Name.ToLower())) continue;

                if (!IsPk && !IsInterfaceList(pi.PropertyType))
                {
                    sbWheres.Append(pi.Name + "=" + m_db.ParamSymboName + pi.Name + ",");
                    // SET parameters are added before key parameters, matching the order in which
                    // their placeholders appear in the final text.
                    cmd.Parameters.Add(m_db.CreateParameter(pi.Name, getPropertyValue(obj, pi)));
                }
            }
            sb.Append(sbWheres.ToString().Trim(new char[] { ',' }));
            sb.Append(" WHERE ");

            foreach (string key in PKs)
            {
                if (Array.IndexOf(PKs, key) == 0) sb.Append(key + "=" + m_db.ParamSymboName + key);
                else sb.Append(" AND " + key + "=" + m_db.ParamSymboName + key);
                cmd.Parameters.Add(m_db.CreateParameter(key, dicValuePK[key]));
            }
            cmd.CommandText = sb.ToString();
            return cmd;
        }

        /// <summary>
        /// 根据对象拼接Insert语句
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="ignoreFields">忽略字段名集合</param>
        /// <returns></returns>
        public DbCommand GetInsertCommand<T>(T obj, string[] ignoreFields = null) where T : new()
        {
            DbCommand cmd = m_db.CreateCommand("", CommandType.Text);
            Type model = obj.GetType();
            string TableName = model.Name;

            StringBuilder sb = new StringBuilder();
            StringBuilder sbFields = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            PropertyInfo[] props = model.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            sb.Append("Insert into " + TableName + " ( ");
            foreach (PropertyInfo pi in props)
            {
                if (ignoreFields != null && ignoreFields.Any(p => p.ToLower() == pi.Name.ToLower())) continue;
                if (!IsInterfaceList(pi.PropertyType))
                {
                    sbFields.Append(pi.Name + ",");
                    sbValues.Append(m_db.ParamSymboName + pi.Name + ",");
                    // The parameter value comes from the object, with null or DateTime.MinValue
                    // sent as DBNull.Value.
                    DbParameter p = m_db.CreateParameter(pi.Name, getPropertyValue(obj, pi));
                    cmd.Parameters.Add(p);
                }
            }
            sb.Append(sbFields.ToString().Trim(new char[] { ',' }));
            sb.Append(" ) VALUES (");
            sb.Append(sbValues.ToString().Trim(new char[] { ',' }));
            sb.Append(")");
            cmd.CommandText = sb.ToString();
            return cmd;
        }

        #endregion

        #region 辅助方法
        /// <summary>
        /// Reports collection-typed properties so they are left out as columns. byte[] implements
        /// IList like every array, so it is excluded first to keep binary columns; string does not
        /// implement IList and stays a column. A null type gives false.
        /// </summary>
        private bool IsInterfaceList(Type type)
        {
            if (type == null) return false;
            if (type == typeof(byte[])) return false;
            return typeof(IList).IsAssignableFrom(type);
        }

        /// <summary>
        /// Reads a property value for binding. Null becomes DBNull.Value, and a DateTime equal to
        /// DateTime.MinValue also becomes DBNull.Value, so an unset date is stored as NULL. Only
        /// properties declared exactly as DateTime get the MinValue check; a DateTime? value is
        /// passed through as read.
        /// </summary>
        private object getPropertyValue(object obj, PropertyInfo pi)
        {
            object ret = pi.GetValue(obj, null);
            if (ret == null) return DBNull.Value;
            if (pi.PropertyType == typeof(DateTime))
            {
                // The value is formatted to text and parsed back before it is compared with
                // MinValue.
                if (DateTime.MinValue == DateTime.Parse(ret.ToString()))
                    return DBNull.Value;
            }
            return ret;
        }

        #endregion
    }
}
