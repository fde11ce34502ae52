/*
 * Holds a process-wide static list of UserDataSet entries and resolves a data set ID to its local
 * or remote connection string. InitList replaces the whole list, Add appends one entry, and
 * lookups read whatever the list holds at call time.
 */
using System.Collections.Generic;
using System.Linq;

namespace PelsaTec.DB
{
    public static class UserDataSetList
    {
        private static List<UserDataSet> list;
        static UserDataSetList()
        {
            list = new List<UserDataSet>();
        }
        /// <summary>
        /// 初始化数据集
        /// </summary>
        /// <param name="list"></param>
        public static void InitList(List<UserDataSet> list)
        {
            // The parameter shadows the field, hence the qualified name; old entries are cleared
            // before the new ones are copied in.
            UserDataSetList.list.Clear();
            UserDataSetList.list.AddRange(list);
        }
        /// <summary>
        /// 获取连接字符串
        /// </summary>
        /// <param name="dataSetID"></param>
        /// <param name="IPType"></param>
        /// <returns></returns>
        public static string GetConnectionString(string dataSetID, UserDataSetConnect IPType)
        {
            // An IPType that is neither LAN nor WAN returns this empty string.
            string connectionString = "";
            if (UserDataSetConnect.LAN == IPType)
            {
                List<string> ls = (from p in UserDataSetList.list where p.ID == dataSetID select p.ConnectionString_Local).ToList();
                // The first entry with a matching ID wins. An unknown ID leaves ls empty, so ls[0]
                // throws ArgumentOutOfRangeException.
                connectionString = ls[0];
            }
            if (UserDataSetConnect.WAN == IPType)
            {
                List<string> ls = (from p in UserDataSetList.list where p.ID == dataSetID select p.ConnectionString_Remote).ToList();
                connectionString = ls[0];
            }
            return connectionString;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="dataset"></param>
        public static void Add(UserDataSet dataset)
        {
            list.Add(dataset);
        }
    }
}
