// Stand-in for Oracle.ManagedDataAccess.Types.OracleDate: the project only names the type (IDatabase.DateTimeType).
namespace Oracle.ManagedDataAccess.Types
{
    public struct OracleDate
    {
    }
}
