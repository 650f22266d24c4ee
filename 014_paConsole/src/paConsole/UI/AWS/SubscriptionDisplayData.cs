/*
 * Builds one row of the subscriptions grid from a subscription's data and a connection template.
 * The constructor clones the template connection and stamps it with this subscription's id, name,
 * object id, key chain ids and connect-via settings, so each row owns a separate connection
 * object. The grid binds its checkboxes to IsAdded and IsAvdEnabled.
 */
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;

namespace paConsole.UI.AWS
{
    /// <summary>
    /// A subscription row shown in the subscriptions grid.
    /// </summary>
    public class SubscriptionDisplayData
    {
        public SubscriptionDisplayData(SubscriptionData data, string connectionName, cuAzureConnectionTreeItem connection, string objectGuid, KeyChainItem[] keyChainItems, KeyedConfigurationCollection<HypervisorConnectViaSettings> connectVia)
        {
            DisplayName = data.Name;
            // The template is cloned so that setting per-subscription fields below leaves the
            // shared connection untouched.
            Connection = ConfigManager.CloneElement<cuAzureConnectionTreeItem>(connection);
            Connection.ObjectGuid = objectGuid;
            Connection.ServiceUrl = Connection.ServiceUrl;
            Connection.sName = connectionName;
            Connection.SubscriptionId = data.Id;
            Connection.SubscriptionOriginalName = data.Name;
            // A fresh collection replaces whatever key chain ids the clone carried, so only the
            // keys passed in remain.
            Connection.KeyChainIds = new KeyedConfigurationCollection<AzureKeyChainIdItem>();
            keyChainItems.Select(k => k.GetKey()).ToArray().ForEach(AddKeyChainId);
            Connection.ConnectVia = new KeyedConfigurationCollection<HypervisorConnectViaSettings>();
            // Each connect-via entry is added by key into a new collection owned by this row's
            // connection.
            foreach (KeyValuePair<string, HypervisorConnectViaSettings> item in connectVia)
            {
                Connection.ConnectVia.Add(item.Key, item.Value);
            }
        }

        public cuAzureConnectionTreeItem Connection { get; set; }

        public string DisplayName { get; set; }

        public bool IsAdded { get; set; }

        /// <summary>
        /// Stored inverted on the connection: checking AVD in the grid sets IsAvdCollectionDisabled
        /// to false, and unchecking sets it to true.
        /// </summary>
        public bool IsAvdEnabled
        {
            get { return !Connection.IsAvdCollectionDisabled; }
            set { Connection.IsAvdCollectionDisabled = !value; }
        }

        private void AddKeyChainId(string keyChainId)
        {
            Connection.KeyChainIds.Add(new AzureKeyChainIdItem { KeyChainId = keyChainId });
        }
    }
}
