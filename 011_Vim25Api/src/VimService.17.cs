using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Vim25Api
{
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        /// <remarks/>
        public event ReconfigureVirtualMachineReservationCompletedEventHandler ReconfigureVirtualMachineReservationCompleted;

        /// <remarks/>
        public event UpdateNetworkConfigCompletedEventHandler UpdateNetworkConfigCompleted;

        /// <remarks/>
        public event UpdateDnsConfigCompletedEventHandler UpdateDnsConfigCompleted;

        /// <remarks/>
        public event UpdateIpRouteConfigCompletedEventHandler UpdateIpRouteConfigCompleted;

        /// <remarks/>
        public event UpdateConsoleIpRouteConfigCompletedEventHandler UpdateConsoleIpRouteConfigCompleted;

        /// <remarks/>
        public event UpdateIpRouteTableConfigCompletedEventHandler UpdateIpRouteTableConfigCompleted;

        /// <remarks/>
        public event AddVirtualSwitchCompletedEventHandler AddVirtualSwitchCompleted;

        /// <remarks/>
        public event RemoveVirtualSwitchCompletedEventHandler RemoveVirtualSwitchCompleted;

        /// <remarks/>
        public event UpdateVirtualSwitchCompletedEventHandler UpdateVirtualSwitchCompleted;

        /// <remarks/>
        public event AddPortGroupCompletedEventHandler AddPortGroupCompleted;

        /// <remarks/>
        public event RemovePortGroupCompletedEventHandler RemovePortGroupCompleted;

        /// <remarks/>
        public event UpdatePortGroupCompletedEventHandler UpdatePortGroupCompleted;

        /// <remarks/>
        public event UpdatePhysicalNicLinkSpeedCompletedEventHandler UpdatePhysicalNicLinkSpeedCompleted;

        /// <remarks/>
        public event QueryNetworkHintCompletedEventHandler QueryNetworkHintCompleted;

        /// <remarks/>
        public event AddVirtualNicCompletedEventHandler AddVirtualNicCompleted;

        /// <remarks/>
        public event RemoveVirtualNicCompletedEventHandler RemoveVirtualNicCompleted;

        /// <remarks/>
        public event UpdateVirtualNicCompletedEventHandler UpdateVirtualNicCompleted;

        /// <remarks/>
        public event AddServiceConsoleVirtualNicCompletedEventHandler AddServiceConsoleVirtualNicCompleted;

        /// <remarks/>
        public event RemoveServiceConsoleVirtualNicCompletedEventHandler RemoveServiceConsoleVirtualNicCompleted;

        /// <remarks/>
        public event UpdateServiceConsoleVirtualNicCompletedEventHandler UpdateServiceConsoleVirtualNicCompleted;

        /// <remarks/>
        public event RestartServiceConsoleVirtualNicCompletedEventHandler RestartServiceConsoleVirtualNicCompleted;

        /// <remarks/>
        public event RefreshNetworkSystemCompletedEventHandler RefreshNetworkSystemCompleted;

        /// <remarks/>
        public event CheckHostPatch_TaskCompletedEventHandler CheckHostPatch_TaskCompleted;

        /// <remarks/>
        public event ScanHostPatch_TaskCompletedEventHandler ScanHostPatch_TaskCompleted;

        /// <remarks/>
        public event ScanHostPatchV2_TaskCompletedEventHandler ScanHostPatchV2_TaskCompleted;

        /// <remarks/>
        public event StageHostPatch_TaskCompletedEventHandler StageHostPatch_TaskCompleted;
    }
}
