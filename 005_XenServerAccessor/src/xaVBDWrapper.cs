/*
 * Wraps a XenAPI VBD, the link between a VM and a virtual disk, and exposes flattened properties
 * by looking up related objects in the XARepository cache: the VM through the VBD's VM reference,
 * the VDI through its VDI reference, and the SR through the VDI's SR reference. Each getter
 * repeats its lookups on every read, so results follow the repository's latest sync and turn into
 * null when a referenced object is not cached. Host and identifier properties build a temporary
 * xaVMWrapper or xaSRWrapper and read its Host or CuUUID instead of the raw record fields.
 */
namespace XenServerAccessor
{
    /// <summary>
    /// 虚拟磁盘对象的包装类
    /// </summary>
    public class xaVBDWrapper : XenObjWrapper
    {
        #region 构造函数

        /// <summary>
        /// Only code in this assembly can create these wrappers.
        /// </summary>
        internal xaVBDWrapper(XenAPI.VBD vbdObj, XARepository repository)
            : base(vbdObj, repository)
        {
        }

        #endregion

        /// <summary>
        /// Reads the base's stored object as a VBD, the type this wrapper's constructor receives.
        /// </summary>
        XenAPI.VBD _vbd
        {
            get
            {
                return (XenAPI.VBD)this._xenObj;
            }
        }

        #region 实例

        /// <summary>
        /// 虚拟磁盘ID
        /// </summary>
        public override string UUID
        {
            get
            {
                return _vbd.uuid;
            }
        }

        /// <summary>
        /// 磁盘名称
        /// </summary>
        public string DeviceName
        {
            get
            {
                return this._vbd.device;
            }
        }

        /// <summary>
        /// 虚拟机电源状态
        /// </summary>
        public int? PowerState
        {
            get
            {
                // Maps the VM's power state: Running gives 1, Suspended gives 2, any other state
                // gives 0, and a VM missing from the cache gives null.
                XenAPI.VM vm = repository.FindObjectByXenRef<XenAPI.VM>(_vbd.VM);
                if (vm != null)
                {
                    switch (vm.power_state)
                    {
                        case XenAPI.vm_power_state.Running:
                            return 1;
                        case XenAPI.vm_power_state.Suspended:
                            return 2;
                    }
                    return 0;
                }
                return null;
            }
        }

        /// <summary>
        /// 磁盘链接的虚拟机文件名（升级用）
        /// </summary>
        public string VDIFileName
        {
            get
            {
                // Returns the linked VDI's name label, or null when the VDI reference is not in
                // the cache.
                XenAPI.VDI vdi = repository.FindObjectByXenRef<XenAPI.VDI>(_vbd.VDI);
                if (vdi == null)
                    return null;
                return vdi.name_label;
            }
        }

        /// <summary>
        /// 虚拟机名称（升级用）
        /// </summary>
        public string VMName
        {
            get
            {
                XenAPI.VM vm = repository.FindObjectByXenRef<XenAPI.VM>(_vbd.VM);
                if (vm != null)
                    return vm.name_label;
                return null;
            }
        }

        /// <summary>
        /// 主机名称（升级用）
        /// </summary>
        public string HostName
        {
            get
            {
                XenAPI.VM vm = repository.FindObjectByXenRef<XenAPI.VM>(_vbd.VM);
                if (vm != null)
                {
                    // A new wrapper is built on each read just to reach its Host; nothing keeps
                    // it.
                    xaVMWrapper vmWrapper = new xaVMWrapper(vm, this.repository);
                    var host = vmWrapper.Host;
                    if (host != null)
                        return host.Name;
                }
                return null;
            }
        }

        /// <summary>
        /// 虚拟机ID（升级用）
        /// </summary>
        public string VmUUID
        {
            get
            {
                XenAPI.VM vm = repository.FindObjectByXenRef<XenAPI.VM>(_vbd.VM);
                if (vm != null)
                {
                    xaVMWrapper vmWrapper = new xaVMWrapper(vm, this.repository);
                    // The VM identifier comes from the wrapper's CuUUID, not from the VM record's
                    // uuid field.
                    return vmWrapper.CuUUID;
                }
                return null;
            }
        }

        /// <summary>
        /// 主机ID（升级用）
        /// </summary>
        public string HostUUID
        {
            get
            {
                // Follows the same VM-to-host path as HostName but returns the host's CuUUID.
                XenAPI.VM vm = repository.FindObjectByXenRef<XenAPI.VM>(_vbd.VM);
                if (vm != null)
                {
                    xaVMWrapper vmWrapper = new xaVMWrapper(vm, this.repository);
                    var host = vmWrapper.Host;
                    if (host != null)
                        return host.CuUUID;
                }
                return null;
            }
        }

        /// <summary>
        /// 数据仓库名称（升级用）
        /// </summary>
        public string DatastoreName
        {
            get
            {
                XenAPI.VDI vdi = repository.FindObjectByXenRef<XenAPI.VDI>(_vbd.VDI);
                if (vdi == null)
                    return null;
                // Two lookups, VBD to VDI and then VDI to SR; a miss at either step yields null.
                XenAPI.SR sr = repository.FindObjectByXenRef<XenAPI.SR>(vdi.SR);
                if (sr != null)
                    return sr.name_label;
                return null;
            }
        }

        /// <summary>
        /// 数据仓库ID（升级用）
        /// </summary>
        public string DatastoreUUID
        {
            get
            {
                XenAPI.VDI vdi = repository.FindObjectByXenRef<XenAPI.VDI>(_vbd.VDI);
                if (vdi == null)
                    return null;
                XenAPI.SR sr = repository.FindObjectByXenRef<XenAPI.SR>(vdi.SR);
                if (sr != null)
                {
                    // Like VmUUID, the SR identifier comes from a wrapper's CuUUID rather than the
                    // record's uuid.
                    xaSRWrapper srWrapper = new xaSRWrapper(sr, this.repository);
                    return srWrapper.CuUUID;
                }
                return null;
            }
        }

        /// <summary>
        /// 磁盘模式（启动时的处理方式）
        /// </summary>
        public string DiskMode
        {
            get
            {
                XenAPI.VDI vdi = repository.FindObjectByXenRef<XenAPI.VDI>(_vbd.VDI);
                if (vdi != null)
                {
                    // The "f" format turns the on_boot enum into its member name as text, so a
                    // value named reset becomes "reset".
                    return vdi.on_boot.ToString("f");
                }
                return null;
            }
        }

        /// <summary>
        /// 磁盘默认容量
        /// </summary>
        public long? DiskCapacity
        {
            get
            {
                XenAPI.VDI vdi = repository.FindObjectByXenRef<XenAPI.VDI>(_vbd.VDI);
                // virtual_size is the VDI's size in bytes as XenAPI reports it; null means the VDI
                // is not cached.
                if (vdi != null)
                    return vdi.virtual_size;
                return null;
            }
        }

        /// <summary>
        /// 是否精简置备
        /// </summary>
        public bool? ThinProvisioned
        {
            get
            {
                XenAPI.VDI vdi = repository.FindObjectByXenRef<XenAPI.VDI>(_vbd.VDI);
                // Provisioning is read from the SR holding the disk, so a missing VDI or a missing
                // SR both give null.
                if (vdi == null)
                {
                    return null;
                }

                var ds = repository.FindObjectByXenRef<XenAPI.SR>(vdi.SR);
                if (ds == null)
                {
                    return null;
                }

                string value;
                // Only an "allocation" entry exactly equal to "thick" gives false; a missing key
                // or any other value, such as "thin", gives true.
                ds.sm_config.TryGetValue("allocation", out value);
                if (value != null)
                {
                    switch (value)
                    {
                        case "thick":
                            return false;
                    }
                }
                return true;
            }
        }

        #endregion
    }
}
