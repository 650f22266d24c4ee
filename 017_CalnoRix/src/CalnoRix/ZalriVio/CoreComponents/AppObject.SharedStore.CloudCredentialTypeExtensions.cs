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
                // Any credential kind other than a service principal, including values added
                // later, maps to the user-assigned managed identity kind.
                case CloudCredentialType.ServicePrincipal:
                    return KeyChainCloudCredentialType.ServicePrincipal;
                case CloudCredentialType.UserAssignedMI:
                default:
                    return KeyChainCloudCredentialType.UserAssignedMI;
            }
        }

        public static CloudCredentialType ToConfigType(this KeyChainCloudCredentialType type)
        {
            switch (type)
            {
                case KeyChainCloudCredentialType.ServicePrincipal:
                    return CloudCredentialType.ServicePrincipal;
                // Mirrors the mapping above, so a round trip keeps both known kinds unchanged.
                case KeyChainCloudCredentialType.UserAssignedMI:
                default:
                    return CloudCredentialType.UserAssignedMI;
            }
        }
    }
}
