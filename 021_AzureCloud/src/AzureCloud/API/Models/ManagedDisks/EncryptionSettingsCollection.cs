/*
 * Groups an enabled flag, a settings version string and a list of EncryptionSettingsElement
 * entries, each stored as given with no checks.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AzureCloud.API;
using AzureCloud.API.Utils;
using System.Collections.Generic;
using AzureCloud.API.Extensions;
using AzureCloud.API.Models.AppServices;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.SqlServers;
using AzureCloud.API.Models.Subscriptions;

namespace AzureCloud.API.Models.ManagedDisks
{
    public class EncryptionSettingsCollection
    {
        bool _enabled;
        string _encryptionSettingsVersion;
        /// <summary>
        /// Null until assigned, not an empty list, so callers must check before iterating. The
        /// setter keeps the caller's list reference, so later changes to that list show through
        /// this property.
        /// </summary>
        List<EncryptionSettingsElement> _encryptionSettings;

        public EncryptionSettingsCollection() {  }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
        public string EncryptionSettingsVersion
        {
            get { return _encryptionSettingsVersion; }
            set { _encryptionSettingsVersion = value; }
        }
        public List<EncryptionSettingsElement> EncryptionSettings
        {
            get { return _encryptionSettings; }
            set { _encryptionSettings = value; }
        }

    }
}
