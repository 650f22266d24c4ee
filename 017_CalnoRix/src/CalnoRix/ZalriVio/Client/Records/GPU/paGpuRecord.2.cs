/*
 * Represents a physical GPU that belongs to a hypervisor host, with its details held in a
 * paGpuRecordData built from this record. Its name comes from the GpuName property, and its folder
 * path is the host resource path with the physical GPU suffix added.
 */
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.GPU;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.GPU
{
    public class paGpuRecord : paHostResourceRecord
    {
        /// <summary>
        /// The owner is tied to the Hypervisor from the base record, and oData is created last so
        /// it can read the finished record.
        /// </summary>
        public paGpuRecord(HypervisorResourceCreationParam creationParam) : base(creationParam)
        {
            oOwnerMachine = new HypervisorOwner(Hypervisor);
            oData = new paGpuRecordData(this);
        }

        public override eEntityType EntityType => eEntityType.Fake_ConnectionDataCollectorNvidiaGpu;

        public override string Identity
        {
            get
            {
                return "GPU " + oData.sName + " UUID " + oData.UUID + " Host " + oData.HostName + ")";
            }
        }

        public paGpuRecordData oData { get; set; }

        /// <summary>
        /// Unlike ObjectName, this throws when GpuName is missing or null instead of returning an
        /// empty string.
        /// </summary>
        public override string NameColumn => Properties["GpuName"].Value.ToString();
        public override string ObjectName {
            get {
                try
                {
                    return Properties["GpuName"].Value.ToString();
                }
                catch { return string.Empty; }
            }
        }
        /// <summary>
        /// Any exception while building the path yields an empty string rather than propagating.
        /// </summary>
        public override string sFolderPath {
            get
            {
                try
                {
                    return base.sFolderPath + PhysicalGpuPathSuffix;
                }
                catch { return string.Empty; }
            }
        }
       

        /// <summary>
        /// A missing column gives an empty string, but a present column with a null value gives
        /// null.
        /// </summary>
        public string TryGetPropertiesValue(string colName)
        {
            if (!Properties.TryGetValue(colName, out var propRes))
                return string.Empty;
            return propRes.Value?.ToString();
        }

    }
}
