/*
 * Represents a clustered host as a hypervisor resource record of the Hosts entity type, whose
 * identity is a fixed prefix followed by its Name property.
 */
using CalnoRix.ZalriVio.Infrastructure;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class ClusteredHostRecord : paHypervisorResourceRecord
    {
        public ClusteredHostRecord(HypervisorResourceCreationParam p) : base(p)
        {
        }

        public override eEntityType EntityType
        {
            get
            {
                return eEntityType.Hosts;
            }
        }

        public override string Identity
        {
            get
            {
                // A missing Name leaves just the prefix and its trailing space.
                return "ClusteredHost " + GetPropertyValue("Name")?.ToString();  
            }
        }
    }
}
