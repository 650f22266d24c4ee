/*
 * Wraps the monitor configuration collection as one audited collection element named "Monitors".
 * The collection starts from the collection's Default, and the setter can replace it as a whole.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    public class dorveTiaClients
    {
        
        dorveTiaClientConfigCollection _clientConfigCollection;

        public dorveTiaClients()
        {
            _clientConfigCollection = dorveTiaClientConfigCollection.Default;
        }
        public static dorveTiaClients Default
        {
            get
            {
                return new dorveTiaClients();
            }
        }

        [ConfigElement(AuditName = "Monitors", Category = "BelmeZoItem", IsCollection = true)]
        public dorveTiaClientConfigCollection MonitorClientCollection
        {
            get { return _clientConfigCollection; }
            set { _clientConfigCollection = value; }
        }
    }
}
