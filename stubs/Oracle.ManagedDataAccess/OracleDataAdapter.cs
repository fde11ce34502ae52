// Stand-in for Oracle.ManagedDataAccess.Client's adapter, command builder and provider factory (no Oracle
// server here): the adapter fills and updates through OracleCommand, which hands on to MariaDB.
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public delegate void OracleRowUpdatingEventHandler(object sender, OracleRowUpdatingEventArgs e);

    public sealed class OracleRowUpdatingEventArgs : RowUpdatingEventArgs
    {
        public OracleRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(row, command, statementType, tableMapping) { }
    }

    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public event OracleRowUpdatingEventHandler RowUpdating;

        protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            return new OracleRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
        }

        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            if (RowUpdating != null) RowUpdating(this, (OracleRowUpdatingEventArgs)value);
        }
    }

    public sealed class OracleCommandBuilder : DbCommandBuilder
    {
        /// <summary>
        /// The empty body leaves each parameter the builder generates without type details from the
        /// schema row, whereas the ODP.NET builder sets the parameter's Oracle type there.
        /// </summary>
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) { }

        protected override string GetParameterName(int parameterOrdinal)
        {
            return ":p" + parameterOrdinal;
        }

        protected override string GetParameterName(string parameterName)
        {
            return ":" + parameterName;
        }

        protected override string GetParameterPlaceholder(int parameterOrdinal)
        {
            return ":p" + parameterOrdinal;
        }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            var oracleAdapter = (OracleDataAdapter)adapter;
            if (adapter == DataAdapter) oracleAdapter.RowUpdating -= OnRowUpdating;
            else oracleAdapter.RowUpdating += OnRowUpdating;
        }

        private void OnRowUpdating(object sender, OracleRowUpdatingEventArgs e)
        {
            RowUpdatingHandler(e);
        }
    }

    /// <summary>
    /// Registered in the calling application's config as invariant name Oracle.ManagedDataAccess.Client.
    /// </summary>
    public sealed class OracleClientFactory : DbProviderFactory
    {
        public static readonly OracleClientFactory Instance = new OracleClientFactory();

        public override DbConnection CreateConnection()
        {
            return new OracleConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new OracleCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new OracleParameter();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new OracleDataAdapter();
        }

        public override DbCommandBuilder CreateCommandBuilder()
        {
            return new OracleCommandBuilder();
        }
    }
}
