/*
 * Maps a ConnectionServerInfo onto a ConnectionServer, copying its id, version, enabled flag,
 * external URL and cluster name. A null input is logged and returns null.
 */
using System;
using log4net;

namespace ZalriVio.Horizon.API.Rest
{
	public class ConnectionServerConverter : IConverter<ConnectionServer, ConnectionServerInfo>
	{
		private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.ConnectionServerConverter");

		public ConnectionServer Convert (ConnectionServerInfo connectionServerMonitorData)
		{
			if (connectionServerMonitorData == null)
			{
				m_log.Warn("ConnectionServerInfo is null, cannot convert to ConnectionServer object.");
				return null;
			}

			// ClusterGuid joins Id and Name with a backslash, so Id "cs1" and Name "srv" give
			// "cs1\srv". Name also fills serverAddress, and Fqhn fills FQDN.
			return new ConnectionServer { Id = connectionServerMonitorData.Id, 
										Name = connectionServerMonitorData.Name, 
										ClusterGuid = string.Format($"{connectionServerMonitorData.Id}\\{connectionServerMonitorData.Name}"), 
										Version = connectionServerMonitorData.Version, 
										serverAddress = connectionServerMonitorData.Name, 
										FQDN = connectionServerMonitorData.Fqhn, 
										Enabled = connectionServerMonitorData.Enabled, 
										ExternalURL = connectionServerMonitorData.ExternalUrl, 
										ClusterName = connectionServerMonitorData.ClusterName };
		}
	}
}
