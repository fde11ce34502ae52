/*
 * Translates between .NET types, the provider-neutral System.Data.DbType, and the type enums or
 * type names of SQL Server, MySQL and Oracle (ODP.NET). Lookups either take a Type or DbType and
 * index a dictionary directly, or take a type-name string and scan a name-keyed dictionary for a
 * case-insensitive match. Every mapping property builds and returns a new dictionary on each get,
 * so no state is shared between calls and a caller that edits a returned dictionary changes only
 * its own copy. When no entry matches, each lookup method returns typeof(string), the name
 * "String" or DbType.String instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using System.Linq;
using Oracle.ManagedDataAccess.Client;

namespace PelsaTec.DB
{
    /// <summary>
    /// Provides methods to convert C# data types .Net class system to database types type system.
    /// </summary>
    public static class DBDataTypes
    {
        /// <summary>
        /// Convert c# data type to database type.  Returns System.Data.DbType.String if data type not found in ConvertTypeMapping Collection.
        /// </summary>
        /// <param name="netType">c# data type</param>
        /// <returns>System.Data.DbType</returns>
        public static DbType GetDbType(Type netType)
        {
            // The property builds a new dictionary on every get, so it is read once into a local
            // and the ContainsKey check and the indexer use the same instance. Only an exact Type
            // matches. An unlisted type such as TimeSpan, or an enum type, is not matched through
            // its base or underlying type and falls to DbType.String. A null netType reaches
            // Dictionary.ContainsKey, which throws ArgumentNullException.
            var mapping = NetType2DbTypeMapping;
            if (mapping.ContainsKey(netType))
                return mapping[netType];
            return DbType.String;
        }

        /// <summary>
        /// Convert c# data type to database type.  Returns System.Data.DbType.String if data type not found in ConvertTypeMapping Collection.
        /// </summary>
        /// <param name="netTypeName">c# data type name, ex. Boolean, String, Datetime, Int, Double, etc.</param>
        /// <returns>System.Data.DbType</returns>
        public static DbType GetDbType(string netTypeName)
        {
            // Null or empty names return DbType.String before any reflection is attempted.
            if (string.IsNullOrEmpty(netTypeName))
                return DbType.String;

            // The prefix is added only when "system." appears nowhere in the lowercased name. For
            // example, "Int32" becomes "system.Int32", while "System.Int32" and "system.decimal"
            // pass through unchanged. A lowercase prefix is enough because the GetType call below
            // ignores case.
            if (netTypeName.ToLower().IndexOf("system.") < 0)
                netTypeName = "system." + netTypeName;


            // With throwOnError false and ignoreCase true, Type.GetType returns null for an
            // unknown name instead of throwing. A name without an assembly qualifier is resolved
            // only in the calling assembly and the core library. C# aliases are not type names:
            // "int" becomes "system.int", which resolves to nothing and yields DbType.String,
            // whereas "datetime" becomes "system.datetime" and resolves to System.DateTime.
            var netType = System.Type.GetType(netTypeName, false, true);
            // A resolved type still goes through the Type overload, so a real type that is not in
            // the table, for example "TimeSpan", ends as DbType.String.
            return netType == null ? DbType.String : GetDbType(netType);
        }

        /// <summary>
        /// Gets the system.net type for the specified DB type.  Returns System.String if dbType not found.
        /// </summary>
        /// <param name="dbType">The db type.</param>
        /// <returns></returns>
        public static Type GetNetType(DbType dbType)
        {
            // This overload is the one a one-argument call GetNetType(dbType) binds to. C# prefers
            // the candidate that needs no default argument, so the string-returning overload below
            // is reached only when returnShortName is passed explicitly. A DbType value absent
            // from the table, such as an integer cast to DbType, returns typeof(string).
            var mapping = DbType2NetTypeMapping;
            if (mapping.ContainsKey(dbType))
                return mapping[dbType];

            return typeof(string);
        }

        /// <summary>
        /// Gets the system.net type name for the specified DB type.  Returns System.String if dbType not found.
        /// </summary>
        /// <param name="dbType">The db type.</param>
        /// <param name="returnShortName">if set to <c>true</c> [return short name].</param>
        /// <returns></returns>
        public static String GetNetType(DbType dbType, bool returnShortName = true)
        {
            // Name gives the short CLR name and FullName the namespace-qualified one. For example,
            // DbType.Int32 yields "Int32" or "System.Int32", and DbType.Binary yields "Byte[]" or
            // "System.Byte[]".
            var mapping = DbType2NetTypeMapping;
            if (mapping.ContainsKey(dbType))
                return returnShortName ? mapping[dbType].Name : mapping[dbType].FullName;

            // The fallback is the short name "String" whatever value returnShortName has.
            return typeof(string).Name;
        }

        /// <summary>
        /// Collection system net type to DB Type.
        /// </summary>
        public static IDictionary<Type, DbType> NetType2DbTypeMapping
        {
            // Entries are set through the indexer, so a repeated key overwrites the earlier value
            // instead of throwing. This table is not the inverse of DbType2NetTypeMapping.
            // TimeSpan is absent here, although DbType.Time maps to TimeSpan there. Char goes to
            // StringFixedLength, which maps back to string rather than char.
            get
            {
                IDictionary<Type, DbType> mapping = new Dictionary<Type, DbType>();

                // Only typeof(object) itself matches this entry. A type not listed still gets
                // DbType.String even though every class derives from object.
                mapping[typeof(object)] = DbType.Object;

                mapping[typeof(Byte)] = DbType.Byte;
                mapping[typeof(SByte)] = DbType.SByte;
                mapping[typeof(Int16)] = DbType.Int16;
                mapping[typeof(UInt16)] = DbType.UInt16;
                mapping[typeof(Int32)] = DbType.Int32;
                mapping[typeof(UInt32)] = DbType.UInt32;
                mapping[typeof(Int64)] = DbType.Int64;
                mapping[typeof(UInt64)] = DbType.UInt64;

                mapping[typeof(Single)] = DbType.Single;
                mapping[typeof(Double)] = DbType.Double;
                mapping[typeof(Decimal)] = DbType.Decimal;
                mapping[typeof(Boolean)] = DbType.Boolean;
                mapping[typeof(String)] = DbType.String;
                // A single char is sent as a fixed-length string; there is no dedicated DbType for
                // it.
                mapping[typeof(Char)] = DbType.StringFixedLength;
                mapping[typeof(Guid)] = DbType.Guid;
                mapping[typeof(DateTime)] = DbType.DateTime;
                mapping[typeof(DateTimeOffset)] = DbType.DateTimeOffset;
                mapping[typeof(byte[])] = DbType.Binary;

                // Each nullable value type is listed beside its plain form so both resolve to the
                // same DbType. Without these lines, a property of type int? would be looked up as
                // Nullable<Int32> and fall to DbType.String.
                mapping[typeof(Byte?)] = DbType.Byte;
                mapping[typeof(SByte?)] = DbType.SByte;
                mapping[typeof(Int16?)] = DbType.Int16;
                mapping[typeof(UInt16?)] = DbType.UInt16;
                mapping[typeof(Int32?)] = DbType.Int32;
                mapping[typeof(UInt32?)] = DbType.UInt32;
                mapping[typeof(Int64?)] = DbType.Int64;
                mapping[typeof(UInt64?)] = DbType.UInt64;
                mapping[typeof(Single?)] = DbType.Single;
                mapping[typeof(Double?)] = DbType.Double;
                mapping[typeof(Decimal?)] = DbType.Decimal;
                mapping[typeof(Boolean?)] = DbType.Boolean;
                mapping[typeof(Char?)] = DbType.StringFixedLength;
                mapping[typeof(Guid?)] = DbType.Guid;
                mapping[typeof(DateTime?)] = DbType.DateTime;
                mapping[typeof(DateTimeOffset?)] = DbType.DateTimeOffset;

                return mapping;
            }
        }

        /// <summary>
        /// Collection Mapping from DB Type to System.Net Type.
        /// </summary>
        public static IDictionary<DbType, Type> DbType2NetTypeMapping
        {
            // Several DbTypes share one .NET type: AnsiString, AnsiStringFixedLength, String,
            // StringFixedLength and Xml all give string. Date, DateTime and DateTime2 give
            // DateTime, and Currency, Decimal and VarNumeric give decimal. Entries use Add, which
            // throws ArgumentException on a repeated key, so a duplicated line would make every
            // GetNetType call fail. Nullable types never come out of this table.
            get
            {
                IDictionary<DbType, Type> mapping = new Dictionary<DbType, Type>();

                mapping.Add(System.Data.DbType.AnsiString, typeof(string));
                mapping.Add(System.Data.DbType.AnsiStringFixedLength, typeof(string));
                mapping.Add(System.Data.DbType.Binary, typeof(byte[]));
                mapping.Add(System.Data.DbType.Boolean, typeof(bool));
                mapping.Add(System.Data.DbType.Byte, typeof(byte));
                mapping.Add(System.Data.DbType.Currency, typeof(decimal));
                mapping.Add(System.Data.DbType.Date, typeof(DateTime));
                mapping.Add(System.Data.DbType.DateTime, typeof(DateTime));
                mapping.Add(System.Data.DbType.DateTime2, typeof(DateTime));
                mapping.Add(System.Data.DbType.DateTimeOffset, typeof(DateTimeOffset));
                mapping.Add(System.Data.DbType.Decimal, typeof(decimal));
                mapping.Add(System.Data.DbType.Double, typeof(double));
                mapping.Add(System.Data.DbType.Guid, typeof(Guid));
                mapping.Add(System.Data.DbType.Int16, typeof(Int16));
                mapping.Add(System.Data.DbType.Int32, typeof(Int32));
                mapping.Add(System.Data.DbType.Int64, typeof(Int64));
                mapping.Add(System.Data.DbType.Object, typeof(object));
                mapping.Add(System.Data.DbType.SByte, typeof(sbyte));
                mapping.Add(System.Data.DbType.Single, typeof(float));
                mapping.Add(System.Data.DbType.String, typeof(string));
                mapping.Add(System.Data.DbType.StringFixedLength, typeof(string));
                mapping.Add(System.Data.DbType.Time, typeof(TimeSpan));
                mapping.Add(System.Data.DbType.UInt16, typeof(UInt16));
                mapping.Add(System.Data.DbType.UInt32, typeof(UInt32));
                mapping.Add(System.Data.DbType.UInt64, typeof(UInt64));
                mapping.Add(System.Data.DbType.VarNumeric, typeof(decimal));
                mapping.Add(System.Data.DbType.Xml, typeof(string));

                return mapping;
            }
        }

        /// <summary>
        /// Collection SQL Server DB Type to System.Net Type.
        /// </summary>
        public static IDictionary<System.Data.SqlDbType, Type> SqlDbType2NetTypeMapping
        {
            // This table is keyed by the SqlDbType enum, so it is indexed directly with no case
            // handling. TinyInt maps to Int16 and Real to double. Timestamp maps to byte[], not to
            // a date type. Char maps to char, while NChar and VarChar map to string. It is built
            // with Add, so a duplicate key throws on every get.
            get
            {
                IDictionary<System.Data.SqlDbType, Type> mapping = new Dictionary<SqlDbType, Type>();

                mapping.Add(System.Data.SqlDbType.BigInt, typeof(Int64));
                mapping.Add(System.Data.SqlDbType.Binary, typeof(byte[]));
                mapping.Add(System.Data.SqlDbType.Bit, typeof(bool));
                mapping.Add(System.Data.SqlDbType.Char, typeof(char));
                mapping.Add(System.Data.SqlDbType.Date, typeof(DateTime));
                mapping.Add(System.Data.SqlDbType.DateTime, typeof(DateTime));
                mapping.Add(System.Data.SqlDbType.DateTime2, typeof(DateTime));
                mapping.Add(System.Data.SqlDbType.DateTimeOffset, typeof(DateTimeOffset));
                mapping.Add(System.Data.SqlDbType.Decimal, typeof(decimal));
                mapping.Add(System.Data.SqlDbType.Float, typeof(double));
                mapping.Add(System.Data.SqlDbType.Image, typeof(byte[]));
                mapping.Add(System.Data.SqlDbType.Int, typeof(Int32));
                mapping.Add(System.Data.SqlDbType.Money, typeof(decimal));
                mapping.Add(System.Data.SqlDbType.NChar, typeof(string));
                mapping.Add(System.Data.SqlDbType.NText, typeof(string));
                mapping.Add(System.Data.SqlDbType.NVarChar, typeof(string));
                mapping.Add(System.Data.SqlDbType.Real, typeof(double));
                mapping.Add(System.Data.SqlDbType.SmallDateTime, typeof(DateTime));
                mapping.Add(System.Data.SqlDbType.SmallInt, typeof(Int16));
                mapping.Add(System.Data.SqlDbType.SmallMoney, typeof(decimal));
                mapping.Add(System.Data.SqlDbType.Structured, typeof(object));
                mapping.Add(System.Data.SqlDbType.Text, typeof(string));
                mapping.Add(System.Data.SqlDbType.Time, typeof(TimeSpan));
                mapping.Add(System.Data.SqlDbType.Timestamp, typeof(byte[]));
                mapping.Add(System.Data.SqlDbType.TinyInt, typeof(Int16));
                mapping.Add(System.Data.SqlDbType.Udt, typeof(object));
                mapping.Add(System.Data.SqlDbType.UniqueIdentifier, typeof(Guid));
                mapping.Add(System.Data.SqlDbType.VarBinary, typeof(byte[]));
                mapping.Add(System.Data.SqlDbType.VarChar, typeof(string));
                mapping.Add(System.Data.SqlDbType.Variant, typeof(object));
                mapping.Add(System.Data.SqlDbType.Xml, typeof(string));

                return mapping;
            }
        }

        /// <summary>
        /// Collection MySQL TYPE name to DB Type.
        /// </summary>
        public static IDictionary<MySql.Data.MySqlClient.MySqlDbType, Type> MySqlDbType2NetTypeMapping
        {
            // This table is keyed by MySqlDbType values from MySql.Data. The 24-bit Int24 and
            // UInt24 widen to Int32 and UInt32. Byte and UByte both give Byte, Float and Double
            // both give Double, and Year gives Int32. Every blob kind gives byte[], and every text
            // kind, along with Enum, Set and JSON, gives string. A duplicate key added here throws
            // on every get.
            get
            {
                IDictionary<MySql.Data.MySqlClient.MySqlDbType, Type> mapping = new Dictionary<MySql.Data.MySqlClient.MySqlDbType, Type>();

                mapping.Add(MySqlDbType.Binary, typeof(byte[]));
                mapping.Add(MySql.Data.MySqlClient.MySqlDbType.Bit, typeof(bool));
                mapping.Add(MySql.Data.MySqlClient.MySqlDbType.Blob, typeof(byte[]));
                mapping.Add(MySqlDbType.Byte, typeof(Byte));
                mapping.Add(MySqlDbType.Date, typeof(DateTime));
                mapping.Add(MySqlDbType.DateTime, typeof(DateTime));
                mapping.Add(MySqlDbType.Decimal, typeof(decimal));
                mapping.Add(MySqlDbType.Double, typeof(Double));
                mapping.Add(MySqlDbType.Enum, typeof(string));
                mapping.Add(MySqlDbType.Float, typeof(Double));
                mapping.Add(MySqlDbType.Geometry, typeof(object));
                mapping.Add(MySqlDbType.Guid, typeof(System.Guid));
                mapping.Add(MySqlDbType.Int16, typeof(Int16));
                mapping.Add(MySqlDbType.Int24, typeof(Int32));
                mapping.Add(MySqlDbType.Int32, typeof(Int32));
                mapping.Add(MySqlDbType.Int64, typeof(Int64));
                mapping.Add(MySqlDbType.JSON, typeof(string));
                mapping.Add(MySqlDbType.LongBlob, typeof(byte[]));
                mapping.Add(MySqlDbType.LongText, typeof(string));
                mapping.Add(MySqlDbType.MediumBlob, typeof(byte[]));
                mapping.Add(MySqlDbType.MediumText, typeof(string));
                mapping.Add(MySqlDbType.Newdate, typeof(DateTime));
                mapping.Add(MySqlDbType.NewDecimal, typeof(decimal));
                mapping.Add(MySqlDbType.Set, typeof(string));
                mapping.Add(MySqlDbType.String, typeof(string));
                mapping.Add(MySqlDbType.Text, typeof(string));
                mapping.Add(MySqlDbType.Time, typeof(TimeSpan));
                mapping.Add(MySqlDbType.Timestamp, typeof(DateTime));
                mapping.Add(MySqlDbType.TinyBlob, typeof(byte[]));
                mapping.Add(MySqlDbType.TinyText, typeof(string));
                mapping.Add(MySqlDbType.UByte, typeof(Byte));
                mapping.Add(MySqlDbType.UInt16, typeof(UInt16));
                mapping.Add(MySqlDbType.UInt24, typeof(UInt32));
                mapping.Add(MySqlDbType.UInt32, typeof(UInt32));
                mapping.Add(MySqlDbType.UInt64, typeof(UInt64));
                mapping.Add(MySqlDbType.VarBinary, typeof(byte[]));
                mapping.Add(MySqlDbType.VarChar, typeof(string));
                mapping.Add(MySqlDbType.VarString, typeof(string));
                mapping.Add(MySqlDbType.Year, typeof(Int32));

                return mapping;
            }
        }

        /// <summary>
        /// Collection ODP.NET TYPE name to DB Type.
        /// </summary>
        public static IDictionary<OracleDbType, Type> OracleDbType2NetTypeMapping
        {
            // This table is keyed by ODP.NET's OracleDbType. TimeStamp, TimeStampLTZ and
            // TimeStampTZ all map to DateTime, so the time-zone kinds get no separate .NET type.
            // IntervalDS maps to double, IntervalYM to Int32 and RefCursor to object. It is built
            // with Add, so a duplicate key throws on every get.
            get
            {
                IDictionary<OracleDbType, Type> mapping = new Dictionary<OracleDbType, Type>();

                mapping.Add(OracleDbType.BFile, typeof(byte[]));
                mapping.Add(OracleDbType.BinaryDouble, typeof(double));
                mapping.Add(OracleDbType.BinaryFloat, typeof(Single));
                mapping.Add(OracleDbType.Blob, typeof(byte[]));
                mapping.Add(OracleDbType.Boolean, typeof(bool));
                mapping.Add(OracleDbType.Byte, typeof(byte));
                mapping.Add(OracleDbType.Char, typeof(char));
                mapping.Add(OracleDbType.Clob, typeof(string));
                mapping.Add(OracleDbType.Date, typeof(DateTime));
                mapping.Add(OracleDbType.Decimal, typeof(decimal));
                mapping.Add(OracleDbType.Double, typeof(double));
                mapping.Add(OracleDbType.Int16, typeof(Int16));
                mapping.Add(OracleDbType.Int32, typeof(Int32));
                mapping.Add(OracleDbType.Int64, typeof(Int64));
                mapping.Add(OracleDbType.IntervalDS, typeof(double));
                mapping.Add(OracleDbType.IntervalYM, typeof(Int32));
                mapping.Add(OracleDbType.Long, typeof(string));
                mapping.Add(OracleDbType.LongRaw, typeof(byte[]));
                mapping.Add(OracleDbType.NChar, typeof(string));
                mapping.Add(OracleDbType.NClob, typeof(string));
                mapping.Add(OracleDbType.NVarchar2, typeof(string));
                mapping.Add(OracleDbType.Raw, typeof(byte[]));
                mapping.Add(OracleDbType.RefCursor, typeof(object));
                mapping.Add(OracleDbType.Single, typeof(Single));
                mapping.Add(OracleDbType.TimeStamp, typeof(DateTime));
                mapping.Add(OracleDbType.TimeStampLTZ, typeof(DateTime));
                mapping.Add(OracleDbType.TimeStampTZ, typeof(DateTime));
                mapping.Add(OracleDbType.Varchar2, typeof(string));
                mapping.Add(OracleDbType.XmlType, typeof(string));
                
                return mapping;
            }
        }

        /// <summary>
        /// Get system.net type by MS SQL database type string representation.
        /// </summary>
        /// <param name="msSqlDbType">Database type string representation provided by SqlTypeNames enum.</param>
        /// <returns></returns>
        public static Type GetNetTypeByMsSql(string msSqlDbType)
        {
            // The name table is rebuilt on each call and its keys are scanned linearly, not
            // hashed.
            IDictionary<string, System.Type> netTypeOfSqlTypeNameMap = SqlDbTypeName2NetTypeMapping;

            // Both sides are lowercased, so "NVarChar", "NVARCHAR" and "nvarchar" all find the
            // "nvarchar" entry, and the mixed-case key "Object" is reached as "object". Matching
            // is whole-string: "varchar(50)" or " int" finds nothing. msSqlDbType must not be
            // null, since ToLower is called on it. Keys must stay unique ignoring case, or which
            // one wins depends on dictionary enumeration order.
            string key = netTypeOfSqlTypeNameMap.Keys.Where(e => e.ToLower() == msSqlDbType.ToLower()).FirstOrDefault();
            // FirstOrDefault gives null when nothing matched. When a key was found, ContainsKey is
            // always true because the key came from this dictionary's own Keys.
            if (!string.IsNullOrWhiteSpace(key) && netTypeOfSqlTypeNameMap.ContainsKey(key))
                return netTypeOfSqlTypeNameMap[key];
            // Unmatched or unrecognised names come back as string.
            return typeof(string);
        }

        /// <summary>
        /// Get system.net type by MySQL database type.
        /// </summary>
        /// <param name="mySqlDbType">Database type string representation provided by MySql.Data.MySqlClient.MySqlDbTypeNames enum.</param>
        /// <returns></returns>
        public static Type GetNetTypeByMySql(string mySqlDbType)
        {
            // This is the same case-insensitive scan as GetNetTypeByMsSql, run over the MySQL name
            // table.
            IDictionary<string, System.Type> netTypeOfSqlTypeNameMap = MySqlDbTypeName2NetTypeMapping;

            // ToString on a string key returns the key itself. For example, "MediumText"
            // lowercases to "mediumtext" and yields string, and "TINYINT" yields Int16. A null
            // mySqlDbType throws from ToLower.
            string key = netTypeOfSqlTypeNameMap.Keys.Where(e => e.ToString().ToLower() == mySqlDbType.ToLower()).FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(key) && netTypeOfSqlTypeNameMap.ContainsKey(key))
                return netTypeOfSqlTypeNameMap[key];
            // Unmatched MySQL names fall back to string.
            return typeof(string);
        }

        /// <summary>
        /// Get system.net type by ODP.NET Oracle data base type.
        /// </summary>
        /// <param name="oracleDbType">Database type string representation provided by System.Data.OracleClient.OracleTypeNames enum.</param>
        /// <returns></returns>
        public static Type GetNetTypeByOracle(string oracleDbType)
        {
            // The Oracle name table is rebuilt here and searched the same way.
            IDictionary<string, System.Type> netTypeOfSqlTypeNameMap = OracleDbTypeName2NetTypeMapping;

            // "VARCHAR2" matches the key "Varchar2" and gives string, and "NUMBER" gives decimal.
            // A name carrying precision such as "number(10,2)" matches nothing. A null
            // oracleDbType throws from ToLower.
            string key = netTypeOfSqlTypeNameMap.Keys.Where(e => e.ToString().ToLower() == oracleDbType.ToLower()).FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(key) && netTypeOfSqlTypeNameMap.ContainsKey(key))
                return netTypeOfSqlTypeNameMap[key];
            // Unmatched Oracle names fall back to string.
            return typeof(string);
        }

        /// <summary>
        /// Get database type by MS SQL database type name string representation.
        /// </summary>
        /// <param name="sqlDbTypeName">Database type string representation provided by System.Data.SqlDbType enum.</param>
        /// <returns></returns>
        public static DbType GetDbTypeByMsSqlType(string sqlDbTypeName)
        {
            // The lookup is case-insensitive and whole-string, as in the other name lookups. For
            // example, "nvarchar" and "char" both give DbType.String, "datetime2" gives
            // DbType.DateTime2, and "timestamp" gives DbType.Binary. sqlDbTypeName must not be
            // null.
            IDictionary<string, System.Data.DbType> mapping = SqlDbTypeName2DbTypeMapping;
            string key = mapping.Keys.Where(e => e.ToLower() == sqlDbTypeName.ToLower()).FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(key) && mapping.ContainsKey(key))
                return mapping[key];
            // Any name not in the table is treated as DbType.String.
            return DbType.String;
        }

        /// <summary>
        /// Get database type by MySQL database type name string representation.
        /// </summary>
        /// <param name="mySqlTypeName">Database type string representation provided by MySqlDbTypeNames enum.</param>
        /// <returns></returns>
        public static DbType GetDbTypeByMySqlType(string mySqlTypeName)
        {
            // For example, "char" gives AnsiStringFixedLength here, unlike the SQL Server table,
            // while "tinyint" gives Int16 and "year" gives Int32. mySqlTypeName must not be null.
            IDictionary<string, System.Data.DbType> mapping = MySqlDbTypeName2DbTypeMapping;
            string key = mapping.Keys.Where(e => e.ToLower() == mySqlTypeName.ToLower()).FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(key) && mapping.ContainsKey(key))
                return mapping[key];
            // Any MySQL name not in the table is treated as DbType.String.
            return DbType.String;
        }

        /// <summary>
        /// Get database type by ODP.NET Oracle database type name string representation.
        /// </summary>
        /// <param name="oracleDbTypeName">Database type string representation provided by System.Data.OracleClient.OracleTypeNames enum.</param>
        /// <returns></returns>
        public static DbType GetDbTypeByOracleType(string oracleDbTypeName)
        {
            // For example, "FLOAT" and "Real" give DbType.Single, "XmlType" gives DbType.Xml, and
            // "TimeStampTZ" gives DbType.DateTime. oracleDbTypeName must not be null.
            IDictionary<string, System.Data.DbType> mapping = OracleDbTypeName2DbTypeMapping;
            string key = mapping.Keys.Where(e => e.ToLower() == oracleDbTypeName.ToLower()).FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(key) && mapping.ContainsKey(key))
                return mapping[key];
            // Any Oracle name not in the table is treated as DbType.String.
            return DbType.String;
        }

        /// <summary>
        /// Collection Mapping from Oracle DB Type to System.Net Type.
        /// </summary>
        public static IDictionary<string, Type> OracleDbTypeName2NetTypeMapping
        {
            // Besides the names used in OracleDbType2NetTypeMapping, this table adds keys that
            // table lacks: Integer, Number, Numeric, SmallInt, Float, Real, Rowid, Urowid and
            // Varchar. It holds the same 38 keys as OracleDbTypeName2DbTypeMapping, so a new name
            // belongs in both tables, or one of the two lookups will fall back. Keys are mixed
            // case, which is harmless because lookups lowercase them.
            get
            {
                IDictionary<string, Type> mapping = new Dictionary<string, Type>();

                mapping.Add("BFile", typeof(byte[]));
                mapping.Add("BinaryDouble", typeof(double));
                mapping.Add("BinaryFloat", typeof(float));
                mapping.Add("Blob", typeof(byte[]));
                mapping.Add("Boolean", typeof(bool));
                mapping.Add("Byte", typeof(byte));
                mapping.Add("Char", typeof(char));
                mapping.Add("Clob", typeof(string));
                mapping.Add("Date", typeof(DateTime));
                mapping.Add("Decimal", typeof(decimal));
                mapping.Add("Double", typeof(double));
                mapping.Add("Float", typeof(float));
                mapping.Add("Int16", typeof(Int16));
                mapping.Add("Int32", typeof(Int32));
                mapping.Add("Int64", typeof(Int64));
                mapping.Add("Integer", typeof(Int32));
                mapping.Add("IntervalDS", typeof(double));
                mapping.Add("IntervalYM", typeof(Int32));
                mapping.Add("Long", typeof(string));
                mapping.Add("LongRaw", typeof(byte[]));
                mapping.Add("NChar", typeof(string));
                mapping.Add("NClob", typeof(string));
                mapping.Add("Number", typeof(decimal));
                mapping.Add("Numeric", typeof(decimal));
                mapping.Add("NVarchar2", typeof(string));
                mapping.Add("Raw", typeof(byte[]));
                mapping.Add("Real", typeof(decimal));
                mapping.Add("RefCursor", typeof(Object));
                mapping.Add("Rowid", typeof(string));
                mapping.Add("Single", typeof(Single));
                mapping.Add("SmallInt", typeof(Int16));
                mapping.Add("TimeStamp", typeof(DateTime));
                mapping.Add("TimeStampLTZ", typeof(DateTime));
                mapping.Add("TimeStampTZ", typeof(DateTime));
                mapping.Add("Urowid", typeof(string));
                mapping.Add("Varchar", typeof(string));
                mapping.Add("Varchar2", typeof(string));
                mapping.Add("XmlType", typeof(string));

                return mapping;
            }
        }

        /// <summary>
        /// Collection  Mapping from Oracle DB Type to DB System.Data.DbType.
        /// </summary>
        public static IDictionary<string, DbType> OracleDbTypeName2DbTypeMapping
        {
            // This is a separate table from the .NET one, so a key's DbType and .NET type need not
            // correspond. "Real" gives Single here but decimal there, and "Char" gives String here
            // but char there. Every character kind, including Char, NChar, Long and the row-id
            // names, gives DbType.String, never an Ansi or fixed-length DbType.
            get
            {
                IDictionary<string, DbType> mapping = new Dictionary<string, DbType>();

                mapping.Add("BFile", DbType.Binary);
                mapping.Add("BinaryDouble", DbType.Double);
                mapping.Add("BinaryFloat", DbType.Single);
                mapping.Add("Blob", DbType.Binary);
                mapping.Add("Boolean", DbType.Boolean);
                mapping.Add("Byte", DbType.Byte);
                mapping.Add("Char", DbType.String);
                mapping.Add("Clob", DbType.String);
                mapping.Add("Date", DbType.Date);
                mapping.Add("Decimal", DbType.Decimal);
                mapping.Add("Double", DbType.Double);
                mapping.Add("Float", DbType.Single);
                mapping.Add("Int16", DbType.Int16);
                mapping.Add("Int32", DbType.Int32);
                mapping.Add("Int64", DbType.Int64);
                mapping.Add("Integer", DbType.Int32);
                mapping.Add("IntervalDS", DbType.Double);
                mapping.Add("IntervalYM", DbType.Int32);
                mapping.Add("Long", DbType.String);
                mapping.Add("LongRaw", DbType.Binary);
                mapping.Add("NChar", DbType.String);
                mapping.Add("NClob", DbType.String);
                mapping.Add("Number", DbType.Decimal);
                mapping.Add("Numeric", DbType.Decimal);
                mapping.Add("NVarchar2", DbType.String);
                mapping.Add("Raw", DbType.Binary);
                mapping.Add("Real", DbType.Single);
                mapping.Add("RefCursor", DbType.Object);
                mapping.Add("Rowid", DbType.String);
                mapping.Add("Single", DbType.Single);
                mapping.Add("SmallInt", DbType.Int16);
                mapping.Add("TimeStamp", DbType.DateTime);
                mapping.Add("TimeStampLTZ", DbType.DateTime);
                mapping.Add("TimeStampTZ", DbType.DateTime);
                mapping.Add("Urowid", DbType.String);
                mapping.Add("Varchar", DbType.String);
                mapping.Add("Varchar2", DbType.String);
                mapping.Add("XmlType", DbType.Xml);

                return mapping;
            }
        }

        /// <summary>
        /// Collection Mapping from SQL Server DB Type to System.Net Type.
        /// </summary>
        public static IDictionary<string, Type> SqlDbTypeName2NetTypeMapping
        {
            // Keys are lowercase SQL Server type names, plus the capitalised "Object" and the
            // extra key "signed", both of which give object, as do sql_variant, structured and
            // udt. The key set matches SqlDbTypeName2DbTypeMapping one for one. tinyint gives
            // Int16, real gives double, and timestamp gives byte[].
            get
            {
                IDictionary<string, Type> mapping = new Dictionary<string, Type>();

                mapping.Add("bigint", typeof(Int64));
                mapping.Add("binary", typeof(byte[]));
                mapping.Add("bit", typeof(bool));
                mapping.Add("char", typeof(char));
                mapping.Add("Object", typeof(Object));
                mapping.Add("date", typeof(DateTime));
                mapping.Add("datetime", typeof(DateTime));
                mapping.Add("datetime2", typeof(DateTime));
                mapping.Add("datetimeoffset", typeof(DateTimeOffset));
                mapping.Add("decimal", typeof(decimal));
                mapping.Add("float", typeof(double));
                mapping.Add("image", typeof(byte[]));
                mapping.Add("int", typeof(int));
                mapping.Add("money", typeof(decimal));
                mapping.Add("nchar", typeof(string));
                mapping.Add("ntext", typeof(string));
                mapping.Add("nvarchar", typeof(string));
                mapping.Add("real", typeof(double));
                mapping.Add("smalldatetime", typeof(DateTime));
                mapping.Add("smallint", typeof(Int16));
                mapping.Add("smallmoney", typeof(decimal));
                mapping.Add("sql_variant", typeof(Object));
                mapping.Add("structured", typeof(Object));
                mapping.Add("text", typeof(string));
                mapping.Add("time", typeof(TimeSpan));
                mapping.Add("timestamp", typeof(byte[]));
                mapping.Add("tinyint", typeof(Int16));
                mapping.Add("udt", typeof(Object));
                mapping.Add("uniqueidentifier", typeof(Guid));
                mapping.Add("varbinary", typeof(byte[]));
                mapping.Add("varchar", typeof(string));
                mapping.Add("signed", typeof(Object));
                mapping.Add("xml", typeof(string));

                return mapping;
            }
        }

        /// <summary>
        /// Collection  Mapping from MySQL DB Type to System.Net Type.
        /// </summary>
        public static IDictionary<string, Type> MySqlDbTypeName2NetTypeMapping
        {
            // Keys mix MySQL column type names (bigint, integer, smallint, numeric, tinyint) with
            // the lowercased names of the MySqlDbType members used above (int16, int24, uint32,
            // newdecimal, varstring). The key set matches MySqlDbTypeName2DbTypeMapping one for
            // one. "char" gives char, "tinyint" gives short, and "year" gives int.
            get
            {
                IDictionary<string, Type> mapping = new Dictionary<string, Type>();

                mapping.Add("bigint", typeof(Int64));
                mapping.Add("binary", typeof(byte[]));
                mapping.Add("bit", typeof(bool));
                mapping.Add("blob", typeof(byte[]));
                mapping.Add("char", typeof(char));
                mapping.Add("byte", typeof(byte));
                mapping.Add("date", typeof(DateTime));
                mapping.Add("datetime", typeof(DateTime));
                mapping.Add("decimal", typeof(decimal));
                mapping.Add("double", typeof(double));
                mapping.Add("enum", typeof(string));
                mapping.Add("float", typeof(double));
                mapping.Add("Object", typeof(Object));
                mapping.Add("guid", typeof(System.Guid));
                mapping.Add("int", typeof(int));
                mapping.Add("int24", typeof(int));
                mapping.Add("int16", typeof(short));
                mapping.Add("integer", typeof(int));
                mapping.Add("int32", typeof(int));
                mapping.Add("int64", typeof(Int64));
                mapping.Add("json", typeof(string));
                mapping.Add("longblob", typeof(byte[]));
                mapping.Add("longtext", typeof(string));
                mapping.Add("mediumblob", typeof(byte[]));
                mapping.Add("mediumtext", typeof(string));
                mapping.Add("newdate", typeof(DateTime));
                mapping.Add("newdecimal", typeof(decimal));
                mapping.Add("numeric", typeof(decimal));
                mapping.Add("real", typeof(double));
                mapping.Add("set", typeof(string));
                mapping.Add("string", typeof(string));
                mapping.Add("smallint", typeof(Int16));
                mapping.Add("text", typeof(string));
                mapping.Add("time", typeof(TimeSpan));
                mapping.Add("timestamp", typeof(DateTime));
                mapping.Add("tinyblob", typeof(byte[]));
                mapping.Add("tinyint", typeof(short));
                mapping.Add("tinytext", typeof(string));
                mapping.Add("ubyte", typeof(byte));
                mapping.Add("uint16", typeof(UInt16));
                mapping.Add("uint24", typeof(UInt32));
                mapping.Add("uint32", typeof(UInt32));
                mapping.Add("uint64", typeof(UInt64));
                mapping.Add("varbinary", typeof(byte[]));
                mapping.Add("varchar", typeof(string));
                mapping.Add("varstring", typeof(string));
                mapping.Add("year", typeof(int));

                return mapping;
            }
        }

        /// <summary>
        /// Collection  Mapping from SQL Server DB Type to DB System.Data.DbType.
        /// </summary>
        public static IDictionary<string, DbType> SqlDbTypeName2DbTypeMapping
        {
            // Every character type, char and nchar included, gives DbType.String, never AnsiString
            // or a fixed-length kind. money and smallmoney give Decimal rather than Currency.
            // tinyint gives Int16 rather than Byte, and timestamp gives Binary.
            get
            {
                IDictionary<string, DbType> mapping = new Dictionary<string, DbType>();

                mapping.Add("bigint", DbType.Int64);
                mapping.Add("binary", DbType.Binary);
                mapping.Add("bit", DbType.Boolean);
                mapping.Add("char", DbType.String);
                mapping.Add("Object", DbType.Object);
                mapping.Add("date", DbType.Date);
                mapping.Add("datetime", DbType.DateTime);
                mapping.Add("datetime2", DbType.DateTime2);
                mapping.Add("datetimeoffset", DbType.DateTimeOffset);
                mapping.Add("decimal", DbType.Decimal);
                mapping.Add("float", DbType.Double);
                mapping.Add("image", DbType.Binary);
                mapping.Add("int", DbType.Int32);
                mapping.Add("money", DbType.Decimal);
                mapping.Add("nchar", DbType.String);
                mapping.Add("ntext", DbType.String);
                mapping.Add("nvarchar", DbType.String);
                mapping.Add("real", DbType.Double);
                mapping.Add("smalldatetime", DbType.DateTime);
                mapping.Add("smallint", DbType.Int16);
                mapping.Add("smallmoney", DbType.Decimal);
                mapping.Add("sql_variant", DbType.Object);
                mapping.Add("structured", DbType.Object);
                mapping.Add("text", DbType.String);
                mapping.Add("time", DbType.Time);
                mapping.Add("timestamp", DbType.Binary);
                mapping.Add("tinyint", DbType.Int16);
                mapping.Add("udt", DbType.Object);
                mapping.Add("uniqueidentifier", DbType.Guid);
                mapping.Add("varbinary", DbType.Binary);
                mapping.Add("varchar", DbType.String);
                mapping.Add("signed", DbType.Object);
                mapping.Add("xml", DbType.Xml);

                return mapping;
            }
        }

        /// <summary>
        /// Collection Mapping from MySQL DB Type to DB System.Data.DbType.
        /// </summary>
        public static IDictionary<string, DbType> MySqlDbTypeName2DbTypeMapping
        {
            // Only "char" uses an Ansi type, AnsiStringFixedLength. Every other text, enum, set
            // and json name gives String. "newdate" gives DateTime while "date" gives Date.
            // Unsigned names give the UInt DbTypes, with "uint24" widened to UInt32. "byte" and
            // "ubyte" both give Byte.
            get
            {
                IDictionary<string, DbType> mapping = new Dictionary<string, DbType>();

                mapping.Add("bigint", DbType.Int64);
                mapping.Add("binary", DbType.Binary);
                mapping.Add("bit", DbType.Boolean);
                mapping.Add("blob", DbType.Binary);
                mapping.Add("char", DbType.AnsiStringFixedLength);
                mapping.Add("byte", DbType.Byte);
                mapping.Add("date", DbType.Date);
                mapping.Add("datetime", DbType.DateTime);
                mapping.Add("decimal", DbType.Decimal);
                mapping.Add("double", DbType.Double);
                mapping.Add("enum", DbType.String);
                mapping.Add("float", DbType.Double);
                mapping.Add("Object", DbType.Object);
                mapping.Add("guid", DbType.Guid);
                mapping.Add("int", DbType.Int32);
                mapping.Add("int24", DbType.Int32);
                mapping.Add("int16", DbType.Int16);
                mapping.Add("integer", DbType.Int32);
                mapping.Add("int32", DbType.Int32);
                mapping.Add("int64", DbType.Int64);
                mapping.Add("json", DbType.String);
                mapping.Add("longblob", DbType.Binary);
                mapping.Add("longtext", DbType.String);
                mapping.Add("mediumblob", DbType.Binary);
                mapping.Add("mediumtext", DbType.String);
                mapping.Add("newdate", DbType.DateTime);
                mapping.Add("newdecimal", DbType.Decimal);
                mapping.Add("numeric", DbType.Decimal);
                mapping.Add("real", DbType.Double);
                mapping.Add("set", DbType.String);
                mapping.Add("string", DbType.String);
                mapping.Add("smallint", DbType.Int16);
                mapping.Add("text", DbType.String);
                mapping.Add("time", DbType.Time);
                mapping.Add("timestamp", DbType.DateTime);
                mapping.Add("tinyblob", DbType.Binary);
                mapping.Add("tinyint", DbType.Int16);
                mapping.Add("tinytext", DbType.String);
                mapping.Add("ubyte", DbType.Byte);
                mapping.Add("uint16", DbType.UInt16);
                mapping.Add("uint24", DbType.UInt32);
                mapping.Add("uint32", DbType.UInt32);
                mapping.Add("uint64", DbType.UInt64);
                mapping.Add("varbinary", DbType.Binary);
                mapping.Add("varchar", DbType.String);
                mapping.Add("varstring", DbType.String);
                mapping.Add("year", DbType.Int32);

                return mapping;
            }
        }
    }
}
