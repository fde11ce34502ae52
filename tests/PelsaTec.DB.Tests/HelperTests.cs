/*
 * Checks the building blocks beneath the database classes without contacting a server: how
 * DatabaseFactory picks a class and rewrites connection strings, each class's
 * BuildConnectionString and parameter-name rules, parameter building through CommandHelper and
 * ParameterHelper, the type-mapping tables, DbTools turning rows and readers into objects, the
 * static UserDataSetList, and AppSettings reading a config file. Most facts pass empty connection
 * strings, because only construction and string handling are checked.
 * AppSettings_ReadsTheLibrarysConfigFile writes a file beside the library assembly before reading
 * it back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using MySql.Data.MySqlClient;
using PelsaTec.DB;
using PelsaTec.DB.Common;
using Xunit;

namespace PelsaTec.DB.Tests
{
    /// <summary>
    /// The rules the database jobs rest on: factory, connection strings, parameters, type mappings, converters.
    /// </summary>
    public class HelperTests
    {
        [Fact]
        public void Factory_CreatesByTypeAndByName_AndRefusesUnknownNames()
        {
            Assert.IsType<DatabaseMySQL>(DatabaseFactory.CreateDatabase(DatabaseType.MySQL, ""));
            Assert.IsType<DatabaseOracle>(DatabaseFactory.CreateDatabase(DatabaseType.Oracle, ""));
            // Lookup by name accepts lowercase, so "sqlserver" and "mysql" resolve to the same
            // classes as the enum values.
            Assert.IsType<DatabaseMSSQL>(DatabaseFactory.CreateDatabase("sqlserver", ""));
            Assert.IsType<DatabaseMySQL>(DatabaseFactory.CreateDatabase("mysql", ""));
            Assert.IsType<DatabaseMDB>(DatabaseFactory.CreateMDB(DatabaseType.MySQL, ""));
            // An unknown name raises a plain Exception, not a subtype, and its message is compared
            // exactly as the factory writes it.
            Exception ex = Assert.Throws<Exception>(() => DatabaseFactory.CreateDatabase("Access", ""));
            Assert.Equal("指定的类型不存在。", ex.Message);
        }

        [Fact]
        public void Factory_PutsItsConnectTimeoutIntoTheConnectionString()
        {
            // For MySQL the factory forces Connect Timeout=15 and ends every pair with ';': a
            // missing key is appended after the existing pairs, while an existing one in any
            // letter case is replaced in place, e.g. "Server=a;connect timeout=5;Uid=u" becomes
            // "Server=a;Connect Timeout=15;Uid=u;".
            Assert.Equal("Server=a;Connect Timeout=15;", DatabaseFactory.CreateMySqlDatabase("Server=a").ConnectionString);
            Assert.Equal("Server=a;Connect Timeout=15;Uid=u;", DatabaseFactory.CreateDatabase("MySQL", "Server=a;connect timeout=5;Uid=u").ConnectionString);
            Assert.Equal("Connect Timeout=15;Server=a;", DatabaseFactory.CreateDatabase("MySQL", "Connect Timeout=5;Server=a").ConnectionString);
            // Oracle connection strings are returned exactly as given.
            Assert.Equal("Data Source=x", DatabaseFactory.CreateOracleDatabase("Data Source=x").ConnectionString);
        }

        [Fact]
        public void BuildConnectionString_FollowsEachServersForm()
        {
            var mysql = new DatabaseMySQL("");
            string cs = mysql.BuildConnectionString("dbhost", 3306, "db", "u", "p", 7);
            // The default port 3306 is left out of the string; 3307 must appear, and it is read
            // back through MySqlConnectionStringBuilder rather than by comparing text.
            Assert.DoesNotContain("Port=", cs);
            var builder = new MySqlConnectionStringBuilder(mysql.BuildConnectionString("dbhost", 3307, "db", "u", "p", 7));
            Assert.Equal(3307u, builder.Port);
            Assert.Equal(7u, builder.ConnectionTimeout);
            Assert.Equal("db", builder.Database);

            // Oracle and SQL Server are compared as full text; both of these five-argument calls
            // end with Connect Timeout=15.
            Assert.Equal("Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=dbhost)(PORT=1521))(CONNECT_DATA=(SERVER=DEDICATED)(SERVICE_NAME=orcl)));User Id=u;Password=p;Connect Timeout=15",
                new DatabaseOracle("").BuildConnectionString("dbhost", 1521, "orcl", "u", "p"));
            Assert.Equal("Data Source=dbhost,1434;Initial Catalog=db;Persist Security Info=True;User ID=u;Password=p;Connect Timeout=15",
                new DatabaseMSSQL("").BuildConnectionString("dbhost", 1434, "db", "u", "p"));
            // The MDB class for Oracle must produce the same string as the direct Oracle class
            // from the same inputs.
            Assert.Equal(new DatabaseOracle("").BuildConnectionString("h", 1, "d", "u", "p"), new DatabaseMDB(DatabaseType.Oracle, "").BuildConnectionString("h", 1, "d", "u", "p"));
        }

        [Fact]
        public void ParamNames_GetEachDatabasesPrefix()
        {
            var mysql = new DatabaseMySQL("");
            // The prefix is added only once: an already prefixed name is unchanged, "in_cur" gains
            // it like any other name, and an empty name stays empty.
            Assert.Equal("@id", mysql.ParseParamName("id"));
            Assert.Equal("@id", mysql.ParseParamName("@id"));
            Assert.Equal("@in_cur", mysql.ParseParamName("in_cur"));
            Assert.Equal("", mysql.ParseParamName(""));
            Assert.Equal(":id", new DatabaseOracle("").ParseParamName("id"));
            Assert.Equal(":id", new DatabaseMDB(DatabaseType.Oracle, "").ParseParamName("id"));
            // CreateTimestampParameter keeps the name it was given.
            Assert.Equal("@ts", new DatabaseMDB(DatabaseType.MySQL, "").CreateTimestampParameter("@ts", "Created").ParameterName);

            // CommandHelper takes its prefix from the constructor, here "?", so "a" becomes "?a".
            var helper = new CommandHelper(new MySqlCommand(), "?");
            helper.AddParam("a", DbType.Int32, 4, 1);
            // A null value is stored as DBNull.Value, as GetValue("b") shows.
            helper.AddParam("?b", null);
            Assert.Equal(new[] { "?a", "?b" }, new[] { helper.Command.Parameters[0].ParameterName, helper.Command.Parameters[1].ParameterName });
            Assert.Equal(DBNull.Value, helper.GetValue("b"));
            // The bare and prefixed forms reach the same parameter: SetValue("a", 5) followed by
            // GetValue("?a") gives 5.
            helper.SetValue("a", 5);
            Assert.Equal(5, helper.GetValue("?a"));
            // An unknown name yields null rather than throwing.
            Assert.Null(helper.GetParameter("c"));
            helper.RemoveParam("a");
            Assert.Equal(1, helper.Command.Parameters.Count);
            // A null command is refused with a plain Exception.
            Assert.Throws<Exception>(() => new CommandHelper(null, "@"));
        }

        [Fact]
        public void OracleProcedures_GetARefCursorParameter()
        {
            // An Oracle procedure command starts with an output RefCursor named "rst", which
            // carries the result set back.
            CommandHelper proc = new DatabaseOracle("").CreateSqlProc("pkg.list");
            var cursor = (Oracle.ManagedDataAccess.Client.OracleParameter)proc.Command.Parameters[0];

            Assert.Equal(CommandType.StoredProcedure, proc.Command.CommandType);
            Assert.Equal("rst", cursor.ParameterName);
            Assert.Equal(Oracle.ManagedDataAccess.Client.OracleDbType.RefCursor, cursor.OracleDbType);
            Assert.Equal(ParameterDirection.Output, cursor.Direction);
        }

        [Fact]
        public void ParameterHelper_TakesAnAnonymousObject()
        {
            DbCommand cmd = new MySqlCommand();
            // Each property of the anonymous object becomes an "@"-prefixed parameter, and the
            // null property is skipped, so six properties give five parameters; DateTime.MinValue
            // is replaced by a later floor value, while ordinary past and future dates pass
            // unchanged.
            ParameterHelper.AddParameter(cmd, new { Name = "n", Count = 0.0, When = DateTime.MinValue, Earlier = new DateTime(1999, 12, 31), Later = new DateTime(2060, 5, 5), Missing = (string)null }, "@");

            Assert.Equal(5, cmd.Parameters.Count);
            Assert.Equal(DbType.String, cmd.Parameters["@Name"].DbType);
            Assert.Equal(0, cmd.Parameters["@Count"].Value);
            Assert.Equal(new DateTime(1753, 1, 1), cmd.Parameters["@When"].Value);
            Assert.Equal(new DateTime(1999, 12, 31), cmd.Parameters["@Earlier"].Value);
            Assert.Equal(new DateTime(2060, 5, 5), cmd.Parameters["@Later"].Value);
            Assert.False(cmd.Parameters.Contains("@Missing"));
        }

        [Fact]
        public void TypeMappings_CoverEachDatabase()
        {
            // Uri has no mapping of its own and falls back to String; the string overload maps
            // "Int" to String as well.
            Assert.Equal(DbType.Int32, DBDataTypes.GetDbType(typeof(int)));
            Assert.Equal(DbType.String, DBDataTypes.GetDbType(typeof(Uri)));
            Assert.Equal(DbType.DateTime, DataTypeConverter.DotNetType2DbType("DateTime"));
            Assert.Equal(DbType.Binary, DataTypeConverter.DotNetType2DbType("Byte[]"));
            Assert.Equal(DbType.String, DBDataTypes.GetDbType("Int"));
            Assert.Equal(typeof(decimal), DBDataTypes.GetNetType(DbType.Decimal));
            // SQL Server type names map both to .NET type names and to DbTypes; "timestamp" maps
            // to Binary and "time" to TimeSpan.
            Assert.Equal("Int64", DataTypeConverter.SqlTypeName2DotNetType("bigint"));
            Assert.Equal(DbType.String, DataTypeConverter.SqlTypeName2DbType("nvarchar"));
            Assert.Equal(DbType.DateTime, DataTypeConverter.SqlTypeName2DbType("smalldatetime"));
            Assert.Equal(DbType.Binary, DataTypeConverter.SqlTypeName2DbType("timestamp"));
            Assert.Equal("TimeSpan", DataTypeConverter.SqlTypeName2DotNetType("time"));
            // Each database class maps its own server's type names, e.g. MySQL "time" to TimeSpan
            // and Oracle "NUMBER" to decimal.
            Assert.Equal(typeof(TimeSpan), new DatabaseMySQL("").ToNetType("time"));
            Assert.Equal(typeof(string), new DatabaseMySQL("").ToNetType("varchar"));
            Assert.Equal(DbType.DateTime, new DatabaseMySQL("").ToDbType("datetime"));
            Assert.Equal(typeof(decimal), new DatabaseOracle("").ToNetType("NUMBER"));
            Assert.Equal(DbType.String, new DatabaseOracle("").ToDbType("VARCHAR2"));
            Assert.Equal(new DatabaseMSSQL("").ToNetType("int"), new DatabaseMDB(DatabaseType.SqlServer, "").ToNetType("int"));
            // DatabaseMDB over MySQL reports MySqlDateTime as its DateTimeType.
            Assert.Equal(typeof(MySql.Data.Types.MySqlDateTime), new DatabaseMDB(DatabaseType.MySQL, "").DateTimeType);
        }

        [Fact]
        public void DbTools_ConvertsRowsToObjects()
        {
            // The column types differ from ut_item's property types: a lowercase "id" as long,
            // Price as string and Created as bytes.
            var table = new DataTable();
            table.Columns.Add("id", typeof(long));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Price", typeof(string));
            table.Columns.Add("Created", typeof(byte[]));
            var when = new DateTime(2020, 2, 3);
            // Created holds the eight bytes of DateTime.ToBinary.
            table.Rows.Add(7L, "x", " ", BitConverter.GetBytes(when.ToBinary()));

            ut_item item = DbTools.Convert2Object<ut_item>(table.Rows[0]);

            // "id" fills ID despite the case difference, with the long 7 narrowed to int; the
            // blank Price " " becomes 0m, and the bytes decode back to the original DateTime.
            Assert.Equal(7, item.ID);
            Assert.Equal(0m, item.Price);
            Assert.Equal(when, item.Created);
            // A DBNull Created leaves the property at default(DateTime).
            table.Rows.Add(8L, "y", "1", DBNull.Value);
            Assert.Equal(default(DateTime), DbTools.Convert2Object<ut_item>(table.Rows[1]).Created);
            using (DataTableReader reader = table.CreateDataReader())
            {
                // Two Read calls move to the second row, the DBNull one, and the reader path gives
                // the same default.
                Assert.True(reader.Read() && reader.Read());
                Assert.Equal(default(DateTime), DbTools.Convert2Object<ut_item>(reader).Created);
            }

            var dated = new DataTable();
            dated.Columns.Add("Created", typeof(DateTime));
            var withMilliseconds = new DateTime(2020, 2, 3, 4, 5, 6, 789);
            dated.Rows.Add(withMilliseconds);
            // A DateTime column keeps its milliseconds on both the DataRow and the reader path.
            Assert.Equal(withMilliseconds, DbTools.Convert2Object<ut_item>(dated.Rows[0]).Created);
            using (DataTableReader reader = dated.CreateDataReader())
            {
                Assert.True(reader.Read());
                Assert.Equal(withMilliseconds, DbTools.Convert2Object<ut_item>(reader).Created);
            }
        }

        [Fact]
        public void UserDataSetList_GivesTheLocalOrRemoteConnection()
        {
            // InitList seeds the static list and Add appends to it; entry B has no remote string.
            UserDataSetList.InitList(new List<UserDataSet> { new UserDataSet { ID = "A", ConnectionString_Local = "lan", ConnectionString_Remote = "wan" } });
            UserDataSetList.Add(new UserDataSet { ID = "B", ConnectionString_Local = "lan-b" });

            Assert.Equal("lan", UserDataSetList.GetConnectionString("A", UserDataSetConnect.LAN));
            Assert.Equal("wan", UserDataSetList.GetConnectionString("A", UserDataSetConnect.WAN));
            Assert.Equal("lan-b", UserDataSetList.GetConnectionString("B", UserDataSetConnect.LAN));
            // An ID that is not in the list throws ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => UserDataSetList.GetConnectionString("C", UserDataSetConnect.LAN));
        }

        [Fact]
        public void AppSettings_ReadsTheLibrarysConfigFile()
        {
            // The file is named after the library assembly's path plus ".config", so AppSettings
            // reads the library's own config rather than the test host's.
            string config = typeof(AppSettings).Assembly.Location + ".config";
            File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"Mode\" value=\"LAN\" /></appSettings></configuration>");

            Assert.Equal("LAN", AppSettings.Current["Mode"]);
            // A key that is not in the file gives null.
            Assert.Null(AppSettings.Current["Other"]);
        }
    }
}
