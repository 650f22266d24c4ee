/*
 * Declares one operation that updates the credentials belonging to a whole site.
 */
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using Calnorix.WCF.Framework;
using Calnorix.WindowsCryptoKeyChain;
using ZalriVio.Client.Common;
using System.Security;
using Polly;
using CalnoRix.Enterprise.Exceptions;
using System.Runtime.Caching;
using log4net;
using CalnoRix.ZalriVio.Client.Sidecar.WrappedClients;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    public interface ICopyCredentialsManager
    {
        /// <summary>
        /// It takes no arguments and returns nothing, so callers get no result to check.
        /// </summary>
        void UpdateCredentialsThatBelongsToSiteAll();
    }
}
