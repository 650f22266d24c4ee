/*
 * Locates a secret by its URL together with the vault that holds it, the vault being kept as an
 * AzureDataStructures.StringSubResource. EncryptionSettingsElement uses this type for both of its
 * keys.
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
    public class KeyVaultAndSecretReference
    {
        /// <summary>
        /// Kept as a plain string and not parsed or checked as a URL.
        /// </summary>
        string _secretUrl;
        AzureDataStructures.StringSubResource _sourceVault;
        public KeyVaultAndSecretReference() { }

        public string SecretUrl
        {
            get { return _secretUrl; }
            set { _secretUrl = value; }
        }
        public AzureDataStructures.StringSubResource SourceVault
        {
            get { return _sourceVault; }
            set { _sourceVault = value; }
        }

    }
}
