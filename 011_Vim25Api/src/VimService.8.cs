/*
 * Declares a run of public events on the partial VimService SOAP client class, each with
 * hand-written add and remove accessors instead of compiler-generated storage. Each accessor
 * forwards the subscriber's delegate to its own separately declared member. The members run gp
 * through hq, one per event, in declaration order. Subscribing applies += and unsubscribing
 * applies -= to the paired member, so the combining and removal rules of that member's type apply
 * unchanged. A handler added through one of these events is held only in that event's member.
 */
namespace Vim25Api {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;


    /// <remarks/>
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        public event EstimateDatabaseSizeCompletedEventHandler EstimateDatabaseSizeCompleted {
            // Subscribing only applies += to gp. The accessor neither checks value for null nor
            // takes a lock, so both cases are left to how the += on gp behaves.
            add { this.gp += value; }
            // Removal must name the same member that add uses. If add and remove pointed at
            // different members, handlers could be attached but never detached through this event.
            remove { this.gp -= value; }
        }

        /// <remarks/>
        public event UpdateConfigCompletedEventHandler UpdateConfigCompleted {
            // UpdateConfigCompleted keeps its handlers in gq, apart from those added to gp, so
            // subscribing to one event does not change another's member.
            add { this.gq += value; }
            remove { this.gq -= value; }
        }

        /// <remarks/>
        public event MoveIntoResourcePoolCompletedEventHandler MoveIntoResourcePoolCompleted {
            add { this.gr += value; }
            remove { this.gr -= value; }
        }

        /// <remarks/>
        public event UpdateChildResourceConfigurationCompletedEventHandler UpdateChildResourceConfigurationCompleted {
            add { this.gs += value; }
            remove { this.gs -= value; }
        }

        /// <remarks/>
        public event CreateResourcePoolCompletedEventHandler CreateResourcePoolCompleted {
            // The accessor pairs are identical in shape. Only the backing member differs, so
            // adding or editing an event means choosing a member no other event already uses.
            add { this.gt += value; }
            remove { this.gt -= value; }
        }

        /// <remarks/>
        public event DestroyChildrenCompletedEventHandler DestroyChildrenCompleted {
            add { this.gu += value; }
            remove { this.gu -= value; }
        }

        /// <remarks/>
        public event CreateVAppCompletedEventHandler CreateVAppCompleted {
            add { this.gv += value; }
            remove { this.gv -= value; }
        }

        /// <remarks/>
        public event CreateChildVM_TaskCompletedEventHandler CreateChildVM_TaskCompleted {
            // The event name keeps its _Task suffix to match its handler type. The pairing with gw
            // follows the same one-event-to-one-member pattern as the rest.
            add { this.gw += value; }
            remove { this.gw -= value; }
        }

        /// <remarks/>
        public event RegisterChildVM_TaskCompletedEventHandler RegisterChildVM_TaskCompleted {
            add { this.gx += value; }
            remove { this.gx -= value; }
        }

        /// <remarks/>
        public event ImportVAppCompletedEventHandler ImportVAppCompleted {
            add { this.gy += value; }
            remove { this.gy -= value; }
        }

        /// <remarks/>
        public event QueryResourceConfigOptionCompletedEventHandler QueryResourceConfigOptionCompleted {
            add { this.gz += value; }
            remove { this.gz -= value; }
        }

        /// <remarks/>
        public event RefreshRuntimeCompletedEventHandler RefreshRuntimeCompleted {
            add { this.ha += value; }
            remove { this.ha -= value; }
        }

        /// <remarks/>
        public event FindByUuidCompletedEventHandler FindByUuidCompleted {
            // The FindBy events share a name prefix, but each gets its own member, hb through hf.
            // Swapping two of these would store one lookup's subscribers under another lookup's
            // member.
            add { this.hb += value; }
            remove { this.hb -= value; }
        }

        /// <remarks/>
        public event FindByDatastorePathCompletedEventHandler FindByDatastorePathCompleted {
            add { this.hc += value; }
            remove { this.hc -= value; }
        }

        /// <remarks/>
        public event FindByDnsNameCompletedEventHandler FindByDnsNameCompleted {
            add { this.hd += value; }
            remove { this.hd -= value; }
        }

        /// <remarks/>
        public event FindByIpCompletedEventHandler FindByIpCompleted {
            add { this.he += value; }
            remove { this.he -= value; }
        }

        /// <remarks/>
        public event FindByInventoryPathCompletedEventHandler FindByInventoryPathCompleted {
            add { this.hf += value; }
            remove { this.hf -= value; }
        }

        /// <remarks/>
        public event FindChildCompletedEventHandler FindChildCompleted {
            add { this.hg += value; }
            remove { this.hg -= value; }
        }

        /// <remarks/>
        public event FindAllByUuidCompletedEventHandler FindAllByUuidCompleted {
            // The FindAll events use hh through hj, not the members of their single-result
            // counterparts. A handler added here leaves FindByUuidCompleted's hb untouched.
            add { this.hh += value; }
            remove { this.hh -= value; }
        }

        /// <remarks/>
        public event FindAllByDnsNameCompletedEventHandler FindAllByDnsNameCompleted {
            add { this.hi += value; }
            remove { this.hi -= value; }
        }

        /// <remarks/>
        public event FindAllByIpCompletedEventHandler FindAllByIpCompleted {
            add { this.hj += value; }
            remove { this.hj -= value; }
        }

        /// <remarks/>
        public event CurrentTimeCompletedEventHandler CurrentTimeCompleted {
            add { this.hk += value; }
            remove { this.hk -= value; }
        }

        /// <remarks/>
        public event RetrieveServiceContentCompletedEventHandler RetrieveServiceContentCompleted {
            // RetrieveServiceContentCompleted subscriptions are stored in hl alone. Removing a
            // handler that was never added passes straight through to the -= on hl.
            add { this.hl += value; }
            remove { this.hl -= value; }
        }

        /// <remarks/>
        public event ValidateMigrationCompletedEventHandler ValidateMigrationCompleted {
            add { this.hm += value; }
            remove { this.hm -= value; }
        }

        /// <remarks/>
        public event QueryVMotionCompatibilityCompletedEventHandler QueryVMotionCompatibilityCompleted {
            add { this.hn += value; }
            remove { this.hn -= value; }
        }

        /// <remarks/>
        public event RetrieveProductComponentsCompletedEventHandler RetrieveProductComponentsCompleted {
            add { this.ho += value; }
            remove { this.ho -= value; }
        }

        /// <remarks/>
        public event QueryServiceListCompletedEventHandler QueryServiceListCompleted {
            add { this.hp += value; }
            remove { this.hp -= value; }
        }

        /// <remarks/>
        public event UpdateServiceMessageCompletedEventHandler UpdateServiceMessageCompleted {
            // This pair closes the sequence at hq. A further event would need its own new member
            // rather than sharing one of gp through hq.
            add { this.hq += value; }
            remove { this.hq -= value; }
        }
    }
}
