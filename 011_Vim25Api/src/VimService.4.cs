/*
 * Declares public completion events on VimService, a SOAP HTTP client that extends
 * SoapHttpClientProtocol. Each event has its own handler delegate type, and callers subscribe with
 * += and unsubscribe with -=. Nothing here raises them, and the declarations carry no logic or
 * shared state beyond the events' own delegate fields.
 */
namespace Vim25Api {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;

    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Like every event in this class body, this is a field-like event. Its hidden delegate
        /// field stays null until a handler is attached, and it becomes null again when the last
        /// handler is removed, so any code raising it has to check for null first.
        /// </summary>
        public event RemoveNetworkResourcePoolCompletedEventHandler RemoveNetworkResourcePoolCompleted;
        
        public event EnableNetworkResourceManagementCompletedEventHandler EnableNetworkResourceManagementCompleted;
        
        public event DVSRollback_TaskCompletedEventHandler DVSRollback_TaskCompleted;
        
        public event CreateDVPortgroup_TaskCompletedEventHandler CreateDVPortgroup_TaskCompleted;
        
        public event UpdateDVSHealthCheckConfig_TaskCompletedEventHandler UpdateDVSHealthCheckConfig_TaskCompleted;
        
        public event LookupDvPortGroupCompletedEventHandler LookupDvPortGroupCompleted;
        
        public event QueryConfigOptionDescriptorCompletedEventHandler QueryConfigOptionDescriptorCompleted;
        
        public event QueryConfigOptionCompletedEventHandler QueryConfigOptionCompleted;
        
        public event QueryConfigTargetCompletedEventHandler QueryConfigTargetCompleted;
        
        public event QueryTargetCapabilitiesCompletedEventHandler QueryTargetCapabilitiesCompleted;
        
        public event setCustomValueCompletedEventHandler setCustomValueCompleted;
        
        public event UnregisterExtensionCompletedEventHandler UnregisterExtensionCompleted;
        
        public event FindExtensionCompletedEventHandler FindExtensionCompleted;
        
        /// <summary>
        /// Attaching several handlers builds a multicast delegate, and they run in the order they
        /// were added. If one handler throws, the handlers after it do not run.
        /// </summary>
        public event RegisterExtensionCompletedEventHandler RegisterExtensionCompleted;
        
        public event UpdateExtensionCompletedEventHandler UpdateExtensionCompleted;
        
        public event GetPublicKeyCompletedEventHandler GetPublicKeyCompleted;
        
        public event SetPublicKeyCompletedEventHandler SetPublicKeyCompleted;
        
        public event SetExtensionCertificateCompletedEventHandler SetExtensionCertificateCompleted;
        
        public event QueryManagedByCompletedEventHandler QueryManagedByCompleted;
        
        public event QueryExtensionIpAllocationUsageCompletedEventHandler QueryExtensionIpAllocationUsageCompleted;
        
        public event MoveDatastoreFile_TaskCompletedEventHandler MoveDatastoreFile_TaskCompleted;
        
        public event CopyDatastoreFile_TaskCompletedEventHandler CopyDatastoreFile_TaskCompleted;
        
        public event DeleteDatastoreFile_TaskCompletedEventHandler DeleteDatastoreFile_TaskCompleted;
        
        public event MakeDirectoryCompletedEventHandler MakeDirectoryCompleted;
        
        public event ChangeOwnerCompletedEventHandler ChangeOwnerCompleted;
        
        public event CreateFolderCompletedEventHandler CreateFolderCompleted;
        
        /// <summary>
        /// Code outside VimService can only add or remove handlers. Only code inside the class can
        /// invoke the event or assign its delegate, and that holds for each event declared here.
        /// </summary>
        public event MoveIntoFolder_TaskCompletedEventHandler MoveIntoFolder_TaskCompleted;
    }
}
