using log4net;
namespace Incidents.Server.Lib
{


    /// <summary>
    /// This is the interface to return Sql config for a friendly Dbname
    /// </summary>
    public interface ISqlConnectionsCache
    {
        /// <summary>
        /// Returns the SQL connection string for a friendly database name.
        /// </summary>
        string GetSqlConnectionString(string sDBFriendlyName);
    }
}
