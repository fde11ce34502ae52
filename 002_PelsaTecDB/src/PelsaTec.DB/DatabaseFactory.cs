/*
 * Builds IDatabase instances for SQL Server, MySQL, Oracle or an MDB provider from a connection
 * string, first rewriting the string so it carries the connect-timeout setting taken from
 * ConnectionTimeOut. CreateOracleDatabase and the Oracle branch of the enum overload of
 * CreateDatabase pass the string through untouched. The string overload adds the timeout before it
 * knows the type. ConnectionTimeOut is read on each call, so a caller can change it before
 * creating a database.
 */
using MySql.Data.MySqlClient;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace PelsaTec.DB
{
    /// <summary>
    /// 数据库工厂类
    /// </summary>
    public static class DatabaseFactory
    {
        /// <summary>
        /// 执行超时
        /// </summary> 
        public static int CommandTimeOut
        {
            get;
            set;
        }
        /// <summary>
        /// 连接超时
        /// </summary> 
        public static int ConnectionTimeOut
        {
            get;
            set;
        }
        /// <summary>
        /// Defaults are 30 for command execution and 15 for connecting; they are set before any
        /// member of the class is first used.
        /// </summary>
        static DatabaseFactory()
        {

            //执行超时
            CommandTimeOut = 30;
            //连接超时
            ConnectionTimeOut = 15;
        }
        /// <summary>
        /// 创建MDBjy ADO对象
        /// </summary>
        /// <param name="providerType">provider类型</param>
        /// <param name="connectionString">连接字符串</param>
        public static IDatabase CreateMDB(DatabaseType providerType, string connectionString)
        {
            // ref lets AddConnectionTimeOut replace the local string before it reaches the
            // constructor.
            AddConnectionTimeOut(ref connectionString, ConnectionTimeOut);
            return new DatabaseMDB(providerType, connectionString);
        }

        /// <summary>
        /// 使用SQLSERVER
        /// </summary>
        public static IDatabase CreateSqlDatabase(string connectionString)
        {
            AddConnectionTimeOut(ref connectionString, ConnectionTimeOut);
            return new DatabaseMSSQL(connectionString);
        }
        /// <summary>
        /// 通过mysql
        /// </summary>
        public static IDatabase CreateMySqlDatabase(string connectionString)
        {
            AddConnectionTimeOut(ref connectionString, ConnectionTimeOut);
            return new DatabaseMySQL(connectionString);
        }
        /// <summary>
        /// 使用Oracle
        /// </summary>
        public static IDatabase CreateOracleDatabase(string connectionString)
        {
            // No timeout is appended on this path.
            return new DatabaseOracle(connectionString);
        }

        /// <summary>
        /// 创建数据库
        /// </summary>
        public static IDatabase CreateDatabase(DatabaseType dbType, string connectionString)
        {
            if (dbType == DatabaseType.SqlServer)
            {
                AddConnectionTimeOut(ref connectionString, ConnectionTimeOut);
                return new DatabaseMSSQL(connectionString);
            }
            else if (dbType == DatabaseType.MySQL)
            {
                AddConnectionTimeOut(ref connectionString, ConnectionTimeOut);
                return new DatabaseMySQL(connectionString);
            }
            else if (dbType == DatabaseType.Oracle)
                return new DatabaseOracle(connectionString);
            else
                throw new Exception("不支持该类型。");
        }
        /// <summary>
        /// 创建数据库
        /// </summary>
        public static IDatabase CreateDatabase(string dbType, string connectionString)
        {
            // This runs before the type is resolved, so an Oracle string built through this
            // overload does get the timeout key, unlike one built through the enum overload.
            AddConnectionTimeOut(ref connectionString, ConnectionTimeOut);
            DatabaseType type;
            // Matching ignores case, so 'mysql' selects DatabaseType.MySQL; a parsed value other
            // than the three handled ones falls through to the unsupported-type exception.
            if (!Enum.TryParse(dbType, true, out type))
                throw new Exception("指定的类型不存在。");
            if (type == DatabaseType.SqlServer)
                return new DatabaseMSSQL(connectionString);
            else if (type == DatabaseType.MySQL)
                return new DatabaseMySQL(connectionString);
            else if (type == DatabaseType.Oracle)
                return new DatabaseOracle(connectionString);
            else
                throw new Exception("不支持该类型。");
        }
        public static IAdoFactory GetADOFactory(DatabaseType dbType, string connectionString)
        {
            // For SQL Server and MySQL, CreateDatabase runs the rewrite again; it finds the key
            // already present and replaces that segment instead of appending a second one.
            AddConnectionTimeOut(ref connectionString, ConnectionTimeOut);
            return CreateDatabase(dbType, connectionString);
        }
        /// <summary>
        /// 增加连接超时时间到连接字符串
        /// </summary>
        internal static void AddConnectionTimeOut(ref string connectionString, int defaultValue)
        {
            // Detection ignores case and finds the key anywhere in the string, including inside
            // another segment's value.
            if (connectionString.ToLower().IndexOf(PelsaTec.DB.Constants.Keys.Connect_Timeout.ToLower(), 0) < 0)
            {
                // Example with key K and default 15: 'Server=x' becomes 'Server=x;K=15;'.
                connectionString += ";" + PelsaTec.DB.Constants.Keys.Connect_Timeout + "=" + defaultValue.ToString() + ";";
            }
            else
            {
                // Empty entries are dropped, so doubled or trailing semicolons disappear on
                // rebuild.
                string[] arr = connectionString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i <= arr.Length - 1; i++)
                {
                    string conn = arr[i];
                    // Every segment containing the key is replaced whole and its old value is
                    // discarded: with default 15, 'Server=x;K=5' becomes 'Server=x;K=15;'.
                    if (conn.ToLower().IndexOf(PelsaTec.DB.Constants.Keys.Connect_Timeout.ToLower(), 0) >= 0)
                    {
                        arr[i] = PelsaTec.DB.Constants.Keys.Connect_Timeout + "=" + defaultValue.ToString();
                    }
                }
                // Each kept segment is rejoined with a trailing ';'.
                var sb = new System.Text.StringBuilder();
                foreach (var item in arr)
                    sb.Append(item + ";");
                connectionString = sb.ToString();
            }
        }
    }
}
