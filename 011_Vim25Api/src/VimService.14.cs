/*
 * Declares one part of the SOAP client class VimService, which derives from
 * SoapHttpClientProtocol. This part adds only public "Completed" events, one per named service
 * operation, each written with explicit add and remove accessors instead of field-like events.
 * Every accessor pair forwards to a two-letter member declared elsewhere in the partial class,
 * applying += on subscribe and -= on unsubscribe. Code that raises an event must therefore read
 * the same member that its accessors write.
 */
namespace Vim25Api {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    

    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event RetrieveArgumentDescriptionCompletedEventHandler RetrieveArgumentDescriptionCompleted {
            // Subscribing stores the handler only in na; the event itself keeps no storage, so na
            // is the one place that holds subscribers to RetrieveArgumentDescriptionCompleted.
            add { this.na += value; }
            // Removal must name the same member as add; if the two accessors pointed at different
            // members, unsubscribing would leave the handler attached.
            remove { this.na -= value; }
        }
        
        /// <remarks/>
        public event CreateCollectorForEventsCompletedEventHandler CreateCollectorForEventsCompleted {
            // Each event has its own member, here nb, used the same way as the pair above; keep
            // add and remove in step whenever either side is renamed.
            add { this.nb += value; }
            remove { this.nb -= value; }
        }
        
        /// <remarks/>
        public event LogUserEventCompletedEventHandler LogUserEventCompleted {
            // LogUserEventCompleted follows the same rule, storing subscribers in nc.
            add { this.nc += value; }
            remove { this.nc -= value; }
        }
        
        /// <remarks/>
        public event QueryEventsCompletedEventHandler QueryEventsCompleted {
            add { this.nd += value; }
            remove { this.nd -= value; }
        }
        
        /// <remarks/>
        public event PostEventCompletedEventHandler PostEventCompleted {
            add { this.ne += value; }
            remove { this.ne -= value; }
        }
        
        /// <remarks/>
        public event JoinDomain_TaskCompletedEventHandler JoinDomain_TaskCompleted {
            // Operation names ending in _Task keep that suffix in both the event name and its
            // handler type, so a search for one finds the other.
            add { this.nf += value; }
            remove { this.nf -= value; }
        }
        
        /// <remarks/>
        public event JoinDomainWithCAM_TaskCompletedEventHandler JoinDomainWithCAM_TaskCompleted {
            add { this.ng += value; }
            remove { this.ng -= value; }
        }
        
        /// <remarks/>
        public event ImportCertificateForCAM_TaskCompletedEventHandler ImportCertificateForCAM_TaskCompleted {
            add { this.nh += value; }
            remove { this.nh -= value; }
        }
        
        /// <remarks/>
        public event LeaveCurrentDomain_TaskCompletedEventHandler LeaveCurrentDomain_TaskCompleted {
            add { this.ni += value; }
            remove { this.ni -= value; }
        }
        
        /// <remarks/>
        public event ReconfigureAutostartCompletedEventHandler ReconfigureAutostartCompleted {
            add { this.nj += value; }
            remove { this.nj -= value; }
        }
        
        /// <remarks/>
        public event AutoStartPowerOnCompletedEventHandler AutoStartPowerOnCompleted {
            add { this.nk += value; }
            remove { this.nk -= value; }
        }
        
        /// <remarks/>
        public event AutoStartPowerOffCompletedEventHandler AutoStartPowerOffCompleted {
            add { this.nl += value; }
            remove { this.nl -= value; }
        }
        
        /// <remarks/>
        public event QueryBootDevicesCompletedEventHandler QueryBootDevicesCompleted {
            add { this.nm += value; }
            remove { this.nm -= value; }
        }
        
        /// <remarks/>
        public event UpdateBootDeviceCompletedEventHandler UpdateBootDeviceCompleted {
            // UpdateBootDeviceCompleted stores its handlers in nn; the member used by the next
            // event does not follow on alphabetically from this one.
            add { this.nn += value; }
            remove { this.nn -= value; }
        }
        
        /// <remarks/>
        public event ConfigureHostCache_TaskCompletedEventHandler ConfigureHostCache_TaskCompleted {
            // This event uses np, not the next letter after nn, so locate a backing member by
            // reading its accessor rather than by counting letters.
            add { this.np += value; }
            remove { this.np -= value; }
        }
        
        /// <remarks/>
        public event EnableHyperThreadingCompletedEventHandler EnableHyperThreadingCompleted {
            add { this.nq += value; }
            remove { this.nq -= value; }
        }
        
        /// <remarks/>
        public event DisableHyperThreadingCompletedEventHandler DisableHyperThreadingCompleted {
            add { this.nr += value; }
            remove { this.nr -= value; }
        }
        
        /// <remarks/>
        public event SearchDatastore_TaskCompletedEventHandler SearchDatastore_TaskCompleted {
            // SearchDatastore_TaskCompleted and the SubFolders event after it are separate events
            // with separate members, ns and nt, even though their operation names are close.
            add { this.ns += value; }
            remove { this.ns -= value; }
        }
        
        /// <remarks/>
        public event SearchDatastoreSubFolders_TaskCompletedEventHandler SearchDatastoreSubFolders_TaskCompleted {
            add { this.nt += value; }
            remove { this.nt -= value; }
        }
        
        /// <remarks/>
        public event DeleteFileCompletedEventHandler DeleteFileCompleted {
            add { this.nu += value; }
            remove { this.nu -= value; }
        }
        
        /// <remarks/>
        public event UpdateLocalSwapDatastoreCompletedEventHandler UpdateLocalSwapDatastoreCompleted {
            add { this.nv += value; }
            remove { this.nv -= value; }
        }
        
        /// <remarks/>
        public event QueryAvailableDisksForVmfsCompletedEventHandler QueryAvailableDisksForVmfsCompleted {
            add { this.nw += value; }
            remove { this.nw -= value; }
        }
        
        /// <remarks/>
        public event QueryVmfsDatastoreCreateOptionsCompletedEventHandler QueryVmfsDatastoreCreateOptionsCompleted {
            // Here the sequence moves from nw to ny; as above, trust the accessor's member name.
            add { this.ny += value; }
            remove { this.ny -= value; }
        }
        
        /// <remarks/>
        public event CreateVmfsDatastoreCompletedEventHandler CreateVmfsDatastoreCompleted {
            add { this.nz += value; }
            remove { this.nz -= value; }
        }
        
        /// <remarks/>
        public event QueryVmfsDatastoreExtendOptionsCompletedEventHandler QueryVmfsDatastoreExtendOptionsCompleted {
            // The member names move on from the n range to oa for the Extend options event.
            add { this.oa += value; }
            remove { this.oa -= value; }
        }
        
        /// <remarks/>
        public event QueryVmfsDatastoreExpandOptionsCompletedEventHandler QueryVmfsDatastoreExpandOptionsCompleted {
            // This is the last event in this part, stored in ob; a new event added here follows
            // the same add and remove pattern with a member of its own.
            add { this.ob += value; }
            remove { this.ob -= value; }
        }
    }
}
