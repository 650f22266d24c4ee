/*
 * Turns a connection-server monitor record into a ConnectionHealthInfo that holds the connection
 * count, status and certificate validity and expiry. A null record is logged as a warning and
 * yields null.
 */
using System;
using log4net;
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Rest;
using HorizonRestProvider.HorizonObjectsData;

namespace HorizonDataServices
{
	internal class ConnectionServerMonitorConverter : IConverter<ConnectionHealthInfo, ConnectionServerMonitorInfo>
	{
		private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.ConnectionServerConverter");

		public ConnectionHealthInfo Convert (ConnectionServerMonitorInfo connectionServerMonitor)
		{
			if (connectionServerMonitor == null)
			{
				m_log.Warn("ConnectionServerMonitor not found");
				return null;
			}

			var csMonitor = new ConnectionHealthInfo {ConnectionCount = connectionServerMonitor.ConnectionCount, Status = connectionServerMonitor.Status};

			// Without a certificate, both validity flags are false and the expiry is
			// DateTime.MinValue, so callers see a missing certificate as invalid rather than
			// getting null.
			if (connectionServerMonitor.Certificate == null)
			{
				csMonitor.Valid = false;
				csMonitor.CertificateValid = false;
				csMonitor.CertificateValidTo = DateTime.MinValue;
			}
			else
			{
				csMonitor.Valid = connectionServerMonitor.Certificate.Valid;
				csMonitor.CertificateValid = connectionServerMonitor.Certificate.Valid;
				// ValidTo is read as milliseconds since the Unix epoch and stored as a UTC
				// DateTime.
				csMonitor.CertificateValidTo = DateTimeOffset.FromUnixTimeMilliseconds(connectionServerMonitor.Certificate.ValidTo).UtcDateTime;
			}

			return csMonitor;
		}
	}
}
