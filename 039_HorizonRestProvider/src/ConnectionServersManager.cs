using System;
using System.Collections.Generic;
using System.Reflection;
using ZalriVio.Horizon.API;
using HorizonRestProvider.HorizonObjectsData;
using log4net;

namespace HorizonRestProvider
{
    /// <summary>
    /// Builds ConnectionServer records from the configured servers the client fetched, joined with
    /// their monitor data (found by id, else by name) and the license of the pod.
    /// </summary>
    public class ConnectionServersManager
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public Result<List<ConnectionServer>> GetConnectionServers(RestHorizonClient restHorizonClient)
        {
            var connectionServers = new List<ConnectionServer>();
            try
            {
                var restHorizonData = restHorizonClient.RestHorizonData;
                var license = restHorizonData.LicenseInfo?.ObjectsList?.Find(l => l != null);
                foreach (var serverInfo in restHorizonData.ConnectionServers.ObjectsList)
                {
                    var connectionServer = Convert(serverInfo);
                    var monitorInfo = restHorizonData.ConnectionServersMonitorInfo?.ObjectsList?.Find(m => m.Id == serverInfo.Id)
                                      ?? restHorizonData.ConnectionServersMonitorInfo?.ObjectsList?.Find(m => m.Name == serverInfo.Name);
                    if (monitorInfo != null)
                    {
                        connectionServer.ConnectionServerHealthStatus = monitorInfo.Status;
                        connectionServer.TotalConnections = monitorInfo.ConnectionCount;
                        connectionServer.certificateValid = monitorInfo.Certificate?.Valid ?? false;
                        connectionServer.Valid = connectionServer.certificateValid;
                        connectionServer.CertificateExpirationDate = monitorInfo.Certificate == null
                            ? DateTime.MinValue
                            : DateTimeOffset.FromUnixTimeMilliseconds(monitorInfo.Certificate.ValidTo).UtcDateTime;
                    }
                    if (license != null)
                    {
                        connectionServer.licensed = license.Licensed;
                        connectionServer.LicenseExpirationDate = DateTimeOffset.FromUnixTimeMilliseconds(license.ExpirationTime).UtcDateTime;
                        connectionServer.DesktopLaunchingEnabled = license.DesktopPoolLaunchEnabled;
                        connectionServer.ApplicationLaunchingEnabled = license.ApplicationPoolLaunchEnabled;
                        connectionServer.InstantCloneEnabled = license.InstantCloneEnabled;
                        connectionServer.HelpDeskEnabled = license.HelpDeskEnabled;
                        connectionServer.LicenseUsageModel = license.UsageModel;
                        connectionServer.LicenseMode = license.LicenseMode;
                        connectionServer.licenseHealth = license.LicenseHealth;
                    }
                    connectionServers.Add(connectionServer);
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to get connection servers-{ex}");
                return new Result<List<ConnectionServer>> { IsSuccess = false, ErrorMessage = ex.Message, Data = connectionServers };
            }

            return new Result<List<ConnectionServer>> { IsSuccess = true, Data = connectionServers };
        }

        public ConnectionServer Convert(ConnectionServerInfo serverInfo)
        {
            return new ConnectionServer
            {
                Id = serverInfo.Id,
                Name = serverInfo.Name,
                ClusterGuid = $"{serverInfo.Id}\\{serverInfo.Name}",
                Version = serverInfo.Version,
                serverAddress = serverInfo.Name,
                FQDN = serverInfo.Fqhn,
                Enabled = serverInfo.Enabled,
                ExternalURL = serverInfo.ExternalUrl
            };
        }
    }
}
