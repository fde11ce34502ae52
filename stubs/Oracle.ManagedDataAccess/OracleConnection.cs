// Stand-in for Oracle.ManagedDataAccess.Client.OracleConnection/OracleTransaction (no Oracle server here):
// reads HOST, PORT, SERVICE_NAME, User Id, Password and Connect Timeout from an Oracle connection string
// and opens a MariaDB session through MySql.Data with sql_mode ORACLE (sysdate, dual, rownum), strict as Oracle is.
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnection : DbConnection
    {
        private string _connectionString = "";
        private MySqlConnection _inner;

        public OracleConnection() { }

        public OracleConnection(string connectionString)
        {
            _connectionString = connectionString;
        }

        internal MySqlConnection Inner
        {
            get { return _inner; }
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        public override string Database
        {
            get { return _inner != null ? _inner.Database : ToMySqlConnectionString(_connectionString).Database; }
        }

        public override string DataSource
        {
            get { return ToMySqlConnectionString(_connectionString).Server; }
        }

        public override string ServerVersion
        {
            get { return _inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return _inner == null ? ConnectionState.Closed : _inner.State; }
        }

        public override void Open()
        {
            if (State == ConnectionState.Open) return;
            _inner = new MySqlConnection(ToMySqlConnectionString(_connectionString).ConnectionString);
            _inner.Open();
            SetSqlMode("'ORACLE,STRICT_TRANS_TABLES'");
        }

        private void SetSqlMode(string mode)
        {
            using (var cmd = new MySqlCommand("SET SESSION sql_mode=" + mode, _inner))
                cmd.ExecuteNonQuery();
        }

        public override void Close()
        {
            if (_inner != null) _inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            _inner.ChangeDatabase(databaseName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // MySql.Data starts a transaction with BEGIN, which sql_mode ORACLE reads as a block
            SetSqlMode("DEFAULT");
            try
            {
                return new OracleTransaction(this, isolationLevel == IsolationLevel.Unspecified ? _inner.BeginTransaction() : _inner.BeginTransaction(isolationLevel));
            }
            finally
            {
                SetSqlMode("'ORACLE,STRICT_TRANS_TABLES'");
            }
        }

        protected override DbCommand CreateDbCommand()
        {
            return new OracleCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _inner != null) _inner.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=h)(PORT=p))(CONNECT_DATA=(SERVICE_NAME=db)));User Id=u;Password=pw;Connect Timeout=n
        /// </summary>
        internal static MySqlConnectionStringBuilder ToMySqlConnectionString(string connectionString)
        {
            var builder = new MySqlConnectionStringBuilder { CharacterSet = "utf8" };
            foreach (string part in (connectionString ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq <= 0) continue;
                string key = part.Substring(0, eq).Trim().ToLowerInvariant();
                string value = part.Substring(eq + 1).Trim();
                if (key == "data source")
                {
                    // Only the descriptor form is parsed. An EZConnect "host:port/service" string
                    // or a TNS alias leaves the server empty here, while ODP.NET accepts both.
                    builder.Server = Item(value, "HOST");
                    string port = Item(value, "PORT");
                    if (port != "") builder.Port = uint.Parse(port);
                    builder.Database = Item(value, "SERVICE_NAME");
                }
                else if (key == "user id") builder.UserID = value;
                else if (key == "password") builder.Password = value;
                else if (key == "connect timeout" || key == "connection timeout") builder.ConnectionTimeout = uint.Parse(value);
                else if (key == "max pool size") builder.MaximumPoolSize = uint.Parse(value);
            }
            return builder;
        }

        private static string Item(string descriptor, string name)
        {
            Match m = Regex.Match(descriptor, @"\(\s*" + name + @"\s*=\s*([^)]*)\)", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value.Trim() : "";
        }
    }

    public sealed class OracleTransaction : DbTransaction
    {
        private readonly OracleConnection _connection;
        private readonly MySqlTransaction _inner;

        internal OracleTransaction(OracleConnection connection, MySqlTransaction inner)
        {
            _connection = connection;
            _inner = inner;
        }

        internal MySqlTransaction Inner
        {
            get { return _inner; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return _inner.IsolationLevel; }
        }

        public override void Commit()
        {
            _inner.Commit();
        }

        public override void Rollback()
        {
            _inner.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
