using System;
using System.Linq;
using System.Text;

namespace vCenterAccessor
{
    public class vmVirtualMachineRecord : vmRecord
    {
   

        // Log
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
     
        public vmVirtualMachineRecord(Vim25Api.ObjectContent data)
            :base(data) 
        {
        }

   
      

        /// <summary>
        /// Bytes in one mebibyte (1024 * 1024), used to convert the MB fields to bytes.
        /// </summary>
        public static readonly long MEGA = 1048576;

        /// <summary>
        /// Is this object a VM template
        /// </summary>
        public bool IsTemplate
        {
            get
            {
                // A missing "config.template" converts to false, so such a VM counts as a
                // non-template.
                return Convert.ToBoolean(GetProperty("config.template"));
            }
        }

        /// <summary>
        /// Gets the Guest Name
        /// </summary>
        public string VMGuestName
        {
            get
            {
                return Convert.ToString(GetProperty("name"));
            }
        }

        /// <summary>
        /// Gets the Configuration UUID
        /// </summary>
        public string ConfigurationUUID
        {
            get
            {
                return Convert.ToString(GetProperty("config.uuid"));
            }
        }

        /// <summary>
        /// Number of Virtual CPUs Allocated
        /// </summary>
        public int CPUCount
        {

            get
            {
                return Convert.ToInt32(GetProperty("config.hardware.numCPU"));

            }
        }

        /// <summary>
        /// Number of physical cores used by VM
        /// </summary>
        public int CPUCores
        {
            get
            {
                return Convert.ToInt32(GetProperty("summary.config.numCpu"));
            }
        }

        
       
        /// <summary>
        /// Number of Cores Per Socket
        /// </summary>
        public int NumCoresPerSocket
        {
            get
            {
                return Convert.ToInt32(GetProperty("config.hardware.numCoresPerSocket"));
            }
        }
     
        /// <summary>
        /// CPU Share Shares
        /// </summary>
        public int CPUShareValue
        {
            get
            {
                return Convert.ToInt32(GetProperty("config.cpuAllocation.shares.shares"));
            }
        }

        /// <summary>
        /// CPU Share level
        /// </summary>
        public string CPUShareDesc
        {
            get
            {
                return Convert.ToString(GetProperty("config.cpuAllocation.shares.level"));
            }
        }

        /// <summary>
        /// Memory Share Shares
        /// </summary>
        public int MemoryShareValue
        {
            get
            {
                return Convert.ToInt32(GetProperty("config.memoryAllocation.shares.shares"));
            }
        }

        /// <summary>
        /// Memory Share Level
        /// </summary>
        public string MemoryShareDesc
        {
            get
            {
                return Convert.ToString(GetProperty("config.memoryAllocation.shares.level"));
            }
        }


        /// <summary>
        /// Is VM Tools Running, translate from HasToolsRunning to a more sane version with respect to actual ability to query vm tools
        /// </summary>
        public string ToolsState
        {
            get
            {
                string toolsState;
                toolsState = Convert.ToString(GetProperty("summary.guest.toolsRunningStatus"));
                if (toolsState == "guestToolsRunning")
                    return "Running";
                return "Not Running";
            }
        }


        /// <summary>
        /// Guest Full Name
        /// </summary>
        public string GuestFullName
        {
            get
            {
                return Convert.ToString(GetProperty("summary.config.guestFullName"));
            }
        }


        /// <summary>
        /// Size of Memory in BYTES. Field values are MEGABYTES
        /// </summary>
        public long InstalledMemory
        {
            get 
            {
                long mem;
                // Parsing through the invariant culture avoids separator differences. A missing or
                // unparsable value gives 0, and for example 4096 MB gives 4294967296 bytes.
                if (long.TryParse(Convert.ToString( GetProperty("summary.config.memorySizeMB") ), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out mem))
                    return mem * MEGA;
                return 0;
            }
        }

        /// <summary>
        /// Get the Vm Tools state, human readable enums
        /// </summary>
        public string ToolsVersionStatus
        {
            get
            {
                var toolsStatus = Convert.ToString( GetProperty("summary.guest.toolsVersionStatus") );
                // Several server states collapse into three labels. Any value not listed,
                // including an empty string for a missing property, passes through unchanged.
                switch (toolsStatus)
                {
                    case "guestToolsBlacklisted":
                        return "Needs Updating";
                    case "guestToolsSupportedOld":
                        return "Needs Updating";
                    case "guestToolsSupportedNew":
                        return "Current";
                    case "guestToolsCurrent":
                        return "Current";
                    case "guestToolsNotInstalled":
                        return "Not Installed";
                    case "guestToolsTooNew":
                        return "Current";
                    case "guestToolsNeedUpgrade":
                        return "Needs Updating";
                    case "guestToolsTooOld":
                        return "Needs Updating";
                    case "guestToolsUnmanaged":
                        return "Current";

                }
                return toolsStatus;
            }
        }

        /// <summary>
        /// Power state as int
        /// </summary>
        public int PowerState
        {
            get
            {
                // Converts the power-state enum to its underlying integer; IsRunning treats 1 as
                // running.
                return Convert.ToInt32(GetProperty("summary.runtime.powerState"));
            }
        }

        /// <summary>
        /// When we suspended
        /// </summary>
        public DateTime SuspendTime
        {
            get
            {
                // The direct cast throws when the property is missing, since null cannot be
                // unboxed to DateTime.
                return (DateTime)GetProperty("summary.runtime.suspendTime");
            }
        }

        /// <summary>
        /// Host the VM is attached to
        /// </summary>
        public Vim25Api.ManagedObjectReference Host
        {
            get
            {
                return (Vim25Api.ManagedObjectReference)GetProperty("runtime.host");
            }
        }

        /// <summary>
        /// Host ref Value
        /// </summary>
        public string HostRefValue
        {
            get
            {
                Vim25Api.ManagedObjectReference moref = this.Host;
                if (moref == null) return string.Empty;
                return moref.Value;
            }
        }

        /// <summary>
        /// Hardware Devices for the VM
        /// </summary>
        public Vim25Api.VirtualDevice[] Devices
        {
            get
            {
                return (Vim25Api.VirtualDevice[])GetProperty("config.hardware.device");
            }
        }

        /// <summary>
        /// Guest State
        /// </summary>
        public string GuestState
        {
            get
            {
                if (this.GuestInfo != null)
                    return this.GuestInfo.guestState;
                return null;
            }
        }

        /// <summary>
        /// Tools Version
        /// </summary>
        public string ToolsVersion
        {
            get
            {
                if (this.GuestInfo != null)
                    return this.GuestInfo.toolsVersion;
                return null;
            }
        }


            /// <summary>
        /// Get MAC address for the VM
        /// </summary>
        public string MACAddresses
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                if (Devices != null)
                {
                    foreach (Vim25Api.VirtualDevice nic in Devices)
                    {
                        // Only Ethernet cards have MACs; empty MACs are skipped. Output is
                        // separated by newlines, or empty when there are none.
                        if (nic is Vim25Api.VirtualEthernetCard)
                        {
                            if (!string.IsNullOrEmpty(((Vim25Api.VirtualEthernetCard)nic).macAddress))
                            {
                                if (sb.Length > 0)
                                    sb.Append(Environment.NewLine);
                                sb.Append(((Vim25Api.VirtualEthernetCard)nic).macAddress);
                            }
                        }
                    }
                }

                return sb.ToString();
            }
        }


        /// <summary>
        /// Gets the Vm IP address(es)
        /// </summary>
        public string IPAddresses
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                // For each NIC attached
                if (GuestInfo != null)
                {
                    if (GuestInfo.net != null)
                    {
                        foreach (Vim25Api.GuestNicInfo nicInfo in GuestInfo.net)
                        {
                            if (nicInfo.ipAddress != null && nicInfo.ipAddress.Length > 0)
                            {
                                if (sb.Length > 0)
                                    sb.Append(Environment.NewLine);
                                // All addresses of one NIC, IPv4 and IPv6 alike, are appended in
                                // the order reported.
                                sb.Append(string.Join(Environment.NewLine, nicInfo.ipAddress));
                            }
                        }
                    }
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Gets the Guest Info data type
        /// </summary>
        public Vim25Api.GuestInfo GuestInfo
        {
            get
            {
                return (Vim25Api.GuestInfo)GetProperty("guest");
            }
        }

        /// <summary>
        /// Parent Cluster or Host Name that the VM is attached to
        /// </summary>
        public string ParentName
        {
            get
            {
                var moref = GetProperty("parent") as Vim25Api.ManagedObjectReference;
                if (moref == null) return string.Empty;
                // Returns type and value separated by a space, for example "ClusterComputeResource
                // domain-c7", not a display name.
                return string.Format("{0} {1}", moref.type, moref.Value);
            }
        }

        /// <summary>
        /// Guest Host Name
        /// </summary>
        public string GuestHostName
        {
            get
            {
                if (this.GuestInfo != null)
                    return this.GuestInfo.hostName;
                return null;
            }
        }

        /// <summary>
        /// Is running
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return this.PowerState == 1;
            }
        }

        /// <summary>
        /// Get Log File information
        /// </summary>
        public Vim25Api.VirtualMachineFileLayoutExFileInfo[] Files
        {
            get
            {
                return (Vim25Api.VirtualMachineFileLayoutExFileInfo[])GetProperty("layoutEx.file");
            }
        }

        /// <summary>
        /// Get Snapshot information
        /// </summary>
        public Vim25Api.VirtualMachineSnapshotInfo Snapshots
        {
            get
            {
                return (Vim25Api.VirtualMachineSnapshotInfo)GetProperty("snapshot");
            }
        }
        

     

        /// <summary>
        /// Gets the data related to virtual memory space attached to snapshots
        /// </summary>
        /// <param name="exists"></param>
        /// <param name="size"></param>
        public void GetVirtualMemorySnapshotData(out bool exists, out long size)
        {
            size = 0;
            exists = false;
            // Snapshots exist when the root snapshot list has at least one entry. A null chain
            // makes the lifted comparison false.
            exists = Snapshots?.rootSnapshotList?.Length > 0;

            Vim25Api.VirtualMachineFileLayoutExFileInfo[] ml = Files;
            if (ml == null) return;
            foreach (Vim25Api.VirtualMachineFileLayoutExFileInfo fileInfo in ml)
            {
                // Sums delta disk extents and snapshot memory files. This is the space that
                // snapshots take up beyond the base disks.
                if ((fileInfo.type == "diskExtent" && fileInfo.name.Contains("delta")) || fileInfo.type == "snapshotMemory")
                {
                    size += fileInfo.size;
                }
            }
        }
    }
}
