using System.Data;
using System.Data.Common;
using System.Security.Permissions;


namespace PelsaTec.DB {
    /// <summary>
    /// 定义数据库资源操作的规范接口
    /// </summary>
    public interface IAdoFactory {
        /// <summary>
        /// 建立数据库连接字串
        /// </summary>
        /// <param name="server">数据库服务器地址</param>
        /// <param name="port">端口号</param>
        /// <param name="dbName">数据库名称</param>
        /// <param name="uid">用户名</param>
        /// <param name="pwd">密码</param>
        /// <param name="timeout">超时时间，缺省为15秒</param>
        /// <returns></returns>
        string BuildConnectionString(string server, int port, string dbName, string uid, string pwd, int timeout = 15);
        /// <summary>
        /// 修改自定义的参数符名称，LocalDB和MSSQLDB为@，OracleDB为:
        /// </summary>
        string ParamSymboName { get; set; }
        /// <summary>
        /// 根据指定存储过程名称创建 SQL 参数命令对象
        /// </summary>
        /// <param name="spName">存储过程</param>
        /// <returns></returns>
        CommandHelper CreateSqlProc(string spName);
        /// <summary>
        /// 创建SqlCommandHelper对象
        /// </summary>
        /// <param name="commandText">ST-SQL 构建的命令字符串</param>
        /// <returns></returns>
        CommandHelper CreateCommand(string commandText);
        /// <summary>
        /// 使用默认连接创建下面IDbConnection和IDbCommand后面所有操作
        /// 使用在线数据库
        /// </summary>
        /// <returns></returns>
        DbConnection CreateConnection();

        /// <summary>
        /// 根据指定的连接串创建下面IDbConnection和IDbCommand后面所有操作
        /// 使用在线数据库
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        DbConnection CreateConnection(string connectionString);


        /// <summary>
        /// 创建一个 DbCommand 对象
        /// </summary>
        /// <returns></returns>
        DbCommand CreateCommand(string commandText, CommandType commandType);
        /// <summary>
        /// 创建SQL参数
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <param name="parameterValue">参数值</param>
        /// <returns>IDbDataParameter</returns>
        DbParameter CreateParameter(string parameterName, object parameterValue);


        /// <summary>
        /// 创建SQL参数
        /// </summary>
        /// <param name="parameterName">参数名称</param>
        /// <param name="parameterValue">参数值</param>
        /// <returns>IDbDataParameter</returns>
        DbParameter CreateParameter(string parameterName, DbType parameterType, int size, string sourceColumn, object parameterValue);

        /// <summary>
        /// 创建一个 IDataParameter in ADO.NET for TimeStamp 对象
        /// </summary>
        /// <returns></returns>
        DbParameter CreateTimestampParameter(string parameterName, string fieldName);

        /// <summary>
        /// Builds the insert, update and delete commands of a DbDataAdapter from its select
        /// command; the select must return a primary key or unique column, or the builder cannot
        /// generate update and delete commands.
        /// </summary>
        DbCommandBuilder CreateCommandBuilder();
        DbDataAdapter CreateDataAdapter();

        /// <summary>
        /// The handler has the same signature as the adapter's RowUpdating event, which fires
        /// before each changed row's command is sent during Update; it can change that command or
        /// set Status to skip the row.
        /// </summary>
        DbDataAdapter CreateDataAdapter(AdapterRowUpdatingEvent eventHandler);
    }
}
