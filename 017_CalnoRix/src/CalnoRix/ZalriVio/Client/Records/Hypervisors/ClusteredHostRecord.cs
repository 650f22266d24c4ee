/*
 * Host record for a clustered VM host that differs from its base only in its entity type and in
 * its identity: "ClusteredHost " followed by the Name property, or just that prefix when Name is
 * missing, since ?. yields null and concatenation treats null as empty.
 */
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public class ClusteredHostRecord : paHypervisorResourceRecord
    {
        public ClusteredHostRecord(HypervisorResourceCreationParam p)
            : base(p)
        {
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.ClusteredVMHost; }
        }

        public override string Identity
        {
            get
            {
                return "ClusteredHost " + GetPropertyData("Name")?.ToString();
            }
        }

    }
}
