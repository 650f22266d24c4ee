/*
 * Represents one vGPU profile of a hypervisor host as a record. The constructor makes the record's
 * hypervisor its owner and builds a paVGpuRecordData view over it, which Identity reads for the
 * name, vGPU id and host. Name lookups use the "VgpuName" key in Properties. The folder path
 * places the record in a "vGPU Profiles" subfolder below the base path.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;

namespace CalnoRix.ZalriVio.Client.Records.GPU
{
    public class paVGpuRecord : paHostResourceRecord
    {
        public const string VirtualGpuPathSuffix = @"\vGPU Profiles";
        public const string VirtualGpuName = "vGPU Profiles";

        #region Constructors
        public paVGpuRecord(HypervisorResourceCreationParam creationParam) :
          base(creationParam)
        {
            oOwnerMachine = new HypervisorOwner(Hypervisor);

            // Identity dereferences oData, so it must be assigned here.
            oData = new paVGpuRecordData(this);
        }
        #endregion
        public override eEntityType EntityType => eEntityType.VGpu;
        public override string Identity
        {
            get { return "vGPU " + oData.sName + " UUID " + oData.VGpuId + " Host " + oData.HostName + ")"; }
        }
        #region Fields
        #endregion
        #region Properties
        public paVGpuRecordData oData { get; set; }
        /// <summary>
        /// There is no guard here, so a missing "VgpuName" key or a null value throws to the
        /// caller.
        /// </summary>
        public override string NameColumn => Properties["VgpuName"].Value.ToString();

        public override string ObjectName
        {
            get
            {
                try
                {
                    // A missing key or a null value throws, and the catch turns it into an empty
                    // string.
                    return Properties["VgpuName"].Value.ToString();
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
                    // For a base path "X" this yields "X\vGPU Profiles"; any exception from the
                    // base getter gives an empty string.
                    return base.sFolderPath + VirtualGpuPathSuffix;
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
        /// Absent keys give an empty string, while a present property with a null value gives null.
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
