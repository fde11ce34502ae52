/*
 * Implements the database access interfaces on top of the Oracle managed ADO.NET provider: it
 * builds connection strings, connections, commands, parameters and adapters, and runs queries,
 * scalars and non-queries. Many execution methods open a connection of their own when the command
 * has none, call SetContext on it so the static CurrentUserID reaches the server session before
 * the real statement runs, and then either close that connection or hand it to the returned
 * reader. Connections or transactions supplied by the caller are left open. Timeouts come from
 * DatabaseFactory settings with fallbacks, and parameter names get the ":" prefix through
 * ParseParamName.
 */
using System;
using System.Data;
using System.Data.Common;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;

namespace PelsaTec.DB
{
    public class DatabaseOracle : IDatabase, IAdoFactory, IDbMetalQuery
    {
        /// <summary>
        /// Read by the parameterless CreateConnection and exposed through ConnectionString, so
        /// replacing it affects only connections opened afterwards.
        /// </summary>
        private string _connectionString;

        /// <summary>
        /// Set by CreateDataAdapter(eventHandler) to the handler it was last given; the constructor
        /// starts it as null.
        /// </summary>
        protected AdapterRowUpdatingEvent _MyRowUpdatingEvent;

        /// <summary>
        /// Static, so one value is shared by every instance and thread; SetContext passes whatever
        /// it holds at call time to the server.
        /// </summary>
        public static string CurrentUserID { get; set; }

        #region IDatabase 成员

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        public DatabaseOracle(string connectionString)
        {
            // ParseParamName prepends this symbol to names that lack it, e.g. "id" becomes ":id",
            // matching Oracle's bind variable syntax.
            ParamSymboName = ":";
            _MyRowUpdatingEvent = null;
            _connectionString = connectionString;
        }
        #endregion

        #region IDbProvider 成员

        public DatabaseType DatabaseType { get { return DatabaseType.Oracle; } }

        public CommandHelper CreateSqlProc(string spName)
        {
            // Every procedure command made here starts with a cursor parameter named "rst", added
            // before any parameters the caller adds.
            var cmd = new CommandHelper(this, spName, CommandType.StoredProcedure);
            cmd.AddParamOracleCursor("rst");
            return cmd;
        }

        public CommandHelper CreateCommand(string commandText)
        {
            return new CommandHelper(this, commandText, CommandType.Text);
        }

        public int CommandTimeout
        {
            get
            {
                var defaultVal = 30;
                // A non-positive factory setting falls back to 30 seconds, e.g. CommandTimeOut 0
                // gives 30 and 120 gives 120.
                return DatabaseFactory.CommandTimeOut > 0 ? DatabaseFactory.CommandTimeOut : defaultVal;
            }
        }

        public int ConnectionTimeout
        {
            get
            {
                var defaultVal = 15;
                // Same rule as CommandTimeout with a fallback of 15 seconds.
                return DatabaseFactory.ConnectionTimeOut > 0 ? DatabaseFactory.ConnectionTimeOut : defaultVal;
            }
        }

        public string BuildConnectionString(string server, int port, string dbName, string uid, string pwd, int timeout = 15)
        {
            // Placeholders map server to HOST, port to PORT, dbName to SERVICE_NAME, uid and pwd
            // to the credentials; the timeout is appended by concatenation, e.g. timeout 15 ends
            // the string with "Connect Timeout=15".
            string s = string.Format("Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT={1}))(CONNECT_DATA=(SERVER=DEDICATED)(SERVICE_NAME={2})));User Id={3};Password={4};Connect Timeout=" + timeout, server, port, dbName, uid, pwd);
            return s;
        }

        public int DefaultPort { get { return 1521; } }

        public DateTime GetServerTime()
        {
            // Querying sysdate from dual gives the database server's clock, not the client's;
            // going through ExecuteScalar means a connection is opened, given the context, and
            // closed.
            object val = this.ExecuteScalar("select sysdate from dual");
            return Convert.ToDateTime(val);
        }

        public Type DateTimeType { get { return typeof(OracleDate); } }

        public string ParamSymboName { get; set; }

        public DbParameter CreateTimestampParameter(string parameterName, string fieldName)
        {
            // Unlike CreateParameter, the name is used as given here without ParseParamName;
            // SourceColumn binds the value to the field during adapter updates.
            return new OracleParameter { ParameterName = parameterName, DbType = DbType.DateTime, Size = 8, SourceColumn = fieldName };
        }

        #endregion

        #region IDatabase 成员

        public string ConnectionString { get { return _connectionString; } set { _connectionString = value; } }
        #endregion

        #region IAdoFactory 成员

        /// <summary>
        /// Closes only if not already closed, then disposes; a null connection is ignored and any
        /// exception is swallowed, so this can run inside finally blocks without replacing an
        /// earlier exception.
        /// </summary>
        public void Close(DbConnection connection)
        {
            if (connection != null)
            {
                try
                {
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();

                    connection.Dispose();
                }
                catch { }
            }
        }

        public DbCommand CreateCommand(string commandText, CommandType commandType)
        {
            // The timeout is read from the CommandTimeout property when the command is created, so
            // later changes to DatabaseFactory do not affect it.
            return new OracleCommand(commandText) { CommandText = commandText, CommandType = commandType, CommandTimeout = this.CommandTimeout };
        }

        public DbCommandBuilder CreateCommandBuilder()
        {
            return new OracleCommandBuilder();
        }

        public DbDataAdapter CreateDataAdapter()
        {
            return new OracleDataAdapter();
        }

        public DbDataAdapter CreateDataAdapter(AdapterRowUpdatingEvent eventHandler)
        {
            // The lambda below captures eventHandler itself, so each adapter keeps calling the
            // handler it was created with even after a later call overwrites this field.
            _MyRowUpdatingEvent = eventHandler;
            OracleDataAdapter adp = new OracleDataAdapter();
            adp.RowUpdating += (sender, e) => _RowUpdatingEventHandler(eventHandler, sender, e);
            return adp;
        }

        private void _RowUpdatingEventHandler(AdapterRowUpdatingEvent eventHandler, object sender, OracleRowUpdatingEventArgs e)
        {
            // A null handler makes row-updating events pass through with no action.
            if (eventHandler != null)
                eventHandler(sender, e);
        }

        public DbParameter CreateParameter(string parameterName, object parameterValue)
        {
            parameterName = ParseParamName(parameterName);
            // IsNullable is set so the parameter accepts null-valued data.
            return new OracleParameter { ParameterName = parameterName, Value = parameterValue, IsNullable = true };
        }

        public DbParameter CreateParameter(string parameterName, DbType parameterType, int size, string sourceColumn, object parameterValue)
        {
            parameterName = ParseParamName(parameterName);
            return new OracleParameter { ParameterName = parameterName, DbType = parameterType, Size = size, SourceColumn = sourceColumn, Value = parameterValue, IsNullable = true };
        }

        public DbConnection CreateConnection()
        {
            return CreateConnection(_connectionString);
        }

        //创建conn
        public DbConnection CreateConnection(string connectionString)
        {
            // The connection is returned already open; the caller owns it and must release it,
            // e.g. through Close.
            DbConnection conn = new OracleConnection(connectionString);
            conn.Open();
            return conn;
        }

        public DbTransaction TransBegin()
        {
            // The transaction runs on a fresh connection without SetContext; that connection is
            // reachable only through trans.Connection, so pass closeConnection true to TransCommit
            // or TransRollback to release it.
            return this.CreateConnection().BeginTransaction();
        }

        public void TransCommit(DbTransaction trans, bool closeConnection = false)
        {
            // Commit happens before the close; with the default false the connection stays open
            // for further use.
            trans.Commit();
            if (closeConnection) Close(trans.Connection);
        }

        public void TransRollback(DbTransaction trans, bool closeConnection = false)
        {
            trans.Rollback();
            if (closeConnection) Close(trans.Connection);
        }

        public int ExecuteCommand(DbCommand cmd)
        {
            DbConnection conn = null;

            try
            {
                // A connection is opened only when the command has neither a connection nor a
                // transaction; a command given a transaction must already carry its connection.
                if (cmd.Connection == null && cmd.Transaction == null)
                {
                    cmd.Connection = conn = this.CreateConnection(_connectionString);
                    SetContext(cmd.Connection as OracleConnection);
                }
                int ln = cmd.ExecuteNonQuery();
                return ln;
            }
            finally
            {
                // With a transaction the connection belongs to it and is skipped; when the caller
                // supplied the connection, conn is null and Close does nothing.
                if (cmd.Transaction == null)
                    Close(conn);
            }
        }

        public DbDataReader ExecuteReader(string SQL)
        {
            DbCommand cmd = null;
            DbDataReader result = null;
            DbConnection conn = null;
            try
            {
                conn = CreateConnection(_connectionString);
                cmd = new OracleCommand();
                cmd.CommandText = SQL;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                SetContext(cmd.Connection as OracleConnection);
                // CloseConnection ties the connection to the reader, so the caller closing the
                // reader closes the connection; disposing the command in finally does not close
                // the reader.
                result = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                return result;
            }
            catch (Exception ex)
            {
                // On failure no reader was handed out, so the connection opened above is closed
                // here before rethrowing.
                Close(conn);
                throw ex;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }
        }

        public DbDataReader ExecuteReader(DbCommand cmd)
        {
            DbConnection conn = null;
            try
            {
                // When the connection is opened here, the reader takes ownership through
                // CloseConnection; a caller's connection stays open after the reader closes. conn
                // stays null, so the finally Close does not cut off the returned reader.
                if (cmd.Connection == null)
                {
                    cmd.Connection = this.CreateConnection();
                    SetContext(cmd.Connection as OracleConnection);
                    return cmd.ExecuteReader(CommandBehavior.CloseConnection);
                }
                return cmd.ExecuteReader();
            }
            finally
            {
                Close(conn);
            }
        }

        public T ExecuteReader<T>(DbCommand cmd) where T : new()
        {
            DbConnection conn = null;
            try
            {
                if (cmd.Connection == null)
                {
                    cmd.Connection = conn = this.CreateConnection();
                    SetContext(cmd.Connection as OracleConnection);
                }
                // Only the first row is mapped through DbTools.Convert2Object; later rows are
                // ignored, and with no rows default(T) is returned, which is null for reference
                // types.
                T result = default(T);
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        result = DbTools.Convert2Object<T>(reader);
                    }
                }
                return result;
            }
            finally
            {
                Close(conn);
            }
        }

        public T ExecuteReader<T>(string SQL) where T : new()
        {
            // The connection and command are disposed after the reader is fully consumed, so the
            // returned object must not rely on an open reader.
            using (DbConnection conn = this.CreateConnection())
            {
                using (DbCommand cmd = this.CreateCommand(SQL, CommandType.Text))
                {
                    cmd.Connection = conn;
                    SetContext(cmd.Connection as OracleConnection);

                    T result = default(T);
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                            result = DbTools.Convert2Object<T>(reader);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// The action runs once per row in reader order, and its results are collected in that
        /// order; no rows gives an empty list rather than null.
        /// </summary>
        public System.Collections.Generic.List<T> ExecuteReader<T>(string SQL, Func<DbDataReader, T> action) where T : new()
        {
            using (DbConnection conn = this.CreateConnection())
            {
                using (DbCommand cmd = this.CreateCommand(SQL, CommandType.Text))
                {
                    cmd.Connection = conn;
                    SetContext(cmd.Connection as OracleConnection);

                    System.Collections.Generic.List<T> result = new System.Collections.Generic.List<T>();
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                            result.Add(action(reader));
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Same row-by-row mapping as the SQL overload, but the connection is closed only if it was
        /// opened here.
        /// </summary>
        public System.Collections.Generic.List<T> ExecuteReader<T>(DbCommand cmd, Func<DbDataReader, T> action) where T : new()
        {
            DbConnection conn = null;
            try
            {
                if (cmd.Connection == null)
                {
                    cmd.Connection = conn = this.CreateConnection();
                    SetContext(cmd.Connection as OracleConnection);
                }

                System.Collections.Generic.List<T> result = new System.Collections.Generic.List<T>();
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(action(reader));
                }
                return result;
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// This path maps every row with DbTools.Convert2Object and does not call SetContext.
        /// </summary>
        public System.Collections.Generic.List<T> ExecuteReaderList<T>(string SQL) where T : new()
        {
            using (DbConnection conn = this.CreateConnection())
            {
                using (DbCommand cmd = this.CreateCommand(SQL, CommandType.Text))
                {
                    cmd.Connection = conn;
                    var result = new System.Collections.Generic.List<T>();
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                            result.Add(DbTools.Convert2Object<T>(reader));
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// 获取string列表
        /// </summary>
        /// <param name="SQL"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<string> GetStringList(string SQL)
        {
            using (DbConnection conn = this.CreateConnection())
            {
                using (DbCommand cmd = this.CreateCommand(SQL, CommandType.Text))
                {
                    cmd.Connection = conn;
                    var result = new System.Collections.Generic.List<string>();
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first column of each row is read and converted with ToString.
                        while (reader.Read())
                            result.Add(reader.GetValue(0).ToString());
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// 获取string列表
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<string> GetStringList(DbCommand cmd)
        {
            DbConnection conn = null;
            try
            {
                // A connection opened here gets no SetContext call, unlike the reader overloads.
                if (cmd.Connection == null)
                    cmd.Connection = conn = this.CreateConnection();
                System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(reader.GetValue(0).ToString());
                }
                return result;
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// Works like the SQL overload of ExecuteReaderList, but on a prepared command; the
        /// connection is closed only if it was opened here.
        /// </summary>
        public System.Collections.Generic.List<T> ExecuteReaderList<T>(DbCommand cmd) where T : new()
        {
            DbConnection conn = null;
            try
            {
                if (cmd.Connection == null)
                    cmd.Connection = conn = this.CreateConnection();
                System.Collections.Generic.List<T> result = new System.Collections.Generic.List<T>();
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(DbTools.Convert2Object<T>(reader));
                }
                return result;
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// Builds a bare text command and delegates, so connection opening, context and closing are
        /// handled in one place.
        /// </summary>
        public object ExecuteScalar(string SQL)
        {
            DbCommand cmd = new OracleCommand();
            cmd.CommandText = SQL;
            cmd.CommandType = CommandType.Text;
            return this.ExecuteScalar(cmd);
        }

        /// <summary>
        /// Returns the first column of the first row, following ADO.NET ExecuteScalar; the
        /// connection is closed only if it was opened here.
        /// </summary>
        public object ExecuteScalar(DbCommand cmd)
        {
            DbConnection conn = null;
            try
            {
                if (cmd.Connection == null)
                {
                    cmd.Connection = conn = this.CreateConnection();
                    SetContext(cmd.Connection as OracleConnection);
                }
                object result = cmd.ExecuteScalar();
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// Uses the caller's connection as given: it must already be open, it is not closed here,
        /// and SetContext is not called.
        /// </summary>
        public int ExecuteSQL(string SQL, DbConnection conn)
        {
            DbCommand cmd = null;
            int result = -1;
            try
            {
                cmd = new OracleCommand();
                cmd.CommandText = SQL;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;

                result = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }
            return result;
        }

        public int ExecuteSQL(string SQL)
        {
            // The using block disposes the connection once the statement returns its affected-row
            // count.
            using (DbConnection conn = this.CreateConnection())
            {
                return ExecuteSQL(SQL, conn);
            }
        }

        /// <summary>
        /// Binds the new command to both the transaction and its connection, so the statement takes
        /// part in that transaction; the result is the affected-row count.
        /// </summary>
        public int ExecuteTrans(DbTransaction trans, string SQL)
        {
            DbCommand cmd = null;
            int result = -1;
            try
            {
                cmd = new OracleCommand();
                cmd.CommandText = SQL;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = trans.Connection;
                cmd.Transaction = trans;
                result = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Any Connection or Transaction already on cmd is replaced, and cmd is disposed in
        /// finally, so the caller cannot reuse it afterwards.
        /// </summary>
        public int ExecuteTrans(DbTransaction trans, DbCommand cmd)
        {
            int result = -1;
            try
            {
                cmd.Connection = trans.Connection;
                cmd.Transaction = trans;
                result = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }
            return result;
        }

        /// <summary>
        /// The adapter fills one table per result set; the command is disposed in finally even when
        /// the caller created it, while a caller's connection stays open.
        /// </summary>
        public DataSet GetDataSet(DbCommand cmd)
        {
            DbDataAdapter adp = null;
            DbConnection conn = null;
            try
            {
                if (cmd.Connection == null)
                {
                    conn = this.CreateConnection(_connectionString);
                    cmd.Connection = conn;
                    SetContext(cmd.Connection as OracleConnection);
                }
                DataSet data = new DataSet();
                adp = new OracleDataAdapter();
                adp.SelectCommand = cmd;
                adp.Fill(data);
                return data;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (adp != null) adp.Dispose();
                if (cmd != null) cmd.Dispose();
                Close(conn);
            }
        }

        /// <summary>
        /// Opens and contexts the connection here, delegates the fill, and closes it afterwards.
        /// </summary>
        public DataSet GetDataSet(string SQL)
        {
            DbConnection conn = null;
            try
            {
                conn = CreateConnection(_connectionString);
                SetContext(conn as OracleConnection);
                return GetDataSet(SQL, conn);
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// The caller's connection is used as is and left open; no SetContext call is made.
        /// </summary>
        public DataSet GetDataSet(string SQL, DbConnection conn)
        {
            DbCommand cmd = null;
            DbDataAdapter adp = null;
            try
            {
                cmd = new OracleCommand();
                cmd.CommandText = SQL;
                cmd.CommandType = CommandType.Text;
                cmd.Connection = conn;
                DataSet result = new DataSet();

                adp = new OracleDataAdapter();
                adp.SelectCommand = cmd;
                adp.Fill(result);
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (adp != null) adp.Dispose();
                if (cmd != null) cmd.Dispose();
            }
        }

        /// <summary>
        /// Parameters are added as given, without ParseParamName; the connection, command and
        /// adapter are all released in finally.
        /// </summary>
        public virtual DataSet GetDataSet(string SQL, CommandType type, IDataParameter[] paramlist)
        {
            DbCommand cmd = null;
            DbDataAdapter adp = null;
            DbConnection conn = null;
            try
            {
                conn = CreateConnection();
                cmd = this.CreateCommand(SQL, type);
                cmd.Connection = conn;
                SetContext(cmd.Connection as OracleConnection);
                if (paramlist != null)
                    cmd.Parameters.AddRange(paramlist);
                DataSet result = new DataSet();
                adp = this.CreateDataAdapter();
                adp.SelectCommand = cmd;
                adp.Fill(result);
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (adp != null) adp.Dispose();
                if (cmd != null) cmd.Dispose();
                Close(conn);
            }
        }

        public System.Data.DataTable GetTable(string SQL, string tableName = "")
        {
            // Tables[0] is the first result set returned by the query.
            var dt = this.GetDataSet(SQL).Tables[0];
            // With the default empty name the table keeps the name the adapter gave it.
            if (tableName != "") dt.TableName = tableName;
            return dt;
        }

        public DataTable GetTop(int top, string tableName, string fields = "", string where = "", string orderBy = "")
        {
            fields = string.IsNullOrWhiteSpace(fields) ? "*" : fields;
            where = string.IsNullOrWhiteSpace(where) ? "" : " where " + where;
            orderBy = string.IsNullOrEmpty(orderBy) ? "" : " order by " + orderBy;
            // The inner query sorts and filters first, so rownum applies to the ordered rows, e.g.
            // top 5, tableName "EMP", orderBy "NAME" gives "select * from (select * from EMP
            // order by NAME) where rownum <= 5"; the result table is named tableName.
            string SQL = "select * from (select " + fields + " from " + tableName + " " + where + " " + orderBy + ") where rownum <= " + top.ToString();
            return this.GetTable(SQL, tableName);
        }

        public System.Data.DataTable GetTable(DbCommand cmd, string tableName = "")
        {
            var dt = GetDataSet(cmd).Tables[0];
            if (tableName != "") dt.TableName = tableName;
            return dt;
        }

        public DataRow GetDataRow(string SQL)
        {
            System.Data.DataTable dt = this.GetDataSet(SQL).Tables[0];
            // Returns null when the query yields no rows, otherwise the first row.
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>
        /// Runs the procedure construct.setContext with pCONTEXTAS set to CurrentUserID on the
        /// given connection, which must be open; callers run it right after opening and before the
        /// main statement, so both run in the same session.
        /// </summary>
        public int SetContext(OracleConnection connection)
        {
            try
            {
                using (OracleCommand cmd = new OracleCommand("construct.setContext"))
                {
                    cmd.Connection = connection;
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("pCONTEXTAS", CurrentUserID);
                    int result = cmd.ExecuteNonQuery();
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DbType ToDbType(string sourceType)
        {
            // Maps Oracle type names through DBDataTypes.
            return DBDataTypes.GetDbTypeByOracleType(sourceType);
        }

        public Type ToNetType(string sourceType)
        {
            return DBDataTypes.GetNetTypeByOracle(sourceType);
        }

        /// <summary>
        /// Metadata queries are not supported here and throw NotImplementedException.
        /// </summary>
        public System.Data.DataTable meta_GetTableNames(string dbName = "")
        {
            throw new NotImplementedException("Cannot support for this method.");
        }

        public DataTable meta_GetTableStru(string tableName)
        {
            throw new NotImplementedException("Cannot support for this method.");
        }

        public DataTable meta_GetDatabaseList()
        {
            throw new NotImplementedException("Cannot support for this method.");
        }
        #endregion

        #region 自定义方法
        /// <summary>
        /// Returns the name unchanged when the symbol or the name is empty, and prefixes the symbol
        /// only when the name does not already start with it, e.g. "id" becomes ":id" and ":id"
        /// stays ":id".
        /// </summary>
        public string ParseParamName(string paramName)
        {
            if (string.IsNullOrEmpty(this.ParamSymboName) || string.IsNullOrEmpty(paramName))
            {
                return paramName;
            }
            else
            {
                if (paramName.IndexOf(this.ParamSymboName) == 0)
                    return paramName;
                else
                    return this.ParamSymboName + paramName;
            }
        }
        #endregion
    }
}
