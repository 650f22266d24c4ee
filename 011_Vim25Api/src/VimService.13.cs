/*
 * Registers and unregisters handlers for twenty-six events of the partial VimService SOAP client,
 * each with hand-written add and remove accessors. Every event stores its subscribers as one
 * delegate in a field of its own, ma for the first event through mz for the last, so no two events
 * share state. Each accessor reads that field, builds a new delegate with System.Delegate.Combine
 * or Remove, casts it back to the handler type and writes it over the old value. Nothing in this
 * file invokes the stored delegates; it only maintains their invocation lists.
 */
namespace Vim25Api {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    

    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        public event TerminateVMCompletedEventHandler TerminateVMCompleted {
            // Delegate.Combine never changes an existing delegate; it returns a new one, so the
            // result has to be assigned back to the field or the subscription is lost.
            add {
                // When the field is still null, Combine returns the added handler itself, and
                // adding null leaves the field holding what it had. The cast is needed because
                // Combine returns the base Delegate type.
                this.ma = (TerminateVMCompletedEventHandler)System.Delegate.Combine(this.ma, value);
            }
            // Removal mirrors the add accessor and uses the same field, so a handler is only found
            // again if it was subscribed to this same event.
            remove {
                // Delegate.Remove drops the last matching occurrence; removing a handler that was
                // never added leaves the field unchanged, and removing the only handler sets the
                // field back to null.
                this.ma = (TerminateVMCompletedEventHandler)System.Delegate.Remove(this.ma, value);
            }
        }
        
        /// <remarks/>
        public event RemoveAlarmCompletedEventHandler RemoveAlarmCompleted {
            add {
                // Handlers are appended in subscription order, and a multicast delegate calls them
                // in that same order: adding A, then B, gives the list A, B.
                this.mb = (RemoveAlarmCompletedEventHandler)System.Delegate.Combine(this.mb, value);
            }
            remove {
                // Duplicates are kept as separate entries: with the list A, B, A, one removal of A
                // yields A, B, so a handler added twice must be removed twice before it stops
                // being called.
                this.mb = (RemoveAlarmCompletedEventHandler)System.Delegate.Remove(this.mb, value);
            }
        }
        
        /// <remarks/>
        public event ReconfigureAlarmCompletedEventHandler ReconfigureAlarmCompleted {
            add {
                // Because this event has its own field, a handler added here never appears in the
                // invocation list of any other event in the class, even if it is the same method.
                this.mc = (ReconfigureAlarmCompletedEventHandler)System.Delegate.Combine(this.mc, value);
            }
            remove {
                this.mc = (ReconfigureAlarmCompletedEventHandler)System.Delegate.Remove(this.mc, value);
            }
        }
        
        /// <remarks/>
        public event CreateAlarmCompletedEventHandler CreateAlarmCompleted {
            add {
                // Adding a multicast delegate appends its whole invocation list: adding a delegate
                // made of X and Y to a field that holds W gives W, X, Y.
                this.md = (CreateAlarmCompletedEventHandler)System.Delegate.Combine(this.md, value);
            }
            remove {
                // Removing a multicast delegate only matches when its whole list appears as a
                // contiguous run: removing X, Y from W, X, Y gives W, but removing Y, X leaves W,
                // X, Y unchanged.
                this.md = (CreateAlarmCompletedEventHandler)System.Delegate.Remove(this.md, value);
            }
        }
        
        /// <remarks/>
        public event GetAlarmCompletedEventHandler GetAlarmCompleted {
            add {
                // Since every add replaces the field with a new delegate object, a copy of the
                // field taken before this call still holds the earlier list and will not call the
                // new handler.
                this.me = (GetAlarmCompletedEventHandler)System.Delegate.Combine(this.me, value);
            }
            remove {
                // The cast after Remove is still needed: a non-null result has the same handler
                // type as the field, and a null result casts to null without error.
                this.me = (GetAlarmCompletedEventHandler)System.Delegate.Remove(this.me, value);
            }
        }
        
        /// <remarks/>
        public event AreAlarmActionsEnabledCompletedEventHandler AreAlarmActionsEnabledCompleted {
            add {
                this.mf = (AreAlarmActionsEnabledCompletedEventHandler)System.Delegate.Combine(this.mf, value);
            }
            remove {
                this.mf = (AreAlarmActionsEnabledCompletedEventHandler)System.Delegate.Remove(this.mf, value);
            }
        }
        
        /// <remarks/>
        public event EnableAlarmActionsCompletedEventHandler EnableAlarmActionsCompleted {
            add {
                this.mg = (EnableAlarmActionsCompletedEventHandler)System.Delegate.Combine(this.mg, value);
            }
            remove {
                this.mg = (EnableAlarmActionsCompletedEventHandler)System.Delegate.Remove(this.mg, value);
            }
        }
        
        /// <remarks/>
        public event GetAlarmStateCompletedEventHandler GetAlarmStateCompleted {
            add {
                this.mh = (GetAlarmStateCompletedEventHandler)System.Delegate.Combine(this.mh, value);
            }
            remove {
                this.mh = (GetAlarmStateCompletedEventHandler)System.Delegate.Remove(this.mh, value);
            }
        }
        
        /// <remarks/>
        public event AcknowledgeAlarmCompletedEventHandler AcknowledgeAlarmCompleted {
            add {
                this.mi = (AcknowledgeAlarmCompletedEventHandler)System.Delegate.Combine(this.mi, value);
            }
            remove {
                this.mi = (AcknowledgeAlarmCompletedEventHandler)System.Delegate.Remove(this.mi, value);
            }
        }
        
        /// <remarks/>
        public event ReconfigureDVPortgroup_TaskCompletedEventHandler ReconfigureDVPortgroup_TaskCompleted {
            add {
                // Handler equality for Combine and Remove compares the target object and the
                // method, so two separate lambdas with the same body count as different handlers
                // and cannot remove each other.
                this.mj = (ReconfigureDVPortgroup_TaskCompletedEventHandler)System.Delegate.Combine(this.mj, value);
            }
            remove {
                this.mj = (ReconfigureDVPortgroup_TaskCompletedEventHandler)System.Delegate.Remove(this.mj, value);
            }
        }

        /// <remarks/>
        public event DVPortgroupRollback_TaskCompletedEventHandler DVPortgroupRollback_TaskCompleted {
            add {
                this.mk = (DVPortgroupRollback_TaskCompletedEventHandler)System.Delegate.Combine(this.mk, value);
            }
            remove {
                // Unsubscribing a handler that is not in the list is harmless here: Remove returns
                // the field's current delegate, which is written back unchanged.
                this.mk = (DVPortgroupRollback_TaskCompletedEventHandler)System.Delegate.Remove(this.mk, value);
            }
        }

        /// <remarks/>
        public event QueryAvailableDvsSpecCompletedEventHandler QueryAvailableDvsSpecCompleted {
            add {
                this.ml = (QueryAvailableDvsSpecCompletedEventHandler)System.Delegate.Combine(this.ml, value);
            }
            remove {
                this.ml = (QueryAvailableDvsSpecCompletedEventHandler)System.Delegate.Remove(this.ml, value);
            }
        }
        
        /// <remarks/>
        public event QueryCompatibleHostForNewDvsCompletedEventHandler QueryCompatibleHostForNewDvsCompleted {
            add {
                this.mm = (QueryCompatibleHostForNewDvsCompletedEventHandler)System.Delegate.Combine(this.mm, value);
            }
            remove {
                this.mm = (QueryCompatibleHostForNewDvsCompletedEventHandler)System.Delegate.Remove(this.mm, value);
            }
        }
        
        /// <remarks/>
        public event QueryCompatibleHostForExistingDvsCompletedEventHandler QueryCompatibleHostForExistingDvsCompleted {
            add {
                this.mn = (QueryCompatibleHostForExistingDvsCompletedEventHandler)System.Delegate.Combine(this.mn, value);
            }
            remove {
                this.mn = (QueryCompatibleHostForExistingDvsCompletedEventHandler)System.Delegate.Remove(this.mn, value);
            }
        }
        
        /// <remarks/>
        public event QueryDvsCompatibleHostSpecCompletedEventHandler QueryDvsCompatibleHostSpecCompleted {
            add {
                this.mo = (QueryDvsCompatibleHostSpecCompletedEventHandler)System.Delegate.Combine(this.mo, value);
            }
            remove {
                this.mo = (QueryDvsCompatibleHostSpecCompletedEventHandler)System.Delegate.Remove(this.mo, value);
            }
        }
        
        /// <remarks/>
        public event QueryDvsFeatureCapabilityCompletedEventHandler QueryDvsFeatureCapabilityCompleted {
            add {
                this.mp = (QueryDvsFeatureCapabilityCompletedEventHandler)System.Delegate.Combine(this.mp, value);
            }
            remove {
                this.mp = (QueryDvsFeatureCapabilityCompletedEventHandler)System.Delegate.Remove(this.mp, value);
            }
        }
        
        /// <remarks/>
        public event QueryDvsByUuidCompletedEventHandler QueryDvsByUuidCompleted {
            add {
                // The same Combine pattern as the other events: a null field simply becomes the
                // added handler, with no separate setup needed before the first subscription.
                this.mq = (QueryDvsByUuidCompletedEventHandler)System.Delegate.Combine(this.mq, value);
            }
            remove {
                this.mq = (QueryDvsByUuidCompletedEventHandler)System.Delegate.Remove(this.mq, value);
            }
        }
        
        /// <remarks/>
        public event QueryDvsConfigTargetCompletedEventHandler QueryDvsConfigTargetCompleted {
            add {
                this.mr = (QueryDvsConfigTargetCompletedEventHandler)System.Delegate.Combine(this.mr, value);
            }
            remove {
                this.mr = (QueryDvsConfigTargetCompletedEventHandler)System.Delegate.Remove(this.mr, value);
            }
        }
        
        /// <remarks/>
        public event QueryDvsCheckCompatibilityCompletedEventHandler QueryDvsCheckCompatibilityCompleted {
            add {
                this.ms = (QueryDvsCheckCompatibilityCompletedEventHandler)System.Delegate.Combine(this.ms, value);
            }
            remove {
                this.ms = (QueryDvsCheckCompatibilityCompletedEventHandler)System.Delegate.Remove(this.ms, value);
            }
        }
        
        /// <remarks/>
        public event RectifyDvsOnHost_TaskCompletedEventHandler RectifyDvsOnHost_TaskCompleted {
            add {
                this.mt = (RectifyDvsOnHost_TaskCompletedEventHandler)System.Delegate.Combine(this.mt, value);
            }
            remove {
                this.mt = (RectifyDvsOnHost_TaskCompletedEventHandler)System.Delegate.Remove(this.mt, value);
            }
        }
        
        /// <remarks/>
        public event DVSManagerExportEntity_TaskCompletedEventHandler DVSManagerExportEntity_TaskCompleted {
            add {
                // Subscribing the same handler object to this event and to the import event keeps
                // it in two independent lists, mu and mv, each of which must be unsubscribed
                // separately.
                this.mu = (DVSManagerExportEntity_TaskCompletedEventHandler)System.Delegate.Combine(this.mu, value);
            }
            remove {
                this.mu = (DVSManagerExportEntity_TaskCompletedEventHandler)System.Delegate.Remove(this.mu, value);
            }
        }
        
        /// <remarks/>
        public event DVSManagerImportEntity_TaskCompletedEventHandler DVSManagerImportEntity_TaskCompleted {
            add {
                this.mv = (DVSManagerImportEntity_TaskCompletedEventHandler)System.Delegate.Combine(this.mv, value);
            }
            remove {
                this.mv = (DVSManagerImportEntity_TaskCompletedEventHandler)System.Delegate.Remove(this.mv, value);
            }
        }
        
        /// <remarks/>
        public event DVSManagerLookupDvPortGroupCompletedEventHandler DVSManagerLookupDvPortGroupCompleted {
            add {
                this.mw = (DVSManagerLookupDvPortGroupCompletedEventHandler)System.Delegate.Combine(this.mw, value);
            }
            remove {
                this.mw = (DVSManagerLookupDvPortGroupCompletedEventHandler)System.Delegate.Remove(this.mw, value);
            }
        }

        /// <remarks/>
        public event UpdateDVSLacpGroupConfig_TaskCompletedEventHandler UpdateDVSLacpGroupConfig_TaskCompleted {
            add {
                // A handler added with a null value does nothing here, because Combine with a null
                // second argument returns the existing field value unchanged.
                this.mx = (UpdateDVSLacpGroupConfig_TaskCompletedEventHandler)System.Delegate.Combine(this.mx, value);
            }
            remove {
                this.mx = (UpdateDVSLacpGroupConfig_TaskCompletedEventHandler)System.Delegate.Remove(this.mx, value);
            }
        }

        /// <remarks/>
        public event ReadNextEventsCompletedEventHandler ReadNextEventsCompleted {
            add {
                // Handlers are kept in the order added, so a handler subscribed earlier here comes
                // first in the list held by my.
                this.my = (ReadNextEventsCompletedEventHandler)System.Delegate.Combine(this.my, value);
            }
            remove {
                this.my = (ReadNextEventsCompletedEventHandler)System.Delegate.Remove(this.my, value);
            }
        }
        
        /// <remarks/>
        public event ReadPreviousEventsCompletedEventHandler ReadPreviousEventsCompleted {
            add {
                // This accessor follows the same read, combine, cast and write-back steps as every
                // other event in the class, using mz as its only storage.
                this.mz = (ReadPreviousEventsCompletedEventHandler)System.Delegate.Combine(this.mz, value);
            }
            remove {
                // After the last handler is removed, Remove returns null and mz returns to its
                // initial empty state, ready for the next add.
                this.mz = (ReadPreviousEventsCompletedEventHandler)System.Delegate.Remove(this.mz, value);
            }
        }
    }
}
