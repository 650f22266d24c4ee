/*
 * Groups a username and a key chain id with a keyed collection of gateway entries.
 * SynchronizeChanges copies the two scalar values directly. It then passes both gateway
 * collections to a merge helper, and the helper's result replaces Gateways.
 */
using System.Collections.Generic;
using CalnoRix.Configuration;


namespace CalnoRix.ZalriVio.Client.Folders
{
    public class HorizonUagSettings
    {
        private string _username;

        private string _keyChainId;

        private CalnoRix.Configuration.KeyedConfigurationCollection<HorizonGatewaySettings> _gateways;

        public HorizonUagSettings()
        {
        }

        [ConfigAttribute]
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        [ConfigAttribute]
        public string KeyChainId
        {
            get { return _keyChainId; }
            set { _keyChainId = value; }
        }

        /// <summary>
        /// Marked as a collection element, so each gateway is stored as a keyed item under the
        /// HorizonUag category.
        /// </summary>
        [ConfigElement(AuditName = "DataCollector", Category = "HorizonUag", IsCollection = true)]
        public CalnoRix.Configuration.KeyedConfigurationCollection<HorizonGatewaySettings> Gateways
        {
            get { return _gateways; }
            set { _gateways = value; }
        }

        public void SynchronizeChanges(HorizonUagSettings copy)
        {
            Username = copy.Username;
            KeyChainId = copy.KeyChainId;
            // The copy's collection is cast to an IDictionary keyed by string, and the cast throws
            // InvalidCastException if the collection does not implement that interface. The
            // callback applies a source gateway's values onto the target gateway handed to it.
            Gateways = global::FolderTreeSync.ChangesetMerger.SyncFromDictionary<HorizonGatewaySettings, HorizonGatewaySettings>(Gateways, (IDictionary<string, HorizonGatewaySettings>)copy.Gateways, (target, key, source) => { target.SynchronizeChanges(source); });
        }
    }
}
