/*
 * Wraps the upgrader's database calls around one static IDatabase that all instances share.
 * InitDatabase, called directly or through TestConnection, must run first, because every other
 * method uses that field as it stands. User values go into queries as CommandHelper parameters
 * named with the provider's ParamSymboName, and every insert goes through DbDataUpdate.AddObject
 * with "HID" passed alongside the object. Package files are read from and written to
 * sys_packagetable, upgrader builds to sys_upgraderversion, and client check and upgrade events
 * are saved as sys_log objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelsaTec.DB;
using System.Data;
using PelsaTec.AutoUpgrader.Model;
using PelsaTec.AutoUpgrader.ModelEntity;

namespace PelsaTec.AutoUpgrader.DAL
{
    /// <summary>
    /// 数据库帮助类
    /// </summary>
    public class DBHelper
    {
        /// <summary>
        /// 数据库操作
        /// </summary>
        static IDatabase db;

        /// <summary>
        /// 数据库操作
        /// </summary>
        public static IDatabase Database
        {
            // Null until InitDatabase has run.
            get { return DBHelper.db; }
        }

        /// <summary>
        /// 初始化数据库配置
        /// </summary>
        /// <param name="config"></param>
        public  static void InitDatabase(UpgraderConfig config)
        {
            // Replaces the shared instance, so a later call, including each TestConnection,
            // changes the connection used by all callers.
            db = DatabaseFactory.CreateDatabase(config.DatabaseType, "");
            string conString = db.BuildConnectionString(config.SQLServerIP, config.Port, config.SQLServerDB, config.SQLUserID, config.SQLPassword, 5);
            db.ConnectionString = conString;
        }

        /// <summary>
        /// 测试连接
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public  bool TestConnection(UpgraderConfig config)
        {
            try
            {
                // Testing reconfigures the shared connection, so after a successful test the other
                // methods use these settings too.
                InitDatabase(config);
                DateTime t1 = db.GetServerTime();
                // A reachable server returns its current time, which is later than
                // DateTime.MinValue; any exception is logged and shown below and gives false.
                return t1 > DateTime.MinValue;
            }
            catch (Exception ex)
            {
                UpgraderLog.AddLog("连接数据库失败");
                Msg.Warning("数据库配置错误,请核实!\n错误提示：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 返回系统信息
        /// </summary>
        /// <returns></returns>
        internal List<sys_SystemName>GetSystemInfo()
        {
            return db.ExecuteReaderList<sys_SystemName>("select SystemName from sys_SystemName");
        }


        /// <summary>
        /// 查询系统管理员
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        internal bool CheckAdministrator(string userID)
        {
            string sql = "select count(*) from sys_UserAdmin where UserID=" + db.ParamSymboName+ "userid ";
            CommandHelper com = db.CreateCommand(sql);
            com.AddParam("userid", userID);
            object o = db.ExecuteScalar(com.Command);
            // A null or DBNull scalar counts as 0; any count above zero, e.g. 2, means the user is
            // an administrator.
            int cc = (o == null || o == DBNull.Value) ? 0 : Convert.ToInt32(o.ToString());
            
            return cc > 0;
        }

        /// <summary>
        /// 添加系统
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        internal bool InsertSystem(sys_SystemName m)
        {
            DbDataUpdate sav = new DbDataUpdate(db);
            return sav.AddObject(m,"HID");
        }

        /// <summary>
        /// 写升级器日志
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        internal bool WriteUpgradeLog(string message,string file,string localIP, string interNetIP, string systemName)
        {
            // LogType marks the entry: a null, empty or whitespace file name means a version
            // check, e.g. file "" gives "Client_VersionCheck", while "patch.zip" gives
            // "Client_Upgrader".
            sys_log log = new sys_log
            {
                LogText = message,
                PkgFileName=file,
                IPLocal = localIP,
                IPInterNet = interNetIP,
                SystemName=systemName,
                LogTime = DateTime.Now,
                LogType=(string.IsNullOrWhiteSpace(file) ? "Client_VersionCheck" : "Client_Upgrader")
            };

            DbDataUpdate sav = new DbDataUpdate(db);
            bool f = sav.AddObject(log, "HID");

            return f;
        }

        /// <summary>
        /// 获取最新的一条记录
        /// </summary>
        /// <returns></returns>
        internal DataTable GetPackageTable()
        {
            // Selects only the row whose HID is the largest; an empty table gives no rows, since
            // the subquery's null matches nothing.
            string sql = "select * from [sys_packagetable] Where HID =(Select Max(HID) From [sys_packagetable]) ";
            return db.GetTable(sql, "sys_upgraderversion");
        }

        /// <summary>
        /// 删除服务器端指定版本号的升级包
        /// </summary>
        /// <returns></returns>
        internal bool DeleteServerPackage(string VersionNo)
        {
            try
            {
                
                string sql = "delete from sys_packagetable where VersionNo=" + db.ParamSymboName + "VersionNo ";
                CommandHelper com = db.CreateCommand(sql);
                com.AddParam("VersionNo", VersionNo);
                int cc = db.ExecuteCommand(com.Command);
                // True only when exactly one row is removed; zero or several matching rows, or any
                // exception, give false, even if rows were already deleted.
                return cc == 1;
            }
            catch { return false; }
        }

        /// <summary>
        /// 获取服务器端升级包版本信息
        /// </summary>
        /// <param name="currentVersionID"></param>
        /// <returns></returns>
        public int GetUpgraderPackages(string currentVersionID)
        {
            // Returns the largest HID among builds whose VersionNo differs from the current one,
            // not a count; 0 when every row has the current version or the table is empty.
            string sql = "Select Max(HID) from sys_upgraderversion Where VersionNo<>" + db.ParamSymboName + "VersionNo";
            CommandHelper com = db.CreateCommand(sql);
            com.AddParam("VersionNo", currentVersionID);
            object o= db.ExecuteScalar(com.Command);
            return (o == null || o == DBNull.Value) ? 0 : Convert.ToInt32(o.ToString());
        }

        /// <summary>
        /// 获取包版本
        /// </summary>
        /// <returns></returns>
        public DataTable GetPackageTable(string systemName="")
        {
            string sql = "Select * From sys_packagetable";    
            // The command starts with empty text so the optional parameter can be added first; the
            // final SQL is set just before it runs.
            CommandHelper com = db.CreateCommand("");
            
            if (!string.IsNullOrEmpty(systemName))
            {
                // E.g. "ERP" gives "Select * From sys_packagetable Where SystemName=" + symbol +
                // "systemName  Order By HID Asc", while an empty name returns every package.
                sql += " Where SystemName=" + db.ParamSymboName + "systemName ";
                com.AddParam( "systemName", systemName);
            }
            sql += " Order By HID Asc";
            com.Command.CommandText = sql;
            return db.GetTable(com.Command, "packagetable");
        }

        /// <summary>
        /// 得到服务器端升级器版本
        /// </summary>
        /// <returns></returns>
        public string GetServerUpgraderVersion()
        {
            // Takes the newest build by HID; the result is an empty string when the table has no
            // rows.
            DataTable dt=db.GetTop(1, "sys_upgraderversion", "VersionNo", "", "HID Desc");
            if (dt.Rows.Count > 0)
                return dt.Rows[0]["VersionNo"].ToString();
            else
                return string.Empty;
        }


        /// <summary>
        /// 得到服务器端文件
        /// </summary>
        /// <param name="systemName"></param>
        /// <returns></returns>
        public DataTable GetServerPackageFile(string systemName)
        {
            // Unlike GetPackageTable(systemName), no order is requested, and the name is required.
            string sql = "Select * From sys_packagetable Where SystemName=" + db.ParamSymboName + "systemName ";
            CommandHelper com = db.CreateCommand(sql);
            com.AddParam("systemName", systemName);
            return db.GetTable(com.Command, "packagetable");
        }

        /// <summary>
        /// 上传文件到服务器
        /// </summary>
        public int UploadPackageFile(PackageFileInfo fileInfo)
        {
            try
            {
                sys_packagetable data = new sys_packagetable
                {
                    CreationTime = fileInfo.CreationTime,
                    FileBody = fileInfo.FileBody,
                    FileName = fileInfo.FileName,
                    FileSize = fileInfo.FileSize,
                    FileType = fileInfo.FileType,
                    FileVersion = fileInfo.FileVersion,
                    Remark = fileInfo.Remark,
                    SystemName = fileInfo.SystemName,
                    VersionNo = fileInfo.VersionNo
                };
                DbDataUpdate sav = new DbDataUpdate(db);
                bool flag=sav.AddObject(data, "HID");
                
                // Success reports the number of bytes stored, e.g. a 2048-byte FileBody returns
                // 2048; a rejected insert or any exception returns 0.
                if (flag)
                    return fileInfo.FileBody.Length;
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 上传文件到服务器
        /// </summary>
        public int UploadUpgrader(UpgraderFileInfo fileInfo)
        {
            // Unlike UploadPackageFile, there is no try/catch here, so database errors reach the
            // caller; UploadTime comes from this machine's clock, not the server's.
            sys_upgraderversion data = new sys_upgraderversion
            {
                 UpgraderName= fileInfo.UpgraderName,
                 FileBody= fileInfo.FileBody,
                 VersionNo = fileInfo.VersionNo,
                 UploadUser= fileInfo.UploadUser,
                 UploadTime= DateTime.Now
            };
            DbDataUpdate sav = new DbDataUpdate(db);
            bool flag = sav.AddObject(data, "HID");

            if (flag)
                return fileInfo.FileBody.Length;
            return 0;
        }

        /// <summary>
        /// 下载最新的升级器
        /// </summary>
        public DataTable DownloadUpgrader()
        {
            // Uses the same HID-descending order as GetServerUpgraderVersion, so it returns the
            // row whose version that method reports.
            return db.GetTop(1, "sys_upgraderversion","","","HID Desc");
        }

        ///<summary>
        /// 下载补丁文件
        /// </summary>
        public DataTable DownloadFile(string fileName)
        {
            // Every row with that file name is returned, possibly none.
            string sql = "Select * From sys_packagetable Where FileName=" + db.ParamSymboName + "FileName ";
            CommandHelper com = db.CreateCommand(sql);
            com.AddParam("FileName", fileName);
            return db.GetTable(com.Command, "packagetable");
        }

        /// <summary>
        /// 删除指定版本号的文件
        /// </summary>
        /// <param name="VersionNo"></param>
        /// <returns></returns>
        public bool DeletePackage(string VersionNo)
        {
            try
            {
                string sql = "delete from sys_packagetable where VersionNo=" + db.ParamSymboName + "VersionNo ";
                CommandHelper com = db.CreateCommand(sql);
                com.AddParam("VersionNo", VersionNo);
                // Uses the same exactly-one-row rule as DeleteServerPackage, and any exception
                // also gives false.
                return (db.ExecuteCommand(com.Command) == 1);
            }
            catch { return false; }
        }

        /// <summary>
        ///插入新记录
        /// </summary>
        public int InsertPackage(sys_packagetable data)
        {
            DbDataUpdate sav = new DbDataUpdate(db);
            // Maps AddObject's result to 1 for success and 0 otherwise; exceptions are not caught.
            return sav.AddObject(data, "HID") ? 1 : 0;
        }
    }
}
