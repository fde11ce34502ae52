/*
 * Runs every IDatabase operation as an xUnit theory over the six configuration names from
 * Databases, so one test body checks both the direct database classes and DatabaseMDB. Each theory
 * calls Open first, which rebuilds the fixture tables through TestDb.ResetTables and only then
 * builds the IDatabase, so every case starts from the same three seeded rows whatever an earlier
 * case changed. P supplies the parameter prefix written into SQL text, because Oracle binds ':'
 * names and the other types '@'. The class sits in the "db" collection, so xUnit does not run it
 * in parallel with other classes of that collection that share the same tables. The metadata and
 * error facts target single database types directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using PelsaTec.DB;
using Xunit;

namespace PelsaTec.DB.Tests
{
    /// <summary>
    /// Each IDatabase job against MariaDB: as MySQL through MySql.Data, as Oracle through the Oracle stand-in,
    /// as SQL Server through System.Data.SqlClient and the SQL Server stand-in, and the same through DatabaseMDB
    /// (DbProviderFactories).
    /// </summary>
    [Collection("db")]
    public class DatabaseTests
    {
        /// <summary>
        /// Each name is a DatabaseType member name, or one prefixed with "MDB-"; Open parses
        /// exactly these two forms, so a new entry must follow them.
        /// </summary>
        public static IEnumerable<object[]> Databases()
        {
            yield return new object[] { "MySQL" };
            yield return new object[] { "Oracle" };
            yield return new object[] { "MDB-MySQL" };
            yield return new object[] { "MDB-Oracle" };
            yield return new object[] { "SqlServer" };
            yield return new object[] { "MDB-SqlServer" };
        }

        public static IDatabase Open(string name)
        {
            // Tables are reset before the database object is built, so each case sees IDs 1, 2 and
            // 3 with their seeded names and prices.
            TestDb.ResetTables();
            // For "MDB-Oracle", Substring(4) gives "Oracle", which is parsed to
            // DatabaseType.Oracle and passed to CreateMDB; names without the prefix go to Create,
            // and an unknown name makes Enum.Parse throw.
            if (name.StartsWith("MDB-"))
                return TestDb.CreateMDB((DatabaseType)Enum.Parse(typeof(DatabaseType), name.Substring(4)));
            return TestDb.Create((DatabaseType)Enum.Parse(typeof(DatabaseType), name));
        }

        private static string P(IDatabase db)
        {
            // Only Oracle gets ':'; every other type gets '@'.
            return db.DatabaseType == DatabaseType.Oracle ? ":" : "@";
        }

        [Theory]
        [MemberData(nameof(Databases))]
        public void Queries_ReturnTheStoredRows(string name)
        {
            IDatabase db = Open(name);

            // The server clock is only required to fall within a ten-minute window around the
            // local clock, which allows for drift between the hosts.
            Assert.InRange(db.GetServerTime(), DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));
            Assert.Equal(3, db.GetDataSet("select * from ut_item").Tables[0].Rows.Count);
            DataTable table = db.GetTable("select ID, Name from ut_item order by ID", "items");
            Assert.Equal("items", table.TableName);
            Assert.Equal("one", table.Rows[0]["Name"]);
            Assert.Equal("two", db.GetDataRow("select Name from ut_item where ID = 2")["Name"]);
            // A query matching no row yields null rather than throwing; ID 99 is never seeded.
            Assert.Null(db.GetDataRow("select Name from ut_item where ID = 99"));
            // 12345678901 does not fit in Int32, so Big must come back as a 64-bit value, and the
            // 5000-character column checks that long text is not cut short.
            DataRow typed = db.GetDataRow("select 12345678901 as Big, 0.5e0 as F, repeat('x', 5000) as Text5000 from ut_item where ID = 1");
            Assert.Equal(12345678901L, Convert.ToInt64(typed["Big"]));
            Assert.Equal(0.5, Convert.ToDouble(typed["F"]));
            Assert.Equal(5000, typed["Text5000"].ToString().Length);
            Assert.Equal(3, Convert.ToInt32(db.ExecuteScalar("select count(*) from ut_item")));
            Assert.Equal(new[] { "one", "two", "three" }, db.GetStringList("select Name from ut_item order by ID"));

            // The caller owns the returned reader and disposes it through using.
            using (DbDataReader reader = db.ExecuteReader("select Name from ut_item order by ID"))
            {
                Assert.True(reader.Read());
                Assert.Equal("one", reader.GetString(0));
            }

            // Typed mapping: Price 1.50 stored as DECIMAL(10,2) comes back as 1.5m, and Created
            // holds row 1's seeded timestamp.
            ut_item item = db.ExecuteReader<ut_item>("select * from ut_item where ID = 1");
            Assert.Equal(1.5m, item.Price);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), item.Created);
            // The typed overload follows the same no-row-gives-null rule as GetDataRow.
            Assert.Null(db.ExecuteReader<ut_item>("select * from ut_item where ID = 99"));
            Assert.Equal(new[] { 1, 2, 3 }, db.ExecuteReaderList<ut_item>("select * from ut_item order by ID").Select(p => p.ID));
            // The delegate overload maps each row; ToUpper shows the delegate ran once per row, in
            // query order.
            Assert.Equal(new[] { "ONE", "TWO", "THREE" }, db.ExecuteReader("select Name from ut_item order by ID", r => new StringWrapper(r.GetString(0).ToUpper())).Select(p => p.Value));
        }

        [Theory]
        [MemberData(nameof(Databases))]
        public void CommandQueries_BindTheirParameters(string name)
        {
            IDatabase db = Open(name);
            // Appending keeps the built string intact; each loop below makes four calls against a
            // pool of three, so a connection that is not released shows up as a failure there.
            db.ConnectionString += ";Max Pool Size=3"; // a connection left open fills the pool within these calls
            // A fresh command is built per call, so no parameter collection is shared; the
            // statement prefix gets the parameter name appended, e.g. "... where ID = " becomes
            // "... where ID = @id", or ":id" on Oracle.
            Func<string, DbCommand> command = sql =>
            {
                DbCommand cmd = db.CreateCommand(sql + P(db) + "id", CommandType.Text);
                cmd.Parameters.Add(db.CreateParameter(P(db) + "id", 2));
                return cmd;
            };

            // ID >= 2 matches rows 2 and 3, hence two rows.
            Assert.Equal(2, db.GetDataSet(command("select ID from ut_item where ID >= ")).Tables[0].Rows.Count);
            Assert.Equal("two", db.GetTable(command("select Name from ut_item where ID = "), "t").Rows[0]["Name"]);
            Assert.Equal("two", db.ExecuteScalar(command("select Name from ut_item where ID = ")));
            Assert.Equal(new[] { "two" }, db.GetStringList(command("select Name from ut_item where ID = ")));
            Assert.Equal(2.5m, db.ExecuteReader<ut_item>(command("select * from ut_item where ID = ")).Price);
            Assert.Equal(2, db.ExecuteReaderList<ut_item>(command("select * from ut_item where ID >= ")).Count);
            Assert.Single(db.ExecuteReader(command("select ID from ut_item where ID = "), r => new StringWrapper(r.GetValue(0).ToString())));
            // Each disposed reader must hand its connection back, or the fourth iteration exceeds
            // the pool size of three.
            for (int i = 0; i < 4; i++)
                using (DbDataReader reader = db.ExecuteReader(command("select Name from ut_item where ID = ")))
                {
                    Assert.True(reader.Read());
                    Assert.Equal("two", reader.GetString(0));
                }
            // The same pool check for GetStringList, which opens and reads internally.
            for (int i = 0; i < 4; i++)
                Assert.Equal(new[] { "two" }, db.GetStringList(command("select Name from ut_item where ID = ")));
            // An empty filter with "ID desc" returns the two highest IDs, 3 then 2; the next call
            // adds "ID > 1" and still gets 3 first.
            Assert.Equal(new[] { 3, 2 }, db.GetTop(2, "ut_item", "ID", "", "ID desc").Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ID"])));
            Assert.Equal(3, Convert.ToInt32(db.GetTop(2, "ut_item", "ID", "ID > 1", "ID desc").Rows[0]["ID"]));
        }

        [Theory]
        [MemberData(nameof(Databases))]
        public void ExecuteSQL_AndExecuteCommand_ChangeRows(string name)
        {
            IDatabase db = Open(name);
            // ExecuteSQL returns the affected row count, and only ID 1 matches.
            Assert.Equal(1, db.ExecuteSQL("update ut_item set Name = 'uno' where ID = 1"));

            // The one-argument CreateCommand returns a CommandHelper; AddParam takes the bare "id"
            // and the helper adds the prefix, so the delete removes IDs 2 and 3 and leaves only
            // the renamed row.
            CommandHelper helper = db.CreateCommand("delete from ut_item where ID >= " + P(db) + "id");
            helper.AddParam("id", DbType.Int32, 2);
            Assert.Equal(2, db.ExecuteCommand(helper.Command));
            Assert.Equal(new[] { "uno" }, db.GetStringList("select Name from ut_item"));
        }

        [Theory]
        [MemberData(nameof(Databases))]
        public void Transactions_CommitAndRollback(string name)
        {
            IDatabase db = Open(name);

            // Both inserts run on the connection that the transaction carries, the first as plain
            // SQL and the second as a parameterised command.
            DbTransaction trans = db.TransBegin();
            db.ExecuteTrans(trans, "insert into ut_item (ID, Name) values (10, 'ten')");
            DbCommand cmd = db.CreateCommand("insert into ut_item (ID, Name) values (11, " + P(db) + "name)", CommandType.Text);
            cmd.Parameters.Add(db.CreateParameter(P(db) + "name", "eleven"));
            Assert.Equal(1, db.ExecuteTrans(trans, cmd));
            // The connection is captured before rollback because the transaction may no longer
            // expose it afterwards; passing true is expected to close it, as the next assert
            // checks.
            DbConnection conn = trans.Connection;
            db.TransRollback(trans, true);
            Assert.Equal(ConnectionState.Closed, conn.State);
            // Neither ID 10 nor ID 11 may survive the rollback.
            Assert.Equal(0, Convert.ToInt32(db.ExecuteScalar("select count(*) from ut_item where ID >= 10")));

            trans = db.TransBegin();
            db.ExecuteTrans(trans, "insert into ut_item (ID, Name) values (10, 'ten')");
            conn = trans.Connection;
            // The same sequence with commit: the connection closes and the row is visible
            // afterwards through a separate query.
            db.TransCommit(trans, true);
            Assert.Equal(ConnectionState.Closed, conn.State);
            Assert.Equal("ten", db.ExecuteScalar("select Name from ut_item where ID = 10"));
        }

        [Theory]
        [MemberData(nameof(Databases))]
        public void StoredProcedure_ReturnsItsResultSet(string name)
        {
            IDatabase db = Open(name);
            // "p_min" is given without a prefix and matches the procedure parameter created in
            // ResetTables; with 2, the procedure returns IDs 2 and 3 in ID order.
            CommandHelper proc = db.CreateSqlProc("ut_list_items");
            proc.AddParam("p_min", 2);

            DataTable table = db.GetTable(proc.Command);

            Assert.Equal(new[] { "two", "three" }, table.Rows.Cast<DataRow>().Select(r => r["Name"].ToString()));
        }

        [Fact]
        public void Metadata_MySqlListsTablesDatabasesAndColumns()
        {
            IDatabase db = Open("MySQL");
            // Gives the construct database a table of the same name and shape before the metadata
            // calls run.
            TestDb.Run("DROP TABLE IF EXISTS construct.ut_item", "CREATE TABLE construct.ut_item LIKE ut_item");

            Assert.Contains(db.meta_GetTableNames().Rows.Cast<DataRow>(), r => r[0].ToString() == "ut_item");
            // With a database name passed, the listing exposes a tableName column rather than
            // relying on column position.
            Assert.Contains(db.meta_GetTableNames(TestDb.Name).Rows.Cast<DataRow>(), r => r["tableName"].ToString() == "ut_item");
            Assert.Contains(db.meta_GetDatabaseList().Rows.Cast<DataRow>(), r => r[0].ToString() == TestDb.Name);
            DataTable stru = db.meta_GetTableStru("ut_item");
            // HID is the AUTO_INCREMENT primary key, so both flags are 1; the five rows match the
            // columns HID, ID, Name, Price and Created.
            DataRow hid = stru.Rows.Cast<DataRow>().Single(r => r["COLUMN_NAME"].ToString() == "HID");
            Assert.Equal(1, Convert.ToInt32(hid["PK"]));
            Assert.Equal(1, Convert.ToInt32(hid["IS_IDENTITY"]));
            Assert.Equal(5, stru.Rows.Count);

            // The MDB path over MySQL must list the table as well.
            Assert.Contains(TestDb.CreateMDB(DatabaseType.MySQL).meta_GetTableNames().Rows.Cast<DataRow>(), r => r[0].ToString() == "ut_item");
        }

        [Fact]
        public void Metadata_SqlServerListsTablesAndDatabases()
        {
            IDatabase db = Open("SqlServer");

            Assert.Contains(db.meta_GetTableNames().Rows.Cast<DataRow>(), r => r["TableName"].ToString() == "ut_item");
            // The listing for master must not contain the test table, which shows the name
            // argument changes which database is read.
            Assert.DoesNotContain(db.meta_GetTableNames("master").Rows.Cast<DataRow>(), r => r["TableName"].ToString() == "ut_item");
            Assert.Contains(db.meta_GetDatabaseList().Rows.Cast<DataRow>(), r => r["name"].ToString() == TestDb.Name);
        }

        [Fact]
        public void Metadata_OracleIsNotImplemented()
        {
            // Built with Create rather than Open, so no table reset happens for this fact.
            IDatabase db = TestDb.Create(DatabaseType.Oracle);
            Assert.Throws<NotImplementedException>(() => db.meta_GetTableNames());
            Assert.Throws<NotImplementedException>(() => db.meta_GetTableStru("ut_item"));
            Assert.Throws<NotImplementedException>(() => db.meta_GetDatabaseList());
        }

        [Fact]
        public void ExecuteScalar_ThrowsOnABadStatement()
        {
            // ThrowsAny accepts any exception type, since each provider raises its own.
            Assert.ThrowsAny<Exception>(() => TestDb.Create(DatabaseType.Oracle).ExecuteScalar("select nothing from no_such_table"));
            Assert.ThrowsAny<Exception>(() => TestDb.Create(DatabaseType.MySQL).ExecuteScalar("select nothing from no_such_table"));
        }

        /// <summary>
        /// Has a public parameterless constructor and a settable Value; the delegate overload in
        /// the tests uses the one-argument constructor.
        /// </summary>
        public class StringWrapper
        {
            public StringWrapper() { }
            public StringWrapper(string value) { Value = value; }
            public string Value { get; set; }
        }
    }
}
