/*
 * Tests DbDataUpdate writing objects, lists, DataTable and DataSet changes through commands from
 * DbCommandGenerator. They run against every database that DatabaseTests lists, plus a few named
 * types. Open clears ut_item before each test, so every read through Stored sees only what that
 * test wrote. Results are read back with ExecuteReaderList and ExecuteReader, so each test also
 * checks the mapping back to ut_item and ut_file.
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
    /// DbDataUpdate with DbCommandGenerator: objects, lists, DataTable and DataSet, as MySQL, Oracle and SQL Server,
    /// and the same through DatabaseMDB.
    /// </summary>
    [Collection("db")]
    public class DataUpdateTests
    {
        private static IDatabase Open(DatabaseType type)
        {
            return Open(type.ToString());
        }

        private static IDatabase Open(string name)
        {
            // ut_item is cleared through TestDb.Run, not through db, and ut_file is not cleared
            // here.
            IDatabase db = DatabaseTests.Open(name);
            TestDb.Run("DELETE FROM ut_item");
            return db;
        }

        private static ut_item Item(int id, string name)
        {
            // Price and the day of Created are derived from id; for example, Item(2, ...) has
            // Price 20 and day 2. An id outside 1 to 31 therefore makes the DateTime constructor
            // throw.
            return new ut_item { ID = id, Name = name, Price = id * 10m, Created = new DateTime(2021, 5, id) };
        }

        private static List<ut_item> Stored(IDatabase db)
        {
            return db.ExecuteReaderList<ut_item>("select * from ut_item order by ID");
        }

        [Theory]
        [MemberData(nameof(DatabaseTests.Databases), MemberType = typeof(DatabaseTests))]
        public void Objects_AreAddedUpdatedAndDeleted(string name)
        {
            IDatabase db = Open(name);
            var update = new DbDataUpdate(db);

            Assert.True(update.AddObject(Item(1, "one"), "HID"));
            Assert.Equal(2, update.AddList(new List<ut_item> { Item(2, "two"), Item(3, "three") }, new[] { "HID" }));
            Assert.Equal(new[] { "one", "two", "three" }, Stored(db).Select(p => p.Name));

            ut_item changed = Item(1, "uno");
            // DateTime.MinValue is stored as NULL, as the next assert checks.
            changed.Created = DateTime.MinValue;
            Assert.True(update.UpdateObject(changed, new[] { "ID" }, new[] { "HID" }));
            Assert.Equal(DBNull.Value, db.GetDataRow("select Created from ut_item where ID = 1")["Created"]);
            Assert.Equal(2, update.UpdateList(new List<ut_item> { Item(2, "dos"), Item(3, "tres") }, new[] { "ID" }, new[] { "HID", "Created" }));
            Assert.Equal(new[] { "uno", "dos", "tres" }, Stored(db).Select(p => p.Name));

            Assert.True(update.DeleteObject(Item(1, ""), new[] { "ID" }));
            // Deleting a key that is not stored returns false instead of throwing.
            Assert.False(update.DeleteObject(Item(9, ""), new[] { "ID" }));
            Assert.Equal(2, update.DeleteList(new List<ut_item> { Item(2, ""), Item(3, "") }, new[] { "ID" }));
            Assert.Empty(Stored(db));

            // ut_file's byte-array body goes through the same path, and UpdateObject with null as
            // its last argument still writes FileBody.
            Assert.True(update.AddObject(new ut_file { ID = 1, FileBody = new byte[] { 1, 2 } }));
            Assert.True(update.UpdateObject(new ut_file { ID = 1, FileBody = new byte[] { 3 } }, new[] { "ID" }, null));
            Assert.Equal(new byte[] { 3 }, db.ExecuteReader<ut_file>("select * from ut_file").FileBody);
        }

        [Theory]
        [InlineData(DatabaseType.MySQL)]
        [InlineData(DatabaseType.Oracle)]
        [InlineData(DatabaseType.SqlServer)]
        public void AddList_RollsBackWhenOneRowFails(DatabaseType type)
        {
            IDatabase db = Open(type);
            // The 60-character name makes the second row fail. The message prefix and the empty
            // table show that the first row was rolled back along with it.
            Exception ex = Assert.ThrowsAny<Exception>(() => new DbDataUpdate(db).AddList(new List<ut_item> { Item(1, "one"), Item(2, new string('x', 60)) }, new[] { "HID" }));

            Assert.StartsWith("数据列表增加失败->", ex.Message);
            Assert.Empty(Stored(db));
        }

        [Theory]
        [MemberData(nameof(DatabaseTests.Databases), MemberType = typeof(DatabaseTests))]
        public void TableChanges_AreWrittenInOneTransaction(string name)
        {
            IDatabase db = Open(name);
            new DbDataUpdate(db).AddList(new List<ut_item> { Item(1, "one"), Item(2, "two") }, new[] { "HID" });

            DataTable table = db.GetTable("select ID, Name, Price, Created from ut_item order by ID", "ut_item");
            table.Rows[0]["Name"] = "uno";
            table.Rows[1].Delete();
            table.Rows.Add(3, "three", 30m, new DateTime(2021, 5, 3));
            // Three is the count of one modified, one deleted and one added row, each written by
            // mapping to ut_item with key ID.
            Assert.Equal(3, new DbDataUpdate(db).Update(table, typeof(ut_item), new[] { "ID" }, null));
            Assert.Equal(new[] { "uno", "three" }, Stored(db).Select(p => p.Name));

            DataSet ds = db.GetDataSet("select ID, Name, Price, Created from ut_item order by ID");
            ds.Tables[0].Rows[1]["Name"] = "tres";
            var orms = new List<DbDataUpdateORM> { new DbDataUpdateORM(typeof(ut_item), new[] { "ID" }, null) };
            // In a freshly loaded DataSet only the renamed row is modified, so exactly one row is
            // written.
            Assert.Equal(1, new DbDataUpdate(db).Update(ds, orms));
            Assert.Equal(new[] { "uno", "tres" }, Stored(db).Select(p => p.Name));

            // An ORM list whose length does not match the DataSet's tables is refused with an
            // exception.
            Exception ex = Assert.ThrowsAny<Exception>(() => new DbDataUpdate(db).Update(ds, new List<DbDataUpdateORM>()));
            Assert.Contains("个数不相等", ex.Message);

            DataTable files = db.GetTable("select ID, FileBody from ut_file", "ut_file");
            files.Rows.Add(1, new byte[] { 1, 2 });
            Assert.Equal(1, new DbDataUpdate(db).Update(files, typeof(ut_file), new[] { "ID" }, null));
            Assert.Equal(new byte[] { 1, 2 }, db.ExecuteReader<ut_file>("select * from ut_file").FileBody);
            // AcceptChanges marks the added row unchanged, so the next Update sends only the
            // modification.
            files.AcceptChanges();
            files.Rows[0]["FileBody"] = new byte[] { 3 };
            Assert.Equal(1, new DbDataUpdate(db).Update(files, typeof(ut_file), new[] { "ID" }, null));
            Assert.Equal(new byte[] { 3 }, db.ExecuteReader<ut_file>("select * from ut_file").FileBody);

            int updating = 0, otherUpdating = 0;
            using (DbConnection conn = db.CreateConnection())
            {
                // Each CreateDataAdapter call takes its own row-updating handler. The counts at
                // the end show that only this adapter's handler ran, not the second one's.
                DbDataAdapter adapter = db.CreateDataAdapter((sender, arg) => updating++);
                db.CreateDataAdapter((sender, arg) => otherUpdating++);
                adapter.UpdateCommand = new DbCommandGenerator(db).GetUpdateCommand(typeof(ut_file), new[] { "ID" });
                adapter.UpdateCommand.Connection = conn;
                files.AcceptChanges();
                files.Rows[0]["FileBody"] = new byte[] { 4 };
                // The adapter is called directly with a generated UPDATE command, bound to a
                // connection created in this block.
                Assert.Equal(1, adapter.Update(files));
            }
            Assert.Equal(1, updating);
            Assert.Equal(0, otherUpdating);
        }

        [Theory]
        [InlineData(DatabaseType.MySQL)]
        [InlineData(DatabaseType.SqlServer)]
        public void Update_InCallersTransaction_IsRolledBackByTheCaller(DatabaseType type)
        {
            IDatabase db = Open(type);
            // Both DbDataUpdate instances share the caller's transaction and leave the commit or
            // rollback to the caller.
            var trans = db.TransBegin();

            Assert.True(new DbDataUpdate(db, trans).AddObject(Item(1, "one"), "HID"));
            Assert.Equal(1, new DbDataUpdate(db, trans).AddList(new List<ut_item> { Item(2, "two") }, new[] { "HID" }));
            // After rollback, none of the rows written inside the transaction may remain.
            db.TransRollback(trans, true);

            Assert.Empty(Stored(db));
        }
    }
}
