/*
 * Maps shared-credential data between the core SharedCredentialsItemModel, the keychain's
 * KeyChainItem and two legacy config element types. Shared elements and plain credential elements
 * share one field layout but are told apart only by the isShared value each converter sets. The
 * collection overloads convert the values of a legacy keyed collection one by one through the
 * matching element converter. FillFromModel runs the other way and writes a core model back into a
 * shared legacy element, so edits reach the legacy store.
 */
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.Credentials;

namespace CalnoRix.ZalriVio.CoreComponents.Legacy
{
    public static class SharedCredentialsExtensions
    {
        /// <summary>
        /// Of the credentials, only the domain and user name are set on the new sxCredentials; all
        /// other fields come straight from the model. The cloud credential type passes through
        /// ToKeyChainType because the keychain and the model use different enum types.
        /// </summary>
        public static KeyChainItem ConvertToKeyChainItem(this SharedCredentialsItemModel item)
        {
            var credentials = new sxCredentials
            {
                UserDomain = item.Domain,
                UserName = item.UserName,
            };

            return new KeyChainItem
            {
                FriendlyName = item.FriendlyName,
                Key = item.Key,
                Creds = credentials,
                IsCloud = item.IsCloud,
                CloudCredentialType = item.CloudCredentialType.ToKeyChainType(),
                MonitorId = item.MonitorId,
                TimeStamp = item.TimeStamp,
                IsShared = item.IsShared,
                IsSSH = item.IsSSH,
                SiteId = item.SiteId,
                IsAssociatedWithDeletedSite = item.IsAssociatedWithDeletedSite,
                CopiedFrom = item.CopiedFrom,
                IsRedundante = item.IsRedundante
            };
        }

        /// <summary>
        /// Reads UserName and UserDomain from the keychain item itself rather than from its Creds.
        /// The cloud credential type passes through ToConfigType back into the model's type.
        /// </summary>
        public static SharedCredentialsItemModel ToModel(this KeyChainItem keyChainItem)
        {
            return new SharedCredentialsItemModel(
                key: keyChainItem.Key,
                userName: keyChainItem.UserName,
                domain: keyChainItem.UserDomain,
                monitorId: keyChainItem.MonitorId,
                timeStamp: keyChainItem.TimeStamp,
                friendlyName: keyChainItem.FriendlyName,
                isCloud: keyChainItem.IsCloud,
                cloudCredentialType: keyChainItem.CloudCredentialType.ToConfigType(),
                isSSH: keyChainItem.IsSSH,
                siteId: keyChainItem.SiteId,
                isAssociatedWithDeletedSite: keyChainItem.IsAssociatedWithDeletedSite,
                isShared: keyChainItem.IsShared,
                copiedFrom: keyChainItem.CopiedFrom,
                isRedundante: keyChainItem.IsRedundante
            );
        }

        /// <summary>
        /// Keys of the pairs are dropped and each value is converted. Select is deferred, so
        /// conversion happens only when the result is enumerated, and again each time it is
        /// enumerated.
        /// </summary>
        public static IEnumerable<SharedCredentialsItemModel> ToModel(this SharedCredentialConfigCollection legacyCollection)
        {
            return legacyCollection.Select(kvp => kvp.Value.ToModel());
        }

        /// <summary>
        /// Same pattern for plain credential elements, whose converter marks every result as not
        /// shared.
        /// </summary>
        public static IEnumerable<SharedCredentialsItemModel> ToModel(this CredentialsConfig credentialsConfig)
        {
            return credentialsConfig.Select(kvp => kvp.Value.ToModel());
        }

        /// <summary>
        /// isShared is fixed to true whatever the element holds, because the element comes from the
        /// shared-credentials collection. The cloud credential type is copied as is, with no
        /// conversion, unlike the keychain paths.
        /// </summary>
        public static SharedCredentialsItemModel ToModel(this SharedCredentialConfigElement legacyItem)
        {
            return new SharedCredentialsItemModel(
                key: legacyItem.Key,
                userName: legacyItem.UserName,
                domain: legacyItem.Domain,
                monitorId: legacyItem.MonitorId,
                timeStamp: legacyItem.TimeStamp,
                friendlyName: legacyItem.FriendlyName,
                isCloud: legacyItem.IsCloud,
                cloudCredentialType: legacyItem.CloudCredentialType,
                isSSH: legacyItem.IsSSH,
                siteId: legacyItem.SiteId,
                isAssociatedWithDeletedSite: legacyItem.IsAssociatedWithDeletedSite,
                isShared: true,
                copiedFrom: legacyItem.CopiedFrom,
                isRedundante: legacyItem.IsRedundante
            );
        }

        /// <summary>
        /// Mirror of the shared-element converter with isShared fixed to false, so a credential's
        /// shared state depends on which legacy collection it was read from.
        /// </summary>
        public static SharedCredentialsItemModel ToModel(this CredentialConfigElement legacyItem)
        {
            return new SharedCredentialsItemModel(
                key: legacyItem.Key,
                userName: legacyItem.UserName,
                domain: legacyItem.Domain,
                monitorId: legacyItem.MonitorId,
                timeStamp: legacyItem.TimeStamp,
                friendlyName: legacyItem.FriendlyName,
                isCloud: legacyItem.IsCloud,
                cloudCredentialType: legacyItem.CloudCredentialType,
                isSSH: legacyItem.IsSSH,
                siteId: legacyItem.SiteId,
                isAssociatedWithDeletedSite: legacyItem.IsAssociatedWithDeletedSite,
                isShared: false,
                copiedFrom: legacyItem.CopiedFrom,
                isRedundante: legacyItem.IsRedundante
            );
        }

        /// <summary>
        /// Copies every field but IsShared, so a model with IsShared false written into a shared
        /// element reads back through ToModel as shared, with IsShared true.
        /// </summary>
        public static void FillFromModel(this SharedCredentialConfigElement legacyModel, SharedCredentialsItemModel model)
        {
            legacyModel.Key = model.Key;
            legacyModel.UserName = model.UserName;
            legacyModel.Domain = model.Domain;
            legacyModel.MonitorId = model.MonitorId;
            legacyModel.TimeStamp = model.TimeStamp;
            legacyModel.FriendlyName = model.FriendlyName;
            legacyModel.IsCloud = model.IsCloud;
            legacyModel.CloudCredentialType = model.CloudCredentialType;
            legacyModel.IsSSH = model.IsSSH;
            legacyModel.SiteId = model.SiteId;
            legacyModel.IsAssociatedWithDeletedSite = model.IsAssociatedWithDeletedSite;
            legacyModel.CopiedFrom = model.CopiedFrom;
            legacyModel.IsRedundante = model.IsRedundante;
        }
    }
}
