/*
 * Exposes subscription points for completion notifications of storage-related operations on a SOAP
 * web-service client derived from SoapHttpClientProtocol, with one event per operation. Each event
 * has explicit add and remove accessors. These pass the handler to its own separately declared
 * member of this partial class instead of using compiler-generated event storage. The accessors
 * only register and unregister handlers, and no event shares a member with another.
 */
namespace Vim25Api {
    
    
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Every event below has the same shape: add applies += with the incoming handler, remove
        /// applies -= with it, and neither accessor checks value first. This makes the declaration
        /// order of the events irrelevant to behaviour.
        /// </summary>
        public event UpgradeVmLayoutCompletedEventHandler UpgradeVmLayoutCompleted {
            add { this.sh += value; }
            remove { this.sh -= value; }
        }
        
        public event QueryUnresolvedVmfsVolumeCompletedEventHandler QueryUnresolvedVmfsVolumeCompleted {
            add { this.si += value; }
            remove { this.si -= value; }
        }
        
        /// <summary>
        /// This event and the Ex_Task event after it use different members, so a handler attached
        /// to one never receives the other's notifications.
        /// </summary>
        public event ResolveMultipleUnresolvedVmfsVolumesCompletedEventHandler ResolveMultipleUnresolvedVmfsVolumesCompleted {
            add { this.sj += value; }
            remove { this.sj -= value; }
        }
        
        public event ResolveMultipleUnresolvedVmfsVolumesEx_TaskCompletedEventHandler ResolveMultipleUnresolvedVmfsVolumesEx_TaskCompleted {
            add { this.sk += value; }
            remove { this.sk -= value; }
        }
        
        /// <summary>
        /// Unlike the resolve events above, unmounting has its own event, so a caller watching a
        /// force-mount cycle must subscribe to both.
        /// </summary>
        public event UnmountForceMountedVmfsVolumeCompletedEventHandler UnmountForceMountedVmfsVolumeCompleted {
            add { this.sl += value; }
            remove { this.sl -= value; }
        }
        
        /// <summary>
        /// The single-adapter rescan and the all-adapter rescan use separate events, so one
        /// subscription does not cover both calls.
        /// </summary>
        public event RescanHbaCompletedEventHandler RescanHbaCompleted {
            add { this.sm += value; }
            remove { this.sm -= value; }
        }
        
        public event RescanAllHbaCompletedEventHandler RescanAllHbaCompleted {
            add { this.sn += value; }
            remove { this.sn -= value; }
        }
        
        /// <summary>
        /// The iSCSI settings updates from here down each get their own event, one per property
        /// group (discovery, authentication, digest, advanced options, IP, name, alias). Tracking
        /// several updates therefore takes one handler per event.
        /// </summary>
        public event UpdateSoftwareInternetScsiEnabledCompletedEventHandler UpdateSoftwareInternetScsiEnabledCompleted {
            add { this.so += value; }
            remove { this.so -= value; }
        }
        
        public event UpdateInternetScsiDiscoveryPropertiesCompletedEventHandler UpdateInternetScsiDiscoveryPropertiesCompleted {
            add { this.sp += value; }
            remove { this.sp -= value; }
        }
        
        public event UpdateInternetScsiAuthenticationPropertiesCompletedEventHandler UpdateInternetScsiAuthenticationPropertiesCompleted {
            add { this.sq += value; }
            remove { this.sq -= value; }
        }
        
        public event UpdateInternetScsiDigestPropertiesCompletedEventHandler UpdateInternetScsiDigestPropertiesCompleted {
            add { this.sr += value; }
            remove { this.sr -= value; }
        }
        
        public event UpdateInternetScsiAdvancedOptionsCompletedEventHandler UpdateInternetScsiAdvancedOptionsCompleted {
            add { this.ss += value; }
            remove { this.ss -= value; }
        }
        
        public event UpdateInternetScsiIPPropertiesCompletedEventHandler UpdateInternetScsiIPPropertiesCompleted {
            add { this.st += value; }
            remove { this.st -= value; }
        }
        
        public event UpdateInternetScsiNameCompletedEventHandler UpdateInternetScsiNameCompleted {
            add { this.su += value; }
            remove { this.su -= value; }
        }
        
        public event UpdateInternetScsiAliasCompletedEventHandler UpdateInternetScsiAliasCompleted {
            add { this.sv += value; }
            remove { this.sv -= value; }
        }
        
        /// <summary>
        /// Adding and removing send targets use different events, so detaching a handler from the
        /// add event leaves any handler on the remove event in place.
        /// </summary>
        public event AddInternetScsiSendTargetsCompletedEventHandler AddInternetScsiSendTargetsCompleted {
            add { this.sw += value; }
            remove { this.sw -= value; }
        }
        
        public event RemoveInternetScsiSendTargetsCompletedEventHandler RemoveInternetScsiSendTargetsCompleted {
            add { this.sx += value; }
            remove { this.sx -= value; }
        }
        
        /// <summary>
        /// Static targets repeat the send-target split, giving four distinct target events in all.
        /// </summary>
        public event AddInternetScsiStaticTargetsCompletedEventHandler AddInternetScsiStaticTargetsCompleted {
            add { this.sy += value; }
            remove { this.sy -= value; }
        }
        
        public event RemoveInternetScsiStaticTargetsCompletedEventHandler RemoveInternetScsiStaticTargetsCompleted {
            add { this.sz += value; }
            remove { this.sz -= value; }
        }
        
        /// <summary>
        /// Enabling and disabling a multipath path are separate events, and so is setting the LUN
        /// policy.
        /// </summary>
        public event EnableMultipathPathCompletedEventHandler EnableMultipathPathCompleted {
            add { this.ta += value; }
            remove { this.ta -= value; }
        }
        
        public event DisableMultipathPathCompletedEventHandler DisableMultipathPathCompleted {
            add { this.tb += value; }
            remove { this.tb -= value; }
        }
        
        public event SetMultipathLunPolicyCompletedEventHandler SetMultipathLunPolicyCompleted {
            add { this.tc += value; }
            remove { this.tc -= value; }
        }
        
        /// <summary>
        /// The two policy-option queries close the list, each with its own member.
        /// </summary>
        public event QueryPathSelectionPolicyOptionsCompletedEventHandler QueryPathSelectionPolicyOptionsCompleted {
            add { this.td += value; }
            remove { this.td -= value; }
        }
        
        public event QueryStorageArrayTypePolicyOptionsCompletedEventHandler QueryStorageArrayTypePolicyOptionsCompleted {
            add { this.te += value; }
            remove { this.te -= value; }
        }
    }
}
