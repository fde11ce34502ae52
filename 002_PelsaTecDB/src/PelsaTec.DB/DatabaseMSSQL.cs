/*
 * Wraps ADO.NET's SqlClient provider behind the IDatabase, IAdoFactory and IDbMetalQuery
 * contracts. It builds connections, commands, parameters and adapters, and runs text or
 * stored-procedure commands against one stored SQL Server connection string. Most execute methods
 * that take a DbCommand follow one pattern: if the command has no connection, open one, run it,
 * and close only that self-opened connection in a finally block, so a connection or transaction
 * supplied by the caller stays open. Overloads that take only SQL text open their own connection
 * and release it before returning, except ExecuteReader(string), whose reader closes the
 * connection when it is closed. Transactions run on a connection opened by TransBegin, which is
 * released only when TransCommit or TransRollback is asked to close it. The metadata queries read
 * SQL Server's system catalog to list databases, user tables and column definitions.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;

namespace PelsaTec.DB
{

    /// <summary>
    /// SQL SERVER数据库对象，包含了SQL SERVER2000或2005数据库的底层操作方法
    /// </summary>
    public class DatabaseMSSQL : IDatabase, IAdoFactory, IDbMetalQuery
    {
        /// <param name="connectionString">连接字符串</param>
        public DatabaseMSSQL(string connectionString)
        {
            // No row-updating handler is held until CreateDataAdapter(AdapterRowUpdatingEvent) is
            // called.
            _MyRowUpdatingEvent = null;
            // Every method that opens its own connection uses this string, directly or through
            // CreateConnection(), so replacing it through ConnectionString redirects all later
            // calls.
            this._MasterDatabaseConnStr = connectionString;
        }

        #region IDatabase 成员

        public DatabaseType DatabaseType
        {
            get { return DatabaseType.SqlServer; }
        }

        public string BuildConnectionString(string server, int port, string dbName, string uid, string pwd, int timeout = 15)
        {
            string connStr = "";
            // The port is appended after a comma only when it differs from DefaultPort. Server
            // "srv" with port 1433 gives Data Source=srv, and with port 1500 gives Data
            // Source=srv,1500. The rest of the string is identical in both branches and embeds
            // uid, pwd and the timeout argument as given.
            if (port == this.DefaultPort)
                connStr = String.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3};Connect Timeout={4}",
                    server, dbName, uid, pwd, timeout);
            else
                connStr = String.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3};Connect Timeout={4}",
                    server + "," + port.ToString(), dbName, uid, pwd, timeout);

            return connStr;
        }

        public int DefaultPort
        {
            get { return 1433; }
        }

        /// <summary>
        /// 创建存储过程命令
        /// </summary>
        /// <param name="spName">存储过程名称</param>
        public CommandHelper CreateSqlProc(string spName)
        {
            // Same as CreateCommand(string) but with CommandType.StoredProcedure, so spName must
            // name a procedure rather than hold SQL text.
            return new CommandHelper(this, spName, CommandType.StoredProcedure);
        }

        public CommandHelper CreateCommand(string commandText)
        {
            return new CommandHelper(this, commandText, CommandType.Text);
        }

        public int CommandTimeout
        {
            get
            {
                int defaultTimeout = 30;
                // A configured DatabaseFactory.CommandTimeOut is used only when it is positive; 0
                // or a negative value falls back to 30 seconds. CreateCommand(string, CommandType)
                // copies this value onto every command it builds.
                return (DatabaseFactory.CommandTimeOut > 0) ? DatabaseFactory.CommandTimeOut : defaultTimeout;
            }
        }

        public int ConnectionTimeout
        {
            get
            {
                int defaultTimeout = 15;
                // Same rule as CommandTimeout, with a 15-second fallback when
                // DatabaseFactory.ConnectionTimeOut is 0 or negative.
                return (DatabaseFactory.ConnectionTimeOut > 0) ? DatabaseFactory.ConnectionTimeOut : defaultTimeout;
            }
        }

        /// <summary>
        /// 取数据库服务器时间
        /// </summary>
        public DateTime GetServerTime()
        {
            // Reads the server's clock rather than the local one, through ExecuteScalar(string),
            // which opens and closes its own connection for this single query.
            object val = this.ExecuteScalar("select getdate()");
            return Convert.ToDateTime(val);
        }

        /// <summary>
        /// 获取.NET对象的DataTime类型的Type，与具体的数据库有关
        /// </summary>
        public Type DateTimeType
        {
            get
            {
                // Callers get the provider-specific SqlDateTime type rather than System.DateTime.
                return typeof(System.Data.SqlTypes.SqlDateTime);
            }
        }

        /// <summary>
        /// 参数符号
        /// </summary>
        private string _Mssql_ParamSymboName = "@";
        public string ParamSymboName
        {
            // ParseParamName prepends this prefix; setting it to null or empty makes
            // ParseParamName return every name unchanged.
            get { return _Mssql_ParamSymboName; }
            set { _Mssql_ParamSymboName = value; }
        }

        public DbParameter CreateTimestampParameter(String parameterName, String fieldName)
        {
            // Unlike CreateParameter, this doesn't pass the name through ParseParamName, so it
            // must already carry the "@" prefix. SourceColumn binds the parameter to fieldName for
            // adapter updates, and Size 8 matches the 8-byte rowversion value.
            SqlParameter p = new SqlParameter();
            p.ParameterName = parameterName;
            p.SqlDbType = SqlDbType.Timestamp;
            p.Size = 8;
            p.SourceColumn = fieldName;
            return p;
        }

        /// <summary>
        /// 连接字符串
        /// </summary>
        private string _MasterDatabaseConnStr;
        /// <summary>
        /// 获取或设置主数据库连接字符串
        /// </summary>
        public string ConnectionString
        {
            get { return _MasterDatabaseConnStr; }
            set { _MasterDatabaseConnStr = value; }
        }

        /// <summary>
        ///关闭连接池对象
        /// </summary>
        public void Close(DbConnection connection)
        {
            // A null connection is ignored. That lets finally blocks call this unconditionally,
            // even when no connection was opened here or the caller supplied its own.
            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
            }
        }

        /// <summary>
        ///创建并打开一个连接池对象,此方法需要conn.Close()来关闭连接,不使用原有连接池代码方法是为了方便在事务中使用GDL
        ///自动打开默认的数据库连接
        ///</summary>
        ///<returns>SqlConnection对象</returns>
        public DbConnection CreateConnection()
        {
            return this.CreateConnection(_MasterDatabaseConnStr);
        }

        /// <summary>
        /// 对不同的数据库采用不同Connection的重载的方法
        /// 创建并打开一个连接池对象，此方法需要conn.Close()来关闭连接
        /// </summary>
        /// <param name="connectionString">数据库连接池的名称</param>
        /// <returns>SqlConnection对象</returns>
        public DbConnection CreateConnection(string connectionString)
        {
            // The connection is returned already open. The caller owns it and must pass it to
            // Close or dispose it.
            DbConnection conn = new SqlConnection(connectionString);
            conn.Open();
            return conn;
        }

        ///<summary>
        ///初始化command对象
        ///</summary>
        ///<returns>SqlCommand对象</returns>
        public DbCommand CreateCommand(string commandText, CommandType commandType)
        {
            // No connection is attached here; every caller assigns one before executing. The
            // timeout comes from CommandTimeout.
            DbCommand command = new SqlCommand(commandText);
            command.CommandText = commandText;
            command.CommandType = commandType;
            command.CommandTimeout = this.CommandTimeout;
            return command;
        }

        /// <summary>
        /// 建立一个DbParameter对象
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <param name="parameterType">参数类型</param>
        /// <param name="size">大小</param>
        /// <param name="sourceColumn">源字段</param>
        /// <param name="parameterValue">参数值</param>
        /// <returns>DbParameter 对象</returns>
        public DbParameter CreateParameter(string parameterName, DbType parameterType, int size, string sourceColumn, object parameterValue)
        {
            // The name is normalized, so "Id" and "@Id" both become "@Id".
            parameterName = this.ParseParamName(parameterName);
            return new SqlParameter()
            {
                ParameterName = parameterName,
                DbType = parameterType,
                Size = size,
                SourceColumn = sourceColumn,
                Value = parameterValue,
                IsNullable = true
            };
        }

        /// <summary>
        /// 创建参数对象 - ON SQL SERVER
        /// </summary>
        /// <param name="parameterName">参数名</param>
        /// <param name="parameterValue">参数值</param>
        /// <returns>返回一个初始化了的参数对象</returns>
        public DbParameter CreateParameter(string parameterName, object parameterValue)
        {
            // Only name and value are set; SqlClient infers the parameter's type and size from
            // parameterValue.
            parameterName = this.ParseParamName(parameterName);
            return new SqlParameter()
            {
                ParameterName = parameterName,
                Value = parameterValue,
                IsNullable = true
            };
        }

        /// <summary>
        /// CommandBuilder 对象
        /// </summary>
        public DbCommandBuilder CreateCommandBuilder()
        {
            return new SqlCommandBuilder();
        }

        ///<summary>
        ///创建DataAdapter对象
        ///</summary>
        ///<returns>SqlDataAdapter对象</returns>
        public DbDataAdapter CreateDataAdapter()
        {
            return new SqlDataAdapter();
        }

        /// <summary>
        /// 用于从backend拿返回值等动态值
        /// </summary>
        protected AdapterRowUpdatingEvent _MyRowUpdatingEvent;

        public DbDataAdapter CreateDataAdapter(AdapterRowUpdatingEvent eventHandler)
        {
            // The field keeps only the handler from the latest call. Each adapter's lambda
            // captures its own handler, so adapters created earlier keep calling theirs.
            this._MyRowUpdatingEvent = eventHandler;

            SqlDataAdapter adapter = new SqlDataAdapter();
            
            // Events go through _RowUpdatingEvent, which skips a null handler, so passing null
            // yields an adapter whose RowUpdating does nothing.
            adapter.RowUpdating += (sender, e) => _RowUpdatingEvent(eventHandler, sender, e);
            return adapter;
        }

        private void _RowUpdatingEvent(AdapterRowUpdatingEvent eventHandler, object sender, SqlRowUpdatingEventArgs e)
        {
            if (eventHandler != null)
                eventHandler(sender, e);
        }
        #endregion

        #region 事务

        /// <summary>
        /// 获取一个事务连接
        /// </summary>
        /// <returns>SqlTransaction 对象</returns>
        public DbTransaction TransBegin()
        {
            // The connection opened by CreateConnection belongs to the returned transaction. It
            // stays open until TransCommit or TransRollback is called with closeConnection true.
            return this.CreateConnection().BeginTransaction();
        }

        /// <summary>
        /// 提交事务
        /// </summary>
        /// <param name="trans">SlqTransaction 对象</param>
        /// <param name="closeConnection">是否关闭连接</param>
        public void TransCommit(DbTransaction trans, bool closeConnection = false)
        {
            // The connection is captured before Commit because SqlTransaction.Connection returns
            // null once the transaction has completed, and the reference is still needed to close
            // it.
            DbConnection conn = trans.Connection;
            trans.Commit();
            if (closeConnection)
                this.Close(conn);
        }

        /// <summary>
        /// 回滚事务
        /// </summary>
        /// <param name="trans">SlqTransaction 对象</param>
        /// <param name="closeConnection">是否关闭连接</param>
        public void TransRollback(DbTransaction trans, bool closeConnection = false)
        {
            // Same ordering as TransCommit: the connection is captured before Rollback detaches it
            // from the transaction.
            DbConnection conn = trans.Connection;
            trans.Rollback();
            if (closeConnection)
                this.Close(conn);
        }

        #endregion 事务

        #region 命令相关执行方法
        public int ExecuteCommand(DbCommand cmd)
        {
            DbConnection conn = null;

            try
            {
                // A connection is opened only when the command has neither a connection nor a
                // transaction. A transaction-bound command must already carry its transaction's
                // connection.
                if (cmd.Connection == null && cmd.Transaction == null)
                {
                    cmd.Connection = conn = this.CreateConnection(_MasterDatabaseConnStr);
                }

                return cmd.ExecuteNonQuery();
            }
            finally
            {
                // Close is skipped for transaction commands. Also, conn is null whenever the
                // caller supplied the connection, so only a connection opened here is released.
                if (cmd.Transaction == null)
                    this.Close(conn);
            }
        }

        ///<summary>
        ///执行指定数据库连接字符串的命令,直接返回结果
        ///</summary>
        ///<returns>返回一个SqlDataReader数据集</returns>
        public DbDataReader ExecuteReader(string SQL)
        {
            DbCommand command = null;
            DbDataReader result = null;
            DbConnection conn = null;
            try
            {
                command = new SqlCommand();
                command.CommandText = SQL;
                command.CommandType = System.Data.CommandType.Text;
                command.Connection = conn = this.CreateConnection(_MasterDatabaseConnStr);

                // CommandBehavior.CloseConnection hands the open connection to the reader: closing
                // or disposing the returned reader closes the connection, so callers must dispose
                // it.
                result = command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Disposing the command doesn't close the reader. The connection is closed here
                // only when result is still null, which means ExecuteReader failed; on success the
                // reader owns the connection.
                if (command != null)
                    command.Dispose();
                if (result == null)
                    this.Close(conn);
            }
            return result;
        }

        ///<summary>
        ///执行指定数据库连接字符串的命令,直接返回数据集
        ///</summary>
        ///<returns>一个DbDataReader对象</returns>
        public DbDataReader ExecuteReader(DbCommand cmd)
        {
            DbConnection conn = null;
            try
            {
                // A connection opened here is tied to the reader through CloseConnection, so
                // disposing the reader releases it. With a caller-supplied connection, the reader
                // leaves that connection open.
                if (cmd.Connection == null)
                {
                    cmd.Connection = this.CreateConnection();
                    return cmd.ExecuteReader(CommandBehavior.CloseConnection);
                }
                return cmd.ExecuteReader();
            }
            finally
            {
                this.Close(conn);
            }
        }

        public T ExecuteReader<T>(DbCommand cmd) where T : new()
        {
            DbConnection conn = null;
            try
            {
                // Only a connection opened here is stored in conn and closed in finally; a
                // caller's connection stays open.
                if (cmd.Connection == null)
                    cmd.Connection = conn = this.CreateConnection();

                T T_Object = default(T);

                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    // Only the first row is mapped, by DbTools.Convert2Object; later rows are
                    // ignored. With no rows the result stays default(T), which is null for
                    // reference types.
                    if (reader.Read())
                    {
                        T_Object = DbTools.Convert2Object<T>(reader);
                    }
                }
                return T_Object;
            }
            finally
            {
                this.Close(conn);
            }
        }

        public T ExecuteReader<T>(string SQL) where T : new()
        {
            // The using blocks dispose the reader, then the command, then the connection, and this
            // happens before the mapped object is returned.
            using (DbConnection conn = this.CreateConnection())
            {
                using (DbCommand command = this.CreateCommand(SQL, System.Data.CommandType.Text))
                {
                    command.Connection = conn;

                    T T_Object = default(T);

                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                            T_Object = DbTools.Convert2Object<T>(reader);
                    }

                    return T_Object;
                }
            }
        }

        /// <summary>
        /// action is called once per row while the reader sits on that row. It must copy out the
        /// values it needs, since the reader advances after it returns. A result with no rows gives
        /// an empty list, not null.
        /// </summary>
        public List<T> ExecuteReader<T>(string SQL, Func<DbDataReader, T> action) where T : new()
        {
            using (DbConnection conn = this.CreateConnection())
            {
                using (DbCommand command = this.CreateCommand(SQL, System.Data.CommandType.Text))
                {
                    command.Connection = conn;

                    List<T> List_T = new List<T>();

                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            List_T.Add(action(reader));
                    }

                    return List_T;
                }
            }
        }

        ///<summary>
        ///执行指定数据库连接字符串的命令,直接返回数据集
        ///</summary>
        ///<returns>一个SqlDataReader对象</returns>
        public List<T> ExecuteReader<T>(DbCommand cmd, Func<DbDataReader, T> action) where T : new()
        {
            DbConnection conn = null;
            try
            {
                // Same ownership rule as ExecuteReader<T>(DbCommand): only a connection opened
                // here is closed afterwards.
                if (cmd.Connection == null)
                    cmd.Connection = conn = this.CreateConnection();

                List<T> List_T = new List<T>();

                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        List_T.Add(action(reader));
                }

                return List_T;
            }
            finally
            {
                this.Close(conn);
            }
        }

        public List<T> ExecuteReaderList<T>(string SQL) where T : new()
        {
            using (DbConnection conn = this.CreateConnection())
            {
                using (DbCommand command = this.CreateCommand(SQL, System.Data.CommandType.Text))
                {
                    command.Connection = conn;

                    List<T> List_T = new List<T>();

                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        // Every row goes through DbTools.Convert2Object; an empty result gives an
                        // empty list.
                        while (reader.Read())
                            List_T.Add(DbTools.Convert2Object<T>(reader));
                    }

                    return List_T;
                }
            }
        }

        public List<T> ExecuteReaderList<T>(DbCommand cmd) where T : new()
        {
            DbConnection conn = null;
            try
            {
                // A connection is opened only when cmd has none, and only that connection is
                // closed in finally.
                if (cmd.Connection == null)
                    cmd.Connection = conn = this.CreateConnection();

                List<T> List_T = new List<T>();

                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        List_T.Add(DbTools.Convert2Object<T>(reader));
                }

                return List_T;
            }
            finally
            {
                this.Close(conn);
            }
        }

        /// <summary>
        /// 获取string列表
        /// </summary>
        public List<string> GetStringList(string SQL)
        {
            using (DbConnection conn = this.CreateConnection())
            {
                using (DbCommand command = this.CreateCommand(SQL, System.Data.CommandType.Text))
                {
                    command.Connection = conn;
                    List<string> result = new List<string>();
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        // Only column 0 is read. NULL values become empty strings because
                        // DBNull.ToString returns string.Empty, so a NULL can't be told apart from
                        // empty text.
                        while (reader.Read())
                            result.Add(reader.GetValue(0).ToString());
                    }
                    return result;
                }
            }
        }

        public List<string> GetStringList(DbCommand cmd)
        {
            DbConnection conn = null;
            try
            {
                // Only a connection opened here is closed afterwards; the caller's command itself
                // isn't disposed.
                if (cmd.Connection == null)
                    cmd.Connection = conn = this.CreateConnection();

                List<string> result = new List<string>();
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(reader.GetValue(0).ToString());
                }
                return result;
            }
            finally
            {
                this.Close(conn);
            }
        }

        ///<summary>
        ///执行指定数据库连接字符串的命令,返回一个数据集的第一行第一列
        ///</summary>
        ///<returns>返回一个数据集的第一行第一列，类型Object</returns>
        public object ExecuteScalar(string SQL)
        {
            DbConnection conn = null;
            DbCommand command = null;
            try
            {
                command = this.CreateCommand(SQL, System.Data.CommandType.Text);
                command.Connection = conn = this.CreateConnection();
                // ExecuteScalar returns null when the query yields no rows and DBNull.Value when
                // the first cell is NULL, so callers such as GetServerTime receive either as is.
                return command.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (command != null)
                    command.Dispose();
                this.Close(conn);
            }
        }

        ///<summary>
        ///执行数据库命令,返回一个数据集的第一行第一列
        ///</summary>
        ///<returns>返回单值类型Object</returns>
        public object ExecuteScalar(DbCommand cmd)
        {
            DbConnection conn = null;
            try
            {
                // A connection is opened only when cmd has none, and only that connection is
                // closed in finally.
                if (cmd.Connection == null)
                {
                    cmd.Connection = conn = this.CreateConnection();
                }
                return cmd.ExecuteScalar();
            }
            finally
            {
                this.Close(conn);
            }
        }

        ///<summary>
        ///执行连接数据库的SQL语句
        ///</summary>
        ///<returns>返回受影响的行数</returns>
        public int ExecuteSQL(string SQL, DbConnection conn)
        {
            // The connection must already be open; it is neither opened nor closed here, so one
            // connection can serve several calls.
            DbCommand command = null;
            int result = -1;
            try
            {
                // The command is built directly rather than through CreateCommand, so
                // CommandTimeout isn't applied and SqlCommand's own default timeout holds.
                command = new SqlCommand();
                command.CommandText = SQL;
                command.CommandType = System.Data.CommandType.Text;
                command.Connection = conn;

                // ExecuteNonQuery returns the affected row count for INSERT, UPDATE and DELETE,
                // and -1 for other statements.
                result = command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            return result;
        }

        /// <summary>
        /// 执行SQL语句,返回受影响的行数，自动建立关闭连接
        /// </summary>
        public int ExecuteSQL(string SQL)
        {
            DbConnection conn = null;
            try
            {
                // Delegates to the connection overload, then closes the connection in finally
                // whether or not the statement throws.
                conn = this.CreateConnection();
                return this.ExecuteSQL(SQL, conn);
            }
            finally
            {
                this.Close(conn);
            }
        }

        /// <summary>
        /// 执行Trans的SQL命令
        /// </summary>
        public int ExecuteTrans(DbTransaction trans, string SQL)
        {
            DbCommand command = null;
            int result = -1;
            try
            {
                command = new SqlCommand();
                command.CommandText = SQL;
                command.CommandType = System.Data.CommandType.Text;

                // Both connection and transaction must be set, because SqlClient rejects a command
                // on a connection with a pending transaction unless the command is enlisted in it.
                // Nothing is committed here.
                command.Connection = trans.Connection;
                command.Transaction = trans;

                result = command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            return result;
        }

        ///<summary>
        ///执行Trans的DbCommand,返回影响的行数, 执行完毕不会Close事务连接
        ///</summary>
        ///<returns>返回受影响的行数</returns>
        public int ExecuteTrans(DbTransaction trans, DbCommand cmd)
        {
            int result = -1;
            try
            {
                // The caller's command is rebound to the transaction's connection, replacing any
                // connection it had. It is disposed in finally, so it can't be reused after this
                // call.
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
                if (cmd != null)
                    cmd.Dispose();
            }
            return result;
        }

        ///<summary>
        ///执行自定义数据库连接字符串的命令,返回一个DataSet数据集
        ///执行完毕会Close数据库连接
        ///</summary>
        ///<returns>返回一个DataSet数据集</returns>
        public DataSet GetDataSet(DbCommand cmd)
        {
            DbDataAdapter da = null;
            DbConnection conn = null;
            try
            {
                // A connection is opened only when the command has none. The caller's command is
                // disposed in finally even when it brought its own connection, and that connection
                // stays open.
                if (cmd.Connection == null)
                {
                    cmd.Connection = conn = this.CreateConnection(this._MasterDatabaseConnStr);
                }

                DataSet ds = new DataSet();

                da = new SqlDataAdapter();

                da.SelectCommand = cmd;
                // Fill runs the select and adds one DataTable per result set returned.
                da.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (da != null)
                    da.Dispose();
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                this.Close(conn);
            }
        }

        ///<summary>
        ///执行指定数据库连接字符串的命令,返回一个数据集,自动建立关闭主数据库连接
        ///</summary>
        ///<returns>返回一个数据集</returns>
        public DataSet GetDataSet(string SQL)
        {
            DbConnection conn = null;
            try
            {
                // The connection overload leaves the connection open, so it is closed here in
                // finally.
                conn = this.CreateConnection(_MasterDatabaseConnStr);
                return this.GetDataSet(SQL, conn);
            }
            finally
            {
                this.Close(conn);
            }
        }

        ///<summary>
        ///执行指定数据库连接对象的命令,返回一个数据集,不关闭连接
        ///</summary>
        ///<returns>返回一个数据集</returns>
        public DataSet GetDataSet(string SQL, DbConnection conn)
        {
            // Runs on the given connection without closing it. If the connection is closed, Fill
            // opens it only for the duration of the fill and closes it again.
            DbCommand command = null;
            DbDataAdapter da = null;
            try
            {
                command = new SqlCommand();
                command.CommandText = SQL;
                command.CommandType = System.Data.CommandType.Text;
                command.Connection = conn;

                DataSet ds = new DataSet();

                da = new SqlDataAdapter();

                da.SelectCommand = command;
                da.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (da != null)
                    da.Dispose();
                if (command != null)
                {
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// 执行指定数据库连接对象的命令,返回一个数据集,执行完毕会关闭连接
        /// </summary>
        /// <param name="SQL">SQL语句</param>
        /// <param name="type">执行SQL类型</param>
        /// <param name="paramlist">参数</param>
        public virtual DataSet GetDataSet(string SQL, CommandType type, IDataParameter[] paramlist)
        {
            DbCommand command = null;
            DbDataAdapter da = null;
            DbConnection conn = null;
            try
            {
                // Goes through CreateCommand so CommandTimeout applies, and type lets a stored
                // procedure run with paramlist. A null paramlist runs the command without
                // parameters.
                command = this.CreateCommand(SQL, type);
                command.Connection = conn = this.CreateConnection();

                if (paramlist != null)
                    command.Parameters.AddRange(paramlist);

                DataSet ds = new DataSet();
                da = this.CreateDataAdapter();

                da.SelectCommand = command;
                da.Fill(ds);

                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (da != null)
                    da.Dispose();
                if (command != null)
                    command.Dispose();
                this.Close(conn);
            }
        }

        ///<summary>
        ///执行指定数据库连接字符串的命令,直接返回DataTable
        ///不要在此方法中添加事务处理
        ///返回一个DataTable
        ///</summary>
        ///<returns>返回一个DataTable</returns>
        public DataTable GetTable(string SQL, string tableName = "")
        {
            // The statement must return at least one result set, and only the first is used. With
            // the default empty tableName, the table keeps the name Fill gave it, "Table".
            DataTable dt = this.GetDataSet(SQL).Tables[0];

            if (tableName != "")
                dt.TableName = tableName;
            return dt;
        }

        /// <summary>
        /// 获取最上面的若干行
        /// </summary>
        /// <param name="top">最上面几行</param>
        /// <param name="tableName">数据表名称</param>
        /// <param name="fields">字段字符串</param>
        /// <param name="where">条件</param>
        /// <param name="orderBy">排序</param>
        public DataTable GetTop(int top, string tableName, string fields = "", string where = "", string orderBy = "")
        {
            // 字段
            fields = string.IsNullOrWhiteSpace(fields) ? " * " : fields;
            // 条件
            where = string.IsNullOrEmpty(where) ? "" : " WHERE " + where;
            // 排序
            orderBy = string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy;

            // For example, GetTop(5, "Orders", "", "Id>3", "Id") yields "select top 5  *  from
            // Orders  WHERE Id>3  ORDER BY Id". The returned table is named after tableName.
            string sql = string.Format(
            @"select top {0} {1} from {2} {3} {4}"
            , top, fields, tableName, where, orderBy);

            return this.GetTable(sql, tableName);
        }

        /// <summary>
        /// 执行指定数据库连接字符串的命令,直接返回DataTable
        /// </summary>
        /// <returns>返回一个DataTable</returns>
        public DataTable GetTable(DbCommand cmd, string tableName = "")
        {
            // Same as GetTable(string) but through GetDataSet(DbCommand), so cmd is disposed by
            // the time this returns.
            DataTable dt = this.GetDataSet(cmd).Tables[0];
            if (tableName != "")
                dt.TableName = tableName;
            return dt;
        }

        ///<summary>
        ///执行指定数据库连接字符串的命令,返回一个DataRow
        ///默认返回第一行
        ///</summary>
        ///<returns>返回一个DataRow</returns>
        public DataRow GetDataRow(string SQL)
        {
            // Returns null instead of throwing when the first result set has no rows.
            DataTable dt = this.GetDataSet(SQL).Tables[0];
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }
        #endregion

        #region 数据转换
        /// <summary>
        /// 将数据库类型转换为通用类型DbType
        /// </summary>
        /// <param name="sourceType">数据库原类型</param>
        /// <returns>通用类型</returns>
        public DbType ToDbType(string sourceType)
        {
            // The mapping lives in DBDataTypes; this method only selects its SQL Server lookup.
            return DBDataTypes.GetDbTypeByMsSqlType(sourceType);
        }

        /// <summary>
        /// 将数据库类型转换为.NET类型Type
        /// </summary>
        /// <param name="sourceType">原数据库类型</param>
        public System.Type ToNetType(string sourceType)
        {
            return DBDataTypes.GetNetTypeByMsSql(sourceType);
        }
        #endregion

        #region 元素据
        /// <summary>
        /// 取数据库表名集合
        /// </summary>
        public DataTable meta_GetTableNames(string dbName = "")
        {
            // A non-blank dbName is bracket-quoted with each "]" doubled, so "a]b" gives "from
            // [a]]b]..sysobjects". A blank dbName reads sysobjects of the connection's current
            // database. Only user tables are listed, sorted by name.
            string sql = @"select name TableName from " + (string.IsNullOrWhiteSpace(dbName) ? "" : "[" + dbName.Replace("]", "]]") + "]..") + "sysobjects where xtype='U' order by name";
            return this.GetTable(sql, "");
        }

        /// <summary>
        /// 返回数据库名称列表
        /// </summary>
        public DataTable meta_GetDatabaseList()
        {
            // Returns only databases with dbid above 4 whose listed status and status2 bits are
            // all clear, sorted by name. It always reads master, whatever catalog the connection
            // string names.
            string sql = @"select name from master..sysdatabases 
                            where dbid>4 and status&16=0 and status&32=0 and status&64=0 and status&128=0 and status&256=0 and status&512=0 and status&1024=0 and status&2048=0 and status&4096=0 and status&8192=0 and status2&2=0 
                            order by name";
            return this.GetTable(sql, "");
        }
        /// <summary>
        /// 取表结构
        /// zh_CN:取表结构
        /// </summary>
        public DataTable meta_GetTableStru(String tableName)
        {
            StringBuilder strB = new StringBuilder();
            // Builds one row per column of the table. The type name comes from a CASE on
            // syscolumns.xtype, and codes not listed give an empty string. DATA_TYPE_ID is filled
            // only for the codes in its own CASE and is NULL otherwise.
            strB.AppendLine(@"select A.name as NAME, (case A.xtype  ");
            strB.AppendLine(@"        when 34 THEN            'Image'");
            strB.AppendLine(@"        when 48 THEN             'TinyInt'");
            strB.AppendLine(@"        when 52 THEN             'SmallInt'");
            strB.AppendLine(@"        when 56 THEN             'Int'");
            strB.AppendLine(@"        when 58 THEN             'DateTime'");
            strB.AppendLine(@"        when 59 THEN            'Real'");
            strB.AppendLine(@"        when 60 THEN            'Money'");
            strB.AppendLine(@"        when 61 THEN            'DateTime'");
            strB.AppendLine(@"        when 62 THEN            'Float'");
            strB.AppendLine(@"        when 96 THEN            'Char'");
            strB.AppendLine(@"        when 98 THEN            'Variant'");
            strB.AppendLine(@"        when 99 THEN            'NText'");
            strB.AppendLine(@"        when 104 THEN            'Bit'");
            strB.AppendLine(@"        when 106 THEN            'Decimal'");
            strB.AppendLine(@"        when 108 THEN            'Decimal'");
            strB.AppendLine(@"        when 122 THEN            'SmallMoney'");
            strB.AppendLine(@"        when 127 THEN            'BigInt'");
            strB.AppendLine(@"        when 239 THEN            'Char'");
            strB.AppendLine(@"        when 240 THEN            'Variant'");
            strB.AppendLine(@"        when 165 THEN            'VarBinary'");
            strB.AppendLine(@"        when 167 THEN            'VarChar'");
            strB.AppendLine(@"        when 173 THEN            'Binary'");
            strB.AppendLine(@"        when 175 THEN            'Char'");
            strB.AppendLine(@"        when 189 THEN            'UniqueIdentifier'");
            strB.AppendLine(@"        when 231 THEN            'String'");
            strB.AppendLine(@"        when 235 THEN            'Date'");
            strB.AppendLine(@"        when 241 THEN            'Xml'");
            strB.AppendLine(@"        when 256 THEN            'Char'");
            strB.AppendLine(@"        when 262 THEN            'NVarChar'");
            strB.AppendLine(@"        when 35 THEN            'Text'");
            strB.AppendLine(@"        when 231 THEN            'Char'");
            strB.AppendLine(@"        when 36 THEN            'String'");
            strB.AppendLine(@"        when 42 THEN            'Time'");
            strB.AppendLine(@"        when 43 THEN            'Time'");
            strB.AppendLine(@"        when 104 THEN            'Bit'");
            strB.AppendLine(@"        else '' end) as DATA_TYPE, ");
            strB.AppendLine(@"        (case A.xtype when 58 then 23 when 61 then 38 when 40 THEN 0 when 41 THEN 32 when 42 THEN 30 when 43 THEN 31 when 98 THEN 9998 end) ");
            strB.AppendLine(@"            as DATA_TYPE_ID, ");
            // ISKEY is 1 when an index on the table that contains this column has the same name as
            // a primary-key object in sysobjects, and 0 otherwise.
            strB.AppendLine(@" (case when (SELECT   count(*)    FROM   sysobjects   ");
            strB.AppendLine(@" WHERE(name   in   (");
            strB.AppendLine(@" SELECT   name   FROM   sysindexes  WHERE (id = A.id)  AND (indid in (");
            strB.AppendLine(@" SELECT   indid  FROM   sysindexkeys WHERE (id = A.id) AND (colid in (");
            strB.AppendLine(@" SELECT   colid      FROM   syscolumns        WHERE (id = A.id) AND (name = A.name)))))))");
            strB.AppendLine(@" AND (xtype   =   'PK'))>0 then 1 else 0 end   )   AS   ISKEY,");
            strB.AppendLine(@"                      COLUMNPROPERTY(A.id, A.name, 'Precision') AS COLUMN_SIZE, A.xscale as Scale, 0 as DEC_col, ");
            strB.AppendLine(@"                      COLUMNPROPERTY(A.id, A.name, 'Scale') AS COLUMN_DECIMAL_DIGITS, A.cdefault, A.isnullable AS NULLABLE, ");
            // DEFAULT_VALUE comes from syscomments through cdefault, and COMMENTS from the
            // MS_Description extended property. isAuto is 1 for identity columns. The outer joins
            // keep columns that have neither a default nor a description.
            strB.AppendLine(@"                      B.text AS DEFAULT_VALUE, sys.extended_properties.value AS COMMENTS,(case when columnproperty(a.id,a.name,'IsIdentity')=1 then 1 else 0 end) as isAuto");
            strB.AppendLine(@"FROM         sysobjects AS D INNER JOIN");
            strB.AppendLine(@"                      syscolumns AS A ON D.id = A.id LEFT OUTER JOIN");
            strB.AppendLine(@"                      syscomments AS B ON A.cdefault = B.id LEFT OUTER JOIN");
            strB.AppendLine(@"                      sys.extended_properties ON A.id = sys.extended_properties.major_id AND A.colid = sys.extended_properties.minor_id and sys.extended_properties.name='MS_Description'");
            // The table name is bound as @TableName rather than concatenated into the text, and
            // columns come back in definition order by colid.
            strB.AppendLine(@"WHERE     (D.name = @TableName) order by A.colid");


            CommandHelper cmd = this.CreateCommand(strB.ToString());
            // GetTable(DbCommand) runs the command on a new connection, disposes the command and
            // names the resulting table after tableName.
            cmd.AddParam("@TableName", tableName, ParameterDirection.Input);
            return this.GetTable(cmd.Command, tableName);
        }

        #endregion

        /// <summary>
        /// 解析得到参数的正确名称（用于前台传入参数）
        /// </summary>
        public string ParseParamName(string paramName)
        {
            // A null or empty prefix or name is returned unchanged. A name that already starts
            // with the prefix is kept as is; any other name gets the prefix added, so "Id" gives
            // "@Id" and "@Id" stays "@Id".
            if (string.IsNullOrEmpty(this.ParamSymboName) || string.IsNullOrEmpty(paramName))
            {
                return paramName;
            }
            else if (paramName.IndexOf(this.ParamSymboName) == 0)
                return paramName;
            else
                return this.ParamSymboName + paramName;
        }
    }
}
