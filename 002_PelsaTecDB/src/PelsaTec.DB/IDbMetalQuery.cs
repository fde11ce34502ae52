using System.Data;

namespace PelsaTec.DB
{
    /// <summary>
    /// 数据库元数据查询接口
    /// </summary>
    public interface IDbMetalQuery
    {
        /// <summary>
        /// 获取数据表名
        /// </summary>
        DataTable meta_GetTableNames(string dbName = "");
        /// <summary>
        /// 获取数据表结构
        /// </summary>
        DataTable meta_GetTableStru(string tableName);

        /// <summary>
        /// 获取数据库列表
        /// </summary>
        DataTable meta_GetDatabaseList();
    }
}
