/*
 * Two steps of a credential sync. First, collect status responses from other monitors
 * asynchronously, keyed by string. Then compare a list of statuses with an
 * IMostUpdateCredentialsManager to get the names that need updating.
 */
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using Calnorix.WCF.Framework;
using System.Threading.Tasks;
using Calnorix.WindowsCryptoKeyChain;
using System.Collections.Generic;
using ZalriVio.Client.Common;
using System.Security;
using Polly;
using CalnoRix.Enterprise.Exceptions;
using System.Runtime.Caching;
using log4net;
using CalnoRix.ZalriVio.Client.Sidecar.WrappedClients;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    public interface IMonitorsCredentialsSynchronizerHelper
    {
        Task<Dictionary<string, MonitorCredentialsStatusResponse>> GetOtherMonitorsCredentialsStatus();
        /// <summary>
        /// The manager is passed in as an argument rather than held, and the result is a list of
        /// string keys.
        /// </summary>
        List<string> GetNeededToUpdateCredentials(IMostUpdateCredentialsManager source, List<CredentialsStatus> monitorCredentials);
    }
}
