/*
 * Tracks the most recently updated version of each credential, as reported by nodes. Status
 * arrives per node id, and lookups are per credential string.
 */
using System.Collections.Concurrent;
using log4net;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Configuration;
using CalnoRix.ZalriVio.Client.CredentialsSync;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Configuration.Common.Client;
using Calnorix.WindowsCryptoKeyChain;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    public interface IMostUpdateCredentialsManager
    {
        MostUpdatedCredential GetMostUpdatedCredentials(string credentials);
        void Clear();
        /// <summary>
        /// Takes one node's whole status response at a time, identified by the node id string.
        /// </summary>
        void UpdateMostUpdatedCredentialsStatus(string nodeId, MonitorCredentialsStatusResponse monitorCredentialsStatus);
        void ReportCredentials();
    }
}
