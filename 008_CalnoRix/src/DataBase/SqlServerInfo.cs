using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;

namespace CalnoRix.DataBase
{
    /// <summary>
    /// A SQL Server instance found on the network.
    /// </summary>
    public class SqlServerInfo
    {
        public SqlServerInfo(string serverName, string instanceName)
        {
            ServerName = serverName;
            InstanceName = instanceName ?? string.Empty;
        }

        public string ServerName { get; private set; }

        /// <summary>
        /// Empty for a default instance.
        /// </summary>
        public string InstanceName { get; private set; }

        /// <summary>
        /// The instances that answer the SQL Server Browser's broadcast.
        /// </summary>
        public static SqlServerInfo[] Seek()
        {
            List<SqlServerInfo> servers = new List<SqlServerInfo>();
            using (DataTable table = SqlDataSourceEnumerator.Instance.GetDataSources())
            {
                foreach (DataRow row in table.Rows)
                    servers.Add(new SqlServerInfo(Convert.ToString(row["ServerName"]), Convert.ToString(row["InstanceName"])));
            }
            return servers.ToArray();
        }

        /// <summary>
        /// "server" or "server\instance", as a connection string names it.
        /// </summary>
        public override string ToString()
        {
            return InstanceName.Length == 0 ? ServerName : ServerName + @"\" + InstanceName;
        }
    }
}
