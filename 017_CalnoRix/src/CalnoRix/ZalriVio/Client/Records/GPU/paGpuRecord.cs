/*
 * Represents one physical GPU of a hypervisor host as a record. The constructor makes the record's
 * hypervisor its owner and builds a paGpuRecordData view over the same record, and Identity reads
 * its values through that view. Name lookups go through the Properties dictionary under the
 * "GpuName" key. The folder path places the record in a "Physical GPUs" subfolder below the base
 * path.
 */
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.GPU;

namespace CalnoRix.ZalriVio.Client.Records.GPU
{
    public class paGpuRecord : paHostResourceRecord
    {
        public const string PhysicalGpuPathSuffix = @"\Physical GPUs";
        public const string PhysicalGpuName = "Physical GPUs";

        #region Constructors
        public paGpuRecord(HypervisorResourceCreationParam creationParam) :
          base(creationParam)
        {
            oOwnerMachine = new HypervisorOwner(Hypervisor);

            // oData wraps this record, so its typed getters read this record's Properties;
            // Identity dereferences oData and needs it set here.
            oData = new paGpuRecordData(this);
        }
        #endregion

        public override eEntityType EntityType => eEntityType.Gpu;
        public override string Identity
        {
            get { return "GPU " + oData.sName + " UUID " + oData.UUID + " Host " + oData.HostName + ")"; }
        }
        #region Fields
        #endregion
        #region Properties
        public paGpuRecordData oData { get; set; }
        /// <summary>
        /// There is no guard here, so a missing "GpuName" key or a null value throws to the caller.
        /// </summary>
        public override string NameColumn => Properties["GpuName"].Value.ToString();

        public override string ObjectName
        {
            get
            {
                try
                {
                    // A missing key or a null value throws, and the catch below turns either case
                    // into an empty string.
                    return Properties["GpuName"].Value.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public override string sFolderPath
        {
            get
            {
                try
                {
                    // For a base path "X" the result is "X\Physical GPUs"; if the base getter
                    // throws, the result is an empty string.
                    return base.sFolderPath + PhysicalGpuPathSuffix;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Returns an empty string when colName is absent, but null when the property exists and
        /// its value is null.
        /// </summary>
        public string TryGetPropertiesValue(string colName)
        {
            if (!Properties.TryGetValue(colName, out var prop))
            {
                return string.Empty;
            }

            return prop.Value?.ToString();
        }
        #endregion
    }
}
