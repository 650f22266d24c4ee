/*
 * Provides thread-safe subscribe and unsubscribe accessors for twenty-six completion events on the
 * partial VimService SOAP client class. Each event keeps its handlers as one multicast delegate in
 * its own field, so no state is shared between events. Add and remove never take a lock. They read
 * the field, build a new delegate with Delegate.Combine or Delegate.Remove, and store it with
 * Interlocked.CompareExchange. If another thread changed the field in the meantime, they retry.
 * Callers need no particular call order, and any thread may use any accessor.
 */
namespace Vim25Api {
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Subscriptions to ExtendVmfsDatastoreCompleted live in this.oc as a single multicast
        /// delegate. Both accessors change that reference only through compare-and-exchange, so two
        /// threads subscribing at once cannot overwrite each other's change.
        /// </summary>
        public event ExtendVmfsDatastoreCompletedEventHandler ExtendVmfsDatastoreCompleted {
            add {
                // Reads this.oc once before the loop. Later passes take the current value from the
                // return of CompareExchange instead of reading the field again.
                ExtendVmfsDatastoreCompletedEventHandler ExtendVmfsDatastoreCompletedEventHandler1 = this.oc;
                ExtendVmfsDatastoreCompletedEventHandler ExtendVmfsDatastoreCompletedEventHandler2;
                // The loop runs until one pass finds this.oc still holding the list it started
                // from, which means that pass's new list was actually stored.
                do {
                    // Handler2 becomes the value this pass expects to find in the field. Handler1
                    // then receives whatever the field actually held at the moment of the
                    // exchange.
                    ExtendVmfsDatastoreCompletedEventHandler2 = ExtendVmfsDatastoreCompletedEventHandler1;
                    // Example: the field holds A, and threads adding B and C both read A. One
                    // stores A+B. The other's exchange finds A+B instead of A, so it returns A+B
                    // and writes nothing. That thread loops, combines A+B with C, and stores
                    // A+B+C, so neither subscription is lost.
                    ExtendVmfsDatastoreCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oc, ((ExtendVmfsDatastoreCompletedEventHandler)(System.Delegate.Combine(ExtendVmfsDatastoreCompletedEventHandler2, value))), ExtendVmfsDatastoreCompletedEventHandler2);
                }
                while ((object)ExtendVmfsDatastoreCompletedEventHandler1 != (object)ExtendVmfsDatastoreCompletedEventHandler2);
            }
            // Removal works like the add accessor above. The only difference is that
            // Delegate.Remove replaces Delegate.Combine.
            remove {
                ExtendVmfsDatastoreCompletedEventHandler ExtendVmfsDatastoreCompletedEventHandler1 = this.oc;
                ExtendVmfsDatastoreCompletedEventHandler ExtendVmfsDatastoreCompletedEventHandler2;
                do {
                    ExtendVmfsDatastoreCompletedEventHandler2 = ExtendVmfsDatastoreCompletedEventHandler1;
                    // Delegate.Remove returns a new list without the last occurrence of value. If
                    // value is absent or null, it returns Handler2 itself, so the exchange writes
                    // back the same reference and the loop ends after one pass.
                    ExtendVmfsDatastoreCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oc, ((ExtendVmfsDatastoreCompletedEventHandler)(System.Delegate.Remove(ExtendVmfsDatastoreCompletedEventHandler2, value))), ExtendVmfsDatastoreCompletedEventHandler2);
                }
                while ((object)ExtendVmfsDatastoreCompletedEventHandler1 != (object)ExtendVmfsDatastoreCompletedEventHandler2);
            }
        }
        /// <summary>
        /// ExpandVmfsDatastoreCompleted keeps its handlers in this.od, separate from every other
        /// event here. Subscribing to or leaving this event never touches another event's list.
        /// </summary>
        public event ExpandVmfsDatastoreCompletedEventHandler ExpandVmfsDatastoreCompleted {
            add {
                // The first read of this.od supplies the expected value for the first exchange
                // attempt.
                ExpandVmfsDatastoreCompletedEventHandler ExpandVmfsDatastoreCompletedEventHandler1 = this.od;
                ExpandVmfsDatastoreCompletedEventHandler ExpandVmfsDatastoreCompletedEventHandler2;
                // Each retry starts from the list that the failed exchange returned, which is the
                // list another thread has just stored.
                do {
                    ExpandVmfsDatastoreCompletedEventHandler2 = ExpandVmfsDatastoreCompletedEventHandler1;
                    // Delegate.Combine returns the base Delegate type, so the cast back to
                    // ExpandVmfsDatastoreCompletedEventHandler is required for the typed
                    // CompareExchange overload. With a null value, Combine returns Handler2
                    // unchanged.
                    ExpandVmfsDatastoreCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.od, ((ExpandVmfsDatastoreCompletedEventHandler)(System.Delegate.Combine(ExpandVmfsDatastoreCompletedEventHandler2, value))), ExpandVmfsDatastoreCompletedEventHandler2);
                }
                while ((object)ExpandVmfsDatastoreCompletedEventHandler1 != (object)ExpandVmfsDatastoreCompletedEventHandler2);
            }
            // An unsubscribe that races with a subscribe resolves through the same retry.
            // Whichever exchange loses sees the winner's list and repeats its own removal on that
            // list.
            remove {
                ExpandVmfsDatastoreCompletedEventHandler ExpandVmfsDatastoreCompletedEventHandler1 = this.od;
                ExpandVmfsDatastoreCompletedEventHandler ExpandVmfsDatastoreCompletedEventHandler2;
                do {
                    ExpandVmfsDatastoreCompletedEventHandler2 = ExpandVmfsDatastoreCompletedEventHandler1;
                    // Removing the only remaining handler makes Remove return null, which leaves
                    // this.od null, as it was before anything subscribed.
                    ExpandVmfsDatastoreCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.od, ((ExpandVmfsDatastoreCompletedEventHandler)(System.Delegate.Remove(ExpandVmfsDatastoreCompletedEventHandler2, value))), ExpandVmfsDatastoreCompletedEventHandler2);
                }
                while ((object)ExpandVmfsDatastoreCompletedEventHandler1 != (object)ExpandVmfsDatastoreCompletedEventHandler2);
            }
        }
        /// <summary>
        /// CreateNasDatastoreCompleted is backed by this.oe. Delegates are immutable, so the
        /// accessors replace the stored delegate with a newly built one rather than editing it.
        /// </summary>
        public event CreateNasDatastoreCompletedEventHandler CreateNasDatastoreCompleted {
            add {
                // Any reference to this.oe read earlier by other code still describes the list as
                // it was when read, because no accessor changes a delegate in place.
                CreateNasDatastoreCompletedEventHandler CreateNasDatastoreCompletedEventHandler1 = this.oe;
                CreateNasDatastoreCompletedEventHandler CreateNasDatastoreCompletedEventHandler2;
                // The loop test casts both sides to object so that it compares references, which
                // is the same test CompareExchange makes. Delegate equality would also accept an
                // equal but distinct list that another thread stored, and the loop would then stop
                // without having written.
                do {
                    CreateNasDatastoreCompletedEventHandler2 = CreateNasDatastoreCompletedEventHandler1;
                    // If value is already subscribed, Combine appends it again, so the list holds
                    // it twice. A single remove call later takes out only one of the two.
                    CreateNasDatastoreCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oe, ((CreateNasDatastoreCompletedEventHandler)(System.Delegate.Combine(CreateNasDatastoreCompletedEventHandler2, value))), CreateNasDatastoreCompletedEventHandler2);
                }
                while ((object)CreateNasDatastoreCompletedEventHandler1 != (object)CreateNasDatastoreCompletedEventHandler2);
            }
            // A remove that loses a race does not fail. It recomputes from the newer list, so a
            // handler another thread added in between is kept.
            remove {
                CreateNasDatastoreCompletedEventHandler CreateNasDatastoreCompletedEventHandler1 = this.oe;
                CreateNasDatastoreCompletedEventHandler CreateNasDatastoreCompletedEventHandler2;
                do {
                    CreateNasDatastoreCompletedEventHandler2 = CreateNasDatastoreCompletedEventHandler1;
                    // Handler2 is both the source of the removal and the expected value, so the
                    // result is written only over the exact list it was computed from.
                    CreateNasDatastoreCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oe, ((CreateNasDatastoreCompletedEventHandler)(System.Delegate.Remove(CreateNasDatastoreCompletedEventHandler2, value))), CreateNasDatastoreCompletedEventHandler2);
                }
                while ((object)CreateNasDatastoreCompletedEventHandler1 != (object)CreateNasDatastoreCompletedEventHandler2);
            }
        }
        /// <summary>
        /// CreateLocalDatastoreCompleted stores its handlers in this.of. Its accessors share no
        /// lock object with other members, so they never wait on other code that holds a lock.
        /// </summary>
        public event CreateLocalDatastoreCompletedEventHandler CreateLocalDatastoreCompleted {
            add {
                // A null this.of needs no special case: Combine(null, value) returns value itself,
                // so the first subscription stores that handler directly.
                CreateLocalDatastoreCompletedEventHandler CreateLocalDatastoreCompletedEventHandler1 = this.of;
                CreateLocalDatastoreCompletedEventHandler CreateLocalDatastoreCompletedEventHandler2;
                // The loop keeps no counter. It ends as soon as one exchange succeeds, and it
                // retries only when another thread changed this.of between the read and the
                // exchange.
                do {
                    CreateLocalDatastoreCompletedEventHandler2 = CreateLocalDatastoreCompletedEventHandler1;
                    // Example: this.of holds X, and a subscriber adds Y. Combine yields X+Y, the
                    // exchange finds X as expected and stores X+Y, it returns X, and the loop
                    // exits after one pass.
                    CreateLocalDatastoreCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.of, ((CreateLocalDatastoreCompletedEventHandler)(System.Delegate.Combine(CreateLocalDatastoreCompletedEventHandler2, value))), CreateLocalDatastoreCompletedEventHandler2);
                }
                while ((object)CreateLocalDatastoreCompletedEventHandler1 != (object)CreateLocalDatastoreCompletedEventHandler2);
            }
            // Unsubscribing from an event that has no handlers is harmless. Remove on a null
            // source returns null, and the exchange writes null over null.
            remove {
                CreateLocalDatastoreCompletedEventHandler CreateLocalDatastoreCompletedEventHandler1 = this.of;
                CreateLocalDatastoreCompletedEventHandler CreateLocalDatastoreCompletedEventHandler2;
                do {
                    CreateLocalDatastoreCompletedEventHandler2 = CreateLocalDatastoreCompletedEventHandler1;
                    // When value is itself a multicast delegate, Remove drops it only where its
                    // whole invocation list appears as a contiguous run in Handler2's list.
                    CreateLocalDatastoreCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.of, ((CreateLocalDatastoreCompletedEventHandler)(System.Delegate.Remove(CreateLocalDatastoreCompletedEventHandler2, value))), CreateLocalDatastoreCompletedEventHandler2);
                }
                while ((object)CreateLocalDatastoreCompletedEventHandler1 != (object)CreateLocalDatastoreCompletedEventHandler2);
            }
        }
        /// <summary>
        /// RemoveDatastoreCompleted keeps its handlers in this.og. Progress is lock-free, because
        /// any thread whose exchange fails does so only because some other thread's exchange
        /// succeeded.
        /// </summary>
        public event RemoveDatastoreCompletedEventHandler RemoveDatastoreCompleted {
            add {
                // Takes the starting snapshot of this.og that the first Combine will extend.
                RemoveDatastoreCompletedEventHandler RemoveDatastoreCompletedEventHandler1 = this.og;
                RemoveDatastoreCompletedEventHandler RemoveDatastoreCompletedEventHandler2;
                // Every failed pass throws away the delegate it built, so heavy contention costs
                // extra allocations but does not change the final list.
                do {
                    RemoveDatastoreCompletedEventHandler2 = RemoveDatastoreCompletedEventHandler1;
                    // The Combine result is computed before the exchange and is published only if
                    // the exchange succeeds. A losing pass leaves this.og exactly as the other
                    // thread wrote it.
                    RemoveDatastoreCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.og, ((RemoveDatastoreCompletedEventHandler)(System.Delegate.Combine(RemoveDatastoreCompletedEventHandler2, value))), RemoveDatastoreCompletedEventHandler2);
                }
                while ((object)RemoveDatastoreCompletedEventHandler1 != (object)RemoveDatastoreCompletedEventHandler2);
            }
            // Removing a handler that was never added leaves this.og unchanged and costs one pass.
            remove {
                RemoveDatastoreCompletedEventHandler RemoveDatastoreCompletedEventHandler1 = this.og;
                RemoveDatastoreCompletedEventHandler RemoveDatastoreCompletedEventHandler2;
                do {
                    RemoveDatastoreCompletedEventHandler2 = RemoveDatastoreCompletedEventHandler1;
                    // Only the reference CompareExchange returns decides the outcome: if it equals
                    // Handler2, the new list was stored.
                    RemoveDatastoreCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.og, ((RemoveDatastoreCompletedEventHandler)(System.Delegate.Remove(RemoveDatastoreCompletedEventHandler2, value))), RemoveDatastoreCompletedEventHandler2);
                }
                while ((object)RemoveDatastoreCompletedEventHandler1 != (object)RemoveDatastoreCompletedEventHandler2);
            }
        }
        /// <summary>
        /// ConfigureDatastorePrincipalCompleted stores its subscriber list in this.oh and updates
        /// it through the same compare-and-exchange retry used by every event here.
        /// </summary>
        public event ConfigureDatastorePrincipalCompletedEventHandler ConfigureDatastorePrincipalCompleted {
            add {
                // The initial read of this.oh becomes the expected value for the exchange inside
                // the loop.
                ConfigureDatastorePrincipalCompletedEventHandler ConfigureDatastorePrincipalCompletedEventHandler1 = this.oh;
                ConfigureDatastorePrincipalCompletedEventHandler ConfigureDatastorePrincipalCompletedEventHandler2;
                do {
                    ConfigureDatastorePrincipalCompletedEventHandler2 = ConfigureDatastorePrincipalCompletedEventHandler1;
                    // Combine appends, so the list keeps subscription order. Example: adding P,
                    // then Q, then P again gives P+Q+P.
                    ConfigureDatastorePrincipalCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oh, ((ConfigureDatastorePrincipalCompletedEventHandler)(System.Delegate.Combine(ConfigureDatastorePrincipalCompletedEventHandler2, value))), ConfigureDatastorePrincipalCompletedEventHandler2);
                }
                while ((object)ConfigureDatastorePrincipalCompletedEventHandler1 != (object)ConfigureDatastorePrincipalCompletedEventHandler2);
            }
            // Because removal targets the last occurrence, duplicates leave from the end first.
            remove {
                ConfigureDatastorePrincipalCompletedEventHandler ConfigureDatastorePrincipalCompletedEventHandler1 = this.oh;
                ConfigureDatastorePrincipalCompletedEventHandler ConfigureDatastorePrincipalCompletedEventHandler2;
                do {
                    ConfigureDatastorePrincipalCompletedEventHandler2 = ConfigureDatastorePrincipalCompletedEventHandler1;
                    // Example: the list is P+Q+P, and removing P yields P+Q. A second removal of P
                    // yields Q, and a third leaves Q unchanged.
                    ConfigureDatastorePrincipalCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oh, ((ConfigureDatastorePrincipalCompletedEventHandler)(System.Delegate.Remove(ConfigureDatastorePrincipalCompletedEventHandler2, value))), ConfigureDatastorePrincipalCompletedEventHandler2);
                }
                while ((object)ConfigureDatastorePrincipalCompletedEventHandler1 != (object)ConfigureDatastorePrincipalCompletedEventHandler2);
            }
        }
        /// <summary>
        /// QueryUnresolvedVmfsVolumesCompleted is backed by this.oi. Subscribers may be added or
        /// removed while other threads do the same, without external locking.
        /// </summary>
        public event QueryUnresolvedVmfsVolumesCompletedEventHandler QueryUnresolvedVmfsVolumesCompleted {
            add {
                // Reads this.oi once. If that read is already stale when the exchange runs, the
                // exchange reports the newer value and the loop uses it.
                QueryUnresolvedVmfsVolumesCompletedEventHandler QueryUnresolvedVmfsVolumesCompletedEventHandler1 = this.oi;
                QueryUnresolvedVmfsVolumesCompletedEventHandler QueryUnresolvedVmfsVolumesCompletedEventHandler2;
                do {
                    QueryUnresolvedVmfsVolumesCompletedEventHandler2 = QueryUnresolvedVmfsVolumesCompletedEventHandler1;
                    // Passing a multicast value adds all of its handlers at the end, in their own
                    // order. Example: A combined with B+C gives A+B+C.
                    QueryUnresolvedVmfsVolumesCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oi, ((QueryUnresolvedVmfsVolumesCompletedEventHandler)(System.Delegate.Combine(QueryUnresolvedVmfsVolumesCompletedEventHandler2, value))), QueryUnresolvedVmfsVolumesCompletedEventHandler2);
                }
                while ((object)QueryUnresolvedVmfsVolumesCompletedEventHandler1 != (object)QueryUnresolvedVmfsVolumesCompletedEventHandler2);
            }
            // Removing a multicast value takes out its handlers only as one contiguous run.
            remove {
                QueryUnresolvedVmfsVolumesCompletedEventHandler QueryUnresolvedVmfsVolumesCompletedEventHandler1 = this.oi;
                QueryUnresolvedVmfsVolumesCompletedEventHandler QueryUnresolvedVmfsVolumesCompletedEventHandler2;
                do {
                    QueryUnresolvedVmfsVolumesCompletedEventHandler2 = QueryUnresolvedVmfsVolumesCompletedEventHandler1;
                    // Example: removing B+C from A+B+C leaves A. Removing B+C from A+C+B finds no
                    // matching run, so the list is unchanged.
                    QueryUnresolvedVmfsVolumesCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oi, ((QueryUnresolvedVmfsVolumesCompletedEventHandler)(System.Delegate.Remove(QueryUnresolvedVmfsVolumesCompletedEventHandler2, value))), QueryUnresolvedVmfsVolumesCompletedEventHandler2);
                }
                while ((object)QueryUnresolvedVmfsVolumesCompletedEventHandler1 != (object)QueryUnresolvedVmfsVolumesCompletedEventHandler2);
            }
        }
        /// <summary>
        /// ResignatureUnresolvedVmfsVolume_TaskCompleted keeps its handlers in this.oj and is
        /// updated with the same lock-free exchange loop.
        /// </summary>
        public event ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler ResignatureUnresolvedVmfsVolume_TaskCompleted {
            add {
                // Snapshot of this.oj taken before the first attempt.
                ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler1 = this.oj;
                ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler2;
                // If this.oj changes to another list and back to the very same reference between
                // the read and the exchange, the exchange still succeeds. The result is correct,
                // because it was built from the value the field holds at that moment.
                do {
                    ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler2 = ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler1;
                    // Only a pass whose expected reference Handler2 is still in this.oj gets to
                    // store Handler2 combined with value.
                    ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oj, ((ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler)(System.Delegate.Combine(ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler2, value))), ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler2);
                }
                while ((object)ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler1 != (object)ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler2);
            }
            // Unsubscribing here never blocks other threads, and it never removes more than one
            // occurrence of value.
            remove {
                ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler1 = this.oj;
                ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler2;
                do {
                    ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler2 = ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler1;
                    // If the exchange returns something other than Handler2, this pass wrote
                    // nothing, and the loop removes value again from the returned list.
                    ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oj, ((ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler)(System.Delegate.Remove(ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler2, value))), ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler2);
                }
                while ((object)ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler1 != (object)ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler2);
            }
        }
        /// <summary>
        /// UpdateDateTimeConfigCompleted is backed by this.ok. The stored delegate, when invoked,
        /// calls its handlers in the order in which they were added.
        /// </summary>
        public event UpdateDateTimeConfigCompletedEventHandler UpdateDateTimeConfigCompleted {
            add {
                // The starting value read from this.ok may be null when nothing has subscribed
                // yet.
                UpdateDateTimeConfigCompletedEventHandler UpdateDateTimeConfigCompletedEventHandler1 = this.ok;
                UpdateDateTimeConfigCompletedEventHandler UpdateDateTimeConfigCompletedEventHandler2;
                do {
                    UpdateDateTimeConfigCompletedEventHandler2 = UpdateDateTimeConfigCompletedEventHandler1;
                    // Combine places value after all existing handlers, which preserves the order
                    // of calls when the stored delegate is invoked.
                    UpdateDateTimeConfigCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ok, ((UpdateDateTimeConfigCompletedEventHandler)(System.Delegate.Combine(UpdateDateTimeConfigCompletedEventHandler2, value))), UpdateDateTimeConfigCompletedEventHandler2);
                }
                while ((object)UpdateDateTimeConfigCompletedEventHandler1 != (object)UpdateDateTimeConfigCompletedEventHandler2);
            }
            // Removal keeps the order of the remaining handlers. Only the removed entry disappears
            // from the sequence.
            remove {
                UpdateDateTimeConfigCompletedEventHandler UpdateDateTimeConfigCompletedEventHandler1 = this.ok;
                UpdateDateTimeConfigCompletedEventHandler UpdateDateTimeConfigCompletedEventHandler2;
                do {
                    UpdateDateTimeConfigCompletedEventHandler2 = UpdateDateTimeConfigCompletedEventHandler1;
                    // Example: the list is A+B+C, and removing B yields A+C, still in that order.
                    UpdateDateTimeConfigCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ok, ((UpdateDateTimeConfigCompletedEventHandler)(System.Delegate.Remove(UpdateDateTimeConfigCompletedEventHandler2, value))), UpdateDateTimeConfigCompletedEventHandler2);
                }
                while ((object)UpdateDateTimeConfigCompletedEventHandler1 != (object)UpdateDateTimeConfigCompletedEventHandler2);
            }
        }
        /// <summary>
        /// QueryAvailableTimeZonesCompleted stores its handlers in this.ol. Each accessor accepts a
        /// null value and then leaves the list as it is.
        /// </summary>
        public event QueryAvailableTimeZonesCompletedEventHandler QueryAvailableTimeZonesCompleted {
            add {
                // Reads this.ol for the first comparison.
                QueryAvailableTimeZonesCompletedEventHandler QueryAvailableTimeZonesCompletedEventHandler1 = this.ol;
                QueryAvailableTimeZonesCompletedEventHandler QueryAvailableTimeZonesCompletedEventHandler2;
                do {
                    QueryAvailableTimeZonesCompletedEventHandler2 = QueryAvailableTimeZonesCompletedEventHandler1;
                    // A null value makes Combine return Handler2. The exchange then stores the
                    // same reference, and the loop stops after one pass.
                    QueryAvailableTimeZonesCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ol, ((QueryAvailableTimeZonesCompletedEventHandler)(System.Delegate.Combine(QueryAvailableTimeZonesCompletedEventHandler2, value))), QueryAvailableTimeZonesCompletedEventHandler2);
                }
                while ((object)QueryAvailableTimeZonesCompletedEventHandler1 != (object)QueryAvailableTimeZonesCompletedEventHandler2);
            }
            // A null value is also accepted here: Remove returns the source untouched.
            remove {
                QueryAvailableTimeZonesCompletedEventHandler QueryAvailableTimeZonesCompletedEventHandler1 = this.ol;
                QueryAvailableTimeZonesCompletedEventHandler QueryAvailableTimeZonesCompletedEventHandler2;
                do {
                    QueryAvailableTimeZonesCompletedEventHandler2 = QueryAvailableTimeZonesCompletedEventHandler1;
                    // With both this.ol and value null, Remove returns null, the exchange stores
                    // null, and the loop exits at once.
                    QueryAvailableTimeZonesCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ol, ((QueryAvailableTimeZonesCompletedEventHandler)(System.Delegate.Remove(QueryAvailableTimeZonesCompletedEventHandler2, value))), QueryAvailableTimeZonesCompletedEventHandler2);
                }
                while ((object)QueryAvailableTimeZonesCompletedEventHandler1 != (object)QueryAvailableTimeZonesCompletedEventHandler2);
            }
        }
        /// <summary>
        /// QueryDateTimeCompleted is backed by this.om. Its two accessors differ only in whether
        /// they combine or remove.
        /// </summary>
        public event QueryDateTimeCompletedEventHandler QueryDateTimeCompleted {
            add {
                // Handler1 first holds the field's value, and after each exchange it holds what
                // the field held during that exchange.
                QueryDateTimeCompletedEventHandler QueryDateTimeCompletedEventHandler1 = this.om;
                QueryDateTimeCompletedEventHandler QueryDateTimeCompletedEventHandler2;
                do {
                    // Copying Handler1 into Handler2 fixes the expected value for this pass before
                    // the new list is built from it.
                    QueryDateTimeCompletedEventHandler2 = QueryDateTimeCompletedEventHandler1;
                    // CompareExchange returns the prior contents of this.om whether or not it
                    // wrote, which is why its result can seed the next pass directly.
                    QueryDateTimeCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.om, ((QueryDateTimeCompletedEventHandler)(System.Delegate.Combine(QueryDateTimeCompletedEventHandler2, value))), QueryDateTimeCompletedEventHandler2);
                }
                while ((object)QueryDateTimeCompletedEventHandler1 != (object)QueryDateTimeCompletedEventHandler2);
            }
            // Unsubscribing follows the same steps with Delegate.Remove.
            remove {
                QueryDateTimeCompletedEventHandler QueryDateTimeCompletedEventHandler1 = this.om;
                QueryDateTimeCompletedEventHandler QueryDateTimeCompletedEventHandler2;
                do {
                    QueryDateTimeCompletedEventHandler2 = QueryDateTimeCompletedEventHandler1;
                    // The list built from Handler2 is discarded if another thread changed this.om
                    // first, and it is rebuilt on the next pass.
                    QueryDateTimeCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.om, ((QueryDateTimeCompletedEventHandler)(System.Delegate.Remove(QueryDateTimeCompletedEventHandler2, value))), QueryDateTimeCompletedEventHandler2);
                }
                while ((object)QueryDateTimeCompletedEventHandler1 != (object)QueryDateTimeCompletedEventHandler2);
            }
        }
        /// <summary>
        /// UpdateDateTimeCompleted stores handlers in this.oo. Add and remove need no order between
        /// them: a remove before any add simply has nothing to take out.
        /// </summary>
        public event UpdateDateTimeCompletedEventHandler UpdateDateTimeCompleted {
            add {
                // Initial snapshot of this.oo.
                UpdateDateTimeCompletedEventHandler UpdateDateTimeCompletedEventHandler1 = this.oo;
                UpdateDateTimeCompletedEventHandler UpdateDateTimeCompletedEventHandler2;
                do {
                    UpdateDateTimeCompletedEventHandler2 = UpdateDateTimeCompletedEventHandler1;
                    // Subscribing the same handler from two threads at once leaves it in the list
                    // twice, once for each successful exchange.
                    UpdateDateTimeCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oo, ((UpdateDateTimeCompletedEventHandler)(System.Delegate.Combine(UpdateDateTimeCompletedEventHandler2, value))), UpdateDateTimeCompletedEventHandler2);
                }
                while ((object)UpdateDateTimeCompletedEventHandler1 != (object)UpdateDateTimeCompletedEventHandler2);
            }
            // Each successful remove takes out at most one entry, so two subscriptions need two
            // removals.
            remove {
                UpdateDateTimeCompletedEventHandler UpdateDateTimeCompletedEventHandler1 = this.oo;
                UpdateDateTimeCompletedEventHandler UpdateDateTimeCompletedEventHandler2;
                do {
                    UpdateDateTimeCompletedEventHandler2 = UpdateDateTimeCompletedEventHandler1;
                    // Returns Handler2 when value is missing, so a surplus unsubscribe costs one
                    // pass and leaves this.oo unchanged.
                    UpdateDateTimeCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oo, ((UpdateDateTimeCompletedEventHandler)(System.Delegate.Remove(UpdateDateTimeCompletedEventHandler2, value))), UpdateDateTimeCompletedEventHandler2);
                }
                while ((object)UpdateDateTimeCompletedEventHandler1 != (object)UpdateDateTimeCompletedEventHandler2);
            }
        }
        /// <summary>
        /// RefreshDateTimeSystemCompleted is backed by this.oq. No lock is taken on this instance,
        /// so these accessors cannot deadlock with code that locks it.
        /// </summary>
        public event RefreshDateTimeSystemCompletedEventHandler RefreshDateTimeSystemCompleted {
            add {
                // First read of this.oq, reused as the expected value.
                RefreshDateTimeSystemCompletedEventHandler RefreshDateTimeSystemCompletedEventHandler1 = this.oq;
                RefreshDateTimeSystemCompletedEventHandler RefreshDateTimeSystemCompletedEventHandler2;
                do {
                    RefreshDateTimeSystemCompletedEventHandler2 = RefreshDateTimeSystemCompletedEventHandler1;
                    // Appends value to Handler2's list. The new list reaches this.oq only when
                    // Handler2 is still current.
                    RefreshDateTimeSystemCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oq, ((RefreshDateTimeSystemCompletedEventHandler)(System.Delegate.Combine(RefreshDateTimeSystemCompletedEventHandler2, value))), RefreshDateTimeSystemCompletedEventHandler2);
                }
                while ((object)RefreshDateTimeSystemCompletedEventHandler1 != (object)RefreshDateTimeSystemCompletedEventHandler2);
            }
            // An unsubscribe racing with another unsubscribe of a different handler ends with both
            // removed, because the loser repeats its removal on the winner's list.
            remove {
                RefreshDateTimeSystemCompletedEventHandler RefreshDateTimeSystemCompletedEventHandler1 = this.oq;
                RefreshDateTimeSystemCompletedEventHandler RefreshDateTimeSystemCompletedEventHandler2;
                do {
                    RefreshDateTimeSystemCompletedEventHandler2 = RefreshDateTimeSystemCompletedEventHandler1;
                    // Example: the list is A+B, and threads remove A and B together. One stores B.
                    // The other finds B, removes B from it, and stores null.
                    RefreshDateTimeSystemCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oq, ((RefreshDateTimeSystemCompletedEventHandler)(System.Delegate.Remove(RefreshDateTimeSystemCompletedEventHandler2, value))), RefreshDateTimeSystemCompletedEventHandler2);
                }
                while ((object)RefreshDateTimeSystemCompletedEventHandler1 != (object)RefreshDateTimeSystemCompletedEventHandler2);
            }
        }
        /// <summary>
        /// QueryAvailablePartitionCompleted keeps its handlers in this.os. A list read earlier
        /// stays valid even if handlers are added later.
        /// </summary>
        public event QueryAvailablePartitionCompletedEventHandler QueryAvailablePartitionCompleted {
            add {
                // Reads this.os before the loop, and it may be null.
                QueryAvailablePartitionCompletedEventHandler QueryAvailablePartitionCompletedEventHandler1 = this.os;
                QueryAvailablePartitionCompletedEventHandler QueryAvailablePartitionCompletedEventHandler2;
                do {
                    QueryAvailablePartitionCompletedEventHandler2 = QueryAvailablePartitionCompletedEventHandler1;
                    // Example: this.os is null, and two threads add H and K together. The first
                    // stores H. The second's exchange finds H, so it loops and stores H+K.
                    QueryAvailablePartitionCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.os, ((QueryAvailablePartitionCompletedEventHandler)(System.Delegate.Combine(QueryAvailablePartitionCompletedEventHandler2, value))), QueryAvailablePartitionCompletedEventHandler2);
                }
                while ((object)QueryAvailablePartitionCompletedEventHandler1 != (object)QueryAvailablePartitionCompletedEventHandler2);
            }
            // Unsubscribing builds a new, shorter list. The old one is left intact for any code
            // still holding it.
            remove {
                QueryAvailablePartitionCompletedEventHandler QueryAvailablePartitionCompletedEventHandler1 = this.os;
                QueryAvailablePartitionCompletedEventHandler QueryAvailablePartitionCompletedEventHandler2;
                do {
                    QueryAvailablePartitionCompletedEventHandler2 = QueryAvailablePartitionCompletedEventHandler1;
                    // If value occurs in the list, the stored result is a new delegate without its
                    // last occurrence. Otherwise this pass stores Handler2 itself again.
                    QueryAvailablePartitionCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.os, ((QueryAvailablePartitionCompletedEventHandler)(System.Delegate.Remove(QueryAvailablePartitionCompletedEventHandler2, value))), QueryAvailablePartitionCompletedEventHandler2);
                }
                while ((object)QueryAvailablePartitionCompletedEventHandler1 != (object)QueryAvailablePartitionCompletedEventHandler2);
            }
        }
        /// <summary>
        /// SelectActivePartitionCompleted is backed by this.ot, with the same compare-and-exchange
        /// retry on both accessors.
        /// </summary>
        public event SelectActivePartitionCompletedEventHandler SelectActivePartitionCompleted {
            add {
                // Starting reference for the first exchange.
                SelectActivePartitionCompletedEventHandler SelectActivePartitionCompletedEventHandler1 = this.ot;
                SelectActivePartitionCompletedEventHandler SelectActivePartitionCompletedEventHandler2;
                do {
                    SelectActivePartitionCompletedEventHandler2 = SelectActivePartitionCompletedEventHandler1;
                    // The cast on the Combine result is required because CompareExchange is called
                    // on the event's delegate type, not on Delegate.
                    SelectActivePartitionCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ot, ((SelectActivePartitionCompletedEventHandler)(System.Delegate.Combine(SelectActivePartitionCompletedEventHandler2, value))), SelectActivePartitionCompletedEventHandler2);
                }
                while ((object)SelectActivePartitionCompletedEventHandler1 != (object)SelectActivePartitionCompletedEventHandler2);
            }
            // Safe to call from any thread, even while other threads add handlers to the same
            // event.
            remove {
                SelectActivePartitionCompletedEventHandler SelectActivePartitionCompletedEventHandler1 = this.ot;
                SelectActivePartitionCompletedEventHandler SelectActivePartitionCompletedEventHandler2;
                do {
                    SelectActivePartitionCompletedEventHandler2 = SelectActivePartitionCompletedEventHandler1;
                    // Retries until the removal result is computed from, and stored over, the list
                    // currently in this.ot.
                    SelectActivePartitionCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ot, ((SelectActivePartitionCompletedEventHandler)(System.Delegate.Remove(SelectActivePartitionCompletedEventHandler2, value))), SelectActivePartitionCompletedEventHandler2);
                }
                while ((object)SelectActivePartitionCompletedEventHandler1 != (object)SelectActivePartitionCompletedEventHandler2);
            }
        }
        /// <summary>
        /// QueryPartitionCreateOptionsCompleted stores its handlers in this.ou. No other member's
        /// field takes part in its updates.
        /// </summary>
        public event QueryPartitionCreateOptionsCompletedEventHandler QueryPartitionCreateOptionsCompleted {
            add {
                // The value of this.ou at entry, possibly null.
                QueryPartitionCreateOptionsCompletedEventHandler QueryPartitionCreateOptionsCompletedEventHandler1 = this.ou;
                QueryPartitionCreateOptionsCompletedEventHandler QueryPartitionCreateOptionsCompletedEventHandler2;
                do {
                    QueryPartitionCreateOptionsCompletedEventHandler2 = QueryPartitionCreateOptionsCompletedEventHandler1;
                    // A successful exchange makes the new handler visible to the next read of
                    // this.ou. A failed one leaves the field as the other thread set it.
                    QueryPartitionCreateOptionsCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ou, ((QueryPartitionCreateOptionsCompletedEventHandler)(System.Delegate.Combine(QueryPartitionCreateOptionsCompletedEventHandler2, value))), QueryPartitionCreateOptionsCompletedEventHandler2);
                }
                while ((object)QueryPartitionCreateOptionsCompletedEventHandler1 != (object)QueryPartitionCreateOptionsCompletedEventHandler2);
            }
            // Removal leaves this.ou null once its last handler is gone.
            remove {
                QueryPartitionCreateOptionsCompletedEventHandler QueryPartitionCreateOptionsCompletedEventHandler1 = this.ou;
                QueryPartitionCreateOptionsCompletedEventHandler QueryPartitionCreateOptionsCompletedEventHandler2;
                do {
                    QueryPartitionCreateOptionsCompletedEventHandler2 = QueryPartitionCreateOptionsCompletedEventHandler1;
                    // Example: the list is only H, removing H gives null, and null is stored.
                    QueryPartitionCreateOptionsCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ou, ((QueryPartitionCreateOptionsCompletedEventHandler)(System.Delegate.Remove(QueryPartitionCreateOptionsCompletedEventHandler2, value))), QueryPartitionCreateOptionsCompletedEventHandler2);
                }
                while ((object)QueryPartitionCreateOptionsCompletedEventHandler1 != (object)QueryPartitionCreateOptionsCompletedEventHandler2);
            }
        }
        /// <summary>
        /// QueryPartitionCreateDescCompleted is backed by this.ov. Subscribing appends, and
        /// unsubscribing removes the most recent matching entry.
        /// </summary>
        public event QueryPartitionCreateDescCompletedEventHandler QueryPartitionCreateDescCompleted {
            add {
                // Reads this.ov to start the loop.
                QueryPartitionCreateDescCompletedEventHandler QueryPartitionCreateDescCompletedEventHandler1 = this.ov;
                QueryPartitionCreateDescCompletedEventHandler QueryPartitionCreateDescCompletedEventHandler2;
                do {
                    QueryPartitionCreateDescCompletedEventHandler2 = QueryPartitionCreateDescCompletedEventHandler1;
                    // Each pass makes one exchange. The number of passes is one plus the number of
                    // times other threads changed this.ov during this call.
                    QueryPartitionCreateDescCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ov, ((QueryPartitionCreateDescCompletedEventHandler)(System.Delegate.Combine(QueryPartitionCreateDescCompletedEventHandler2, value))), QueryPartitionCreateDescCompletedEventHandler2);
                }
                while ((object)QueryPartitionCreateDescCompletedEventHandler1 != (object)QueryPartitionCreateDescCompletedEventHandler2);
            }
            // The unsubscribe path uses the same identity check, so it never stores a list built
            // from an outdated snapshot.
            remove {
                QueryPartitionCreateDescCompletedEventHandler QueryPartitionCreateDescCompletedEventHandler1 = this.ov;
                QueryPartitionCreateDescCompletedEventHandler QueryPartitionCreateDescCompletedEventHandler2;
                do {
                    QueryPartitionCreateDescCompletedEventHandler2 = QueryPartitionCreateDescCompletedEventHandler1;
                    // Remove looks for value in Handler2, the snapshot, so the result stays
                    // consistent with the list being replaced.
                    QueryPartitionCreateDescCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ov, ((QueryPartitionCreateDescCompletedEventHandler)(System.Delegate.Remove(QueryPartitionCreateDescCompletedEventHandler2, value))), QueryPartitionCreateDescCompletedEventHandler2);
                }
                while ((object)QueryPartitionCreateDescCompletedEventHandler1 != (object)QueryPartitionCreateDescCompletedEventHandler2);
            }
        }
        /// <summary>
        /// CreateDiagnosticPartitionCompleted keeps its handlers in this.ow and updates them
        /// without locks.
        /// </summary>
        public event CreateDiagnosticPartitionCompletedEventHandler CreateDiagnosticPartitionCompleted {
            add {
                // First value of this.ow, which the exchange compares by reference.
                CreateDiagnosticPartitionCompletedEventHandler CreateDiagnosticPartitionCompletedEventHandler1 = this.ow;
                CreateDiagnosticPartitionCompletedEventHandler CreateDiagnosticPartitionCompletedEventHandler2;
                do {
                    CreateDiagnosticPartitionCompletedEventHandler2 = CreateDiagnosticPartitionCompletedEventHandler1;
                    // Builds Handler2 with value appended, and stores it only if this.ow still
                    // refers to Handler2.
                    CreateDiagnosticPartitionCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ow, ((CreateDiagnosticPartitionCompletedEventHandler)(System.Delegate.Combine(CreateDiagnosticPartitionCompletedEventHandler2, value))), CreateDiagnosticPartitionCompletedEventHandler2);
                }
                while ((object)CreateDiagnosticPartitionCompletedEventHandler1 != (object)CreateDiagnosticPartitionCompletedEventHandler2);
            }
            // Unsubscribing an equal delegate works, because Remove matches entries by target and
            // method, not by the identity of the delegate object.
            remove {
                CreateDiagnosticPartitionCompletedEventHandler CreateDiagnosticPartitionCompletedEventHandler1 = this.ow;
                CreateDiagnosticPartitionCompletedEventHandler CreateDiagnosticPartitionCompletedEventHandler2;
                do {
                    CreateDiagnosticPartitionCompletedEventHandler2 = CreateDiagnosticPartitionCompletedEventHandler1;
                    // Example: a handler created twice from the same method and target matches the
                    // stored entry, so removing the second instance removes the first.
                    CreateDiagnosticPartitionCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ow, ((CreateDiagnosticPartitionCompletedEventHandler)(System.Delegate.Remove(CreateDiagnosticPartitionCompletedEventHandler2, value))), CreateDiagnosticPartitionCompletedEventHandler2);
                }
                while ((object)CreateDiagnosticPartitionCompletedEventHandler1 != (object)CreateDiagnosticPartitionCompletedEventHandler2);
            }
        }
        /// <summary>
        /// EsxAgentHostManagerUpdateConfigCompleted is backed by this.ox, with lock-free add and
        /// remove.
        /// </summary>
        public event EsxAgentHostManagerUpdateConfigCompletedEventHandler EsxAgentHostManagerUpdateConfigCompleted {
            add {
                // Snapshot of this.ox used as the first expected value.
                EsxAgentHostManagerUpdateConfigCompletedEventHandler EsxAgentHostManagerUpdateConfigCompletedEventHandler1 = this.ox;
                EsxAgentHostManagerUpdateConfigCompletedEventHandler EsxAgentHostManagerUpdateConfigCompletedEventHandler2;
                do {
                    EsxAgentHostManagerUpdateConfigCompletedEventHandler2 = EsxAgentHostManagerUpdateConfigCompletedEventHandler1;
                    // Combining with the snapshot rather than rereading this.ox makes sure the
                    // list stored is exactly the one compared.
                    EsxAgentHostManagerUpdateConfigCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ox, ((EsxAgentHostManagerUpdateConfigCompletedEventHandler)(System.Delegate.Combine(EsxAgentHostManagerUpdateConfigCompletedEventHandler2, value))), EsxAgentHostManagerUpdateConfigCompletedEventHandler2);
                }
                while ((object)EsxAgentHostManagerUpdateConfigCompletedEventHandler1 != (object)EsxAgentHostManagerUpdateConfigCompletedEventHandler2);
            }
            // Concurrent removals of the same duplicated handler each take out one occurrence.
            remove {
                EsxAgentHostManagerUpdateConfigCompletedEventHandler EsxAgentHostManagerUpdateConfigCompletedEventHandler1 = this.ox;
                EsxAgentHostManagerUpdateConfigCompletedEventHandler EsxAgentHostManagerUpdateConfigCompletedEventHandler2;
                do {
                    EsxAgentHostManagerUpdateConfigCompletedEventHandler2 = EsxAgentHostManagerUpdateConfigCompletedEventHandler1;
                    // Example: the list is A+A, and two threads remove A together. The first
                    // stores A, and the second retries on A and stores null.
                    EsxAgentHostManagerUpdateConfigCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.ox, ((EsxAgentHostManagerUpdateConfigCompletedEventHandler)(System.Delegate.Remove(EsxAgentHostManagerUpdateConfigCompletedEventHandler2, value))), EsxAgentHostManagerUpdateConfigCompletedEventHandler2);
                }
                while ((object)EsxAgentHostManagerUpdateConfigCompletedEventHandler1 != (object)EsxAgentHostManagerUpdateConfigCompletedEventHandler2);
            }
        }
        /// <summary>
        /// UpdateDefaultPolicyCompleted stores handlers in this.oy. A subscriber remains until it
        /// is removed by the same or an equal delegate.
        /// </summary>
        public event UpdateDefaultPolicyCompletedEventHandler UpdateDefaultPolicyCompleted {
            add {
                // Initial read of this.oy.
                UpdateDefaultPolicyCompletedEventHandler UpdateDefaultPolicyCompletedEventHandler1 = this.oy;
                UpdateDefaultPolicyCompletedEventHandler UpdateDefaultPolicyCompletedEventHandler2;
                do {
                    UpdateDefaultPolicyCompletedEventHandler2 = UpdateDefaultPolicyCompletedEventHandler1;
                    // A handler added here is placed after all handlers already in this.oy.
                    UpdateDefaultPolicyCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oy, ((UpdateDefaultPolicyCompletedEventHandler)(System.Delegate.Combine(UpdateDefaultPolicyCompletedEventHandler2, value))), UpdateDefaultPolicyCompletedEventHandler2);
                }
                while ((object)UpdateDefaultPolicyCompletedEventHandler1 != (object)UpdateDefaultPolicyCompletedEventHandler2);
            }
            // Removing a delegate that is not equal to any entry changes nothing.
            remove {
                UpdateDefaultPolicyCompletedEventHandler UpdateDefaultPolicyCompletedEventHandler1 = this.oy;
                UpdateDefaultPolicyCompletedEventHandler UpdateDefaultPolicyCompletedEventHandler2;
                do {
                    UpdateDefaultPolicyCompletedEventHandler2 = UpdateDefaultPolicyCompletedEventHandler1;
                    // The exchange stores the shortened list only while this.oy still refers to
                    // Handler2.
                    UpdateDefaultPolicyCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oy, ((UpdateDefaultPolicyCompletedEventHandler)(System.Delegate.Remove(UpdateDefaultPolicyCompletedEventHandler2, value))), UpdateDefaultPolicyCompletedEventHandler2);
                }
                while ((object)UpdateDefaultPolicyCompletedEventHandler1 != (object)UpdateDefaultPolicyCompletedEventHandler2);
            }
        }
        /// <summary>
        /// EnableRulesetCompleted is backed by this.oz, updated through the compare-and-exchange
        /// retry loop.
        /// </summary>
        public event EnableRulesetCompletedEventHandler EnableRulesetCompleted {
            add {
                // Starting snapshot of this.oz.
                EnableRulesetCompletedEventHandler EnableRulesetCompletedEventHandler1 = this.oz;
                EnableRulesetCompletedEventHandler EnableRulesetCompletedEventHandler2;
                do {
                    EnableRulesetCompletedEventHandler2 = EnableRulesetCompletedEventHandler1;
                    // Example: this.oz holds A+B, and adding C stores A+B+C when nothing else
                    // intervened.
                    EnableRulesetCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oz, ((EnableRulesetCompletedEventHandler)(System.Delegate.Combine(EnableRulesetCompletedEventHandler2, value))), EnableRulesetCompletedEventHandler2);
                }
                while ((object)EnableRulesetCompletedEventHandler1 != (object)EnableRulesetCompletedEventHandler2);
            }
            // Unsubscribing never blocks, and it waits only by retrying while other threads keep
            // changing this.oz.
            remove {
                EnableRulesetCompletedEventHandler EnableRulesetCompletedEventHandler1 = this.oz;
                EnableRulesetCompletedEventHandler EnableRulesetCompletedEventHandler2;
                do {
                    EnableRulesetCompletedEventHandler2 = EnableRulesetCompletedEventHandler1;
                    // Example: this.oz holds A+B+C, and removing B stores A+C.
                    EnableRulesetCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.oz, ((EnableRulesetCompletedEventHandler)(System.Delegate.Remove(EnableRulesetCompletedEventHandler2, value))), EnableRulesetCompletedEventHandler2);
                }
                while ((object)EnableRulesetCompletedEventHandler1 != (object)EnableRulesetCompletedEventHandler2);
            }
        }
        /// <summary>
        /// DisableRulesetCompleted keeps its handlers in this.pa, separate from the other events in
        /// this class.
        /// </summary>
        public event DisableRulesetCompletedEventHandler DisableRulesetCompleted {
            add {
                // Reads this.pa once. Retries reuse the exchange's return value.
                DisableRulesetCompletedEventHandler DisableRulesetCompletedEventHandler1 = this.pa;
                DisableRulesetCompletedEventHandler DisableRulesetCompletedEventHandler2;
                do {
                    DisableRulesetCompletedEventHandler2 = DisableRulesetCompletedEventHandler1;
                    // The new list comes from Handler2 and is written only if this.pa still refers
                    // to it.
                    DisableRulesetCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.pa, ((DisableRulesetCompletedEventHandler)(System.Delegate.Combine(DisableRulesetCompletedEventHandler2, value))), DisableRulesetCompletedEventHandler2);
                }
                while ((object)DisableRulesetCompletedEventHandler1 != (object)DisableRulesetCompletedEventHandler2);
            }
            // Removing from this.pa follows the same retry rule as adding to it.
            remove {
                DisableRulesetCompletedEventHandler DisableRulesetCompletedEventHandler1 = this.pa;
                DisableRulesetCompletedEventHandler DisableRulesetCompletedEventHandler2;
                do {
                    DisableRulesetCompletedEventHandler2 = DisableRulesetCompletedEventHandler1;
                    // Example: this.pa holds D, and removing E leaves D, which is stored back
                    // unchanged.
                    DisableRulesetCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.pa, ((DisableRulesetCompletedEventHandler)(System.Delegate.Remove(DisableRulesetCompletedEventHandler2, value))), DisableRulesetCompletedEventHandler2);
                }
                while ((object)DisableRulesetCompletedEventHandler1 != (object)DisableRulesetCompletedEventHandler2);
            }
        }
        /// <summary>
        /// UpdateRulesetCompleted is backed by this.pb. Subscribe and unsubscribe may run together
        /// on different threads.
        /// </summary>
        public event UpdateRulesetCompletedEventHandler UpdateRulesetCompleted {
            add {
                // First expected value for the exchange on this.pb.
                UpdateRulesetCompletedEventHandler UpdateRulesetCompletedEventHandler1 = this.pb;
                UpdateRulesetCompletedEventHandler UpdateRulesetCompletedEventHandler2;
                do {
                    UpdateRulesetCompletedEventHandler2 = UpdateRulesetCompletedEventHandler1;
                    // Example: this.pb is null, and adding U stores U itself, because Combine with
                    // a null source returns value.
                    UpdateRulesetCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.pb, ((UpdateRulesetCompletedEventHandler)(System.Delegate.Combine(UpdateRulesetCompletedEventHandler2, value))), UpdateRulesetCompletedEventHandler2);
                }
                while ((object)UpdateRulesetCompletedEventHandler1 != (object)UpdateRulesetCompletedEventHandler2);
            }
            // The unsubscribe result is stored only over the list it was built from.
            remove {
                UpdateRulesetCompletedEventHandler UpdateRulesetCompletedEventHandler1 = this.pb;
                UpdateRulesetCompletedEventHandler UpdateRulesetCompletedEventHandler2;
                do {
                    UpdateRulesetCompletedEventHandler2 = UpdateRulesetCompletedEventHandler1;
                    // A removal that finds no match stores Handler2 unchanged and stops after one
                    // pass.
                    UpdateRulesetCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.pb, ((UpdateRulesetCompletedEventHandler)(System.Delegate.Remove(UpdateRulesetCompletedEventHandler2, value))), UpdateRulesetCompletedEventHandler2);
                }
                while ((object)UpdateRulesetCompletedEventHandler1 != (object)UpdateRulesetCompletedEventHandler2);
            }
        }
        /// <summary>
        /// RefreshFirewallCompleted stores its handlers in this.pc with lock-free updates.
        /// </summary>
        public event RefreshFirewallCompletedEventHandler RefreshFirewallCompleted {
            add {
                // Snapshot of this.pc before the first attempt.
                RefreshFirewallCompletedEventHandler RefreshFirewallCompletedEventHandler1 = this.pc;
                RefreshFirewallCompletedEventHandler RefreshFirewallCompletedEventHandler2;
                do {
                    RefreshFirewallCompletedEventHandler2 = RefreshFirewallCompletedEventHandler1;
                    // If another thread changes this.pc first, the exchange returns that newer
                    // list, and the next pass appends value to it.
                    RefreshFirewallCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.pc, ((RefreshFirewallCompletedEventHandler)(System.Delegate.Combine(RefreshFirewallCompletedEventHandler2, value))), RefreshFirewallCompletedEventHandler2);
                }
                while ((object)RefreshFirewallCompletedEventHandler1 != (object)RefreshFirewallCompletedEventHandler2);
            }
            // Removal from this.pc never affects handlers of other events.
            remove {
                RefreshFirewallCompletedEventHandler RefreshFirewallCompletedEventHandler1 = this.pc;
                RefreshFirewallCompletedEventHandler RefreshFirewallCompletedEventHandler2;
                do {
                    RefreshFirewallCompletedEventHandler2 = RefreshFirewallCompletedEventHandler1;
                    // Example: this.pc holds F+G+F, and removing F stores F+G.
                    RefreshFirewallCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.pc, ((RefreshFirewallCompletedEventHandler)(System.Delegate.Remove(RefreshFirewallCompletedEventHandler2, value))), RefreshFirewallCompletedEventHandler2);
                }
                while ((object)RefreshFirewallCompletedEventHandler1 != (object)RefreshFirewallCompletedEventHandler2);
            }
        }
        /// <summary>
        /// ResetFirmwareToFactoryDefaultsCompleted is backed by this.pd, updated through the same
        /// retry loop.
        /// </summary>
        public event ResetFirmwareToFactoryDefaultsCompletedEventHandler ResetFirmwareToFactoryDefaultsCompleted {
            add {
                // Initial read of this.pd, possibly null.
                ResetFirmwareToFactoryDefaultsCompletedEventHandler ResetFirmwareToFactoryDefaultsCompletedEventHandler1 = this.pd;
                ResetFirmwareToFactoryDefaultsCompletedEventHandler ResetFirmwareToFactoryDefaultsCompletedEventHandler2;
                do {
                    ResetFirmwareToFactoryDefaultsCompletedEventHandler2 = ResetFirmwareToFactoryDefaultsCompletedEventHandler1;
                    // Appends value when it is not null. The exchange then publishes the combined
                    // list only if this.pd still refers to Handler2.
                    ResetFirmwareToFactoryDefaultsCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.pd, ((ResetFirmwareToFactoryDefaultsCompletedEventHandler)(System.Delegate.Combine(ResetFirmwareToFactoryDefaultsCompletedEventHandler2, value))), ResetFirmwareToFactoryDefaultsCompletedEventHandler2);
                }
                while ((object)ResetFirmwareToFactoryDefaultsCompletedEventHandler1 != (object)ResetFirmwareToFactoryDefaultsCompletedEventHandler2);
            }
            // Unsubscribing from this.pd when it is null leaves it null.
            remove {
                ResetFirmwareToFactoryDefaultsCompletedEventHandler ResetFirmwareToFactoryDefaultsCompletedEventHandler1 = this.pd;
                ResetFirmwareToFactoryDefaultsCompletedEventHandler ResetFirmwareToFactoryDefaultsCompletedEventHandler2;
                do {
                    ResetFirmwareToFactoryDefaultsCompletedEventHandler2 = ResetFirmwareToFactoryDefaultsCompletedEventHandler1;
                    // Retries only after another thread changed this.pd, and then removes value
                    // from that newer list.
                    ResetFirmwareToFactoryDefaultsCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.pd, ((ResetFirmwareToFactoryDefaultsCompletedEventHandler)(System.Delegate.Remove(ResetFirmwareToFactoryDefaultsCompletedEventHandler2, value))), ResetFirmwareToFactoryDefaultsCompletedEventHandler2);
                }
                while ((object)ResetFirmwareToFactoryDefaultsCompletedEventHandler1 != (object)ResetFirmwareToFactoryDefaultsCompletedEventHandler2);
            }
        }
        /// <summary>
        /// BackupFirmwareConfigurationCompleted keeps its handlers in this.pe and is updated with
        /// compare-and-exchange like the others.
        /// </summary>
        public event BackupFirmwareConfigurationCompletedEventHandler BackupFirmwareConfigurationCompleted {
            add {
                // Starting snapshot of this.pe.
                BackupFirmwareConfigurationCompletedEventHandler BackupFirmwareConfigurationCompletedEventHandler1 = this.pe;
                BackupFirmwareConfigurationCompletedEventHandler BackupFirmwareConfigurationCompletedEventHandler2;
                do {
                    BackupFirmwareConfigurationCompletedEventHandler2 = BackupFirmwareConfigurationCompletedEventHandler1;
                    // Example: this.pe holds R, and concurrent adds of S and T end as R+S+T or
                    // R+T+S, depending on which exchange wins first.
                    BackupFirmwareConfigurationCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.pe, ((BackupFirmwareConfigurationCompletedEventHandler)(System.Delegate.Combine(BackupFirmwareConfigurationCompletedEventHandler2, value))), BackupFirmwareConfigurationCompletedEventHandler2);
                }
                while ((object)BackupFirmwareConfigurationCompletedEventHandler1 != (object)BackupFirmwareConfigurationCompletedEventHandler2);
            }
            // Each successful pass leaves exactly one new list in this.pe.
            remove {
                BackupFirmwareConfigurationCompletedEventHandler BackupFirmwareConfigurationCompletedEventHandler1 = this.pe;
                BackupFirmwareConfigurationCompletedEventHandler BackupFirmwareConfigurationCompletedEventHandler2;
                do {
                    BackupFirmwareConfigurationCompletedEventHandler2 = BackupFirmwareConfigurationCompletedEventHandler1;
                    // Example: this.pe holds R+S+T, and removing S stores R+T.
                    BackupFirmwareConfigurationCompletedEventHandler1 = System.Threading.Interlocked.CompareExchange(ref this.pe, ((BackupFirmwareConfigurationCompletedEventHandler)(System.Delegate.Remove(BackupFirmwareConfigurationCompletedEventHandler2, value))), BackupFirmwareConfigurationCompletedEventHandler2);
                }
                while ((object)BackupFirmwareConfigurationCompletedEventHandler1 != (object)BackupFirmwareConfigurationCompletedEventHandler2);
            }
        }
    }
}
