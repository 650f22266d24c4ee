using System;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// A folder that a hypervisor reports (a data centre, a cluster, a storage cluster, the GPU
    /// folders): it is built from the hypervisor's inventory, not kept in the folder structure,
    /// and stays fixed in place.
    /// </summary>
    public class paHypervisorFolder : paHyperContainter, IVolatileFolder
    {
        private bool _isHypervisorFolderConnected;

        public paHypervisorFolder(FolderRecordCreationParams p) : base(p)
        {
            IsMovable = false;
        }

        /// <summary>Raised when IsHypervisorFolderConnected changes.</summary>
        public event EventHandler StateChanged;

        /// <summary>The hypervisor connection that reported the folder.</summary>
        public paHypervisorConnection HypervisorConnection { get; set; }

        /// <summary>
        /// Whether the folder's hypervisor currently reports it. Setting another value raises
        /// StateChanged; setting the same value does not.
        /// </summary>
        public bool IsHypervisorFolderConnected
        {
            get { return _isHypervisorFolderConnected; }
            set
            {
                if (_isHypervisorFolderConnected == value)
                {
                    return;
                }

                _isHypervisorFolderConnected = value;
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string GetParentGuid() { return Parent?.ID; }

        /// <summary>The volatile folder kind of the folder's hypervisor folder type.</summary>
        public string GetFolderKind()
        {
            switch (FolderType)
            {
                case HFolderType.Datacenter:
                    return VolatileFolderKinds.DataCenter;
                case HFolderType.Cluster:
                    return VolatileFolderKinds.Cluster;
                case HFolderType.vSAN:
                    return VolatileFolderKinds.VSAN;
                case HFolderType.PhysicalGPUs:
                case HFolderType.VirtualGPUs:
                    return VolatileFolderKinds.Gpu;
                default:
                    return VolatileFolderKinds.GeneralHypervisorFolder;
            }
        }

        public bool IsStubRecord { get; set; }
    }
}
