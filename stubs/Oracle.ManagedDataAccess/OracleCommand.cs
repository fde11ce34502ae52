// Stand-in for Oracle.ManagedDataAccess.Client.OracleCommand/OracleParameter (no Oracle server here):
// runs the command on the MariaDB session of its OracleConnection through MySql.Data, with :name parameters
// turned into @name. A RefCursor output parameter stands for the result set that a procedure returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using MySql.Data.MySqlClient;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType
    {
        BFile, Blob, Byte, Char, Clob, Date, Decimal, Double, Long, LongRaw, Int16, Int32, Int64,
        IntervalDS, IntervalYM, NClob, NChar, NVarchar2, Raw, RefCursor, Single, TimeStamp,
        TimeStampLTZ, TimeStampTZ, Varchar2, XmlType, BinaryDouble, BinaryFloat, Boolean
    }

    public sealed class OracleCommand : DbCommand
    {
        private readonly MySqlCommand _inner = new MySqlCommand();
        private readonly OracleParameterCollection _parameters = new OracleParameterCollection();
        private OracleConnection _connection;
        private OracleTransaction _transaction;

        public OracleCommand() { }

        public OracleCommand(string commandText)
        {
            CommandText = commandText;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.None;

        public override bool DesignTimeVisible { get; set; }

        public new OracleConnection Connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = (OracleConnection)value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set { _transaction = (OracleTransaction)value; }
        }

        public new OracleParameterCollection Parameters
        {
            get { return _parameters; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameters; }
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        public override void Prepare() { }

        protected override DbParameter CreateDbParameter()
        {
            return new OracleParameter();
        }

        public override int ExecuteNonQuery()
        {
            PrepareInner();
            int result = _inner.ExecuteNonQuery();
            CopyOutputValues();
            return result;
        }

        public override object ExecuteScalar()
        {
            PrepareInner();
            object result = _inner.ExecuteScalar();
            CopyOutputValues();
            return result;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            PrepareInner();
            return _inner.ExecuteReader(behavior);
        }

        private void PrepareInner()
        {
            if (_connection == null || _connection.Inner == null)
                throw new InvalidOperationException("Connection must be valid and open.");
            _inner.Connection = _connection.Inner;
            _inner.Transaction = _transaction == null ? null : _transaction.Inner;
            _inner.CommandType = CommandType;
            _inner.CommandText = CommandType == CommandType.Text ? ToMySqlText(CommandText) : CommandText;
            _inner.Parameters.Clear();
            foreach (OracleParameter p in _parameters)
            {
                // A RefCursor parameter is neither sent nor filled in afterwards. ODP.NET, by
                // contrast, returns an OracleRefCursor in it.
                if (p.OracleDbType == OracleDbType.RefCursor) continue;
                // Parameters are always bound by name here, whatever their order. ODP.NET binds by
                // position unless BindByName is set.
                var mp = new MySqlParameter("@" + OracleParameterCollection.BareName(p.ParameterName), p.Value ?? DBNull.Value);
                mp.Direction = p.Direction;
                if (p.DbTypeSet) mp.DbType = p.DbType;
                if (p.Size > 0) mp.Size = p.Size;
                _inner.Parameters.Add(mp);
            }
        }

        private void CopyOutputValues()
        {
            foreach (OracleParameter p in _parameters)
            {
                if (p.Direction == ParameterDirection.Input || p.OracleDbType == OracleDbType.RefCursor) continue;
                p.Value = _inner.Parameters["@" + OracleParameterCollection.BareName(p.ParameterName)].Value;
            }
        }

        /// <summary>
        /// :name 参数改为 @name，引号内不变
        /// </summary>
        internal static string ToMySqlText(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            var sb = new StringBuilder(text.Length);
            char quote = '\0';
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quote != '\0')
                {
                    if (c == quote) quote = '\0';
                }
                else if (c == '\'' || c == '"' || c == '`')
                    quote = c;
                else if (c == ':' && i + 1 < text.Length && (char.IsLetter(text[i + 1]) || text[i + 1] == '_'))
                    c = '@';
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    public sealed class OracleParameter : DbParameter
    {
        private DbType _dbType = DbType.String;

        public OracleParameter() { }

        /// <summary>
        /// This constructor leaves OracleDbType at Varchar2 and DbType unset, so MySql.Data infers
        /// the type from the value. ODP.NET infers OracleDbType from the value itself.
        /// </summary>
        public OracleParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        /// <summary>
        /// Setting OracleDbType does not change DbType here, and only DbType reaches the MySQL
        /// parameter. In ODP.NET the two properties stay linked.
        /// </summary>
        public OracleDbType OracleDbType { get; set; } = OracleDbType.Varchar2;

        internal bool DbTypeSet { get; private set; }

        public override DbType DbType
        {
            get { return _dbType; }
            set { _dbType = value; DbTypeSet = true; }
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; } = "";

        public override int Size { get; set; }

        public override string SourceColumn { get; set; } = "";

        public override bool SourceColumnNullMapping { get; set; }

        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

        public override object Value { get; set; }

        public override void ResetDbType()
        {
            _dbType = DbType.String;
            DbTypeSet = false;
        }
    }

    public sealed class OracleParameterCollection : DbParameterCollection
    {
        private readonly List<OracleParameter> _items = new List<OracleParameter>();

        internal static string BareName(string name)
        {
            return (name ?? "").TrimStart(':', '@');
        }

        public OracleParameter Add(string name, object value)
        {
            var p = new OracleParameter(name, value);
            _items.Add(p);
            return p;
        }

        public override int Add(object value)
        {
            _items.Add((OracleParameter)value);
            return _items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values) Add(value);
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override bool IsFixedSize
        {
            get { return false; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override bool IsSynchronized
        {
            get { return false; }
        }

        public override object SyncRoot
        {
            get { return ((ICollection)_items).SyncRoot; }
        }

        public override void Clear()
        {
            _items.Clear();
        }

        public override bool Contains(object value)
        {
            return _items.Contains((OracleParameter)value);
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            return _items.IndexOf((OracleParameter)value);
        }

        public override int IndexOf(string parameterName)
        {
            return _items.FindIndex(p => string.Equals(BareName(p.ParameterName), BareName(parameterName), StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value)
        {
            _items.Insert(index, (OracleParameter)value);
        }

        public override void Remove(object value)
        {
            _items.Remove((OracleParameter)value);
        }

        public override void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            RemoveAt(IndexOf(parameterName));
        }

        protected override DbParameter GetParameter(int index)
        {
            return _items[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            int index = IndexOf(parameterName);
            return index < 0 ? null : _items[index];
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            _items[index] = (OracleParameter)value;
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            _items[IndexOf(parameterName)] = (OracleParameter)value;
        }
    }
}
