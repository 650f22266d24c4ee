/*
 * Pairs two KeyVaultAndSecretReference values, a disk encryption key and a key encryption key, as
 * one entry of EncryptionSettingsCollection.EncryptionSettings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AzureCloud.API;
using AzureCloud.API.Utils;
using AzureCloud.API.Extensions;
using AzureCloud.API.Models.AppServices;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.SqlServers;
using AzureCloud.API.Models.Subscriptions;

namespace AzureCloud.API.Models.ManagedDisks
{
    public class EncryptionSettingsElement
    {
        KeyVaultAndSecretReference _diskEncryptionKey;
        /// <summary>
        /// Independent of the disk key and null until set, so an element may carry only one of the
        /// two references.
        /// </summary>
        KeyVaultAndSecretReference _keyEncryptionKey;
        public EncryptionSettingsElement() {  }

        public KeyVaultAndSecretReference DiskEncryptionKey
        {
            get { return _diskEncryptionKey; }
            set { _diskEncryptionKey = value; }
        }
        public KeyVaultAndSecretReference KeyEncryptionKey
        {
            get { return _keyEncryptionKey; }
            set { _keyEncryptionKey = value; }
        }

    }
}
