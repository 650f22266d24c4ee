/*
 * Keeps, for twenty-six completion events of the VimService SOAP client, one private delegate
 * field per event and a public event whose add and remove accessors rewrite that field. Each add
 * joins the given handler onto the field's chain with Delegate.Combine, and each remove takes it
 * off with Delegate.Remove; both write the new chain back into the same field. The fields are the
 * only state here, and each belongs to exactly one event, so subscribing to one event never
 * touches another. Nothing in this code raises an event, and each field is null until its first
 * handler is added.
 */
namespace Vim25Api {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Handler chain behind UnregisterVMCompleted. It starts null and goes back to null once
        /// every added handler has been removed, because Delegate.Remove returns null when nothing
        /// is left. Any code invoking it therefore has to test for null first.
        /// </summary>
        private UnregisterVMCompletedEventHandler UnregisterVMCompletedEvent;

        /// <summary>
        /// Every field below follows the same pattern: its name is the event's name plus "Event",
        /// and its type is that event's delegate type. The cast in each accessor takes the field's
        /// own type, so it always matches what Combine and Remove were given.
        /// </summary>
        private ResetGuestInformationCompletedEventHandler ResetGuestInformationCompletedEvent;

        private MountToolsInstallerCompletedEventHandler MountToolsInstallerCompletedEvent;

        private UnmountToolsInstallerCompletedEventHandler UnmountToolsInstallerCompletedEvent;

        private UpgradeTools_TaskCompletedEventHandler UpgradeTools_TaskCompletedEvent;

        private AcquireMksTicketCompletedEventHandler AcquireMksTicketCompletedEvent;

        private AcquireTicketCompletedEventHandler AcquireTicketCompletedEvent;

        private SetScreenResolutionCompletedEventHandler SetScreenResolutionCompletedEvent;

        private DefragmentAllDisksCompletedEventHandler DefragmentAllDisksCompletedEvent;

        /// <summary>
        /// Like every field in this list, it is private. Only code inside VimService can read or
        /// invoke it, while outside callers reach it only through the add and remove accessors of
        /// CreateSecondaryVM_TaskCompleted.
        /// </summary>
        private CreateSecondaryVM_TaskCompletedEventHandler CreateSecondaryVM_TaskCompletedEvent;

        private TurnOffFaultToleranceForVM_TaskCompletedEventHandler TurnOffFaultToleranceForVM_TaskCompletedEvent;

        private MakePrimaryVM_TaskCompletedEventHandler MakePrimaryVM_TaskCompletedEvent;

        private TerminateFaultTolerantVM_TaskCompletedEventHandler TerminateFaultTolerantVM_TaskCompletedEvent;

        private DisableSecondaryVM_TaskCompletedEventHandler DisableSecondaryVM_TaskCompletedEvent;

        private EnableSecondaryVM_TaskCompletedEventHandler EnableSecondaryVM_TaskCompletedEvent;

        private SetDisplayTopologyCompletedEventHandler SetDisplayTopologyCompletedEvent;

        private StartRecording_TaskCompletedEventHandler StartRecording_TaskCompletedEvent;

        private StopRecording_TaskCompletedEventHandler StopRecording_TaskCompletedEvent;

        private StartReplaying_TaskCompletedEventHandler StartReplaying_TaskCompletedEvent;

        private StopReplaying_TaskCompletedEventHandler StopReplaying_TaskCompletedEvent;

        private PromoteDisks_TaskCompletedEventHandler PromoteDisks_TaskCompletedEvent;

        private CreateScreenshot_TaskCompletedEventHandler CreateScreenshot_TaskCompletedEvent;

        private QueryChangedDiskAreasCompletedEventHandler QueryChangedDiskAreasCompletedEvent;

        private QueryUnownedFilesCompletedEventHandler QueryUnownedFilesCompletedEvent;

        /// <summary>
        /// The lower-case first letter is used as it stands in the field, the delegate type and the
        /// event reloadVirtualMachineFromPath_TaskCompleted. Renaming one of them without the
        /// others breaks the accessors that refer to it.
        /// </summary>
        private reloadVirtualMachineFromPath_TaskCompletedEventHandler reloadVirtualMachineFromPath_TaskCompletedEvent;

        private QueryFaultToleranceCompatibilityCompletedEventHandler QueryFaultToleranceCompatibilityCompletedEvent;
        /// <summary>
        /// Declared with explicit accessors instead of a field-like event, so the storage is the
        /// field above. A caller's += and -= on UnregisterVMCompleted run the add and remove blocks
        /// below.
        /// </summary>
        public event UnregisterVMCompletedEventHandler UnregisterVMCompleted {
            add {
                // Combine returns a plain Delegate, so the result is cast back to the handler type
                // before storing. Traced: with the field null, adding A stores A; adding B then
                // stores the chain [A, B], and invoking that chain calls A first, then B.
                this.UnregisterVMCompletedEvent = ((UnregisterVMCompletedEventHandler)(System.Delegate.Combine(this.UnregisterVMCompletedEvent, value)));
			}
            remove {
                // Remove takes off the last occurrence of the handler. Traced: with the chain [A,
                // B, A], removing A leaves [A, B]. Removing a handler that is not in the chain
                // leaves the field unchanged, and no exception is thrown.
                this.UnregisterVMCompletedEvent = ((UnregisterVMCompletedEventHandler)(System.Delegate.Remove(this.UnregisterVMCompletedEvent, value)));
			}
        }
        public event ResetGuestInformationCompletedEventHandler ResetGuestInformationCompleted {
            add {
                // Adding the same handler twice puts it in the chain twice, so it runs twice per
                // invocation and needs two removals to go away. Adding null leaves the field as it
                // was, since Combine with a null argument returns the other one.
                this.ResetGuestInformationCompletedEvent = ((ResetGuestInformationCompletedEventHandler)(System.Delegate.Combine(this.ResetGuestInformationCompletedEvent, value)));
			}
            remove {
                // Removing from a field that is still null keeps it null, and removing null keeps
                // the chain as it was. So an unbalanced -= is harmless here.
                this.ResetGuestInformationCompletedEvent = ((ResetGuestInformationCompletedEventHandler)(System.Delegate.Remove(this.ResetGuestInformationCompletedEvent, value)));
			}
        }
        public event MountToolsInstallerCompletedEventHandler MountToolsInstallerCompleted {
            add {
                // Delegates are immutable, so Combine builds a new chain object rather than
                // changing the old one. A copy of the field read earlier keeps its old list of
                // handlers, and handlers added after that read are not part of it.
                this.MountToolsInstallerCompletedEvent = ((MountToolsInstallerCompletedEventHandler)(System.Delegate.Combine(this.MountToolsInstallerCompletedEvent, value)));
			}
            remove {
                this.MountToolsInstallerCompletedEvent = ((MountToolsInstallerCompletedEventHandler)(System.Delegate.Remove(this.MountToolsInstallerCompletedEvent, value)));
			}
        }
        public event UnmountToolsInstallerCompletedEventHandler UnmountToolsInstallerCompleted {
            add {
                // The read of the field, the Combine and the write back are three separate steps
                // with no lock around them.
                this.UnmountToolsInstallerCompletedEvent = ((UnmountToolsInstallerCompletedEventHandler)(System.Delegate.Combine(this.UnmountToolsInstallerCompletedEvent, value)));
			}
            remove {
                this.UnmountToolsInstallerCompletedEvent = ((UnmountToolsInstallerCompletedEventHandler)(System.Delegate.Remove(this.UnmountToolsInstallerCompletedEvent, value)));
			}
        }
        public event UpgradeTools_TaskCompletedEventHandler UpgradeTools_TaskCompleted {
            add {
                // The value may itself be a multicast delegate. Combine appends its whole
                // invocation list, so adding (A + B) to [C] gives [C, A, B].
                this.UpgradeTools_TaskCompletedEvent = ((UpgradeTools_TaskCompletedEventHandler)(System.Delegate.Combine(this.UpgradeTools_TaskCompletedEvent, value)));
			}
            remove {
                // When the value is a multicast delegate, Remove only takes it off if its whole
                // list appears as one unbroken run in the chain. Traced: removing (A + B) from [A,
                // C, B] changes nothing, while removing it from [C, A, B] leaves [C].
                this.UpgradeTools_TaskCompletedEvent = ((UpgradeTools_TaskCompletedEventHandler)(System.Delegate.Remove(this.UpgradeTools_TaskCompletedEvent, value)));
			}
        }
        public event AcquireMksTicketCompletedEventHandler AcquireMksTicketCompleted {
            add {
                this.AcquireMksTicketCompletedEvent = ((AcquireMksTicketCompletedEventHandler)(System.Delegate.Combine(this.AcquireMksTicketCompletedEvent, value)));
			}
            remove {
                this.AcquireMksTicketCompletedEvent = ((AcquireMksTicketCompletedEventHandler)(System.Delegate.Remove(this.AcquireMksTicketCompletedEvent, value)));
			}
        }
        public event AcquireTicketCompletedEventHandler AcquireTicketCompleted {
            add {
                this.AcquireTicketCompletedEvent = ((AcquireTicketCompletedEventHandler)(System.Delegate.Combine(this.AcquireTicketCompletedEvent, value)));
			}
            remove {
                this.AcquireTicketCompletedEvent = ((AcquireTicketCompletedEventHandler)(System.Delegate.Remove(this.AcquireTicketCompletedEvent, value)));
			}
        }
        public event SetScreenResolutionCompletedEventHandler SetScreenResolutionCompleted {
            add {
                // Subscribers are kept in the order they were added, so with the chain [A, B] a
                // handler added later runs after A and B.
                this.SetScreenResolutionCompletedEvent = ((SetScreenResolutionCompletedEventHandler)(System.Delegate.Combine(this.SetScreenResolutionCompletedEvent, value)));
			}
            remove {
                this.SetScreenResolutionCompletedEvent = ((SetScreenResolutionCompletedEventHandler)(System.Delegate.Remove(this.SetScreenResolutionCompletedEvent, value)));
			}
        }
        public event DefragmentAllDisksCompletedEventHandler DefragmentAllDisksCompleted {
            add {
                this.DefragmentAllDisksCompletedEvent = ((DefragmentAllDisksCompletedEventHandler)(System.Delegate.Combine(this.DefragmentAllDisksCompletedEvent, value)));
			}
            remove {
                this.DefragmentAllDisksCompletedEvent = ((DefragmentAllDisksCompletedEventHandler)(System.Delegate.Remove(this.DefragmentAllDisksCompletedEvent, value)));
			}
        }
        public event CreateSecondaryVM_TaskCompletedEventHandler CreateSecondaryVM_TaskCompleted {
            add {
                // Fields with the _Task suffix in their name are handled exactly like the others.
                // The suffix only changes the names used in the cast and the field.
                this.CreateSecondaryVM_TaskCompletedEvent = ((CreateSecondaryVM_TaskCompletedEventHandler)(System.Delegate.Combine(this.CreateSecondaryVM_TaskCompletedEvent, value)));
			}
            remove {
                this.CreateSecondaryVM_TaskCompletedEvent = ((CreateSecondaryVM_TaskCompletedEventHandler)(System.Delegate.Remove(this.CreateSecondaryVM_TaskCompletedEvent, value)));
			}
        }
        public event TurnOffFaultToleranceForVM_TaskCompletedEventHandler TurnOffFaultToleranceForVM_TaskCompleted {
            add {
                // Only this field changes here, so handlers on MakePrimaryVM_TaskCompleted or on
                // any other event are unaffected by a subscription to
                // TurnOffFaultToleranceForVM_TaskCompleted.
                this.TurnOffFaultToleranceForVM_TaskCompletedEvent = ((TurnOffFaultToleranceForVM_TaskCompletedEventHandler)(System.Delegate.Combine(this.TurnOffFaultToleranceForVM_TaskCompletedEvent, value)));
			}
            remove {
                this.TurnOffFaultToleranceForVM_TaskCompletedEvent = ((TurnOffFaultToleranceForVM_TaskCompletedEventHandler)(System.Delegate.Remove(this.TurnOffFaultToleranceForVM_TaskCompletedEvent, value)));
			}
        }
        public event MakePrimaryVM_TaskCompletedEventHandler MakePrimaryVM_TaskCompleted {
            add {
                // Code outside this class can only add and remove handlers on
                // MakePrimaryVM_TaskCompleted. It cannot invoke the chain or set the field to null
                // directly.
                this.MakePrimaryVM_TaskCompletedEvent = ((MakePrimaryVM_TaskCompletedEventHandler)(System.Delegate.Combine(this.MakePrimaryVM_TaskCompletedEvent, value)));
			}
            remove {
                this.MakePrimaryVM_TaskCompletedEvent = ((MakePrimaryVM_TaskCompletedEventHandler)(System.Delegate.Remove(this.MakePrimaryVM_TaskCompletedEvent, value)));
			}
        }
        public event TerminateFaultTolerantVM_TaskCompletedEventHandler TerminateFaultTolerantVM_TaskCompleted {
            add {
                this.TerminateFaultTolerantVM_TaskCompletedEvent = ((TerminateFaultTolerantVM_TaskCompletedEventHandler)(System.Delegate.Combine(this.TerminateFaultTolerantVM_TaskCompletedEvent, value)));
			}
            remove {
                this.TerminateFaultTolerantVM_TaskCompletedEvent = ((TerminateFaultTolerantVM_TaskCompletedEventHandler)(System.Delegate.Remove(this.TerminateFaultTolerantVM_TaskCompletedEvent, value)));
			}
        }
        public event DisableSecondaryVM_TaskCompletedEventHandler DisableSecondaryVM_TaskCompleted {
            add {
                this.DisableSecondaryVM_TaskCompletedEvent = ((DisableSecondaryVM_TaskCompletedEventHandler)(System.Delegate.Combine(this.DisableSecondaryVM_TaskCompletedEvent, value)));
			}
            remove {
                this.DisableSecondaryVM_TaskCompletedEvent = ((DisableSecondaryVM_TaskCompletedEventHandler)(System.Delegate.Remove(this.DisableSecondaryVM_TaskCompletedEvent, value)));
			}
        }
        public event EnableSecondaryVM_TaskCompletedEventHandler EnableSecondaryVM_TaskCompleted {
            add {
                this.EnableSecondaryVM_TaskCompletedEvent = ((EnableSecondaryVM_TaskCompletedEventHandler)(System.Delegate.Combine(this.EnableSecondaryVM_TaskCompletedEvent, value)));
			}
            remove {
                this.EnableSecondaryVM_TaskCompletedEvent = ((EnableSecondaryVM_TaskCompletedEventHandler)(System.Delegate.Remove(this.EnableSecondaryVM_TaskCompletedEvent, value)));
			}
        }
        public event SetDisplayTopologyCompletedEventHandler SetDisplayTopologyCompleted {
            add {
                // Handlers are matched by target and method, so removing a new delegate built from
                // the same instance method on the same object takes off the one added earlier.
                this.SetDisplayTopologyCompletedEvent = ((SetDisplayTopologyCompletedEventHandler)(System.Delegate.Combine(this.SetDisplayTopologyCompletedEvent, value)));
			}
            remove {
                this.SetDisplayTopologyCompletedEvent = ((SetDisplayTopologyCompletedEventHandler)(System.Delegate.Remove(this.SetDisplayTopologyCompletedEvent, value)));
			}
        }
        public event StartRecording_TaskCompletedEventHandler StartRecording_TaskCompleted {
            add {
                this.StartRecording_TaskCompletedEvent = ((StartRecording_TaskCompletedEventHandler)(System.Delegate.Combine(this.StartRecording_TaskCompletedEvent, value)));
			}
            remove {
                this.StartRecording_TaskCompletedEvent = ((StartRecording_TaskCompletedEventHandler)(System.Delegate.Remove(this.StartRecording_TaskCompletedEvent, value)));
			}
        }
        public event StopRecording_TaskCompletedEventHandler StopRecording_TaskCompleted {
            add {
                this.StopRecording_TaskCompletedEvent = ((StopRecording_TaskCompletedEventHandler)(System.Delegate.Combine(this.StopRecording_TaskCompletedEvent, value)));
			}
            remove {
                this.StopRecording_TaskCompletedEvent = ((StopRecording_TaskCompletedEventHandler)(System.Delegate.Remove(this.StopRecording_TaskCompletedEvent, value)));
			}
        }
        public event StartReplaying_TaskCompletedEventHandler StartReplaying_TaskCompleted {
            add {
                // A lambda or anonymous method passed to += has to be kept in a variable if it
                // will be removed later, because a newly written lambda usually does not match the
                // one in the chain.
                this.StartReplaying_TaskCompletedEvent = ((StartReplaying_TaskCompletedEventHandler)(System.Delegate.Combine(this.StartReplaying_TaskCompletedEvent, value)));
			}
            remove {
                this.StartReplaying_TaskCompletedEvent = ((StartReplaying_TaskCompletedEventHandler)(System.Delegate.Remove(this.StartReplaying_TaskCompletedEvent, value)));
			}
        }
        public event StopReplaying_TaskCompletedEventHandler StopReplaying_TaskCompleted {
            add {
                this.StopReplaying_TaskCompletedEvent = ((StopReplaying_TaskCompletedEventHandler)(System.Delegate.Combine(this.StopReplaying_TaskCompletedEvent, value)));
			}
            remove {
                this.StopReplaying_TaskCompletedEvent = ((StopReplaying_TaskCompletedEventHandler)(System.Delegate.Remove(this.StopReplaying_TaskCompletedEvent, value)));
			}
        }
        public event PromoteDisks_TaskCompletedEventHandler PromoteDisks_TaskCompleted {
            add {
                this.PromoteDisks_TaskCompletedEvent = ((PromoteDisks_TaskCompletedEventHandler)(System.Delegate.Combine(this.PromoteDisks_TaskCompletedEvent, value)));
			}
            remove {
                this.PromoteDisks_TaskCompletedEvent = ((PromoteDisks_TaskCompletedEventHandler)(System.Delegate.Remove(this.PromoteDisks_TaskCompletedEvent, value)));
			}
        }
        public event CreateScreenshot_TaskCompletedEventHandler CreateScreenshot_TaskCompleted {
            add {
                // Combine and Remove check delegate types at run time, but the event's parameter
                // type already forces the value to CreateScreenshot_TaskCompletedEventHandler, so
                // a mismatch cannot reach these calls.
                this.CreateScreenshot_TaskCompletedEvent = ((CreateScreenshot_TaskCompletedEventHandler)(System.Delegate.Combine(this.CreateScreenshot_TaskCompletedEvent, value)));
			}
            remove {
                this.CreateScreenshot_TaskCompletedEvent = ((CreateScreenshot_TaskCompletedEventHandler)(System.Delegate.Remove(this.CreateScreenshot_TaskCompletedEvent, value)));
			}
        }
        public event QueryChangedDiskAreasCompletedEventHandler QueryChangedDiskAreasCompleted {
            add {
                this.QueryChangedDiskAreasCompletedEvent = ((QueryChangedDiskAreasCompletedEventHandler)(System.Delegate.Combine(this.QueryChangedDiskAreasCompletedEvent, value)));
			}
            remove {
                this.QueryChangedDiskAreasCompletedEvent = ((QueryChangedDiskAreasCompletedEventHandler)(System.Delegate.Remove(this.QueryChangedDiskAreasCompletedEvent, value)));
			}
        }
        public event QueryUnownedFilesCompletedEventHandler QueryUnownedFilesCompleted {
            add {
                // When the last QueryUnownedFilesCompleted handler is removed, the field becomes
                // null rather than an empty chain.
                this.QueryUnownedFilesCompletedEvent = ((QueryUnownedFilesCompletedEventHandler)(System.Delegate.Combine(this.QueryUnownedFilesCompletedEvent, value)));
			}
            remove {
                this.QueryUnownedFilesCompletedEvent = ((QueryUnownedFilesCompletedEventHandler)(System.Delegate.Remove(this.QueryUnownedFilesCompletedEvent, value)));
			}
        }
        public event reloadVirtualMachineFromPath_TaskCompletedEventHandler reloadVirtualMachineFromPath_TaskCompleted {
            add {
                this.reloadVirtualMachineFromPath_TaskCompletedEvent = ((reloadVirtualMachineFromPath_TaskCompletedEventHandler)(System.Delegate.Combine(this.reloadVirtualMachineFromPath_TaskCompletedEvent, value)));
			}
            remove {
                this.reloadVirtualMachineFromPath_TaskCompletedEvent = ((reloadVirtualMachineFromPath_TaskCompletedEventHandler)(System.Delegate.Remove(this.reloadVirtualMachineFromPath_TaskCompletedEvent, value)));
			}
        }
        /// <summary>
        /// Last of the twenty-six events. Any new event added in this pattern needs its own private
        /// field and its own accessors naming its delegate type in both casts, or subscriptions
        /// would land in another event's chain.
        /// </summary>
        public event QueryFaultToleranceCompatibilityCompletedEventHandler QueryFaultToleranceCompatibilityCompleted {
            add {
                this.QueryFaultToleranceCompatibilityCompletedEvent = ((QueryFaultToleranceCompatibilityCompletedEventHandler)(System.Delegate.Combine(this.QueryFaultToleranceCompatibilityCompletedEvent, value)));
			}
            remove {
                // The same rules hold as for every remove above: the last matching occurrence is
                // removed, a missing handler changes nothing, and an empty result is stored as
                // null.
                this.QueryFaultToleranceCompatibilityCompletedEvent = ((QueryFaultToleranceCompatibilityCompletedEventHandler)(System.Delegate.Remove(this.QueryFaultToleranceCompatibilityCompletedEvent, value)));
			}
        }
    }
}
