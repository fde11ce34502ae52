/*
 * Supplies the MariaDB connection details from environment variables, together with the fixtures
 * every database test relies on. Each property reads its variable on every access, and Env throws
 * when the variable is missing or empty, so a misconfigured run fails at first use with the
 * variable's name. Create and CreateMDB build IDatabase objects whose connection strings come from
 * each class's own BuildConnectionString. Run and ResetTables bypass the library and use
 * MySql.Data directly, so fixture setup does not depend on the code under test. ut_item and
 * ut_file are the row types that query results are mapped onto.
 */
using System;
using MySql.Data.MySqlClient;
using PelsaTec.DB;

namespace PelsaTec.DB.Tests
{
    /// <summary>
    /// The MariaDB server of the test run, from the environment (.ci/run sets it).
    /// </summary>
    public static class TestDb
    {
        public static string Env(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrEmpty(value)) throw new InvalidOperationException(name + " is not set: see README (tests).");
            return value;
        }

        public static string Host { get { return Env("PELSATEC_DB_HOST"); } }
        /// <summary>
        /// int.Parse throws if the variable is not numeric.
        /// </summary>
        public static int Port { get { return int.Parse(Env("PELSATEC_DB_PORT")); } }
        public static string Name { get { return Env("PELSATEC_DB_NAME"); } }
        public static string User { get { return Env("PELSATEC_DB_USER"); } }
        public static string Password { get { return Env("PELSATEC_DB_PASSWORD"); } }
        /// <summary>The port of the SQL Server stand-in (stubs/SqlServerStandIn)</summary>
        public static int SqlServerPort { get { return int.Parse(Env("PELSATEC_MSSQL_PORT")); } }

        /// <summary>
        /// An IDatabase of the given type, its connection string built by the class itself.
        /// </summary>
        public static IDatabase Create(DatabaseType type)
        {
            IDatabase db = DatabaseFactory.CreateDatabase(type, "");
            // SQL Server connects on its own port and every other type on the MariaDB port; the
            // final 5 is the connect timeout passed to the builder.
            db.ConnectionString = db.BuildConnectionString(Host, type == DatabaseType.SqlServer ? SqlServerPort : Port, Name, User, Password, 5);
            return db;
        }

        public static IDatabase CreateMDB(DatabaseType type)
        {
            // CreateMDB reuses the string built by the direct class of the same type, so both
            // paths reach the same server with identical settings.
            string cs = Create(type).ConnectionString;
            return DatabaseFactory.CreateMDB(type, cs);
        }

        /// <summary>
        /// Runs SQL straight on MariaDB (fixtures only).
        /// </summary>
        public static void Run(params string[] statements)
        {
            // AllowUserVariables lets statements that use @name user variables, such as SET
            // @CONTEXTAS in setContext, pass through MySql.Data.
            var cs = new MySqlConnectionStringBuilder { Server = Host, Port = (uint)Port, Database = Name, UserID = User, Password = Password, AllowUserVariables = true };
            using (var conn = new MySqlConnection(cs.ConnectionString))
            {
                conn.Open();
                // Statements run in order on one connection; the first failure throws and the rest
                // are not run.
                foreach (string sql in statements)
                    using (var cmd = new MySqlCommand(sql, conn)) cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Fresh test tables: ut_item, and the procedures the tests call.
        /// </summary>
        public static void ResetTables()
        {
            // Dropping before creating makes the reset repeatable; three rows with IDs 1 to 3 are
            // seeded, only row 1 has Created, and HID is a separate auto-increment key, so ID can
            // be set freely.
            Run("DROP TABLE IF EXISTS ut_item",
                "CREATE TABLE ut_item (HID INT AUTO_INCREMENT PRIMARY KEY, ID INT NOT NULL, Name VARCHAR(50), Price DECIMAL(10,2), Created DATETIME NULL)",
                "INSERT INTO ut_item (ID, Name, Price, Created) VALUES (1, 'one', 1.50, '2020-01-02 03:04:05'), (2, 'two', 2.50, NULL), (3, 'three', 3.50, NULL)",
                "DROP TABLE IF EXISTS ut_file",
                "CREATE TABLE ut_file (ID INT PRIMARY KEY, FileBody BLOB)",
                "DROP PROCEDURE IF EXISTS ut_list_items",
                "CREATE PROCEDURE ut_list_items(IN p_min INT) SELECT ID, Name FROM ut_item WHERE ID >= p_min ORDER BY ID",
                "CREATE DATABASE IF NOT EXISTS construct",
                "DROP PROCEDURE IF EXISTS construct.setContext",
                "CREATE PROCEDURE construct.setContext(IN pCONTEXTAS VARCHAR(100)) SET @CONTEXTAS = pCONTEXTAS");
        }
    }

    /// <summary>
    /// Property names match ut_item's columns apart from HID, which has no property; Created is
    /// non-nullable, so a NULL column maps to default(DateTime).
    /// </summary>
    public class ut_item
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public DateTime Created { get; set; }
    }

    /// <summary>
    /// Mirrors ut_file, with the BLOB column FileBody held as byte[].
    /// </summary>
    public class ut_file
    {
        public int ID { get; set; }
        public byte[] FileBody { get; set; }
    }
}
