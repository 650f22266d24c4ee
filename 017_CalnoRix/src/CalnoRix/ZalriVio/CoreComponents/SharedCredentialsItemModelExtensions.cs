/*
 * Converts a key-chain item into the shared-credentials configuration model.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    using global::ZalriVio.ConfigurationModels.Models.SharedCredentials;
    using global::ZalriVio.Common.Enums;
    using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

    public static class SharedCredentialsItemModelExtensions
    {
        public static SharedCredentialsItemModel ToSharedCredentialsItemModel(this KeyChainItem keyChainItem)
        {
            // Fields are passed by constructor position, so their order must follow the model's
            // parameter list, and every field except the cloud credential type is copied
            // unchanged.
            return new SharedCredentialsItemModel(
                keyChainItem.Key,
                keyChainItem.UserName,
                keyChainItem.UserDomain,
                keyChainItem.MonitorId,
                keyChainItem.TimeStamp,
                keyChainItem.FriendlyName,
                keyChainItem.IsCloud,
                keyChainItem.CloudCredentialType.ToConfigType(),
                keyChainItem.IsSSH,
                keyChainItem.SiteId,
                keyChainItem.IsAssociatedWithDeletedSite,
                keyChainItem.IsShared,
                keyChainItem.CopiedFrom,
                keyChainItem.IsRedundante);
        }
    }
}
