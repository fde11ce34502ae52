using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace PelsaTec.DB {
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DatabaseType {
        /// <summary>
        /// Members have no explicit values, so SqlServer is 0, Oracle 1 and MySQL 2; inserting or
        /// reordering members changes these numbers for anything that stores or compares them as
        /// integers.
        /// </summary>
        SqlServer,
        Oracle,
        MySQL
    }

    /// <summary>
    /// 定义常用数据库操作的规范性接口
    /// </summary>
    public interface IDatabase : IAdoFactory,IDbMetalQuery {
        #region Public Properties
        /// <summary>
        /// 数据库类型
        /// </summary>
        DatabaseType DatabaseType { get; }

        /// <summary>
        /// 数据库缺省端口号
        /// </summary>
        int DefaultPort { get; }

        /// <summary>
        /// 数据库命令执行超时时间
        /// </summary>
        int CommandTimeout { get; }

        /// <summary>
        /// 数据库连接超时时间
        /// </summary>
        int ConnectionTimeout { get; }

        /// <summary>
        /// 当前数据库日期字段类型
        /// </summary>
        Type DateTimeType { get; }
        #endregion

        #region Public function
        /// <summary>
        /// 数据类型的转化，将数据库类型转化为IDbDataParameter.DbType类型
        /// </summary>
        /// <param name="sourceType">源类型</param>
        /// <returns>转化后的类型</returns>
        DbType ToDbType(string sourceType);

        /// <summary>
        /// 转换为.NET类型
        /// </summary>
        /// <param name="sourceType">源类型</param>
        Type ToNetType(string sourceType);

        /// <summary>
        /// 获取数据库服务器时间
        /// </summary>
        /// <returns></returns>
        DateTime GetServerTime();

        #endregion

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        string ConnectionString { get; set; }


        #region 简化ADO.NET数据操作的方法
        /// <summary>
        /// 开始事务
        /// </summary>
        /// <returns></returns>
        DbTransaction TransBegin();

        /// <summary>
        /// 提交事务
        /// </summary>
        /// <param name="trans">事务</param>
        /// <param name="closeConnection">关闭connection，默认为false</param>
        void TransCommit(DbTransaction trans, bool closeConnection = false);

        /// <summary>
        /// 回滚事务
        /// </summary>
        /// <param name="trans">事务</param>
        /// <param name="closeConnection">关闭connection，默认为false</param>
        void TransRollback(DbTransaction trans, bool closeConnection = false);

        /// <summary>
        /// 返回DataSet
        /// </summary>
        DataSet GetDataSet(string SQL);
        /// <summary>
        /// Overload for a prepared command: text, command type and parameters are taken from cmd
        /// rather than passed in separately.
        /// </summary>
        DataSet GetDataSet(DbCommand cmd);

        /// <summary>
        /// 返回DataSet
        /// </summary>
        /// <param name="text">命令文本</param>
        /// <param name="type">命令类型</param>
        /// <param name="paras">命令参数</param>
        DataSet GetDataSet(string text, CommandType type, IDataParameter[] paras);

        /// <summary>
        /// 返回DataTable
        /// </summary>
        /// <param name="tableName">指定返回的DataTable的名称，默认为"Table"</param>
        DataTable GetTable(string SQL, string tableName = "");
        /// <summary>
        /// 查询前面N行记录
        /// </summary>
        /// <param name="top">要查询的前N行</param>
        /// <param name="tableName">数据表名，支持子查询表名，如(select * from A) As B</param>
        /// <param name="fields">查询字段</param>
        /// <param name="where">查询条件</param>
        /// <param name="orderBy">排序方式</param>
        DataTable GetTop(int top, string tableName, string fields = "", string where = "", string orderBy = "");
        /// <summary>
        /// 返回DataTable
        /// </summary>
        /// <param name="tableName">指定返回的DataTable的名称，默认为"Table"</param>
        DataTable GetTable(DbCommand cmd, string tableName = "");

        /// <summary>
        /// 返回单行记录
        /// </summary>
        DataRow GetDataRow(string SQL);

        /// <summary>
        /// 执行SQL更新操作，如Insert、Update、Delete等操作
        /// </summary>
        int ExecuteSQL(string SQL);

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        int ExecuteCommand(DbCommand cmd);

        /// <summary>
        /// 执行SQL语句，返回首行首列值
        /// </summary>
        object ExecuteScalar(string SQL);
        /// <summary>
        /// 执行SQL语句，返回首行首列值
        /// </summary>
        object ExecuteScalar(DbCommand cmd);

        /// <summary>
        /// 返回一个数据集
        /// </summary>
        DbDataReader ExecuteReader(string SQL);
        /// <summary>
        /// The caller owns the returned reader and must dispose it; while it stays open its
        /// connection is busy and normally cannot run another command.
        /// </summary>
        DbDataReader ExecuteReader(DbCommand cmd);

        /// <summary>
        ///  根据sql命令获取记录列表，每行记录由action转换为对象
        /// </summary>
        /// <typeparam name="T">T无参数构造</typeparam>
        /// <returns>指定对象的列表</returns>
        List<T> ExecuteReader<T>(string SQL, Func<DbDataReader, T> action) where T : new();
        /// <summary>
        /// action receives the reader positioned on each row in turn and should map only the
        /// current row, without calling Read itself.
        /// </summary>
        List<T> ExecuteReader<T>(DbCommand cmd, Func<DbDataReader, T> action) where T : new();
        /// <summary>
        /// 根据sql命令获取记录列表
        /// </summary>
        /// <typeparam name="T">T无参数构造</typeparam>
        /// <param name="SQL"></param>
        /// <returns></returns>
        List<T> ExecuteReaderList<T>(string SQL) where T : new();
        /// <summary>
        /// With no mapping delegate, the new() constraint is what lets one fresh T be created for
        /// each row.
        /// </summary>
        List<T> ExecuteReaderList<T>(DbCommand cmd) where T : new();

        /// <summary>
        /// 根据sql命令获取单列记录
        /// </summary>
        /// <param name="SQL"></param>
        /// <returns></returns>
        List<string> GetStringList(string SQL);
        /// <summary>
        /// Overload for a prepared command; per the method's summary only a single column is read.
        /// </summary>
        List<string> GetStringList(DbCommand cmd);

        /// <summary>
        /// 根据 sql命令（设置了commandText）获取单行记录
        /// </summary>
        /// <typeparam name="T"></typeparam>
        T ExecuteReader<T>(DbCommand cmd) where T : new();

        /// <summary>
        /// 根据 sql命令获取单行记录
        /// </summary>
        /// <typeparam name="T"></typeparam>
        T ExecuteReader<T>(string SQL) where T : new();

        /// <summary>
        /// 在事务中执行一个sql语句
        /// </summary>
        /// <param name="trans">trans事务</param>
        /// <param name="SQL">sql语句</param>
        /// <returns>受影响的行</returns>
        int ExecuteTrans(DbTransaction trans, string SQL);

        /// <summary>
        /// 在事务中执行一个命令
        /// </summary>
        /// <param name="trans">trans事务</param>
        /// <param name="cmd">DbCommand命令对象</param>
        /// <returns>受影响的行</returns>
        int ExecuteTrans(DbTransaction trans, DbCommand cmd);


        /// <summary>
        /// 关闭数据库连接
        /// </summary>
        /// <param name="connection">数据连接</param>
        void Close(DbConnection connection);


        #endregion
        /// <summary>
        /// Parameter prefixes differ between databases (ParamSymboName notes @ for SQL Server and :
        /// for Oracle), so parameter names are meant to pass through here rather than carry a
        /// hard-coded prefix.
        /// </summary>
        string ParseParamName(string paramName);
    }
}
