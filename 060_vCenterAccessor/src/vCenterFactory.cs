/*
 * Turns vSphere property-collector results into this program's record objects, and defines the
 * property paths those queries ask for. The static PropertySpec fields are built once from the
 * nested vCenterSchema classes by reflection, so each spec requests every string constant of its
 * class plus the inherited name and parent. CreateRecords walks the returned ObjectContent array
 * and maps each managed-object type to a record class. It also adds one synthetic vDisk record for
 * each virtual disk whose controller it can find, and reports vSAN-enabled clusters through an out
 * dictionary. An optional DataStoreVDiskFilter drops filtered datastores and disks, and the filter
 * can grow while disks are inspected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using vCenterAccessor.Records;
using log4net;
using Vim25Api;
using vCenterAccessor.Records.VsanEntities;
using vCenterAccessor.Records.NSXEntities;
using vCenterAccessor.nsx_policy.model;


namespace vCenterAccessor
{
    /// <summary>
    /// Static helpers only; the shared state is the logger and the read-only specs, which are built
    /// once when the type is first used.
    /// </summary>
    public class vCenterFactory
    {
        /// <summary>
        /// Logger named after this class; it is written to only when a disk's file backing is
        /// incomplete.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        // used to specify which properties to retrieve for each managed object
        public static readonly PropertySpec HostSpec = GetProperySpec("HostSystem", GetConstFields(typeof(vCenterSchema.HostProperties)));
        public static readonly PropertySpec VMSpec = GetProperySpec("VirtualMachine", GetConstFields(typeof(vCenterSchema.VirtualMachineProperties)));
        public static readonly PropertySpec DatastoreSpec = GetProperySpec("Datastore", GetConstFields(typeof(vCenterSchema.DatastoreProperties)));
        public static readonly PropertySpec ClusterSpec = GetProperySpec("ClusterComputeResource", GetConstFields(typeof(vCenterSchema.ClusterProperties)));
        /// <summary>
        /// Datacenter, ResourcePool and ComputeResource all use TreeItemProperties, so for these
        /// the query fetches only name and parent.
        /// </summary>
        public static readonly PropertySpec DatacenterSpec = GetProperySpec("Datacenter", GetConstFields(typeof(vCenterSchema.TreeItemProperties)));
        public static readonly PropertySpec ResourcePoolSpec = GetProperySpec("ResourcePool", GetConstFields(typeof(vCenterSchema.TreeItemProperties)));
        public static readonly PropertySpec FolderSpec = GetProperySpec("Folder", GetConstFields(typeof(vCenterSchema.FolderProperties)));
        public static readonly PropertySpec NonClusterSpec = GetProperySpec("ComputeResource", GetConstFields(typeof(vCenterSchema.TreeItemProperties)));
        /// <summary>
        /// Compared, case-sensitively, against a datastore's summary.type value to tell whether it
        /// is a vSAN datastore.
        /// </summary>
        public static readonly string Vsan_Type = "vsan";

        /// <summary>
        /// A null or empty path array sets all and allSpecified to true, so every property is
        /// fetched. Otherwise both stay false, so all is not sent and only the paths in pathSet are
        /// retrieved.
        /// </summary>
        public static PropertySpec GetProperySpec(string morefType, string[] morefProperies)
        {
            PropertySpec spec = new PropertySpec();
            spec.type = morefType;
            spec.pathSet = morefProperies;
            spec.all = morefProperies == null || morefProperies.Length == 0; // specifies to retrieve all properties
            spec.allSpecified = spec.all;
            return spec;
        }



        /// <summary>
        /// Public and Static with FlattenHierarchy also returns public static fields inherited from
        /// base classes. For VirtualMachineProperties this gives its own paths plus "name" and
        /// "parent" from TreeItemProperties. Only string-typed fields are collected, and const
        /// fields are read with GetValue(null) because they have no instance.
        /// </summary>
        public static string[] GetConstFields(Type type)
        {
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            List<string> fieldValue = new List<string>();
            foreach (FieldInfo field in fields)
            {
                if (field.FieldType == typeof(string))
                {
                    fieldValue.Add((string)field.GetValue(null));
                }
            }
            return fieldValue.ToArray();
        }



        /// <summary>
        /// Returns all records keyed by ObjectKey; a later record with the same key replaces an
        /// earlier one. VirtualMachine records bring their vDisk records into the same dictionary.
        /// vSAN clusters are returned separately as VsanClusterFolder entries keyed by UUID string.
        /// </summary>
        public static Dictionary<string, vmRecord> CreateRecords(ObjectContent[] arr, DataStoreVDiskFilter filter, out Dictionary<string, VsanBaseClass> vsanClusters)
        {
            vsanClusters = new Dictionary<string, VsanBaseClass>();
            // Built before the main loop so a disk can look up its datastore even when that
            // datastore comes later in arr; two datastores with the same moref value make
            // ToDictionary throw.
            Dictionary<string, ObjectContent> dictDatastore = arr.Where(c=> c.obj.type == "Datastore").ToDictionary(c => c.obj.Value, c => c);
            Dictionary<string, vmRecord> allRecords = new Dictionary<string, vmRecord>();
            foreach (ObjectContent c in arr)
            {
                vmRecord record = CreateRecord(c, filter);
                if (record != null)
                {
                    allRecords[record.ObjectKey] = record;
                    if (record is vmVirtualMachineRecord)
                    {
                        CreatevmVDiskRecords(record as vmVirtualMachineRecord, allRecords, filter, dictDatastore);
                    }
                      
                    if (record.ObjectType.Equals(vCenterSchema.Cluster))
                    {
                        vmClusterRecord clusterRecord = record as vmClusterRecord;
                        if (IsVsanCluster(clusterRecord))
                        {
                            // Reached only after IsVsanCluster has confirmed that ConfigEx and
                            // vsanConfigInfo are non-null; the folder is parented to the cluster
                            // record.
                            VsanClusterFolder vsanClusterFolder = new VsanClusterFolder(clusterRecord.ConfigEx.vsanConfigInfo.defaultConfig.uuid);
                            vsanClusterFolder.ParentKey = clusterRecord.ObjectKey;
                            vsanClusterFolder.ParentType = clusterRecord.ObjectType;
                            vsanClusters[vsanClusterFolder.UUID.ToString()] = vsanClusterFolder;              
                        }
                    }             
                }
            }
            
            return allRecords;

        }

        /// <summary>
        /// Returns false when ConfigEx or vsanConfigInfo is missing, and otherwise returns the
        /// vsanConfigInfo.enabled flag.
        /// </summary>
        private static bool IsVsanCluster(vmClusterRecord clusterRecord)
        {
            bool isVsan = false;
            if (clusterRecord.ConfigEx != null)
            {
                if (clusterRecord.ConfigEx.vsanConfigInfo != null)
                {
                    isVsan = clusterRecord.ConfigEx.vsanConfigInfo.enabled;
                }
            }
            return isVsan;
        }

        private static void CreatevmVDiskRecords(vmVirtualMachineRecord record, Dictionary<string, vmRecord> allRecords, DataStoreVDiskFilter filter, Dictionary<string, ObjectContent> dictDatastore)
        {
            if (record.Devices == null)
                return;
            // Maps device key to device so each disk's controllerKey can be resolved; duplicate
            // device keys make ToDictionary throw.
            Dictionary<int, VirtualDevice> deviceLists = record.Devices.ToDictionary(c => c.key);
            foreach (VirtualDisk disk in record.Devices.OfType<VirtualDisk>())
            {
                if (CheckIfFilteredVirtualDisk(disk, filter, dictDatastore))
                    continue;
                // A disk produces no record if it has no controller key or its controller is not
                // among the VM's devices.
                if (disk.controllerKeySpecified)
                {
                    VirtualDevice device;
                    if (deviceLists.TryGetValue(disk.controllerKey, out device))
                    {
                        VirtualController controller = device as VirtualController;
                        string diskType;
                        string diskName;
                        string objectKey = CreateObjectKey(record.ConfigurationUUID, disk, controller, out diskType, out diskName);
                        // vDisks are not managed objects in the query result, so an ObjectContent
                        // is made up for them, with type vDisk, the derived key and no properties.
                        ObjectContent objectContent = new ObjectContent()
                        {
                            obj = new ManagedObjectReference() { type = vCenterSchema.VDisk, Value = objectKey },
                            propSet = new List<DynamicProperty>().ToArray()
                        };

                        vmVDiskRecord vdiskRecord = new vmVDiskRecord(objectContent, record, disk, controller, diskType, diskName);
                        allRecords[vdiskRecord.ObjectKey] = vdiskRecord;
                    }
                }
            }
        }

        /// <summary>
        /// Example: configuration UUID "U", a SCSI controller on bus 0 and unit number 1 give
        /// diskName "scsi0:1" and key "U@scsi0:1".
        /// </summary>
        private static string CreateObjectKey(string configurationUUID, VirtualDisk disk, VirtualController controller, out string diskType, out string diskName)
        { 
            diskType = ObtainDeviceType(controller);
            diskName = ObtainVDiskUnitNumber(disk, controller, diskType);
            return string.Format("{0}@{1}", configurationUUID, diskName); 
        }

        /// <summary>
        /// Any controller type other than SCSI, IDE or SATA yields an empty string, so the disk
        /// name then starts with the bus number.
        /// </summary>
        private static string ObtainDeviceType(VirtualController controller)
        {
            string deviceType = string.Empty;
            if (controller is VirtualSCSIController)
            {
                deviceType = "scsi";
            }
            else if (controller is VirtualIDEController)
            {
                deviceType = "ide";
            }
            else if (controller is VirtualSATAController)
            {
                deviceType = "sata";
            }
            return deviceType;
        }

        private static string ObtainVDiskUnitNumber(VirtualDisk disk, VirtualController controller, string diskType)
        {
            return string.Format("{0}{1}:{2}", diskType, controller.busNumber, disk.unitNumber);
        }

        /// <summary>
        /// Types not listed here, ResourcePool among them, return null and are left out. An
        /// exception thrown while building a record is caught and also yields null, so that object
        /// is dropped and the others still load.
        /// </summary>
        private static vmRecord CreateRecord(ObjectContent data, DataStoreVDiskFilter filter)
        {
            vmRecord result = null;
            string type = data.obj.type;
            try
            {
                switch (type)
                {
                    case "HostSystem":
                        result = new vmHostRecord(data);
                        break;
                    case "VirtualMachine":
                        result = new vmVirtualMachineRecord(data);                       
                        break;
                    case "Datastore":
                        result = new vmDataStoreRecord(data);
                        // A datastore the filter rejects is discarded here, so it never reaches
                        // allRecords.
                        if (IsFilteredDatastore(result as vmDataStoreRecord, filter))
                        {
                            result = null;
                        }
                        break;
                    case "Folder":
                        result = new vmFolderRecord(data);
                        break;
                    case "ClusterComputeResource":
                        result = new vmClusterRecord(data);
                        break;
                    case "ComputeResource":
                    // StoragePod and ComputeResource share the generic tree record, which handles
                    // only name and parent.
                    case "StoragePod":
                        result = new vmTreeRecord(data);
                        break;
                    case "Datacenter":
                        result = new vmTreeRecord(data);
                        break;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// A vSAN datastore is never filtered out by this check, whatever the filter says.
        /// </summary>
        private static bool IsFilteredDatastore(vmRecord result, DataStoreVDiskFilter filter)
        {
            if (filter == null || result == null || !(result is vmDataStoreRecord))
                return false;
            vmDataStoreRecord ds = result as vmDataStoreRecord;
            // we don't add Vsan datastore for VDisk SC
            if (ds.IsVsanDatastore)
            {
                return false;
            }
            return filter.IsFilteredDatastore(ds.Name);
        }

        /// <summary>
        /// Returns true when the disk must be skipped. With no filter, or with incomplete backing
        /// (which is logged), the disk is kept.
        /// </summary>
        private static bool CheckIfFilteredVirtualDisk(VirtualDisk disk, DataStoreVDiskFilter filter, Dictionary<string, ObjectContent> dictDatastore)
        {
            if (filter == null || disk == null)
                return false;
            VirtualDeviceFileBackingInfo fileBack = (VirtualDeviceFileBackingInfo)disk.backing;
            if (fileBack == null || fileBack.fileName == null || fileBack.datastore?.Value == null)
            {
                log.Error(String.Format(" Disk Backing Info return NULL at: fileBack = {0} , fileBack.fileName = {1}, fileBack.datastore.type = {2} ,fileBack.datastore.Value = {3}",
                    fileBack, fileBack?.fileName, fileBack?.datastore?.type , fileBack?.datastore?.Value));
                return false;
            }
            string fileName = fileBack.fileName;
            int index = fileName.IndexOf('[');
            int end = fileName.IndexOf(']');
            // The datastore path has the form "[ds] path". For "[ds1] vm/vm.vmdk", index is 0 and
            // end is 4, so dsName is "ds1" and fileName becomes "vm/vm.vmdk".
            string dsName = fileName.Substring(index + 1, end - 1);
            fileName = fileName.Substring(end + 1).Trim();
            bool dsFiltered = filter.IsFilteredDatastore(dsName);
            // A disk is vDisk-filtered when the filter matches either its path or its datastore
            // name.
            bool vDiskFiltered = filter.IsFilteredVDisk(fileName) || filter.IsFilteredVDisk(dsName);
            
            bool isVsanDataStore = IsVsanDataStore(fileBack.datastore.Value, dictDatastore);
            // The first disk found on a filtered non-vSAN datastore adds all disks of that
            // datastore to the filter through AddVDisksToFilter. Later disks there then match
            // through IsFilteredVDisk without entering this branch.
            if(!isVsanDataStore & dsFiltered && !vDiskFiltered)
            {
                filter.AddVDisksToFilter(dsName);   // add vDisks from filtered datastore
                vDiskFiltered = true;   // we don't continue to add this vDisk into cache as we have added all vDisks into filter
            }
            // A disk is skipped when it sits on a filtered non-vSAN datastore or matches the vDisk
            // filter. A disk on a vSAN datastore can therefore be skipped only through the vDisk
            // filter.
            return (!isVsanDataStore && dsFiltered) || vDiskFiltered;
        }

        /// <summary>
        /// The datastore is found by its moref value. An unknown value, or a type other than
        /// exactly "vsan", returns false.
        /// </summary>
        private static bool IsVsanDataStore(string objectValue, Dictionary<string, ObjectContent> dictDatastore)
        {
            ObjectContent datastore;
            dictDatastore.TryGetValue(objectValue, out datastore);
            if(datastore == null)
            {
                return false;
            }
            string datastoreType = GetPropertyOfObjectContent(datastore);
            if (string.IsNullOrEmpty(datastoreType) || !datastoreType.Equals(Vsan_Type))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the first "summary.type" value. It returns an empty string when that property is
        /// absent, and null when its value is not a string; the caller treats both as not vSAN.
        /// </summary>
        private static string GetPropertyOfObjectContent(ObjectContent datastore)
        {
            string type = string.Empty;

            foreach (DynamicProperty dProperty in datastore.propSet)
            {
                if (dProperty.name == "summary.type")
                {
                    type = dProperty.val as string;
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// A null collection gives an empty array; otherwise the items are copied into a new array
        /// in enumeration order.
        /// </summary>
        public static T[] ToArray<T>(IEnumerable<T> collection)
        {
            TraversalSpec nouse = new TraversalSpec();
            if (collection == null) return new T[0];

            List<T> list = new List<T>();
            list.AddRange(collection);
            return list.ToArray();
        }
    }

    /// <summary>
    /// Plain holder pairing a vCenterEntity with an instance name; it has no logic.
    /// </summary>
    public class PerfCounterCollectionDescriptor
    {
        public vCenterEntity Entity;
        public string InstanceName;
    }

    /// <summary>
    /// Top-level constants are managed-object type names compared with ObjectContent.obj.type;
    /// VDisk is the type given to the synthetic disk records. In each nested class every public
    /// string constant is fetched by its spec, so adding a constant changes what vCenter is asked
    /// for.
    /// </summary>
    public class vCenterSchema
    {
        public const string VirtualMachine = "VirtualMachine";
        public const string Host = "HostSystem";
        public const string Datastore = "Datastore";
        public const string Folder = "Folder";
        public const string Cluster = "ClusterComputeResource";
        public const string Datacenter = "Datacenter";
        public const string ResourcePool = "ResourcePool";
        public const string NonClusterComputeResource = "ComputeResource";
        //added for VDisk SC
        public const string StoragePod = "StoragePod";
        public const string VDisk = "vDisk";
        public const string VsanDatastore = "VsanDatastore";
        public const string VsanDSHA = "VsanDSHA";
        public const string VsanDiskGroup = "VsanDiskGroup";
        public const string VsanClusterFolder = "VsanClusterFolder";
        public const string PhysicalGPUs = "PhysicalGPUs";


        /// <summary>
        /// Dotted paths select nested properties, so a value such as summary.runtime.powerState is
        /// returned as its own DynamicProperty.
        /// </summary>
        public class VirtualMachineProperties : TreeItemProperties
        {
            public const string Uuid = "config.uuid";
            public const string ToolsRunStatus = "summary.guest.toolsRunningStatus";
            public const string ToolsVersionStatus = "summary.guest.toolsVersionStatus";
            public const string PowerState = "summary.runtime.powerState";
            public const string SuspendTime = "summary.runtime.suspendTime";
            public const string Host = "runtime.host";
            public const string Devices = "config.hardware.device";
            public const string CPUCount = "config.hardware.numCPU";
            public const string Guest = "guest";
            public const string guestFullName = "summary.config.guestFullName";
            public const string memorySizeMB = "summary.config.memorySizeMB";
            public const string IsTemplate = "config.template";
            public const string File = "layoutEx.file";
            public const string Snapshots = "snapshot";
            public const string CPUCores = "summary.config.numCpu";
            public const string NumCoresPerSocket = "config.hardware.numCoresPerSocket";
            public const string CPUShareDesc = "config.cpuAllocation.shares.level";
            public const string CPUShareValue = "config.cpuAllocation.shares.shares";
            public const string MemoryShareDesc = "config.memoryAllocation.shares.level";
            public const string MemoryShareValue = "config.memoryAllocation.shares.shares";

        }
        /// <summary>
        /// Both summary and summary.hardware are requested, so the hardware summary appears both as
        /// its own property and inside summary.
        /// </summary>
        public class HostProperties : TreeItemProperties
        {
            public const string SummaryHardware = "summary.hardware";
            public const string VM = "vm";
            public const string Hardware = "hardware";
            public const string Product = "summary.config.product";
            public const string Datastore = "datastore";
            public const string Config = "config";
            public const string Summary = "summary";
            public const string Runtime = "runtime";
        }

        /// <summary>
        /// Type is the same "summary.type" path that GetPropertyOfObjectContent searches for, so
        /// vSAN detection depends on this constant being requested.
        /// </summary>
        public class DatastoreProperties : TreeItemProperties
        {
            public const string FreeSpace = "summary.freeSpace";
            public const string Info = "info";
            public const string Type = "summary.type";
            public const string Capacity = "summary.capacity";
            public const string MaintenanceMode = "summary.maintenanceMode";
            // added for VDisk SC
            public const string IORMConfiguration = "iormConfiguration";
        }

        /// <summary>
        /// Base of the other property classes; through FlattenHierarchy its name and parent paths
        /// are included in every spec.
        /// </summary>
        public class TreeItemProperties
        {
            public const string Name = "name";
            public const string Parent = "parent";
        }

        public class FolderProperties : TreeItemProperties
        {
            public const string ChildTypes = "childType";
        }
        /// <summary>
        /// Requests both configuration and configurationEx; vSAN detection reads the latter through
        /// ConfigEx.vsanConfigInfo.
        /// </summary>
        public class ClusterProperties : TreeItemProperties
        {
            public const string Configuration = "configuration";
            public const string ConfigurationEx = "configurationEx";
        }
    }   
}
