using System;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client.Incidents.WSClient
{
    /// <summary>
    /// A descriptor for a service provider to be used for reporting incidents
    /// within ZalriVio organization
    /// </summary>
    public class IncidentServiceProvider
    {
        public string Address { get; set; }

        /// <summary>
        /// Used as strategy
        /// </summary>
        public IncidentServiceType ServiceType { get; set; }

        public int Priority { get; set; }

        /// <summary>
        /// Create a service proxy for the provider settings
        /// </summary>
        public virtual IIncidentDispatcher CreateService()
        {
            switch (this.ServiceType)
            {
                case IncidentServiceType.Offline:
                    return new IncidentOfflineService();
                case IncidentServiceType.WS:
                    return new IncidentsWSClientWrapper(Address);
                default:
                    throw new Exception("Unknown service type");
            }
        }

        /// <summary>
        /// The host part of a WS address, or an empty string.
        /// </summary>
        public string IncidentServerName
        {
            get
            {
                string serverName = "";
                try
                {
                    int serverNameStart = ServiceType == IncidentServiceType.WS ? Address.IndexOf("://") : -1;
                    if (serverNameStart > 0)
                    {
                        string[] addressParts = Address.Substring(serverNameStart + 3).Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
                        if (addressParts.Length > 0)
                            serverName = addressParts[0];
                    }
                }
                catch (Exception)
                {
                }
                return serverName;
            }
        }
    }
}
