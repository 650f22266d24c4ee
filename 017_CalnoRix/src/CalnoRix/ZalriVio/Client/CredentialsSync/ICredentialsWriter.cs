/*
 * Contract for writing, updating and reading key-chain credentials. The two write paths return
 * Tasks, while the read is synchronous.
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
    public interface ICredentialsWriter
    {
        /// <summary>
        /// Also takes the monitors' client managers, whereas UpdateCredentials takes only the
        /// items.
        /// </summary>
        Task WriteCredentials(IReadOnlyCollection<KeyChainItem> keyChainItems, IReadOnlyCollection<WcfDorveTiaClientManager> monitors);
        Task UpdateCredentials(IReadOnlyCollection<KeyChainItem> keyChainItems);
        /// <summary>
        /// Results are keyed by string, so two items with the same key cannot both appear.
        /// </summary>
        Dictionary<string, KeyChainItem> ReadCredentials();
    }
}
