/*
 * Declares one part of the partial VimService client proxy, which derives from
 * SoapHttpClientProtocol, the .NET base class for sending SOAP messages over HTTP. This part adds
 * only public completion events. Each is a field-like event: callers subscribe with += and
 * unsubscribe with -=, and it holds null until a first handler is attached. No code here raises
 * any of them.
 */
namespace Vim25Api {
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Web.Services.Description;
    
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Each event from here down keeps its own delegate list, so subscribing to one leaves the
        /// others untouched. When an event is raised, its handlers run in the order they were
        /// added.
        /// </summary>
        public event CreateVM_TaskCompletedEventHandler CreateVM_TaskCompleted;
        public event RegisterVM_TaskCompletedEventHandler RegisterVM_TaskCompleted;
        public event CreateClusterCompletedEventHandler CreateClusterCompleted;
        public event CreateClusterExCompletedEventHandler CreateClusterExCompleted;
        public event AddStandaloneHost_TaskCompletedEventHandler AddStandaloneHost_TaskCompleted;
        public event CreateDatacenterCompletedEventHandler CreateDatacenterCompleted;
        public event UnregisterAndDestroy_TaskCompletedEventHandler UnregisterAndDestroy_TaskCompleted;
        public event CreateDVS_TaskCompletedEventHandler CreateDVS_TaskCompleted;
        public event CreateStoragePodCompletedEventHandler CreateStoragePodCompleted;
        /// <summary>
        /// A handler added to any of these events stays attached to this proxy instance until it is
        /// removed with -=.
        /// </summary>
        public event SetCollectorPageSizeCompletedEventHandler SetCollectorPageSizeCompleted;
        public event RewindCollectorCompletedEventHandler RewindCollectorCompleted;
        public event ResetCollectorCompletedEventHandler ResetCollectorCompleted;
        public event DestroyCollectorCompletedEventHandler DestroyCollectorCompleted;
        public event QueryTpmAttestationReportCompletedEventHandler QueryTpmAttestationReportCompleted;
        public event QueryHostConnectionInfoCompletedEventHandler QueryHostConnectionInfoCompleted;
        public event UpdateSystemResourcesCompletedEventHandler UpdateSystemResourcesCompleted;
        public event UpdateSystemSwapConfigurationCompletedEventHandler UpdateSystemSwapConfigurationCompleted;
        public event ReconnectHost_TaskCompletedEventHandler ReconnectHost_TaskCompleted;
        public event DisconnectHost_TaskCompletedEventHandler DisconnectHost_TaskCompleted;
        public event EnterMaintenanceMode_TaskCompletedEventHandler EnterMaintenanceMode_TaskCompleted;
        public event ExitMaintenanceMode_TaskCompletedEventHandler ExitMaintenanceMode_TaskCompleted;
        public event RebootHost_TaskCompletedEventHandler RebootHost_TaskCompleted;
        public event ShutdownHost_TaskCompletedEventHandler ShutdownHost_TaskCompleted;
        public event PowerDownHostToStandBy_TaskCompletedEventHandler PowerDownHostToStandBy_TaskCompleted;
        public event PowerUpHostFromStandBy_TaskCompletedEventHandler PowerUpHostFromStandBy_TaskCompleted;
        /// <summary>
        /// These are two separate events, so a handler on one does not receive anything raised
        /// through the other.
        /// </summary>
        public event QueryMemoryOverheadCompletedEventHandler QueryMemoryOverheadCompleted;
        public event QueryMemoryOverheadExCompletedEventHandler QueryMemoryOverheadExCompleted;
    }
}
