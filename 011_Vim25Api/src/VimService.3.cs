namespace Vim25Api {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    /// <remarks/>
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event RefreshDatastoreCompletedEventHandler RefreshDatastoreCompleted {
            add { bf += value; }
            remove { bf -= value; }
        }
        
        /// <remarks/>
        public event RefreshDatastoreStorageInfoCompletedEventHandler RefreshDatastoreStorageInfoCompleted {
            add { bg += value; }
            remove { bg -= value; }
        }
        
        /// <remarks/>
        public event UpdateVirtualMachineFiles_TaskCompletedEventHandler UpdateVirtualMachineFiles_TaskCompleted {
            add { bh += value; }
            remove { bh -= value; }
        }
        
        /// <remarks/>
        public event RenameDatastoreCompletedEventHandler RenameDatastoreCompleted {
            add { bi += value; }
            remove { bi -= value; }
        }
        
        /// <remarks/>
        public event DestroyDatastoreCompletedEventHandler DestroyDatastoreCompleted {
            add { bj += value; }
            remove { bj -= value; }
        }
        
        /// <remarks/>
        public event DatastoreEnterMaintenanceModeCompletedEventHandler DatastoreEnterMaintenanceModeCompleted {
            add { bk += value; }
            remove { bk -= value; }
        }
        
        /// <remarks/>
        public event DatastoreExitMaintenanceMode_TaskCompletedEventHandler DatastoreExitMaintenanceMode_TaskCompleted {
            add { bl += value; }
            remove { bl -= value; }
        }
        
        /// <remarks/>
        public event CreateDirectoryCompletedEventHandler CreateDirectoryCompleted {
            add { bm += value; }
            remove { bm -= value; }
        }
        
        /// <remarks/>
        public event DeleteDirectoryCompletedEventHandler DeleteDirectoryCompleted {
            add { bn += value; }
            remove { bn -= value; }
        }
        
        /// <remarks/>
        public event QueryDescriptionsCompletedEventHandler QueryDescriptionsCompleted {
            add { bo += value; }
            remove { bo -= value; }
        }
        
        /// <remarks/>
        public event BrowseDiagnosticLogCompletedEventHandler BrowseDiagnosticLogCompleted {
            add { bp += value; }
            remove { bp -= value; }
        }
        
        /// <remarks/>
        public event GenerateLogBundles_TaskCompletedEventHandler GenerateLogBundles_TaskCompleted {
            add { bq += value; }
            remove { bq -= value; }
        }
        
        /// <remarks/>
        public event FetchDVPortKeysCompletedEventHandler FetchDVPortKeysCompleted {
            add { br += value; }
            remove { br -= value; }
        }
        
        /// <remarks/>
        public event FetchDVPortsCompletedEventHandler FetchDVPortsCompleted {
            add { bs += value; }
            remove { bs -= value; }
        }
        
        /// <remarks/>
        public event QueryUsedVlanIdInDvsCompletedEventHandler QueryUsedVlanIdInDvsCompleted {
            add { bt += value; }
            remove { bt -= value; }
        }
        
        /// <remarks/>
        public event ReconfigureDvs_TaskCompletedEventHandler ReconfigureDvs_TaskCompleted {
            add { bu += value; }
            remove { bu -= value; }
        }
        
        /// <remarks/>
        public event PerformDvsProductSpecOperation_TaskCompletedEventHandler PerformDvsProductSpecOperation_TaskCompleted {
            add { bv += value; }
            remove { bv -= value; }
        }
        
        /// <remarks/>
        public event MergeDvs_TaskCompletedEventHandler MergeDvs_TaskCompleted {
            add { bw += value; }
            remove { bw -= value; }
        }
        
        /// <remarks/>
        public event AddDVPortgroup_TaskCompletedEventHandler AddDVPortgroup_TaskCompleted {
            add { bx += value; }
            remove { bx -= value; }
        }
        
        /// <remarks/>
        public event MoveDVPort_TaskCompletedEventHandler MoveDVPort_TaskCompleted {
            add { bz += value; }
            remove { bz -= value; }
        }
        
        /// <remarks/>
        public event UpdateDvsCapabilityCompletedEventHandler UpdateDvsCapabilityCompleted {
            add { ca += value; }
            remove { ca -= value; }
        }
        
        /// <remarks/>
        public event ReconfigureDVPort_TaskCompletedEventHandler ReconfigureDVPort_TaskCompleted {
            add { cb += value; }
            remove { cb -= value; }
        }
        
        /// <remarks/>
        public event RefreshDVPortStateCompletedEventHandler RefreshDVPortStateCompleted {
            add { cc += value; }
            remove { cc -= value; }
        }
        
        /// <remarks/>
        public event RectifyDvsHost_TaskCompletedEventHandler RectifyDvsHost_TaskCompleted {
            add { cd += value; }
            remove { cd -= value; }
        }
        
        /// <remarks/>
        public event UpdateNetworkResourcePoolCompletedEventHandler UpdateNetworkResourcePoolCompleted {
            add { ce += value; }
            remove { ce -= value; }
        }
        
        /// <remarks/>
        public event AddNetworkResourcePoolCompletedEventHandler AddNetworkResourcePoolCompleted {
            add { cf += value; }
            remove { cf -= value; }
        }
    }
}
