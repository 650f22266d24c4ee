/*
 * Error codes for a credentials update, numbered explicitly from 1 to 7. A code therefore keeps
 * its integer value even if the member order changes.
 */
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using Calnorix.WCF.Framework;
using Calnorix.WindowsCryptoKeyChain;
using CalnoRix.ZalriVio.Client.CredentialsSync;
using Newtonsoft.Json;
using log4net;
using CalnoRix.Enterprise.Exceptions;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    public enum UpdateCredentialsErrorCode
    {
        /// <summary>
        /// No member is 0, so default(UpdateCredentialsErrorCode) matches none of the named codes.
        /// </summary>
        WrongCredentialsSite = 1,
        SiteNotFound = 2,
        WrongKeyChainItemType = 3,
        MissingCredentialsDomain = 4,
        FriendlyNameDuplicates = 5,
        EmptyFriendlyName = 6,
        MonitorPasswordIsMissing = 7,
    }
}
