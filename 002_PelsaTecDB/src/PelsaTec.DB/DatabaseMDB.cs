/*
 * Gives one access object for SQL Server, MySQL and Oracle, with the provider chosen by the
 * DatabaseType passed to the constructor. Some members hand the call to a new provider-specific
 * database object that DatabaseFactory.CreateDatabase builds for each call from the stored type
 * and connection string. The rest build ADO.NET connections, commands, parameters and adapters
 * directly from DataProviderFactory.GetFactory for the same type. Query helpers close the
 * connections they open themselves in finally blocks, and leave open any connection the caller
 * supplies. Transactions run as TransBegin, then any number of ExecuteTrans calls, then
 * TransCommit or TransRollback, which can also close the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using MySql.Data.Types;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;

namespace PelsaTec.DB
{
    /// <summary>
    /// Instances hold only the provider type, the connection string and the parameter prefix; no
    /// connection is kept between calls, and each call opens what it needs.
    /// </summary>
    public class DatabaseMDB : IDatabase, IAdoFactory, IDbMetalQuery
    {
        /// <summary>
        /// Set only by the constructor, so the provider cannot change for the life of the instance.
        /// </summary>
        private DatabaseType databaseType;
        /// <summary>
        /// Can be replaced through ConnectionString; every later call, including delegated ones,
        /// reads the current value.
        /// </summary>
        private string connectionString;
         
        public DatabaseMDB(DatabaseType providerType, string connectionString)
        {
            databaseType = providerType;
            this.connectionString = connectionString;
            // Oracle placeholders use a colon prefix and every other type uses an at sign, so a
            // query for Oracle reads :id where the others read @id.
            ParamSymboName = providerType == DatabaseType.Oracle ? ":" : "@";
        }

        public DatabaseType DatabaseType { get { return this.databaseType; } }

        public CommandHelper CreateSqlProc(string spName)
        {
            // A fresh provider object is created on every call, so it always uses the connection
            // string current at the time of the call.
            var database= DatabaseFactory.CreateDatabase(databaseType, this.connectionString);
            return database.CreateSqlProc(spName);
        }

        public CommandHelper CreateCommand(string commandText)
        {
            var database= DatabaseFactory.CreateDatabase(databaseType, this.connectionString);
            return database.CreateCommand(commandText);
        }

        public int CommandTimeout
        {
            get
            {                
                // The fallback is used when DatabaseFactory.CommandTimeOut is zero or negative: 0
                // gives 30 and 60 gives 60.
                int result = 30;
                return DatabaseFactory.CommandTimeOut > 0 ? DatabaseFactory.CommandTimeOut : result;
            }
        }

        /// <summary>
        /// 连接Timeout
        /// </summary>
        public int ConnectionTimeout
        {
            get
            {                
                // Same rule as CommandTimeout with a fallback of 15: a factory value of 0 gives 15
                // and 20 gives 20.
                int result = 15;
                return DatabaseFactory.ConnectionTimeOut > 0 ? DatabaseFactory.ConnectionTimeOut : result;
            }
        }
        public string ConnectionString
        {
            get
            {
                // Commands and connections created after a change use the new string; connections
                // that are already open are not affected.
                return connectionString;
            }
            set
            {
                connectionString = value;
            }
        }       
        #region 基本属性 ----------

        public DateTime GetServerTime()
        {
            // Delegates so that each provider object supplies its own server-time query.
            var database= DatabaseFactory.CreateDatabase(databaseType, this.connectionString);
            return database.GetServerTime();
        }

        public string BuildConnectionString(string server, int port, string dbName, string uid, string pwd, int timeout = 15)
        {
            // Each branch builds a provider object with an empty connection string only to use its
            // formatting; the string returned depends on the stored type, not on the current
            // connection string.
            if (databaseType == DatabaseType.SqlServer)
                return new DatabaseMSSQL("").BuildConnectionString(server, port, dbName, uid, pwd, timeout);
            else if (databaseType == DatabaseType.MySQL)
                return new DatabaseMySQL("").BuildConnectionString(server, port, dbName, uid, pwd, timeout);
            else if (databaseType == DatabaseType.Oracle)
                return new DatabaseOracle("").BuildConnectionString(server, port, dbName, uid, pwd, timeout);
            else
                throw new Exception("未知数据库类型");
        }

        public int DefaultPort
        {
            get {
                // These are the usual default listener ports for each engine; any other
                // DatabaseType throws instead of guessing a port.
                if (this.databaseType == DatabaseType.SqlServer)
                    return 1433;
                else if (this.databaseType == DatabaseType.MySQL)
                    return 3306;
                else if (this.databaseType == DatabaseType.Oracle)
                    return 1521;
                else
                    throw new Exception("未知数据库类型"); 
            }
        }

        public DbParameter CreateTimestampParameter(string parameterName, string fieldName)
        {
            // Each branch creates the provider's own parameter class, because the timestamp type
            // is set through a provider-specific property rather than through DbType.
            DbParameter param;
            if (this.databaseType == DatabaseType.SqlServer)
            {
                param = new SqlParameter();
                (param as SqlParameter).SqlDbType = SqlDbType.Timestamp;
            }
            else if (DatabaseType.MySQL == this.databaseType)
            {
                param = new MySqlParameter();
                (param as MySqlParameter).MySqlDbType = MySqlDbType.Timestamp;
            }
            else if (DatabaseType.Oracle == this.databaseType)
            {
                param = new OracleParameter();
                (param as OracleParameter).OracleDbType = OracleDbType.TimeStamp;
            }
            else
                throw new Exception("暂不支持[" + this.GetType().Name + "]数据库timestamp字段类型");
            // SourceColumn ties the parameter to a DataTable column, so a data adapter fills its
            // value from each row during an update.
            param.ParameterName = parameterName;
            param.SourceColumn = fieldName;

            return param;
        }

        public Type DateTimeType
        {
            get {
                // Starts as SqlDateTime so that a DatabaseType not matched by the switch still
                // returns a type instead of null.
                Type result = typeof(System.Data.SqlTypes.SqlDateTime);
                switch (this.databaseType)
                {
                    case DatabaseType.SqlServer:
                        result = typeof(System.Data.SqlTypes.SqlDateTime);
                        break;
                    case DatabaseType.MySQL:
                        result = typeof(MySqlDateTime);
                        break;
                    case DatabaseType.Oracle:
                        result = typeof(OracleDate);
                        break;
                }

                return result;
            }
        }

        public string ParamSymboName { get; set; }
        #endregion

        public DbCommand CreateCommand(string commandText, CommandType commandType)
        {
            // The command has no connection here; the caller must assign one before executing it.
            var cmd = DataProviderFactory.GetFactory(this.databaseType).CreateCommand();
            cmd.CommandText = commandText;
            cmd.CommandType = commandType;
            // Only the commands built by CreateCommand get CommandTimeout; commands built inline
            // by the query helpers below keep the provider's default timeout.
            cmd.CommandTimeout = this.CommandTimeout;
            return cmd;
        }

        public DbParameter CreateParameter(string parameterName, Object parameterValue)
        {
            // Only the name and value are set; the provider infers the database type from the
            // value.
            var param = DataProviderFactory.GetFactory(this.databaseType).CreateParameter();
            param.ParameterName = parameterName;
            param.Value = parameterValue;

            return param;
        }

        public DbParameter CreateParameter(string parameterName, DbType parameterType, int size, string sourceColumn, Object parameterValue)
        {
            var param = DataProviderFactory.GetFactory(this.databaseType).CreateParameter();
            param.ParameterName = parameterName;
            param.Value = parameterValue;
            // DbType is set after Value, so the explicit type wins over whatever the provider
            // infers from the value.
            param.DbType = parameterType;
            param.Size = size;
            param.SourceColumn = sourceColumn;

            return param;
        }

        public DbCommandBuilder CreateCommandBuilder()
        {
            return DataProviderFactory.GetFactory(this.databaseType).CreateCommandBuilder();
        }

        public DbDataAdapter CreateDataAdapter()
        {
            return DataProviderFactory.GetFactory(this.databaseType).CreateDataAdapter();
        }

        public DbDataAdapter CreateDataAdapter(AdapterRowUpdatingEvent eventHandler)
        {
            // Delegates so that the provider object builds the adapter and receives the
            // row-updating handler.
            var database= DatabaseFactory.CreateDatabase(databaseType, this.connectionString);
            return database.CreateDataAdapter(eventHandler);
        }

        public DbConnection CreateConnection()
        {
            // Returns an already opened connection; the caller owns it and should release it with
            // Close.
            return CreateConnection(this.databaseType, this.connectionString);
        }

        public DbConnection CreateConnection(string connectionString)
        {
            return CreateConnection(this.databaseType, connectionString);
        }

        public DbConnection CreateConnection(DatabaseType providerType, string connectionString) {
            // Works for any provider type, not only the stored one, so it can open a connection to
            // a different engine.
            var conn = DataProviderFactory.GetFactory(providerType).CreateConnection();
            conn.ConnectionString = connectionString;
            // Opening here means every helper that calls CreateConnection receives a live
            // connection, and a bad connection string fails at this point.
            conn.Open();
            return conn;
        }

        public DbCommand CreateCommand(DbConnection conn, string SQL)
        {
            var cmd = DataProviderFactory.GetFactory(this.databaseType).CreateCommand();
            cmd.CommandText = SQL;
            cmd.CommandType = CommandType.Text;
            // The caller's connection is only attached, not opened or closed, so its lifetime
            // stays with the caller.
            cmd.Connection = conn;
            cmd.CommandTimeout = this.CommandTimeout;
            return cmd;
        }

        public DbCommand CreateCommand(DbConnection conn, string SQL, CommandType type)
        {
            var cmd = DataProviderFactory.GetFactory(this.databaseType).CreateCommand();
            cmd.CommandText = SQL;
            cmd.CommandType = type;
            cmd.Connection = conn;
            cmd.CommandTimeout = this.CommandTimeout;
            return cmd;
        }

        /// <summary>
        /// 事物操作-开始
        /// </summary>
        /// <returns>事物</returns>
        public DbTransaction TransBegin()
        {
            // The new connection is reachable only through the transaction's Connection property,
            // so it stays open until TransCommit or TransRollback is called with closeConnection
            // set, or until the caller closes it.
            return CreateConnection().BeginTransaction();
        }

        /// <summary>
        /// 事物操作-提交
        /// </summary>
        public void TransCommit(DbTransaction trans, bool closeConnection = false)
        {
            // The connection is read before Commit, because a completed transaction may no longer
            // expose it.
            DbConnection conn = trans.Connection;
            trans.Commit();
            if (closeConnection)
                Close(conn);
        }

        /// <summary>
        /// 事物操作-回滚
        /// </summary>
        public void TransRollback(DbTransaction trans, bool closeConnection = false)
        {
            // Read before Rollback for the same reason as in TransCommit.
            DbConnection conn = trans.Connection;
            trans.Rollback();

            if (closeConnection)
                Close(conn);
        }

        public DataSet GetDataSet(string SQL)
        {
            DbConnection conn = null;
            try
            {
                // Close accepts null, so the finally block works even when CreateConnection throws
                // before conn is assigned.
                conn = CreateConnection();
                return GetDataSet(SQL, conn);
            }
            finally
            {
                Close(conn);
            }
        }

        public DataSet GetDataSet(string SQL, DbConnection conn)
        {
            DbCommand cmd = null;
            DbDataAdapter adapter = null;
            try
            {
                // No CommandTimeout is set, so this query runs with the provider's default
                // timeout.
                cmd = DataProviderFactory.GetFactory(this.databaseType).CreateCommand();
                cmd.CommandText = SQL;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                DataSet ds = new DataSet();
                adapter = DataProviderFactory.GetFactory(this.databaseType).CreateDataAdapter();
                adapter.SelectCommand = cmd;
                // Fill uses the connection as given: if it is closed, Fill opens it and closes it
                // again; if it is open, it stays open for the caller.
                adapter.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Only the command and adapter are disposed; the caller's connection is left
                // alone.
                if (adapter != null)
                    adapter.Dispose();
                if (cmd != null)
                    cmd.Dispose();
            }

        }

        public virtual DataSet GetDataSet(string SQL, CommandType type, IDataParameter[] paramlist)
        {
            DbCommand cmd = null;
            DbDataAdapter adapter = null;
            DbConnection conn = null;
            try
            {
                conn = CreateConnection();

                cmd = DataProviderFactory.GetFactory(this.databaseType).CreateCommand();
                cmd.CommandText = SQL;
                cmd.CommandType = type;
                cmd.Connection = conn;
                // A null paramlist runs the command without parameters.
                if (paramlist != null)
                    cmd.Parameters.AddRange(paramlist);
                DataSet ds = new DataSet();
                adapter = DataProviderFactory.GetFactory(this.databaseType).CreateDataAdapter();
                adapter.SelectCommand = cmd;
                adapter.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (adapter != null)
                    adapter.Dispose();
                if (cmd != null)
                    cmd.Dispose();
                // The connection was opened by this method, so it is always closed here, whether
                // Fill succeeded or threw.
                Close(conn);
            }
        }

        public DataSet GetDataSet(DbCommand cmd)
        {
            DbDataAdapter adapter = null;
            DbConnection conn = null;
            try
            {
                // A connection is opened only when the command has none, and only that connection
                // is closed in finally; a connection the caller attached stays open.
                if (cmd.Connection == null)
                {
                    cmd.Connection = conn = CreateConnection();
                }

                DataSet ds = new DataSet();
                adapter = DataProviderFactory.GetFactory(this.databaseType).CreateDataAdapter();
                adapter.SelectCommand = cmd;
                adapter.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (adapter != null)
                    adapter.Dispose();
                // The caller's command is disposed once the data set is filled, so it should not
                // be reused afterwards.
                if (cmd != null)
                    cmd.Dispose();
                Close(conn);
            }
        }

        public DataTable GetTable(string SQL, string tableName = "")
        {
            // If the SQL yields no result set, Fill adds no table and Tables[0] throws.
            DataTable dt = this.GetDataSet(SQL).Tables[0];
            // An empty tableName keeps the name Fill gave the table, which is Table for the first
            // result set.
            if (tableName != "")
                dt.TableName = tableName;
            return dt;

        }


        public DataTable GetTop(int top, string tableName, string fields = "", string where = "", string orderBy = "")
        {
            // Delegates because the syntax for limiting rows differs by provider.
            var database= DatabaseFactory.CreateDatabase(databaseType, this.connectionString);
            return database.GetTop(top, tableName, fields, where, orderBy);
        }


        public DataTable meta_GetTableNames(string dbName = "")
        {
            var database= DatabaseFactory.CreateDatabase(databaseType, this.connectionString);
            // Called through the IDbMetalQuery interface on the delegated provider object.
            return ((IDbMetalQuery)database).meta_GetTableNames(dbName);
        }

        public DataTable meta_GetTableStru(string tableName)
        {
            var database= DatabaseFactory.CreateDatabase(databaseType, this.connectionString);
            return database.meta_GetTableStru(tableName);
        }

        public DataTable meta_GetDatabaseList()
        {
            var database= DatabaseFactory.CreateDatabase(databaseType, this.connectionString);
            return database.meta_GetDatabaseList();
        }

        public DataTable GetTable(DbCommand cmd, string tableName = "")
        {
            // Uses GetDataSet(DbCommand), so the command is disposed after the call and a
            // connection it did not have is opened and closed.
            DataTable dt = this.GetDataSet(cmd).Tables[0];
            if (tableName != "")
                dt.TableName = tableName;
            return dt;
        }

        public DataRow GetDataRow(string SQL)
        {
            // Loads the whole result and returns only the first row, or null when there are no
            // rows.
            DataTable table = GetDataSet(SQL).Tables[0];
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        public DataTable GetTable(string SQL, DbConnection conn)
        {
            // Tables[0] throws when the SQL returns no result set.
            return GetDataSet(SQL, conn).Tables[0];
        }

        public int ExecuteSQL(string SQL, DbConnection conn)
        {
            DbCommand cmd = null;
            // ExecuteNonQuery returns the number of rows affected, or -1 for statements that
            // affect no rows, such as a SELECT.
            int i = -1;

            try
            {
                cmd = DataProviderFactory.GetFactory(this.databaseType).CreateCommand();
                cmd.CommandText = SQL;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                // Runs without a transaction; on a connection that has a pending transaction, some
                // providers reject a command whose Transaction is not set.
                i = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
            return i;
        }

        public int ExecuteSQL(string SQL)
        {
            DbConnection conn = null;
            try
            {
                conn = CreateConnection();
                // The connection is opened for this single statement and closed in finally, so
                // each call is its own unit of work.
                return this.ExecuteSQL(SQL, conn);
            }
            finally
            {
                Close(conn);
            }
        }

        public int ExecuteCommand(DbCommand cmd)
        {
            DbConnection conn = null;
            try
            {
                // A connection is opened only when the command has neither a connection nor a
                // transaction; a command that already has a transaction is expected to carry its
                // connection.
                if (cmd.Connection == null && cmd.Transaction == null)
                {
                    cmd.Connection = conn = CreateConnection(this.connectionString);
                }

                return cmd.ExecuteNonQuery();
            }
            finally
            {
                // conn is non-null only when this method opened it, so a connection the caller
                // supplied is never closed here.
                if (cmd.Transaction == null)
                    Close(conn);
            }
        }

        public Object ExecuteScalar(string SQL, DbConnection conn)
        {
            DbCommand cmd = null;
            Object rlt = null;

            try
            {
                // Built without CommandTimeout, so the provider default applies, unlike the
                // single-argument overload that uses CreateCommand.
                cmd = DataProviderFactory.GetFactory(this.databaseType).CreateCommand();
                cmd.CommandText = SQL;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;

                // Returns the first column of the first row, or null when the result set is empty.
                rlt = cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }

            return rlt;
        }

        public Object ExecuteScalar(string SQL)
        {
            DbConnection conn = null;
            DbCommand cmd = null;
            try
            {
                conn = CreateConnection();
                // CreateCommand attaches the connection and applies CommandTimeout.
                cmd = CreateCommand(conn, SQL);
                return cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
                Close(conn);
            }
        }

        public Object ExecuteScalar(DbCommand cmd)
        {
            DbConnection conn = null;
            try
            {
                // As in GetDataSet(DbCommand), only a connection opened here is closed; unlike
                // that method, the command itself is not disposed.
                if (cmd.Connection == null)
                {
                    cmd.Connection = conn = CreateConnection();
                }

                return cmd.ExecuteScalar();
            }
            finally
            {
                Close(conn);
            }
        }

        public DbDataReader ExecuteReader(string SQL, DbConnection conn)
        {
            DbCommand cmd = null;
            DbDataReader reader = null;

            try
            {
                cmd = DataProviderFactory.GetFactory(this.databaseType).CreateCommand();
                cmd.CommandText = SQL;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                // The reader is returned over the caller's connection, which stays open; closing
                // the reader and the connection is up to the caller.
                reader = cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
            return reader;
        }

        public DbDataReader ExecuteReader(string SQL)
        {
            DbConnection conn = null;
            try
            {
                conn = CreateConnection();
                // CommandBehavior.CloseConnection closes the connection when the caller disposes
                // the reader, since this method cannot close it after returning.
                return CreateCommand(conn, SQL).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // Closes the connection only on failure, because after success the returned reader
                // owns it; throw; keeps the original stack trace.
                Close(conn);
                throw;
            }
        }

        public DbDataReader ExecuteReader(DbCommand cmd)
        {
            DbConnection conn = null;
            try
            {
                // When the method opens the connection, it hands it to the reader with
                // CloseConnection; otherwise the caller's connection is used and stays open.
                if (cmd.Connection == null)
                {
                    cmd.Connection = this.CreateConnection();
                    return cmd.ExecuteReader(CommandBehavior.CloseConnection);
                }
                return cmd.ExecuteReader();
            }
            finally
            {                
                // conn is never assigned in this method, so this Close does nothing; a connection
                // opened here is closed when the reader is disposed.
                Close(conn);
            }
        }

        public T ExecuteReader<T>(DbCommand cmd) where T : new()
        {
            DbConnection conn = null;
            try
            {
                if (cmd.Connection == null)
                    cmd.Connection = conn = this.CreateConnection();

                // Returns default(T), which is null for reference types, when the query has no
                // rows; only the first row is mapped.
                T t= default(T);
                using (var reader= cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        // DbTools.Convert2Object maps the current row of the reader onto a new T.
                        t = DbTools.Convert2Object<T>(reader);
                    }
                }
                return t;
            }
            finally
            {
                Close(conn);
            }
        }

        public T ExecuteReader<T>(string SQL) where T: new()
        {
            // The connection, command and reader are disposed in reverse order when the method
            // returns, so the returned object holds no database resources.
            using (var conn = CreateConnection())
            {
                // The command is created without a connection and attached next, so it still picks
                // up CommandTimeout.
                using (var cmd= CreateCommand(SQL, CommandType.Text))
                {
                    cmd.Connection = conn;
                    T t= default(T);
                    using(var reader= cmd.ExecuteReader())
                    {
                        if (reader.Read())
                            t = DbTools.Convert2Object<T>(reader);
                    }
                    return t;
                }
            }
        }

        /// <summary>
        /// action is called once per row, while the reader is positioned on that row; it must copy
        /// values out, because the reader moves on after it returns.
        /// </summary>
        public List<T> ExecuteReader<T>(string SQL, Func<DbDataReader, T> action) where T : new()
        {
            using (var conn = CreateConnection())
            {
                using (var cmd = this.CreateCommand(conn, SQL, CommandType.Text))
                {
                    List<T> t = new List<T>();
                    using(var reader= cmd.ExecuteReader())
                    {
                        // Zero rows give an empty list, not null.
                        while (reader.Read())
                            t.Add(action.Invoke(reader));
                    }
                    return t;
                }
            }
        }

        public List<T> ExecuteReader<T>(DbCommand cmd, Func<DbDataReader, T> action) where T : new()
        {
            DbConnection conn = null;
            try
            {
                // Only a connection opened here is closed in finally; the command is not disposed.
                if (cmd.Connection == null)
                    cmd.Connection = conn = this.CreateConnection();

                 List<T> t = new List<T>();
                using(var reader= cmd.ExecuteReader())
                {
                    while (reader.Read())
                        t.Add(action.Invoke(reader));
                }
                return t;
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// Maps every row through DbTools.Convert2Object; an empty result gives an empty list.
        /// </summary>
        public List<T> ExecuteReaderList<T>(string SQL) where T : new()
        {
            using (var conn = CreateConnection())
            {
                using (var cmd = CreateCommand(SQL, CommandType.Text))
                {
                    cmd.Connection = conn;
                    List<T> t = new List<T>();
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                            t.Add(DbTools.Convert2Object<T>(reader));
                    }
                    return t;
            }
        }
        }

        /// <summary>
        /// Same mapping as the string overload, with the connection rules of
        /// ExecuteReader&lt;T&gt;(DbCommand).
        /// </summary>
        public List<T> ExecuteReaderList<T>(DbCommand cmd) where T : new()
        {
            DbConnection conn = null;
            try
            {
                if (cmd.Connection == null)
                    cmd.Connection = conn = this.CreateConnection();

                List<T> t = new List<T>();
                using(var reader= cmd.ExecuteReader())
                {
                    while (reader.Read())
                        t.Add(DbTools.Convert2Object<T>(reader));
                }
                return t;
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// Reads only the first column of each row; a database null becomes an empty string,
        /// because DBNull.Value.ToString() returns an empty string.
        /// </summary>
        public List<string> GetStringList(string SQL)
        {
            using (var conn = CreateConnection())
            {
                using (var cmd= CreateCommand(SQL, CommandType.Text))
                {
                    cmd.Connection = conn;
                    List<string> objs = new List<string>();
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                            objs.Add(reader.GetValue(0).ToString());
                    }
                    return objs;
                }
            }
        }

        public List<string> GetStringList(DbCommand cmd)
        {
            DbConnection conn = null;
            try
            {
                // Only a connection opened here is closed afterwards; a caller-supplied connection
                // stays open.
                if (cmd.Connection == null)
                    cmd.Connection = conn = this.CreateConnection();

                List<string> objs = new List<string>();
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        objs.Add(reader.GetValue(0).ToString());
                }
                return objs;
            }
            finally
            {
                Close(conn);
            }
        }
        #region ----------
        /// <summary>
        /// Null is ignored, so finally blocks can call this even when opening the connection
        /// failed; the connection is closed first and then disposed.
        /// </summary>
        public void Close(DbConnection connection)
        {
            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
            }
        }

        /// <summary>
        /// The command is bound to the transaction and its connection, so the statement commits or
        /// rolls back with the other statements in that transaction.
        /// </summary>
        public int ExecuteTrans(DbTransaction trans, string SQL)
        {
            DbCommand cmd = null;
            int i = -1;

            try
            {
                // Only the command is disposed; the transaction and its connection stay open for
                // the next statement and for TransCommit or TransRollback.
                cmd =DataProviderFactory.GetFactory(this.databaseType).CreateCommand();
                cmd.CommandText = SQL;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = trans.Connection;
                cmd.Transaction = trans;
                i = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }

            return i;
        }

        public int ExecuteTrans(DbTransaction trans, DbCommand cmd)
        {
            int rlt = -1;
            try
            {
                // Any connection or transaction already on the command is replaced by those of
                // trans.
                cmd.Connection = trans.Connection;
                cmd.Transaction = trans;
                rlt = cmd.ExecuteNonQuery();
                return rlt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The caller's command is disposed after it runs, so each command object serves a
                // single ExecuteTrans call.
                if (cmd != null)
                    cmd.Dispose();
            }
        }
        #endregion
       
        /// <summary>
        /// Delegates to a provider object built with an empty connection string, since type mapping
        /// needs no connection; unknown types throw.
        /// </summary>
        public DbType ToDbType(string sourceType)
        {
            if (this.databaseType == DatabaseType.SqlServer)
                return new DatabaseMSSQL("").ToDbType(sourceType);
            else if (this.databaseType == DatabaseType.MySQL)
                return new DatabaseMySQL("").ToDbType(sourceType);
            else if (this.databaseType == DatabaseType.Oracle)
                return new DatabaseOracle("").ToDbType(sourceType);
            else
                throw new Exception("未知数据库类型");
        }

        /// <summary>
        /// Same dispatch as ToDbType, but returns the .NET type for the provider's column type
        /// name.
        /// </summary>
        public Type ToNetType(string sourceType)
        {
            if (this.databaseType == DatabaseType.SqlServer)
                return new DatabaseMSSQL("").ToNetType(sourceType);
            else if (this.databaseType == DatabaseType.MySQL)
                return new DatabaseMySQL("").ToNetType(sourceType);
            else if (this.databaseType == DatabaseType.Oracle)
                return new DatabaseOracle("").ToNetType(sourceType);
            else
                throw new Exception("未知数据库类型");
        }

        /// <summary>
        /// Delegates so the provider object applies its own parameter-name rules; a new provider
        /// object is built on each call.
        /// </summary>
        public string ParseParamName(string paramName)
        {
            var database= DatabaseFactory.CreateDatabase(databaseType, this.connectionString);
            return database.ParseParamName(paramName);
        }
    }
}
