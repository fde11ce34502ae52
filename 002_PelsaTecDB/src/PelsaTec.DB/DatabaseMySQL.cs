/*
 * Wraps MySQL access through the MySql.Data ADO.NET provider: it builds connection strings,
 * commands and parameters, runs SQL text or DbCommand objects for scalars, row counts, readers,
 * mapped objects, DataSets and DataTables, and queries INFORMATION_SCHEMA for table, database and
 * column metadata. CreateConnection opens every connection it returns, and most methods taking
 * only SQL text open their own connection and close it before returning. Methods taking a
 * DbCommand open one only when the command has none, and then close only that one. Text commands
 * pass through FormatSQL, parameter names through ParseParamName, and timeouts come from
 * DatabaseFactory with fixed fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace PelsaTec.DB
{
    /// <summary>
    /// MySQL类型数据库访问类
    /// </summary>
    public class DatabaseMySQL : IDatabase, IAdoFactory, IDbMetalQuery
    {
        #region Constructor 构造函数

        /// <summary>
        /// Only stores the string; no connection is opened until a method calls CreateConnection,
        /// and the ConnectionString property can replace it later.
        /// </summary>
        public DatabaseMySQL(string connectionString)
        {
            _connectionString = connectionString;
        }

        #endregion


        #region Privates 私有变量
        /// <summary>
        /// 当前DB的连接字符串
        /// </summary>
        protected string _connectionString = null;

        /// <summary>
        /// 参数前缀符号
        /// </summary>
        private string _ParamSymboName = "@";

        /// <summary>
        /// oracle系统专用，存储过程的引用游标的输入参数，比如：in cur refcursor
        /// </summary>
        private string _CurInputPrefix = "in_";

        /// <summary>
        /// 更新RowUpdatingEvent属性的临时变量
        /// </summary>
        protected AdapterRowUpdatingEvent _MyRowUpdatingEvent = null;

        #endregion

        #region 公共属性和方法

        /// <summary>
        /// 获取DB的类型
        /// </summary>
        public DatabaseType DatabaseType
        {
            get { return DatabaseType.MySQL; }
        }

        /// <summary>
        /// 创建存储过程命令对象（本质还是一个DbCommand，只是CommandType=[存储过程]，通过CommandHelper类来构建）
        /// </summary>
        /// <param name="spName">存储过程名</param>
        public CommandHelper CreateSqlProc(string spName)
        {
            // Passes this instance and CommandType.StoredProcedure to CommandHelper; the string
            // overload below differs only in passing CommandType.Text.
            return new CommandHelper(this, spName, CommandType.StoredProcedure);
        }

        /// <summary>
        /// 创建命令（通过CommandHelper类来构建）
        /// </summary>
        /// <param name="commandText">命令文本</param>
        public CommandHelper CreateCommand(string commandText)
        {
            return new CommandHelper(this, commandText, CommandType.Text);
        }

        /// <summary>
        /// 构造连接字符串
        /// </summary>
        /// <param name="server">数据库服务器IP地址</param>
        /// <param name="port">端口号</param>
        /// <param name="dbName">数据库名或服务名</param>
        /// <param name="uid">用户名</param>
        /// <param name="pwd">密码</param>
        /// <param name="timeout">连接超时间(单位：秒)</param>
        public string BuildConnectionString(string server, int port, string dbName, string uid, string pwd, int timeout = 15)
        {
            //基于MySQL DB的连接，这里可以指定serverPort
            //Connect Timeout:表示连接MySQL数据库的超时时间
            //charset=utf8; ， character set=utf8;:这两个都是设置MySQL的连接字符集的,使用utf-8编码
            //Convert Zero Datetime参数：数据库操作中如果遇到有0000-00-00这种格式的值时就要报错，Convert Zero Datetime = true 遇到为0000-00-00会转成null
            string connectionString = "";
            // When the port equals DefaultPort (3306) the Port key is left out and the driver's
            // default port applies; any other port is written out, so port 3307 gives "Data
            // Source=host;Port=3307;Initial Catalog=...". The timeout argument becomes Connect
            // Timeout in seconds, and every value is inserted into the string as given.
            if (port == DefaultPort)
                connectionString = String.Format("Data Source={0};Initial Catalog={1};UId={2};Pwd={3};Connect Timeout={4};convert zero datetime=True; charset=utf8; character set=utf8;", new Object[] { server, dbName, uid, pwd, timeout });
            else
                connectionString = String.Format("Data Source={0};Port={1};Initial Catalog={2};UId={3};Pwd={4};Connect Timeout={5};convert zero datetime=True; charset=utf8; character set=utf8;", new Object[] { server, port.ToString(), dbName, uid, pwd, timeout });

            return connectionString;
        }

        /// <summary>
        /// 默认端口号
        /// </summary>
        public int DefaultPort
        {
            get
            {
                return 3306;
            }
        }

        /// <summary>
        /// SQL命令操作的默认超时时间(单位秒，默认30秒)
        /// </summary>
        public int CommandTimeout
        {
            get
            {
                int defaultTimeout = 30;
                // A DatabaseFactory value of zero or below counts as unset, so CommandTimeOut = 0
                // yields 30 while 60 yields 60; CreateCommand reads this once for each command it
                // builds.
                return DatabaseFactory.CommandTimeOut > 0 ? DatabaseFactory.CommandTimeOut : defaultTimeout;
            }
        }

        /// <summary>
        /// SQL连接操作的默认超时时间(单位秒，默认15秒)
        /// </summary>
        public int ConnectionTimeout
        {
            get
            {
                int defaultTimeout = 15;
                // Same rule as CommandTimeout with a 15-second fallback; BuildConnectionString
                // does not read it and uses its own timeout argument instead.
                return DatabaseFactory.ConnectionTimeOut > 0 ? DatabaseFactory.ConnectionTimeOut : defaultTimeout;
            }
        }

        /// <summary>
        /// 获取当前DB服务器时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetServerTime()
        {
            // Goes through ExecuteScalar, so a fresh connection is opened and closed for this one
            // call, and the time returned is the database server's clock rather than the local
            // one.
            object retObj = ExecuteScalar("Select Now()");
            return Convert.ToDateTime(retObj);
        }

        /// <summary>
        /// Mysql数据库专用类型
        /// </summary>
        public Type DateTimeType
        {
            get
            {
                // Returns the provider's own date-time structure type, not System.DateTime.
                return typeof(MySql.Data.Types.MySqlDateTime);
            }
        }

        /// <summary>
        /// 参数前缀符号
        /// </summary>
        public string ParamSymboName
        {
            get
            {
                return this._ParamSymboName;
            }
            // Changing the symbol affects every later ParseParamName and CreateParameter call on
            // this instance.
            set { this._ParamSymboName = value; }
        }

        /// <summary>
        /// 将存储过程的输入参数进行转换
        /// 比如，参数paramName的前缀 和 前缀符号ParamSymboName不一致时，会进行转换。
        /// </summary>
        /// <param name="paramName">存储过程输入参数名称，比如"@id"</param>
        public string ParseParamName(string paramName)
        {
            // A null or empty name, or an empty symbol, comes back unchanged. A name that already
            // starts with the symbol is kept, so "@id" stays "@id".
            if (string.IsNullOrEmpty(this.ParamSymboName) || string.IsNullOrEmpty(paramName))
                return paramName;

            //如果第一个字符匹配上就返回
            if (paramName.IndexOf(this.ParamSymboName) == 0)
                return paramName;
            else
            {
                // Both outcomes of the _CurInputPrefix check build the same string, so any other
                // name simply gets the symbol prepended: "id" becomes "@id" and "in_cur" becomes
                // "@in_cur".
                if (paramName.IndexOf(this._CurInputPrefix) == 0)
                    return this.ParamSymboName + paramName;
                else
                    return this.ParamSymboName + paramName;
            }
        }

        /// <summary>
        /// 建一个特殊参数(用于timestamp赋空)
        /// 添入到该sqlDb中的parameters集中
        /// </summary>
        /// <param name="parameterName">参数名</param>
        /// <param name="fieldName">数据库取出来时的timestamp列名</param>
        public DbParameter CreateTimestampParameter(string parameterName, string fieldName)
        {
            // The name is used as given, without ParseParamName, and no value is set; SourceColumn
            // ties the parameter to the named column when a data adapter reads values from a
            // DataRow during an update.
            DbParameter dbParameter = new MySql.Data.MySqlClient.MySqlParameter();
            dbParameter.ParameterName = parameterName;
            ((MySql.Data.MySqlClient.MySqlParameter)dbParameter).MySqlDbType = MySql.Data.MySqlClient.MySqlDbType.Timestamp;
            dbParameter.Size = 8;
            dbParameter.SourceColumn = fieldName;
            return dbParameter;
        }
        /// <summary>
        /// 连接字符串
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return this._connectionString;
            }
            set
            {
                // Only connections created after the change use the new string; connections
                // already open keep the old one.
                this._connectionString = value;
            }
        }

        /// <summary>
        /// 关闭一个DbConnection对象连接，同时释放资源
        /// </summary>
        /// <param name="connection">要关闭的DbConnection对象</param>
        public void Close(DbConnection connection)
        {
            // A null connection is ignored, so the finally blocks below can pass a variable that
            // was never assigned because no connection was opened there.
            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
            }
        }

        /// <summary>
        /// 创建一个DbCommand
        /// </summary>
        /// <param name="commandText">命令字符串</param>
        /// <param name="commandType">命令的类型</param>
        public DbCommand CreateCommand(string commandText, CommandType commandType)
        {
            // Only Text commands go through FormatSQL; stored procedure names pass unchanged. The
            // command gets no connection or transaction here, so the execute methods attach one
            // when they find Connection null.
            if (CommandType.Text == commandType)
                commandText = FormatSQL(commandText);

            //创建命令对象，并设定相关参数
            DbCommand dbCommand = new MySql.Data.MySqlClient.MySqlCommand(commandText);
            dbCommand.CommandText = commandText;
            dbCommand.CommandType = commandType;
            // The timeout is read at creation time, so a later change in DatabaseFactory does not
            // affect commands already built.
            dbCommand.CommandTimeout = CommandTimeout;

            return dbCommand;
        }

        /// <summary>
        /// 生成命令参数
        /// </summary>
        /// <param name="parameterName">参数名</param>
        /// <param name="parameterValue">参数值</param>
        public DbParameter CreateParameter(string parameterName, object parameterValue)
        {
            // The name is normalised first, e.g. "id" becomes "@id"; no DbType is set, so the
            // provider infers the type from the value, and IsNullable is set to true.
            parameterName = this.ParseParamName(parameterName);
            DbParameter myParameter = new MySql.Data.MySqlClient.MySqlParameter();
            myParameter.ParameterName = parameterName;
            myParameter.Value = parameterValue;
            myParameter.IsNullable = true;

            return myParameter;
        }

        /// <summary>
        /// 创建一个新的DbParameter对象
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <param name="parameterType">参数类型</param>
        /// <param name="size">参数大小</param>
        /// <param name="sourceColumn">源Column</param>
        /// <param name="parameterValue">参数值</param>
        public DbParameter CreateParameter(string parameterName, DbType parameterType, int size,
            string sourceColumn, object parameterValue)
        {
            // Same name handling as the two-argument overload, but type, size and SourceColumn are
            // set explicitly; SourceColumn is what a data adapter uses to pull the value from a
            // DataRow.
            parameterName = this.ParseParamName(parameterName);
            DbParameter myParameter = new MySql.Data.MySqlClient.MySqlParameter();
            myParameter.ParameterName = parameterName;
            myParameter.DbType = parameterType;
            myParameter.Size = size;
            myParameter.SourceColumn = sourceColumn;
            myParameter.Value = parameterValue;
            myParameter.IsNullable = true;

            return myParameter;
        }
        /// <summary>
        /// 创建一个dbadpater的builder
        /// </summary>
        /// <returns></returns>
        public DbCommandBuilder CreateCommandBuilder()
        {
            // Returned without a data adapter attached; the caller must assign one before the
            // builder can generate commands.
            return new MySql.Data.MySqlClient.MySqlCommandBuilder();
        }
        /// <summary>
        /// 创建一个新的DbDataAdapter对象
        /// </summary>
        public DbDataAdapter CreateDataAdapter()
        {
            return new MySql.Data.MySqlClient.MySqlDataAdapter();
        }

        /// <summary>
        /// 创建一个新的DbDataAdapter对象
        /// </summary>
        /// <param name="eventHandler">行更新事件的处理对象</param>
        public DbDataAdapter CreateDataAdapter(AdapterRowUpdatingEvent eventHandler)
        {
            // The field is overwritten on every call, but the subscription below captures the
            // eventHandler argument itself, so each adapter keeps calling the handler it was
            // created with.
            _MyRowUpdatingEvent = eventHandler;

            //实例化数据适配器
            DbDataAdapter adapter = new MySql.Data.MySqlClient.MySqlDataAdapter();

            //添加事件，这个事件主要用于更新，批量更新的时候可以通过这个事件获取每个影响行数
            ((MySql.Data.MySqlClient.MySqlDataAdapter)adapter).RowUpdating += (sender, args) => OnRowUpdatingEvent(eventHandler, sender, args);
            return adapter;
        }

        /// <summary>
        /// 这个事件主要用于更新，批量更新的时候可以通过这个事件获取每个影响行数
        /// </summary>
        private void OnRowUpdatingEvent(AdapterRowUpdatingEvent eventHandler, object sender, MySql.Data.MySqlClient.MySqlRowUpdatingEventArgs args)
        {
            // A null handler turns the subscription into a no-op instead of a
            // NullReferenceException; sender and the provider's arguments are passed on unchanged.
            if (eventHandler != null)
                eventHandler(sender, args);
        }

        /// <summary>
        /// 创建一个新的 DbConnection对象
        /// </summary>
        public DbConnection CreateConnection()
        {
            // Uses the connection string held at the time of the call, whether it came from the
            // constructor or from the ConnectionString setter.
            return CreateConnection(_connectionString);
        }

        /// <summary>
        /// 创建一个新的 DbConnection对象
        /// </summary>
        /// <param name="connectionString">链接字符串</param>
        public DbConnection CreateConnection(string connectionString)
        {
            DbConnection cnn = new MySql.Data.MySqlClient.MySqlConnection(connectionString);
            // Open is called here, so every caller receives an open connection and is responsible
            // for closing it: through Close, a using block, or a reader opened with
            // CommandBehavior.CloseConnection.
            cnn.Open();
            return cnn;
        }

        /// <summary>
        /// 启动一个新的事务
        /// </summary>
        /// <returns>新事务</returns>
        public DbTransaction TransBegin()
        {
            // Opens a connection used only by this transaction; it is reached only through the
            // transaction's Connection property and is closed only when TransCommit or
            // TransRollback is called with closeConnection set to true.
            return CreateConnection().BeginTransaction();
        }

        /// <summary>
        /// 提交一个事务
        /// </summary>
        /// <param name="trans">要提交的事务</param>
        /// <param name="closeConnection">是否关闭数据库连接，默认不关闭</param>
        public void TransCommit(DbTransaction trans, bool closeConnection = false)
        {
            // With the default closeConnection of false, the connection opened by TransBegin stays
            // open after the commit and the caller must close it.
            trans.Commit();
            if (closeConnection)
                Close(trans.Connection);
        }

        /// <summary>
        /// 回滚一个事务
        /// </summary>
        /// <param name="trans">要回滚的事务</param>
        /// <param name="closeConnection">回滚后是否关闭数据库连接，默认不关闭</param>
        public void TransRollback(DbTransaction trans, bool closeConnection = false)
        {
            // As with TransCommit, the connection stays open unless closeConnection is true.
            trans.Rollback();
            if (closeConnection)
                Close(trans.Connection);
        }

        #region execute

        /// <summary>
        /// 执行DbCommand并返回受影响的行数。
        /// </summary>
        /// <param name="cmd">要执行的DbCommand</param>
        /// <returns>受影响的行数</returns>
        public int ExecuteCommand(DbCommand cmd)
        {
            // FormatSQL rewrites the caller's command text in place, and only for Text commands.
            if (CommandType.Text == cmd.CommandType)
                cmd.CommandText = FormatSQL(cmd.CommandText);

            DbConnection conn = null;
            try
            {
                // A connection is created only when the command has neither a connection nor a
                // transaction. When the caller supplied the connection, conn stays null, so the
                // finally block leaves that connection open.
                if (cmd.Connection == null && cmd.Transaction == null)
                {
                    cmd.Connection = conn = CreateConnection(_connectionString);
                }

                return cmd.ExecuteNonQuery();
            }
            finally
            {
                // 如果没有事务，才关闭连接
                // 如果执行SQL发生异常，必须关闭连接。否则，会造成连接泄漏。
                if (cmd.Transaction == null)
                    Close(conn);
            }
        }

        /// <summary>
        /// 对连接执行SQL语句，返回一个DbDataReader(只读)。
        /// 注意：使用完毕后必须关闭DbDataReader，关闭时会同时关闭连接
        /// </summary>
        /// <param name="SQL">要执行的sql语句</param>
        public DbDataReader ExecuteReader(string SQL)
        {
            // On success the connection stays open because the returned reader needs it;
            // CommandBehavior.CloseConnection makes closing the reader close the connection too.
            // The command object itself is disposed in finally once the reader exists.
            SQL = FormatSQL(SQL);

            DbCommand command = null;
            DbDataReader returnReader = null;
            DbConnection conn = null;
            try
            {
                conn = CreateConnection(_connectionString);
                command = new MySql.Data.MySqlClient.MySqlCommand();
                command.CommandText = SQL;
                command.CommandType = CommandType.Text;

                command.Connection = conn;
                returnReader = command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception ex)
            {
                //执行失败时关闭数据库
                Close(conn);
                throw ex;
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }

            return returnReader;
        }

        /// <summary>
        /// 执行DbCommand，返回一个DbDataReader
        /// </summary>
        /// <param name="cmd">要执行的dbCommand</param>
        public DbDataReader ExecuteReader(DbCommand cmd)
        {
            if (CommandType.Text == cmd.CommandType)
                cmd.CommandText = FormatSQL(cmd.CommandText);

            DbConnection conn = null;
            try
            {
                // With no connection, one is opened and bound to the reader through
                // CommandBehavior.CloseConnection, so closing the reader closes it. With a
                // caller-supplied connection, the reader is opened plainly and the caller still
                // owns that connection.
                if (cmd.Connection == null)
                {
                    cmd.Connection = CreateConnection();
                    return cmd.ExecuteReader(CommandBehavior.CloseConnection);
                }
                return cmd.ExecuteReader();
            }
            finally
            {
                // conn is never assigned in this method, so this call closes nothing and the
                // connection the returned reader depends on stays open.
                Close(conn);
            }
        }

        /// <summary>
        /// 执行DbCommand，返回一个对象
        /// </summary>
        public T ExecuteReader<T>(DbCommand cmd) where T : new()
        {
            if (CommandType.Text == cmd.CommandType)
                cmd.CommandText = FormatSQL(cmd.CommandText);

            DbConnection conn = null;
            try
            {
                // A connection is opened only when the command has none, and only that one is
                // closed in finally; a connection the caller attached stays open.
                if (cmd.Connection == null)
                    cmd.Connection = conn = CreateConnection();

                // Only the first row is mapped through DbTools.Convert2Object and any further rows
                // are ignored; with no rows the result stays default(T), which is null for a
                // class.
                T result = default(T);
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                        result = DbTools.Convert2Object<T>(reader);
                }
                return result;
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// 执行DbCommand，返回一个对象
        /// </summary>
        public T ExecuteReader<T>(string SQL) where T : new()
        {
            SQL = FormatSQL(SQL);

            // Connection and command both live only for this call through using blocks.
            // CreateCommand formats the text again, which changes nothing because it already ends
            // with a space.
            using (DbConnection conn = CreateConnection())
            {
                using (DbCommand command = CreateCommand(SQL, CommandType.Text))
                {
                    command.Connection = conn;

                    // As in the DbCommand overload, only the first row is mapped, and default(T)
                    // is returned when there are no rows.
                    T result = default(T);
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                            result = DbTools.Convert2Object<T>(reader);
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// 执行DbCommand，返回一个对象集合
        /// </summary>
        public List<T> ExecuteReaderList<T>(string SQL) where T : new()
        {
            SQL = FormatSQL(SQL);

            using (DbConnection conn = CreateConnection())
            {
                using (DbCommand command = CreateCommand(SQL, CommandType.Text))
                {
                    command.Connection = conn;

                    // Each row becomes one element through DbTools.Convert2Object, so a query with
                    // no rows returns an empty list, never null.
                    List<T> list = new List<T>();
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            list.Add(DbTools.Convert2Object<T>(reader));
                    }
                    return list;
                }
            }
        }
        /// <summary>
        /// 执行DbCommand，返回一个对象集合
        /// </summary>
        public List<T> ExecuteReaderList<T>(DbCommand cmd) where T : new()
        {
            if (CommandType.Text == cmd.CommandType)
                cmd.CommandText = FormatSQL(cmd.CommandText);

            DbConnection conn = null;
            try
            {
                // Same connection rule as the other command overloads: only a connection opened
                // here is closed afterwards.
                if (cmd.Connection == null)
                    cmd.Connection = conn = CreateConnection();

                List<T> list = new List<T>();
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        list.Add(DbTools.Convert2Object<T>(reader));
                }
                return list;
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// 执行sql语句，并进行委托调用，返回一个对象集合
        /// </summary>
        public List<T> ExecuteReader<T>(string SQL, Func<DbDataReader, T> action) where T : new()
        {
            SQL = FormatSQL(SQL);

            using (DbConnection conn = CreateConnection())
            {
                using (DbCommand command = CreateCommand(SQL, CommandType.Text))
                {
                    command.Connection = conn;

                    // The delegate is called once per row while the reader is on that row, so it
                    // must read every value it needs before returning; the list keeps rows in
                    // reader order.
                    List<T> list = new List<T>();
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            list.Add(action(reader));
                    }
                    return list;
                }
            }
        }

        /// <summary>
        /// 执行DbCommand，并进行委托调用，返回一个对象集合
        /// </summary>
        public List<T> ExecuteReader<T>(DbCommand cmd, Func<DbDataReader, T> action) where T : new()
        {
            if (CommandType.Text == cmd.CommandType)
                cmd.CommandText = FormatSQL(cmd.CommandText);

            DbConnection conn = null;
            try
            {
                // A connection is opened only when the command lacks one, and only that connection
                // is closed in finally.
                if (cmd.Connection == null)
                    cmd.Connection = conn = CreateConnection();

                List<T> list = new List<T>();
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        list.Add(action(reader));
                }
                return list;
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// 查询返回一个string集合
        /// </summary>
        public List<string> GetStringList(string SQL)
        {
            SQL = FormatSQL(SQL);

            using (DbConnection conn = CreateConnection())
            {
                using (DbCommand command = CreateCommand(SQL, CommandType.Text))
                {
                    command.Connection = conn;

                    // Only column 0 of each row is kept, converted with ToString, so a SQL NULL
                    // (DBNull) becomes an empty string.
                    List<string> list = new List<string>();
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            list.Add(reader.GetValue(0).ToString());
                    }
                    return list;
                }
            }
        }

        /// <summary>
        /// 查询返回一个string集合
        /// </summary>
        public List<string> GetStringList(DbCommand cmd)
        {
            if (CommandType.Text == cmd.CommandType)
                cmd.CommandText = FormatSQL(cmd.CommandText);

            DbConnection conn = null;
            try
            {
                // Only a connection opened here is closed afterwards; a connection already on the
                // command is left open.
                if (cmd.Connection == null)
                    cmd.Connection = conn = CreateConnection();

                List<string> list = new List<string>();
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        list.Add(reader.GetValue(0).ToString());
                }
                return list;
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// 执行SQL语句，返回结果集第一行第一列的值
        /// </summary>
        /// <param name="SQL">SQL语句</param>
        /// <returns>结果集第一行第一列的值</returns>
        public object ExecuteScalar(string SQL)
        {
            SQL = FormatSQL(SQL);

            DbConnection conn = null;
            DbCommand cmd = null;
            try
            {
                //定义
                cmd = CreateCommand(SQL, CommandType.Text);
                cmd.Connection = conn = CreateConnection();

                // Returns the first column of the first row; a query with no rows gives null, and
                // a SQL NULL comes back as DBNull.Value.
                return cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Command and connection are both released here, whether execution succeeded or
                // threw.
                if (cmd != null)
                    cmd.Dispose();
                Close(conn);
            }
        }

        /// <summary>
        /// 执行DbCommand，返回结果集第一行第一列的值
        /// </summary>
        /// <param name="cmd">DbCommand对象</param>
        /// <returns>结果集第一行第一列的值</returns>
        public object ExecuteScalar(DbCommand cmd)
        {
            if (CommandType.Text == cmd.CommandType)
                cmd.CommandText = FormatSQL(cmd.CommandText);

            DbConnection conn = null;
            try
            {
                // Only a connection opened here is closed afterwards. The command is not disposed,
                // so the caller can run it again.
                if (cmd.Connection == null)
                {
                    cmd.Connection = conn = CreateConnection();
                }

                object complete = cmd.ExecuteScalar();
                return complete;
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// 在指定连接上执行 SQL 语句并返回受影响的行数,不关闭连接
        /// </summary>
        /// <param name="SQL">要执行的sql语句</param>
        /// <param name="conn">已打开的数据库连接</param>
        /// <returns>受影响的行数</returns>
        public int ExecuteSQL(string SQL, DbConnection conn)
        {
            // The connection must already be open and is never closed here; only the command
            // created in this method is disposed. The row count from ExecuteNonQuery is returned
            // as is.
            SQL = FormatSQL(SQL);

            //建立Command对象
            DbCommand command = null;
            int returnValue = -1;
            try
            {
                command = new MySql.Data.MySqlClient.MySqlCommand();
                command.CommandText = SQL;
                command.CommandType = CommandType.Text;

                command.Connection = conn;
                returnValue = command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                //释放资源
                if (command != null)
                    command.Dispose();
            }

            return returnValue;
        }
        /// <summary>
        /// 对连接执行SQL语句并返回受影响的行数
        /// </summary>
        public int ExecuteSQL(string SQL)
        {
            SQL = FormatSQL(SQL);

            // The using block closes the connection even when the inner call throws. The text is
            // formatted here and again inside, which adds nothing the second time because it
            // already ends with a space.
            using (DbConnection conn = CreateConnection())
            {
                return this.ExecuteSQL(SQL, conn);
            }
        }

        /// <summary>
        /// 对连接执行SQL语句并返回受影响的行数
        /// </summary>
        /// <param name="trans">一个存在的 dbtransaction</param>
        /// <param name="SQL"> Transact-SQL 语句</param>
        public int ExecuteTrans(DbTransaction trans, string SQL)
        {
            SQL = FormatSQL(SQL);

            //Create a command.
            DbCommand command = null;
            int returnValue = -1;
            try
            {
                //定义
                command = new MySql.Data.MySqlClient.MySqlCommand();
                command.CommandText = SQL;
                command.CommandType = CommandType.Text;

                //连接
                command.Connection = trans.Connection;
                // The command needs both the transaction's connection and the transaction itself
                // to run inside it. The connection stays open for further statements and for
                // TransCommit or TransRollback.
                command.Transaction = trans;

                //执行
                returnValue = command.ExecuteNonQuery();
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

            return returnValue;
        }

        /// <summary>
        /// 执行一个 DbCommand对象（在一个事务里面）
        /// </summary>
        /// <param name="trans">一个存在的 dbtransaction</param>
        /// <param name="cmd">要执行的cmd命令</param>
        public int ExecuteTrans(DbTransaction trans, DbCommand cmd)
        {
            if (CommandType.Text == cmd.CommandType)
                cmd.CommandText = FormatSQL(cmd.CommandText);

            int result = -1;
            try
            {
                // Any connection or transaction already on the command is replaced by the
                // transaction's own.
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
                // The caller's command is disposed after it runs, so it cannot be executed again;
                // the transaction and its connection stay open.
                if (cmd != null)
                    cmd.Dispose();
            }
            return result;
        }
        #endregion

        /// <summary>
        /// 执行一个DbCommand，返回DataSet
        /// </summary>
        /// <param name="cmd">要执行的DbCommand</param>
        /// <returns>返回的DataSet</returns>
        public DataSet GetDataSet(DbCommand cmd)
        {
            if (CommandType.Text == cmd.CommandType)
                cmd.CommandText = FormatSQL(cmd.CommandText);

            DbDataAdapter dbAdapter = null;
            DbConnection conn = null;

            try
            {
                //如果command中没有Connection的话，就创建一个
                if (cmd.Connection == null)
                {
                    conn = CreateConnection(_connectionString);
                    cmd.Connection = conn;
                }

                // Fill adds one DataTable for each result set the command returns, named by the
                // adapter.
                DataSet myDataSet = new DataSet();
                dbAdapter = new MySql.Data.MySqlClient.MySqlDataAdapter();
                dbAdapter.SelectCommand = cmd;
                dbAdapter.Fill(myDataSet);

                return myDataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                //释放资源
                if (dbAdapter != null)
                    dbAdapter.Dispose();

                // The caller's command is disposed as well, and the connection is closed only if
                // it was opened above; a connection the caller attached stays open.
                if (cmd != null)
                    cmd.Dispose();
                Close(conn);
            }
        }

        /// <summary>
        /// 传入一个SQL语句，返回DataSet
        /// </summary>
        /// <param name="SQL">要运行的sql</param>
        /// <returns>返回的DataSet</returns>
        public DataSet GetDataSet(string SQL)
        {
            SQL = FormatSQL(SQL);

            DbConnection conn = null;
            try
            {
                conn = CreateConnection(_connectionString);
                // The connection opened here is handed to the overload that takes one, which never
                // closes it, so it is closed in finally.
                return GetDataSet(SQL, conn);
            }
            finally
            {
                Close(conn);
            }
        }

        /// <summary>
        /// 传入一个SQL语句，返回DataSet
        /// </summary>
        /// <param name="SQL">要运行的sql</param>
        /// <param name="conn">dbconnection对象</param>
        /// <returns>返回的DataSet</returns>
        public DataSet GetDataSet(string SQL, DbConnection conn)
        {
            SQL = FormatSQL(SQL);

            DbCommand command = null;
            DbDataAdapter dbAdapter = null;

            try
            {
                command = new MySql.Data.MySqlClient.MySqlCommand();
                command.CommandText = SQL;
                command.CommandType = CommandType.Text;
                // The given connection is used as is. Fill leaves an already open connection open,
                // and this method never closes it, so the caller keeps ownership.
                command.Connection = conn;

                DataSet myDataSet = new DataSet();
                dbAdapter = new MySql.Data.MySqlClient.MySqlDataAdapter();
                dbAdapter.SelectCommand = command;
                dbAdapter.Fill(myDataSet);

                return myDataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (dbAdapter != null)
                    dbAdapter.Dispose();
                if (command != null)
                    command.Dispose();
            }
        }

        /// <summary>
        /// 按照指定的SQL语句，返回DataSet
        /// </summary>
        /// <param name="SQL">要运行的sql</param>
        /// <param name="type">SQL的类型</param>
        /// <param name="paramlist">参数</param>
        /// <returns>返回的DataSet</returns>
        public virtual DataSet GetDataSet(string SQL, CommandType type, IDataParameter[] paramlist)
        {
            if (CommandType.Text == type)
                SQL = FormatSQL(SQL);

            DbCommand command = null;
            DbDataAdapter dbAdapter = null;
            DbConnection conn = null;
            try
            {
                conn = CreateConnection();
                command = CreateCommand(SQL, type);
                command.Connection = conn;
                // A null paramlist runs the command without parameters; otherwise every given
                // parameter is added before execution.
                if (paramlist != null)
                    command.Parameters.AddRange(paramlist);

                DataSet myDataSet = new DataSet();
                // Uses the overload without a handler, so no RowUpdating subscription is made.
                dbAdapter = CreateDataAdapter();
                dbAdapter.SelectCommand = command;
                dbAdapter.Fill(myDataSet);

                return myDataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (dbAdapter != null)
                    dbAdapter.Dispose();

                if (command != null)
                    command.Dispose();
                Close(conn);
            }
        }

        /// <summary>
        /// 获取DataTable
        /// </summary>
        /// <param name="SQL">SQL语句</param>
        /// <param name="tableName">返回的表名</param>
        /// <returns>tableName如果为空则返回的表名就等于系统生成的表名</returns>
        public DataTable GetTable(string SQL, string tableName = "")
        {
            SQL = FormatSQL(SQL);

            // Tables[0] requires the statement to return at least one result set; otherwise
            // indexing the empty Tables collection throws. With an empty tableName the table keeps
            // the name Fill gave it, "Table" by default.
            DataTable dt = GetDataSet(SQL).Tables[0];
            if (tableName != "")
                dt.TableName = tableName;

            return dt;
        }

        /// <summary>
        /// 获取指定数目的查询返回结果
        /// </summary>
        /// <param name="top">数目</param>
        /// <param name="tableName">表名称</param>
        /// <param name="fields">查询的字段，为空时查询所有字段</param>
        /// <param name="where">查询条件</param>
        /// <param name="orderBy">排序</param>
        public DataTable GetTop(int top, string tableName, string fields = "", string where = "", string orderBy = "")
        {
            // Empty or whitespace fields selects every column; where and orderBy get their
            // keywords only when they are non-empty.
            fields = string.IsNullOrWhiteSpace(fields) ? "*" : fields;
            where = string.IsNullOrEmpty(where) ? "" : " Where " + where;
            orderBy = string.IsNullOrEmpty(orderBy) ? "" : " Order By " + orderBy;

            // For top 10, table users, where "id>5" and no ordering this builds "SELECT * FROM
            // users  Where id>5  Limit 0,10 ", where Limit 0,n keeps the first n rows. All
            // arguments go straight into the SQL text, not into parameters.
            string sql = string.Format(@"SELECT {0} FROM {1} {2} {3} Limit 0,{4} ", fields, tableName, where, orderBy, top);

            return GetTable(sql, tableName);
        }

        /// <summary>
        /// 得到table集
        /// </summary>
        /// <param name="cmd">要查询的命令</param>
        /// <param name="tableName">返回的表的名字</param>
        /// <returns>返回的table</returns>
        public DataTable GetTable(DbCommand cmd, string tableName = "")
        {
            // GetDataSet(cmd) disposes the command and closes only a connection it opened itself,
            // so the command cannot be reused after this call.
            cmd.CommandText = FormatSQL(cmd.CommandText);

            DataTable dt = GetDataSet(cmd).Tables[0];
            if (tableName != "")
                dt.TableName = tableName;

            return dt;
        }

        /// <summary>
        /// 取得第一条数据记录集
        /// </summary>
        /// <param name="SQL">要执行的SQL语句</param>
        /// <returns>查询的结果集的第一行(datarow)</returns>
        public DataRow GetDataRow(string SQL)
        {
            SQL = FormatSQL(SQL);

            DataTable dt = GetDataSet(SQL).Tables[0];
            // Only the first row of the first table is returned, still attached to its DataTable;
            // an empty result gives null.
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        #region 类型转换

        /// <summary>
        /// 目标数据类型，转成.NET类型
        /// </summary>
        /// <param name="sourceType">具体的SQLSRVER、MYSQL、ORACLE、SQLITE等的数据类型</param>
        /// <returns>DbType</returns>
        public DbType ToDbType(string sourceType)
        {
            // Looks up the MySQL type name in DBDataTypes.
            return DBDataTypes.GetDbTypeByMySqlType(sourceType);
        }

        /// <summary>
        /// 目标数据类型，映射为.NET类型
        /// </summary>
        /// <param name="sourceType">具体的SQLSRVER、ORACLE、MYSQL、SQLITE等的数据类型</param>
        /// <returns>.NET的类型</returns>
        public Type ToNetType(string sourceType)
        {
            return DBDataTypes.GetNetTypeByMySql(sourceType);
        }
        #endregion
        /// <summary>
        /// 确保SQL语句以结束符号结尾
        /// </summary>
        /// <param name="strSql"></param>
        /// <returns></returns>
        private string FormatSQL(string strSql)
        {
            // Null, empty or whitespace-only text is returned unchanged.
            if (string.IsNullOrWhiteSpace(strSql))
                return strSql;

            string endSymbol = " ";

            // Only a trailing space counts, so "Select 1" becomes "Select 1 ", "Select 1 " is left
            // alone, and text ending in ";" or a newline still gains a space. Running the method
            // twice therefore changes nothing on the second pass.
            if (strSql.Substring(strSql.Length - 1, 1) != endSymbol)
                strSql += endSymbol;

            return strSql;
        }
        #endregion

        #region IDbMetalQuery 接口实现(元数据查询)

        /// <summary>
        /// 得到制定数据库下所有表名
        /// </summary>
        /// <param name="dbName">数据库名或服务器实例名</param>
        public DataTable meta_GetTableNames(string dbName = "")
        {
            // With no database name, SHOW TABLES lists the tables of the connection's current
            // database. Otherwise INFORMATION_SCHEMA is queried with dbName passed as a parameter,
            // and the result column is named tableName.
            if (string.IsNullOrWhiteSpace(dbName))
                return GetTable("Show Tables;");

            DbCommand cmd = CreateCommand(@"SELECT TABLE_NAME AS tableName FROM information_schema.tables where TABLE_SCHEMA=@dbName;", CommandType.Text);
            // The "@dbName" name passes through ParseParamName, which keeps it unchanged while
            // ParamSymboName is "@", so it matches the placeholder in the text.
            cmd.Parameters.Add(CreateParameter("@dbName", dbName));

            return GetTable(cmd);
        }

        /// <summary>
        /// 得到系统中所有数据库名
        /// </summary>
        public DataTable meta_GetDatabaseList()
        {
            string SQL = @"show databases";

            // SHOW DATABASES lists only the databases that the connection's account may see.
            return GetTable(SQL);
        }

        /// <summary>
        /// 得到table表结构
        /// </summary>
        /// <param name="tableName">表名</param>
        public DataTable meta_GetTableStru(string tableName)
        {
            //OID、COLUMN_NAME、DATA_DEFAULT、DATA_TYPE、IS_NULL、PK、UK、DATA_LENGTH、DATA_PRECISION、DATA_SCALE、
            //FK、REF_TABLE、DATA_PRIMARY、TABLE_COMMENT、COLUMN_COMMENT、IS_IDENTITY
            //字段编码、字段名称、缺省值、字段类型、是否允许为空、是否主键、是否唯一、字段长度、数字精度、小数位数、是否外键、
            //外键关联的表名、是否多主键、表说明、字段说明、是否自增列

            StringBuilder sb = new StringBuilder();
            // The query joins each column to its table row to get TABLE_COMMENT. A LEFT JOIN
            // matches the same column again only when its COLUMN_KEY starts with "pri", so the b
            // fields are NULL for columns that are not keys.
            sb.AppendLine(string.Format("SELECT"));
            sb.AppendLine(string.Format("a.ORDINAL_POSITION AS OID,"));
            sb.AppendLine(string.Format("a.COLUMN_NAME AS COLUMN_NAME,"));
            sb.AppendLine(string.Format("a.COLUMN_DEFAULT AS DATA_DEFAULT,"));

            // DATA_TYPE becomes a display string: varchar of length 50 gives "varchar(50)", any
            // type name containing "int" is kept as is, numeric with precision 10 and scale 2
            // gives "numeric(10, 2)", char, datetime and text are mapped the same way, and every
            // other type gives an empty string.
            sb.AppendLine(string.Format("CASE WHEN a.DATA_TYPE='varchar' THEN CONCAT('varchar(', ltrim(rtrim(CAST(a.CHARACTER_MAXIMUM_LENGTH AS char))), ')')"));
            sb.AppendLine(string.Format("WHEN a.DATA_TYPE LIKE '%int%' THEN a.DATA_TYPE"));
            sb.AppendLine(string.Format("WHEN a.DATA_TYPE='numeric' THEN CONCAT('numeric(', ltrim(rtrim(CAST(a.NUMERIC_PRECISION AS char))), ', ', ltrim(rtrim(CAST(a.NUMERIC_SCALE AS char))), ')')"));
            sb.AppendLine(string.Format("WHEN a.DATA_TYPE='char'  THEN CONCAT('char(', ltrim(rtrim(CAST(a.CHARACTER_MAXIMUM_LENGTH AS char))), ')')"));
            sb.AppendLine(string.Format("WHEN a.DATA_TYPE='datetime' THEN 'datetime'"));
            sb.AppendLine(string.Format("WHEN a.DATA_TYPE='text' THEN 'text'"));
            sb.AppendLine(string.Format("ELSE ''"));
            sb.AppendLine(string.Format("END AS DATA_TYPE,"));

            sb.AppendLine(string.Format("a.IS_NULLABLE AS IS_NULL, "));
            // PK is 1 exactly when the LEFT JOIN found a primary-key match. UK, FK, REF_TABLE and
            // COLUMN_COMMENT are fixed values in every row.
            sb.AppendLine(string.Format("CASE WHEN b.COLUMN_KEY IS NULL THEN 0 ELSE 1 END AS PK,"));
            sb.AppendLine(string.Format("0 AS UK,"));

            sb.AppendLine(string.Format("a.CHARACTER_MAXIMUM_LENGTH AS DATA_LENGTH,"));
            sb.AppendLine(string.Format("a.NUMERIC_PRECISION AS DATA_PRECISION,"));
            sb.AppendLine(string.Format("a.NUMERIC_SCALE AS DATA_SCALE,"));

            sb.AppendLine(string.Format("0 AS FK,"));
            sb.AppendLine(string.Format("'' AS REF_TABLE,"));
            // DATA_PRIMARY is 1 only when the trimmed COLUMN_KEY is longer than three characters.
            // IS_IDENTITY reads EXTRA from the joined key row, so it can be 1 only for primary-key
            // columns.
            sb.AppendLine(string.Format("CASE WHEN LENGTH(ltrim(rtrim(b.COLUMN_KEY)))>3 THEN 1 ELSE 0 END DATA_PRIMARY,"));
            sb.AppendLine(string.Format("c.TABLE_COMMENT,"));

            sb.AppendLine(string.Format("'' AS COLUMN_COMMENT,"));

            sb.AppendLine(string.Format("CASE WHEN b.EXTRA='auto_increment' THEN 1 ELSE 0 END IS_IDENTITY "));
            sb.AppendLine(string.Format("FROM `INFORMATION_SCHEMA`.columns a"));
            sb.AppendLine(string.Format("INNER JOIN `INFORMATION_SCHEMA`.tables c ON a.table_name = c.table_NAME AND a.TABLE_SCHEMA = c.TABLE_SCHEMA"));
            sb.AppendLine(string.Format("LEFT JOIN `INFORMATION_SCHEMA`.COLUMNS b ON a.COLUMN_NAME = b.COLUMN_NAME  AND c.TABLE_NAME=b.TABLE_NAME AND c.TABLE_SCHEMA=b.TABLE_SCHEMA AND b.COLUMN_KEY Like 'pri%'"));
            // Only the connection's current database, DATABASE(), is searched, and rows come back
            // in column position order.
            sb.AppendLine(string.Format("WHERE a.TABLE_NAME=@tableName AND a.TABLE_SCHEMA=DATABASE()"));
            sb.AppendLine(string.Format("ORDER BY OID"));

            DbCommand cmd = CreateCommand(sb.ToString(), CommandType.Text);
            cmd.Parameters.Add(CreateParameter("@tableName", tableName));

            // The DataTable is named after the table being described, and GetTable disposes cmd
            // once the data is read.
            return GetTable(cmd, tableName);
        }
        #endregion
    }
}
