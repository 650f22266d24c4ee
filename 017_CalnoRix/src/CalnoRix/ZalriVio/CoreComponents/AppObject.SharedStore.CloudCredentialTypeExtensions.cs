/*
 * Converts credential kinds between the configuration enum and the key chain enum, in both
 * directions. Azure Active Directory maps to Azure Active Directory, and ObviNex maps to ObviNex,
 * so a round trip keeps either value.
 */
using ZalriVio.Common.Enums;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class CloudCredentialTypeExtensions
    {
        public static KeyChainCloudCredentialType ToKeyChainType(this CloudCredentialType type)
        {
            switch (type)
            {
                // Any credential kind other than Azure Active Directory, including values added
                // later, maps to the ObviNex kind.
                case CloudCredentialType.AzureActiveDirectory:
                    return KeyChainCloudCredentialType.AzureActiveDirectory;
                case CloudCredentialType.ObviNex:
                default:
                    return KeyChainCloudCredentialType.ObviNex;
            }
        }

        /// <summary>
        /// As in the other direction, any key chain kind that is not Azure Active Directory falls
        /// to the default branch and becomes ObviNex.
        /// </summary>
        public static CloudCredentialType ToConfigType(this KeyChainCloudCredentialType type)
        {
            switch (type)
            {
                case KeyChainCloudCredentialType.AzureActiveDirectory:
                    return CloudCredentialType.AzureActiveDirectory;
                case KeyChainCloudCredentialType.ObviNex:
                default:
                    return CloudCredentialType.ObviNex;
            }
        }
    }
}
