/*
 * Keeps running, thread-safe tallies of data sources, broken down by item type and by inbound
 * versus outbound connection. Callers pass a numeric type code that is cast to eItemType, plus a
 * ConnectionType, to Increment or Decrement. Every change goes through Interlocked, so threads
 * that share one instance can update the counts concurrently. Reset sets every counter back to
 * zero.
 */
using CalnoRix.ZalriVio.ConfigurationModels.DataContract;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    public class DataSourcesTypesNumbers
    {
        /// <summary>
        /// The counters are public fields so that they can be passed by ref to Interlocked; callers
        /// that change them directly bypass that atomicity.
        /// </summary>
        public int Computers;
        public int OutboundComputers;
        public int OutboundExtensions;
        public int Hypervisors;
        public int XDSites;
        public int Cloud;
        public int NetScaler;
        /// <summary>
        /// Counts every positive type code that was added, including codes that match none of the
        /// switch cases below.
        /// </summary>
        public int Total;

        public DataSourcesTypesNumbers()
        {
        }

        public void Increment(int typeCode, ConnectionType connectionType)
        {
            // Zero or negative codes change no counter, not even Total.
            if (typeCode <= 0)
            {
                return;
            }
            // Total is raised before the type is looked at, so an unrecognised positive code still
            // counts toward it.
            System.Threading.Interlocked.Increment(ref Total);

            eItemType itemType = (eItemType)typeCode;

            switch (itemType)
            {
                case eItemType.Computer:
                    // Any connection type other than Inbound, not only Outbound, is counted as an
                    // outbound computer.
                    if (connectionType == ConnectionType.Inbound) System.Threading.Interlocked.Increment(ref Computers);
                    else System.Threading.Interlocked.Increment(ref OutboundComputers);
                    break;
                case eItemType.Hypervisor:
                    System.Threading.Interlocked.Increment(ref Hypervisors);
                    break;
                case eItemType.XDSite:
                    System.Threading.Interlocked.Increment(ref XDSites);
                    break;
                // AWS and Azure connections share the single Cloud counter.
                case eItemType.AwsConnection:
                    System.Threading.Interlocked.Increment(ref Cloud);
                    break;
                case eItemType.AzureConnection:
                    System.Threading.Interlocked.Increment(ref Cloud);
                    break;
                case eItemType.NetScalerConnection:
                    System.Threading.Interlocked.Increment(ref NetScaler);
                    break;
            }

            // Outbound computers are kept apart from the extensions. For example, an outbound
            // Hypervisor raises Total, Hypervisors and OutboundExtensions by one each, while an
            // outbound Computer raises only Total and OutboundComputers.
            if (connectionType == ConnectionType.Outbound && itemType != eItemType.Computer)
            {
                System.Threading.Interlocked.Increment(ref OutboundExtensions);
            }
        }

        public void Decrement(int typeCode, ConnectionType connectionType)
        {
            if (typeCode <= 0)
            {
                return;
            }
            // Decrement mirrors Increment's guard and lowers Total first. Nothing stops a counter
            // from going below zero if it is decremented more often than it was incremented.
            System.Threading.Interlocked.Decrement(ref Total);

            switch ((eItemType)typeCode)
            {
                case eItemType.Computer:
                    if (connectionType == ConnectionType.Inbound)
                        System.Threading.Interlocked.Decrement(ref Computers);
                    else
                        System.Threading.Interlocked.Decrement(ref OutboundComputers);
                    break;
                case eItemType.Hypervisor:
                    System.Threading.Interlocked.Decrement(ref Hypervisors);
                    // Here OutboundExtensions is lowered only for the item types named in these
                    // cases; an unlisted outbound code lowers Total alone.
                    if (connectionType == ConnectionType.Outbound)
                        System.Threading.Interlocked.Decrement(ref OutboundExtensions);
                    break;
                case eItemType.XDSite:
                    System.Threading.Interlocked.Decrement(ref XDSites);
                    if (connectionType == ConnectionType.Outbound)
                        System.Threading.Interlocked.Decrement(ref OutboundExtensions);
                    break;
                case eItemType.AwsConnection:
                    System.Threading.Interlocked.Decrement(ref Cloud);
                    if (connectionType == ConnectionType.Outbound)
                        System.Threading.Interlocked.Decrement(ref OutboundExtensions);
                    break;
                case eItemType.AzureConnection:
                    System.Threading.Interlocked.Decrement(ref Cloud);
                    if (connectionType == ConnectionType.Outbound)
                        System.Threading.Interlocked.Decrement(ref OutboundExtensions);
                    break;
                case eItemType.NetScalerConnection:
                    System.Threading.Interlocked.Decrement(ref NetScaler);
                    if (connectionType == ConnectionType.Outbound)
                        System.Threading.Interlocked.Decrement(ref OutboundExtensions);
                    break;
            }
        }

        /// <summary>
        /// Each field is swapped to zero in its own atomic step, so an update that lands between
        /// two exchanges survives in a counter already cleared.
        /// </summary>
        public void Reset()
        {
            // RACE CONDITIONS mostly avoided by making a local copy of each value and then resetting
            int total = System.Threading.Interlocked.Exchange(ref Total, 0);
            int computers = System.Threading.Interlocked.Exchange(ref Computers, 0);
            int outboundComputers = System.Threading.Interlocked.Exchange(ref OutboundComputers, 0);
            int outboundExtensions = System.Threading.Interlocked.Exchange(ref OutboundExtensions, 0);
            int hypervisors = System.Threading.Interlocked.Exchange(ref Hypervisors, 0);
            int xdsites = System.Threading.Interlocked.Exchange(ref XDSites, 0);
            int cloud = System.Threading.Interlocked.Exchange(ref Cloud, 0);
            int netscaler = System.Threading.Interlocked.Exchange(ref NetScaler, 0);
        }

    }
}
