using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace libSecureStream
{
    /// <summary>
    /// The one way the program opens database connections and runs commands.
    /// </summary>
    public static class SecureSQLAccess
    {
        public static SqlConnection CreateSqlConnection(string connectionString)
        {
            return new SqlConnection(connectionString);
        }

        public static OleDbConnection CreateOleDbConnection(string connectionString)
        {
            return new OleDbConnection(connectionString);
        }

        public static int ExecuteNonQuery(DbCommand command)
        {
            return command.ExecuteNonQuery();
        }

        public static object ExecuteScalar(DbCommand command)
        {
            return command.ExecuteScalar();
        }

        public static int Fill(DbDataAdapter adapter, DataSet dataSet)
        {
            return adapter.Fill(dataSet);
        }
    }
}
