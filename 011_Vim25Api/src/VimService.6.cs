/*
 * Gives the SOAP client class VimService, which derives from SoapHttpClientProtocol, 27 public
 * events, each with its own add and remove accessors over its own private delegate field, em
 * through fm. No two events share a field. Every accessor follows one pattern: it reads the field,
 * builds a new delegate with Delegate.Combine or Delegate.Remove, and publishes that delegate with
 * Interlocked.CompareExchange. When another thread changed the field in between, the accessor
 * retries from the value it got back. No lock is taken, and nothing here raises the events; the
 * accessors only maintain each subscriber list.
 */
namespace Vim25Api {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// ReconfigureHostForDAS_TaskCompleted keeps its subscribers as a single multicast delegate
        /// in em, where null means nobody is subscribed. Delegates are immutable, so neither
        /// accessor edits the list in place. Each builds a new delegate and swaps it into em, and
        /// any delegate already read from em keeps its old list.
        /// </summary>
        public event ReconfigureHostForDAS_TaskCompletedEventHandler ReconfigureHostForDAS_TaskCompleted {
            add {
                ReconfigureHostForDAS_TaskCompletedEventHandler handler2;
                // em is read only once here. Later passes of the loop take their snapshot from the
                // value that CompareExchange hands back rather than reading the field again.
                ReconfigureHostForDAS_TaskCompletedEventHandler reconfigureHostForDASTaskCompleted = this.em;
                do {
                    handler2 = reconfigureHostForDASTaskCompleted;
                    // Combine returns a new delegate with value appended after the handlers in
                    // handler2, and leaves handler2 itself untouched. With no subscribers yet,
                    // Combine(null, value) is just value. When value is null the result is
                    // handler2, so subscribing null changes nothing. The cast is needed because
                    // Combine is typed as the base Delegate.
                    ReconfigureHostForDAS_TaskCompletedEventHandler handler3 = (ReconfigureHostForDAS_TaskCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // CompareExchange stores handler3 into em only if em still holds handler2, and
                    // it returns what em held either way. Example: em holds A and this thread
                    // builds A+B while another thread stores A+C. The exchange sees A+C, writes
                    // nothing and returns A+C. The loop then runs again with handler2 = A+C,
                    // builds A+C+B and stores it, which keeps both subscriptions.
                    reconfigureHostForDASTaskCompleted = System.Threading.Interlocked.CompareExchange<ReconfigureHostForDAS_TaskCompletedEventHandler>(ref this.em, handler3, handler2);
                } while ((reconfigureHostForDASTaskCompleted != handler2));
            }
            // Removal follows the same read, rebuild and compare-exchange loop as add, with
            // Delegate.Remove in place of Combine. A concurrent change to em is therefore handled
            // the same way here.
            remove {
                ReconfigureHostForDAS_TaskCompletedEventHandler handler2;
                ReconfigureHostForDAS_TaskCompletedEventHandler reconfigureHostForDASTaskCompleted = this.em;
                do {
                    handler2 = reconfigureHostForDASTaskCompleted;
                    // Remove takes out the last occurrence of value's invocation list and returns
                    // a new delegate. Example: with A+B+A in em, removing A yields A+B. If value
                    // is not subscribed, or is null, handler2 comes back unchanged. Removing the
                    // only handler returns null, which puts em back in its empty state.
                    ReconfigureHostForDAS_TaskCompletedEventHandler handler3 = (ReconfigureHostForDAS_TaskCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    // When Remove changed nothing, handler3 is the same instance as handler2. The
                    // exchange then writes that same delegate back, and the loop ends after one
                    // pass.
                    reconfigureHostForDASTaskCompleted = System.Threading.Interlocked.CompareExchange<ReconfigureHostForDAS_TaskCompletedEventHandler>(ref this.em, handler3, handler2);
                } while ((reconfigureHostForDASTaskCompleted != handler2));
            }
        }
        
        /// <summary>
        /// UpdateFlagsCompleted uses its own field, en, with the same pattern. Its subscriptions
        /// never touch the list of any other event declared here.
        /// </summary>
        public event UpdateFlagsCompletedEventHandler UpdateFlagsCompleted {
            add {
                UpdateFlagsCompletedEventHandler handler2;
                UpdateFlagsCompletedEventHandler updateFlagsCompleted = this.en;
                do {
                    handler2 = updateFlagsCompleted;
                    // Duplicates are not filtered. Subscribing the same handler twice puts it in
                    // en twice, and each remove call takes out only one copy.
                    UpdateFlagsCompletedEventHandler handler3 = (UpdateFlagsCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // A failed exchange can only happen when another thread wrote en after the
                    // snapshot was taken. Each retry therefore follows another thread's completed
                    // update.
                    updateFlagsCompleted = System.Threading.Interlocked.CompareExchange<UpdateFlagsCompletedEventHandler>(ref this.en, handler3, handler2);
                } while ((updateFlagsCompleted != handler2));
            }
            remove {
                UpdateFlagsCompletedEventHandler handler2;
                UpdateFlagsCompletedEventHandler updateFlagsCompleted = this.en;
                do {
                    handler2 = updateFlagsCompleted;
                    // Delegate.Remove compares delegates by target and method. A new delegate
                    // instance made from the same method on the same object therefore removes the
                    // handler, not only the instance that was added.
                    UpdateFlagsCompletedEventHandler handler3 = (UpdateFlagsCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    updateFlagsCompleted = System.Threading.Interlocked.CompareExchange<UpdateFlagsCompletedEventHandler>(ref this.en, handler3, handler2);
                } while ((updateFlagsCompleted != handler2));
            }
        }
        
        /// <summary>
        /// EnterLockdownModeCompleted keeps its list in eo. Both Combine and Remove accept a null
        /// first argument, so a null eo works as an empty list with no special case.
        /// </summary>
        public event EnterLockdownModeCompletedEventHandler EnterLockdownModeCompleted {
            add {
                EnterLockdownModeCompletedEventHandler handler2;
                EnterLockdownModeCompletedEventHandler enterLockdownModeCompleted = this.eo;
                do {
                    handler2 = enterLockdownModeCompleted;
                    // The new handler goes at the end of the invocation list, so the handlers in
                    // eo stay in the order in which they were added.
                    EnterLockdownModeCompletedEventHandler handler3 = (EnterLockdownModeCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // Without the compare step, two threads that read the same eo and each wrote
                    // back their own result would leave only one of the two new subscriptions.
                    enterLockdownModeCompleted = System.Threading.Interlocked.CompareExchange<EnterLockdownModeCompletedEventHandler>(ref this.eo, handler3, handler2);
                } while ((enterLockdownModeCompleted != handler2));
            }
            remove {
                EnterLockdownModeCompletedEventHandler handler2;
                EnterLockdownModeCompletedEventHandler enterLockdownModeCompleted = this.eo;
                do {
                    handler2 = enterLockdownModeCompleted;
                    // Remove with a multicast value takes out a matching run of adjacent handlers.
                    // Removing B+C from A+B+C leaves A. Removing A+C from A+B+C changes nothing,
                    // because A and C are not next to each other.
                    EnterLockdownModeCompletedEventHandler handler3 = (EnterLockdownModeCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    enterLockdownModeCompleted = System.Threading.Interlocked.CompareExchange<EnterLockdownModeCompletedEventHandler>(ref this.eo, handler3, handler2);
                } while ((enterLockdownModeCompleted != handler2));
            }
        }
        
        /// <summary>
        /// ExitLockdownModeCompleted is backed by ep, a field separate from eo. Subscribing to one
        /// of these two events never affects the other.
        /// </summary>
        public event ExitLockdownModeCompletedEventHandler ExitLockdownModeCompleted {
            add {
                ExitLockdownModeCompletedEventHandler handler2;
                ExitLockdownModeCompletedEventHandler exitLockdownModeCompleted = this.ep;
                do {
                    handler2 = exitLockdownModeCompleted;
                    // Combining a null value into an empty ep yields null. The field stays empty,
                    // and the exchange writes null over null.
                    ExitLockdownModeCompletedEventHandler handler3 = (ExitLockdownModeCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // CompareExchange compares by reference. The write happens only if ep still
                    // holds the exact delegate instance that was read into handler2.
                    exitLockdownModeCompleted = System.Threading.Interlocked.CompareExchange<ExitLockdownModeCompletedEventHandler>(ref this.ep, handler3, handler2);
                } while ((exitLockdownModeCompleted != handler2));
            }
            remove {
                ExitLockdownModeCompletedEventHandler handler2;
                ExitLockdownModeCompletedEventHandler exitLockdownModeCompleted = this.ep;
                do {
                    handler2 = exitLockdownModeCompleted;
                    // Unsubscribing a handler that was never added to ep has no effect. Remove
                    // returns handler2, and the loop ends after one pass.
                    ExitLockdownModeCompletedEventHandler handler3 = (ExitLockdownModeCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    exitLockdownModeCompleted = System.Threading.Interlocked.CompareExchange<ExitLockdownModeCompletedEventHandler>(ref this.ep, handler3, handler2);
                } while ((exitLockdownModeCompleted != handler2));
            }
        }
        
        /// <summary>
        /// AcquireCimServicesTicketCompleted keeps its subscribers in eq and is updated the same
        /// way.
        /// </summary>
        public event AcquireCimServicesTicketCompletedEventHandler AcquireCimServicesTicketCompleted {
            add {
                AcquireCimServicesTicketCompletedEventHandler handler2;
                AcquireCimServicesTicketCompletedEventHandler acquireCimServicesTicketCompleted = this.eq;
                do {
                    handler2 = acquireCimServicesTicketCompleted;
                    AcquireCimServicesTicketCompletedEventHandler handler3 = (AcquireCimServicesTicketCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // The generic CompareExchange<T> keeps the field's delegate type. Its result
                    // therefore needs no cast, unlike the Combine result on the line above.
                    acquireCimServicesTicketCompleted = System.Threading.Interlocked.CompareExchange<AcquireCimServicesTicketCompletedEventHandler>(ref this.eq, handler3, handler2);
                } while ((acquireCimServicesTicketCompleted != handler2));
            }
            remove {
                AcquireCimServicesTicketCompletedEventHandler handler2;
                AcquireCimServicesTicketCompletedEventHandler acquireCimServicesTicketCompleted = this.eq;
                do {
                    handler2 = acquireCimServicesTicketCompleted;
                    AcquireCimServicesTicketCompletedEventHandler handler3 = (AcquireCimServicesTicketCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    acquireCimServicesTicketCompleted = System.Threading.Interlocked.CompareExchange<AcquireCimServicesTicketCompletedEventHandler>(ref this.eq, handler3, handler2);
                } while ((acquireCimServicesTicketCompleted != handler2));
            }
        }
        
        /// <summary>
        /// UpdateIpmiCompleted keeps its handlers in er. Add and remove each finish after a single
        /// pass unless another thread writes er during that pass.
        /// </summary>
        public event UpdateIpmiCompletedEventHandler UpdateIpmiCompleted {
            add {
                UpdateIpmiCompletedEventHandler handler2;
                UpdateIpmiCompletedEventHandler updateIpmiCompleted = this.er;
                do {
                    handler2 = updateIpmiCompleted;
                    // handler3 is built from the snapshot, not from er. If er changes before the
                    // exchange, this delegate is discarded and rebuilt on the next pass.
                    UpdateIpmiCompletedEventHandler handler3 = (UpdateIpmiCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    updateIpmiCompleted = System.Threading.Interlocked.CompareExchange<UpdateIpmiCompletedEventHandler>(ref this.er, handler3, handler2);
                } while ((updateIpmiCompleted != handler2));
            }
            remove {
                UpdateIpmiCompletedEventHandler handler2;
                UpdateIpmiCompletedEventHandler updateIpmiCompleted = this.er;
                do {
                    handler2 = updateIpmiCompleted;
                    // Removing the last remaining handler from er yields null. The next add treats
                    // that exactly like a field that never had subscribers.
                    UpdateIpmiCompletedEventHandler handler3 = (UpdateIpmiCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    updateIpmiCompleted = System.Threading.Interlocked.CompareExchange<UpdateIpmiCompletedEventHandler>(ref this.er, handler3, handler2);
                } while ((updateIpmiCompleted != handler2));
            }
        }
        
        /// <summary>
        /// RetrieveHardwareUptimeCompleted has the same shape, backed by es.
        /// </summary>
        public event RetrieveHardwareUptimeCompletedEventHandler RetrieveHardwareUptimeCompleted {
            add {
                RetrieveHardwareUptimeCompletedEventHandler handler2;
                RetrieveHardwareUptimeCompletedEventHandler retrieveHardwareUptimeCompleted = this.es;
                do {
                    handler2 = retrieveHardwareUptimeCompleted;
                    RetrieveHardwareUptimeCompletedEventHandler handler3 = (RetrieveHardwareUptimeCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // Example of a contended add on es: es is null and two threads add X and Y at
                    // once. Both take null as the snapshot, and one stores X. The other thread's
                    // exchange returns X, so it retries with handler2 = X and stores X+Y.
                    retrieveHardwareUptimeCompleted = System.Threading.Interlocked.CompareExchange<RetrieveHardwareUptimeCompletedEventHandler>(ref this.es, handler3, handler2);
                } while ((retrieveHardwareUptimeCompleted != handler2));
            }
            remove {
                RetrieveHardwareUptimeCompletedEventHandler handler2;
                RetrieveHardwareUptimeCompletedEventHandler retrieveHardwareUptimeCompleted = this.es;
                do {
                    handler2 = retrieveHardwareUptimeCompleted;
                    RetrieveHardwareUptimeCompletedEventHandler handler3 = (RetrieveHardwareUptimeCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    // Under contention a remove on es can also retry. It then removes value from
                    // the newer list it got back, so a handler added by another thread in the
                    // meantime stays in the list.
                    retrieveHardwareUptimeCompleted = System.Threading.Interlocked.CompareExchange<RetrieveHardwareUptimeCompletedEventHandler>(ref this.es, handler3, handler2);
                } while ((retrieveHardwareUptimeCompleted != handler2));
            }
        }
        
        /// <summary>
        /// HttpNfcLeaseGetManifestCompleted is backed by et. Each pass of the loop builds a new
        /// delegate, so a retry costs one more Combine or Remove but never waits on a lock.
        /// </summary>
        public event HttpNfcLeaseGetManifestCompletedEventHandler HttpNfcLeaseGetManifestCompleted {
            add {
                HttpNfcLeaseGetManifestCompletedEventHandler handler2;
                HttpNfcLeaseGetManifestCompletedEventHandler httpNfcLeaseGetManifestCompleted = this.et;
                do {
                    handler2 = httpNfcLeaseGetManifestCompleted;
                    // The cast cannot fail on type grounds, because both operands have the event's
                    // delegate type and Combine returns that type. A null result casts to null.
                    HttpNfcLeaseGetManifestCompletedEventHandler handler3 = (HttpNfcLeaseGetManifestCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    httpNfcLeaseGetManifestCompleted = System.Threading.Interlocked.CompareExchange<HttpNfcLeaseGetManifestCompletedEventHandler>(ref this.et, handler3, handler2);
                } while ((httpNfcLeaseGetManifestCompleted != handler2));
            }
            remove {
                HttpNfcLeaseGetManifestCompletedEventHandler handler2;
                HttpNfcLeaseGetManifestCompletedEventHandler httpNfcLeaseGetManifestCompleted = this.et;
                do {
                    handler2 = httpNfcLeaseGetManifestCompleted;
                    // Removal from et takes the last matching occurrence. With X+Y+X subscribed,
                    // removing X leaves X+Y, so the first X is the one kept.
                    HttpNfcLeaseGetManifestCompletedEventHandler handler3 = (HttpNfcLeaseGetManifestCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    httpNfcLeaseGetManifestCompleted = System.Threading.Interlocked.CompareExchange<HttpNfcLeaseGetManifestCompletedEventHandler>(ref this.et, handler3, handler2);
                } while ((httpNfcLeaseGetManifestCompleted != handler2));
            }
        }
        
        /// <summary>
        /// HttpNfcLeaseCompleteCompleted keeps its list in eu and uses the same add and remove
        /// loops.
        /// </summary>
        public event HttpNfcLeaseCompleteCompletedEventHandler HttpNfcLeaseCompleteCompleted {
            add {
                HttpNfcLeaseCompleteCompletedEventHandler handler2;
                HttpNfcLeaseCompleteCompletedEventHandler httpNfcLeaseCompleteCompleted = this.eu;
                do {
                    handler2 = httpNfcLeaseCompleteCompleted;
                    HttpNfcLeaseCompleteCompletedEventHandler handler3 = (HttpNfcLeaseCompleteCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // The value CompareExchange returns doubles as the next snapshot. When the
                    // write succeeds it equals handler2 and the loop ends. When the write fails it
                    // is the newer eu to rebuild from.
                    httpNfcLeaseCompleteCompleted = System.Threading.Interlocked.CompareExchange<HttpNfcLeaseCompleteCompletedEventHandler>(ref this.eu, handler3, handler2);
                } while ((httpNfcLeaseCompleteCompleted != handler2));
            }
            remove {
                HttpNfcLeaseCompleteCompletedEventHandler handler2;
                HttpNfcLeaseCompleteCompletedEventHandler httpNfcLeaseCompleteCompleted = this.eu;
                do {
                    handler2 = httpNfcLeaseCompleteCompleted;
                    // Remove leaves eu unchanged when value is absent, so an unsubscribe without a
                    // matching subscribe needs no guard here.
                    HttpNfcLeaseCompleteCompletedEventHandler handler3 = (HttpNfcLeaseCompleteCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    httpNfcLeaseCompleteCompleted = System.Threading.Interlocked.CompareExchange<HttpNfcLeaseCompleteCompletedEventHandler>(ref this.eu, handler3, handler2);
                } while ((httpNfcLeaseCompleteCompleted != handler2));
            }
        }
        
        /// <summary>
        /// HttpNfcLeaseAbortCompleted is backed by ev, a field no other event here touches.
        /// </summary>
        public event HttpNfcLeaseAbortCompletedEventHandler HttpNfcLeaseAbortCompleted {
            add {
                HttpNfcLeaseAbortCompletedEventHandler handler2;
                HttpNfcLeaseAbortCompletedEventHandler httpNfcLeaseAbortCompleted = this.ev;
                do {
                    handler2 = httpNfcLeaseAbortCompleted;
                    // Adding H to ev when H is already there gives H+H, because Combine does not
                    // check for an existing entry.
                    HttpNfcLeaseAbortCompletedEventHandler handler3 = (HttpNfcLeaseAbortCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    httpNfcLeaseAbortCompleted = System.Threading.Interlocked.CompareExchange<HttpNfcLeaseAbortCompletedEventHandler>(ref this.ev, handler3, handler2);
                } while ((httpNfcLeaseAbortCompleted != handler2));
            }
            remove {
                HttpNfcLeaseAbortCompletedEventHandler handler2;
                HttpNfcLeaseAbortCompletedEventHandler httpNfcLeaseAbortCompleted = this.ev;
                do {
                    handler2 = httpNfcLeaseAbortCompleted;
                    // With H+H in ev, one remove of H leaves H, and a second leaves null.
                    HttpNfcLeaseAbortCompletedEventHandler handler3 = (HttpNfcLeaseAbortCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    httpNfcLeaseAbortCompleted = System.Threading.Interlocked.CompareExchange<HttpNfcLeaseAbortCompletedEventHandler>(ref this.ev, handler3, handler2);
                } while ((httpNfcLeaseAbortCompleted != handler2));
            }
        }
        
        /// <summary>
        /// HttpNfcLeaseProgressCompleted stores its subscribers in ew.
        /// </summary>
        public event HttpNfcLeaseProgressCompletedEventHandler HttpNfcLeaseProgressCompleted {
            add {
                HttpNfcLeaseProgressCompletedEventHandler handler2;
                HttpNfcLeaseProgressCompletedEventHandler httpNfcLeaseProgressCompleted = this.ew;
                do {
                    handler2 = httpNfcLeaseProgressCompleted;
                    // Appending a multicast value adds all its handlers in order: adding B+C to A
                    // gives A+B+C.
                    HttpNfcLeaseProgressCompletedEventHandler handler3 = (HttpNfcLeaseProgressCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    httpNfcLeaseProgressCompleted = System.Threading.Interlocked.CompareExchange<HttpNfcLeaseProgressCompletedEventHandler>(ref this.ew, handler3, handler2);
                } while ((httpNfcLeaseProgressCompleted != handler2));
            }
            remove {
                HttpNfcLeaseProgressCompletedEventHandler handler2;
                HttpNfcLeaseProgressCompletedEventHandler httpNfcLeaseProgressCompleted = this.ew;
                do {
                    handler2 = httpNfcLeaseProgressCompleted;
                    // Delegate.Remove returns a new delegate and does not alter the one handler2
                    // refers to. A failed exchange therefore leaves nothing to undo.
                    HttpNfcLeaseProgressCompletedEventHandler handler3 = (HttpNfcLeaseProgressCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    httpNfcLeaseProgressCompleted = System.Threading.Interlocked.CompareExchange<HttpNfcLeaseProgressCompletedEventHandler>(ref this.ew, handler3, handler2);
                } while ((httpNfcLeaseProgressCompleted != handler2));
            }
        }
        
        /// <summary>
        /// QueryIpPoolsCompleted keeps its handlers in ex and updates them by compare-and-swap.
        /// </summary>
        public event QueryIpPoolsCompletedEventHandler QueryIpPoolsCompleted {
            add {
                QueryIpPoolsCompletedEventHandler handler2;
                QueryIpPoolsCompletedEventHandler queryIpPoolsCompleted = this.ex;
                do {
                    handler2 = queryIpPoolsCompleted;
                    QueryIpPoolsCompletedEventHandler handler3 = (QueryIpPoolsCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // If the exchange on ex fails, the delegate combined on this pass is dropped.
                    // Only the value finally stored reflects both the other thread's change and
                    // this one.
                    queryIpPoolsCompleted = System.Threading.Interlocked.CompareExchange<QueryIpPoolsCompletedEventHandler>(ref this.ex, handler3, handler2);
                } while ((queryIpPoolsCompleted != handler2));
            }
            remove {
                QueryIpPoolsCompletedEventHandler handler2;
                QueryIpPoolsCompletedEventHandler queryIpPoolsCompleted = this.ex;
                do {
                    handler2 = queryIpPoolsCompleted;
                    QueryIpPoolsCompletedEventHandler handler3 = (QueryIpPoolsCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    queryIpPoolsCompleted = System.Threading.Interlocked.CompareExchange<QueryIpPoolsCompletedEventHandler>(ref this.ex, handler3, handler2);
                } while ((queryIpPoolsCompleted != handler2));
            }
        }
        
        /// <summary>
        /// CreateIpPoolCompleted is backed by ey.
        /// </summary>
        public event CreateIpPoolCompletedEventHandler CreateIpPoolCompleted {
            add {
                CreateIpPoolCompletedEventHandler handler2;
                CreateIpPoolCompletedEventHandler createIpPoolCompleted = this.ey;
                do {
                    handler2 = createIpPoolCompleted;
                    CreateIpPoolCompletedEventHandler handler3 = (CreateIpPoolCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // The loop on ey has no retry limit. It keeps going as long as other threads
                    // keep changing ey between its read and its exchange.
                    createIpPoolCompleted = System.Threading.Interlocked.CompareExchange<CreateIpPoolCompletedEventHandler>(ref this.ey, handler3, handler2);
                } while ((createIpPoolCompleted != handler2));
            }
            remove {
                CreateIpPoolCompletedEventHandler handler2;
                CreateIpPoolCompletedEventHandler createIpPoolCompleted = this.ey;
                do {
                    handler2 = createIpPoolCompleted;
                    CreateIpPoolCompletedEventHandler handler3 = (CreateIpPoolCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    createIpPoolCompleted = System.Threading.Interlocked.CompareExchange<CreateIpPoolCompletedEventHandler>(ref this.ey, handler3, handler2);
                } while ((createIpPoolCompleted != handler2));
            }
        }
        
        /// <summary>
        /// UpdateIpPoolCompleted stores its list in ez.
        /// </summary>
        public event UpdateIpPoolCompletedEventHandler UpdateIpPoolCompleted {
            add {
                UpdateIpPoolCompletedEventHandler handler2;
                UpdateIpPoolCompletedEventHandler updateIpPoolCompleted = this.ez;
                do {
                    handler2 = updateIpPoolCompleted;
                    // Because value is appended, a handler added to ez later always comes after
                    // the handlers already there.
                    UpdateIpPoolCompletedEventHandler handler3 = (UpdateIpPoolCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    updateIpPoolCompleted = System.Threading.Interlocked.CompareExchange<UpdateIpPoolCompletedEventHandler>(ref this.ez, handler3, handler2);
                } while ((updateIpPoolCompleted != handler2));
            }
            remove {
                UpdateIpPoolCompletedEventHandler handler2;
                UpdateIpPoolCompletedEventHandler updateIpPoolCompleted = this.ez;
                do {
                    handler2 = updateIpPoolCompleted;
                    // Remove matches by both target and method. Unsubscribing with the same method
                    // bound to a different object leaves ez unchanged.
                    UpdateIpPoolCompletedEventHandler handler3 = (UpdateIpPoolCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    updateIpPoolCompleted = System.Threading.Interlocked.CompareExchange<UpdateIpPoolCompletedEventHandler>(ref this.ez, handler3, handler2);
                } while ((updateIpPoolCompleted != handler2));
            }
        }
        
        /// <summary>
        /// DestroyIpPoolCompleted is backed by fa.
        /// </summary>
        public event DestroyIpPoolCompletedEventHandler DestroyIpPoolCompleted {
            add {
                DestroyIpPoolCompletedEventHandler handler2;
                DestroyIpPoolCompletedEventHandler destroyIpPoolCompleted = this.fa;
                do {
                    handler2 = destroyIpPoolCompleted;
                    DestroyIpPoolCompletedEventHandler handler3 = (DestroyIpPoolCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // The exchange on fa writes only if fa still holds handler2, so this add
                    // cannot undo a remove that another thread has just stored in fa.
                    destroyIpPoolCompleted = System.Threading.Interlocked.CompareExchange<DestroyIpPoolCompletedEventHandler>(ref this.fa, handler3, handler2);
                } while ((destroyIpPoolCompleted != handler2));
            }
            remove {
                DestroyIpPoolCompletedEventHandler handler2;
                DestroyIpPoolCompletedEventHandler destroyIpPoolCompleted = this.fa;
                do {
                    handler2 = destroyIpPoolCompleted;
                    DestroyIpPoolCompletedEventHandler handler3 = (DestroyIpPoolCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    destroyIpPoolCompleted = System.Threading.Interlocked.CompareExchange<DestroyIpPoolCompletedEventHandler>(ref this.fa, handler3, handler2);
                } while ((destroyIpPoolCompleted != handler2));
            }
        }
        
        /// <summary>
        /// AllocateIpv4AddressCompleted keeps its handlers in fb. AllocateIpv6AddressCompleted
        /// below uses fc, so the two events have independent lists.
        /// </summary>
        public event AllocateIpv4AddressCompletedEventHandler AllocateIpv4AddressCompleted {
            add {
                AllocateIpv4AddressCompletedEventHandler handler2;
                AllocateIpv4AddressCompletedEventHandler allocateIpv4AddressCompleted = this.fb;
                do {
                    handler2 = allocateIpv4AddressCompleted;
                    AllocateIpv4AddressCompletedEventHandler handler3 = (AllocateIpv4AddressCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // On a null fb this stores value itself as the whole list, since Combine(null,
                    // value) returns value.
                    allocateIpv4AddressCompleted = System.Threading.Interlocked.CompareExchange<AllocateIpv4AddressCompletedEventHandler>(ref this.fb, handler3, handler2);
                } while ((allocateIpv4AddressCompleted != handler2));
            }
            remove {
                AllocateIpv4AddressCompletedEventHandler handler2;
                AllocateIpv4AddressCompletedEventHandler allocateIpv4AddressCompleted = this.fb;
                do {
                    handler2 = allocateIpv4AddressCompleted;
                    AllocateIpv4AddressCompletedEventHandler handler3 = (AllocateIpv4AddressCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    allocateIpv4AddressCompleted = System.Threading.Interlocked.CompareExchange<AllocateIpv4AddressCompletedEventHandler>(ref this.fb, handler3, handler2);
                } while ((allocateIpv4AddressCompleted != handler2));
            }
        }
        
        /// <summary>
        /// AllocateIpv6AddressCompleted uses the same pattern on fc.
        /// </summary>
        public event AllocateIpv6AddressCompletedEventHandler AllocateIpv6AddressCompleted {
            add {
                AllocateIpv6AddressCompletedEventHandler handler2;
                AllocateIpv6AddressCompletedEventHandler allocateIpv6AddressCompleted = this.fc;
                do {
                    handler2 = allocateIpv6AddressCompleted;
                    AllocateIpv6AddressCompletedEventHandler handler3 = (AllocateIpv6AddressCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    allocateIpv6AddressCompleted = System.Threading.Interlocked.CompareExchange<AllocateIpv6AddressCompletedEventHandler>(ref this.fc, handler3, handler2);
                } while ((allocateIpv6AddressCompleted != handler2));
            }
            remove {
                AllocateIpv6AddressCompletedEventHandler handler2;
                AllocateIpv6AddressCompletedEventHandler allocateIpv6AddressCompleted = this.fc;
                do {
                    handler2 = allocateIpv6AddressCompleted;
                    // Removing from an empty fc returns null again, so the exchange writes null
                    // over null and the loop ends.
                    AllocateIpv6AddressCompletedEventHandler handler3 = (AllocateIpv6AddressCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    allocateIpv6AddressCompleted = System.Threading.Interlocked.CompareExchange<AllocateIpv6AddressCompletedEventHandler>(ref this.fc, handler3, handler2);
                } while ((allocateIpv6AddressCompleted != handler2));
            }
        }
        
        /// <summary>
        /// ReleaseIpAllocationCompleted is backed by fd.
        /// </summary>
        public event ReleaseIpAllocationCompletedEventHandler ReleaseIpAllocationCompleted {
            add {
                ReleaseIpAllocationCompletedEventHandler handler2;
                ReleaseIpAllocationCompletedEventHandler releaseIpAllocationCompleted = this.fd;
                do {
                    handler2 = releaseIpAllocationCompleted;
                    ReleaseIpAllocationCompletedEventHandler handler3 = (ReleaseIpAllocationCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // A retry on fd rebuilds from the returned value, not from a fresh read of the
                    // field. The two are equal at the moment of the exchange.
                    releaseIpAllocationCompleted = System.Threading.Interlocked.CompareExchange<ReleaseIpAllocationCompletedEventHandler>(ref this.fd, handler3, handler2);
                } while ((releaseIpAllocationCompleted != handler2));
            }
            remove {
                ReleaseIpAllocationCompletedEventHandler handler2;
                ReleaseIpAllocationCompletedEventHandler releaseIpAllocationCompleted = this.fd;
                do {
                    handler2 = releaseIpAllocationCompleted;
                    ReleaseIpAllocationCompletedEventHandler handler3 = (ReleaseIpAllocationCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    releaseIpAllocationCompleted = System.Threading.Interlocked.CompareExchange<ReleaseIpAllocationCompletedEventHandler>(ref this.fd, handler3, handler2);
                } while ((releaseIpAllocationCompleted != handler2));
            }
        }
        
        /// <summary>
        /// QueryIPAllocationsCompleted keeps its list in fe.
        /// </summary>
        public event QueryIPAllocationsCompletedEventHandler QueryIPAllocationsCompleted {
            add {
                QueryIPAllocationsCompletedEventHandler handler2;
                QueryIPAllocationsCompletedEventHandler queryIPAllocationsCompleted = this.fe;
                do {
                    handler2 = queryIPAllocationsCompleted;
                    QueryIPAllocationsCompletedEventHandler handler3 = (QueryIPAllocationsCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    queryIPAllocationsCompleted = System.Threading.Interlocked.CompareExchange<QueryIPAllocationsCompletedEventHandler>(ref this.fe, handler3, handler2);
                } while ((queryIPAllocationsCompleted != handler2));
            }
            remove {
                QueryIPAllocationsCompletedEventHandler handler2;
                QueryIPAllocationsCompletedEventHandler queryIPAllocationsCompleted = this.fe;
                do {
                    handler2 = queryIPAllocationsCompleted;
                    // Removing a multicast value from fe works only if its handlers appear next to
                    // each other and in the same order in fe.
                    QueryIPAllocationsCompletedEventHandler handler3 = (QueryIPAllocationsCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    queryIPAllocationsCompleted = System.Threading.Interlocked.CompareExchange<QueryIPAllocationsCompletedEventHandler>(ref this.fe, handler3, handler2);
                } while ((queryIPAllocationsCompleted != handler2));
            }
        }
        
        /// <summary>
        /// UpdateAssignedLicenseCompleted is backed by ff.
        /// </summary>
        public event UpdateAssignedLicenseCompletedEventHandler UpdateAssignedLicenseCompleted {
            add {
                UpdateAssignedLicenseCompletedEventHandler handler2;
                UpdateAssignedLicenseCompletedEventHandler updateAssignedLicenseCompleted = this.ff;
                do {
                    handler2 = updateAssignedLicenseCompleted;
                    UpdateAssignedLicenseCompletedEventHandler handler3 = (UpdateAssignedLicenseCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // Each add either stores its own delegate in ff or, if ff changed, loops to
                    // rebuild from the newer list, so one call never stores a list based on a
                    // stale read.
                    updateAssignedLicenseCompleted = System.Threading.Interlocked.CompareExchange<UpdateAssignedLicenseCompletedEventHandler>(ref this.ff, handler3, handler2);
                } while ((updateAssignedLicenseCompleted != handler2));
            }
            remove {
                UpdateAssignedLicenseCompletedEventHandler handler2;
                UpdateAssignedLicenseCompletedEventHandler updateAssignedLicenseCompleted = this.ff;
                do {
                    handler2 = updateAssignedLicenseCompleted;
                    UpdateAssignedLicenseCompletedEventHandler handler3 = (UpdateAssignedLicenseCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    updateAssignedLicenseCompleted = System.Threading.Interlocked.CompareExchange<UpdateAssignedLicenseCompletedEventHandler>(ref this.ff, handler3, handler2);
                } while ((updateAssignedLicenseCompleted != handler2));
            }
        }
        
        /// <summary>
        /// RemoveAssignedLicenseCompleted keeps its subscribers in fg.
        /// </summary>
        public event RemoveAssignedLicenseCompletedEventHandler RemoveAssignedLicenseCompleted {
            add {
                RemoveAssignedLicenseCompletedEventHandler handler2;
                RemoveAssignedLicenseCompletedEventHandler removeAssignedLicenseCompleted = this.fg;
                do {
                    handler2 = removeAssignedLicenseCompleted;
                    RemoveAssignedLicenseCompletedEventHandler handler3 = (RemoveAssignedLicenseCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    removeAssignedLicenseCompleted = System.Threading.Interlocked.CompareExchange<RemoveAssignedLicenseCompletedEventHandler>(ref this.fg, handler3, handler2);
                } while ((removeAssignedLicenseCompleted != handler2));
            }
            remove {
                RemoveAssignedLicenseCompletedEventHandler handler2;
                RemoveAssignedLicenseCompletedEventHandler removeAssignedLicenseCompleted = this.fg;
                do {
                    handler2 = removeAssignedLicenseCompleted;
                    // Removing the only handler in fg yields null, which empties the list.
                    RemoveAssignedLicenseCompletedEventHandler handler3 = (RemoveAssignedLicenseCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    removeAssignedLicenseCompleted = System.Threading.Interlocked.CompareExchange<RemoveAssignedLicenseCompletedEventHandler>(ref this.fg, handler3, handler2);
                } while ((removeAssignedLicenseCompleted != handler2));
            }
        }
        
        /// <summary>
        /// QueryAssignedLicensesCompleted is backed by fh.
        /// </summary>
        public event QueryAssignedLicensesCompletedEventHandler QueryAssignedLicensesCompleted {
            add {
                QueryAssignedLicensesCompletedEventHandler handler2;
                QueryAssignedLicensesCompletedEventHandler queryAssignedLicensesCompleted = this.fh;
                do {
                    handler2 = queryAssignedLicensesCompleted;
                    QueryAssignedLicensesCompletedEventHandler handler3 = (QueryAssignedLicensesCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // When value is null, Combine returns handler2, so the exchange writes the
                    // same instance back and the loop ends at once.
                    queryAssignedLicensesCompleted = System.Threading.Interlocked.CompareExchange<QueryAssignedLicensesCompletedEventHandler>(ref this.fh, handler3, handler2);
                } while ((queryAssignedLicensesCompleted != handler2));
            }
            remove {
                QueryAssignedLicensesCompletedEventHandler handler2;
                QueryAssignedLicensesCompletedEventHandler queryAssignedLicensesCompleted = this.fh;
                do {
                    handler2 = queryAssignedLicensesCompleted;
                    QueryAssignedLicensesCompletedEventHandler handler3 = (QueryAssignedLicensesCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    queryAssignedLicensesCompleted = System.Threading.Interlocked.CompareExchange<QueryAssignedLicensesCompletedEventHandler>(ref this.fh, handler3, handler2);
                } while ((queryAssignedLicensesCompleted != handler2));
            }
        }
        
        /// <summary>
        /// QuerySupportedFeaturesCompleted keeps its list in fi.
        /// </summary>
        public event QuerySupportedFeaturesCompletedEventHandler QuerySupportedFeaturesCompleted {
            add {
                QuerySupportedFeaturesCompletedEventHandler handler2;
                QuerySupportedFeaturesCompletedEventHandler querySupportedFeaturesCompleted = this.fi;
                do {
                    handler2 = querySupportedFeaturesCompleted;
                    QuerySupportedFeaturesCompletedEventHandler handler3 = (QuerySupportedFeaturesCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    querySupportedFeaturesCompleted = System.Threading.Interlocked.CompareExchange<QuerySupportedFeaturesCompletedEventHandler>(ref this.fi, handler3, handler2);
                } while ((querySupportedFeaturesCompleted != handler2));
            }
            remove {
                QuerySupportedFeaturesCompletedEventHandler handler2;
                QuerySupportedFeaturesCompletedEventHandler querySupportedFeaturesCompleted = this.fi;
                do {
                    handler2 = querySupportedFeaturesCompleted;
                    // Remove drops only the last matching entry from fi, so an earlier copy of the
                    // same handler stays subscribed.
                    QuerySupportedFeaturesCompletedEventHandler handler3 = (QuerySupportedFeaturesCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    querySupportedFeaturesCompleted = System.Threading.Interlocked.CompareExchange<QuerySupportedFeaturesCompletedEventHandler>(ref this.fi, handler3, handler2);
                } while ((querySupportedFeaturesCompleted != handler2));
            }
        }
        
        /// <summary>
        /// QueryLicenseSourceAvailabilityCompleted is backed by fj.
        /// </summary>
        public event QueryLicenseSourceAvailabilityCompletedEventHandler QueryLicenseSourceAvailabilityCompleted {
            add {
                QueryLicenseSourceAvailabilityCompletedEventHandler handler2;
                QueryLicenseSourceAvailabilityCompletedEventHandler queryLicenseSourceAvailabilityCompleted = this.fj;
                do {
                    handler2 = queryLicenseSourceAvailabilityCompleted;
                    QueryLicenseSourceAvailabilityCompletedEventHandler handler3 = (QueryLicenseSourceAvailabilityCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // Two threads adding to fj at the same time each end with their handler in the
                    // list. The one whose exchange fails retries and appends after the other's
                    // handler.
                    queryLicenseSourceAvailabilityCompleted = System.Threading.Interlocked.CompareExchange<QueryLicenseSourceAvailabilityCompletedEventHandler>(ref this.fj, handler3, handler2);
                } while ((queryLicenseSourceAvailabilityCompleted != handler2));
            }
            remove {
                QueryLicenseSourceAvailabilityCompletedEventHandler handler2;
                QueryLicenseSourceAvailabilityCompletedEventHandler queryLicenseSourceAvailabilityCompleted = this.fj;
                do {
                    handler2 = queryLicenseSourceAvailabilityCompleted;
                    QueryLicenseSourceAvailabilityCompletedEventHandler handler3 = (QueryLicenseSourceAvailabilityCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    queryLicenseSourceAvailabilityCompleted = System.Threading.Interlocked.CompareExchange<QueryLicenseSourceAvailabilityCompletedEventHandler>(ref this.fj, handler3, handler2);
                } while ((queryLicenseSourceAvailabilityCompleted != handler2));
            }
        }
        
        /// <summary>
        /// QueryLicenseUsageCompleted keeps its handlers in fk.
        /// </summary>
        public event QueryLicenseUsageCompletedEventHandler QueryLicenseUsageCompleted {
            add {
                QueryLicenseUsageCompletedEventHandler handler2;
                QueryLicenseUsageCompletedEventHandler queryLicenseUsageCompleted = this.fk;
                do {
                    handler2 = queryLicenseUsageCompleted;
                    QueryLicenseUsageCompletedEventHandler handler3 = (QueryLicenseUsageCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    queryLicenseUsageCompleted = System.Threading.Interlocked.CompareExchange<QueryLicenseUsageCompletedEventHandler>(ref this.fk, handler3, handler2);
                } while ((queryLicenseUsageCompleted != handler2));
            }
            remove {
                QueryLicenseUsageCompletedEventHandler handler2;
                QueryLicenseUsageCompletedEventHandler queryLicenseUsageCompleted = this.fk;
                do {
                    handler2 = queryLicenseUsageCompleted;
                    // If value was never added to fk, Remove returns handler2 itself, and the
                    // field keeps the same delegate instance.
                    QueryLicenseUsageCompletedEventHandler handler3 = (QueryLicenseUsageCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    queryLicenseUsageCompleted = System.Threading.Interlocked.CompareExchange<QueryLicenseUsageCompletedEventHandler>(ref this.fk, handler3, handler2);
                } while ((queryLicenseUsageCompleted != handler2));
            }
        }
        
        /// <summary>
        /// SetLicenseEditionCompleted is backed by fl.
        /// </summary>
        public event SetLicenseEditionCompletedEventHandler SetLicenseEditionCompleted {
            add {
                SetLicenseEditionCompletedEventHandler handler2;
                SetLicenseEditionCompletedEventHandler setLicenseEditionCompleted = this.fl;
                do {
                    handler2 = setLicenseEditionCompleted;
                    SetLicenseEditionCompletedEventHandler handler3 = (SetLicenseEditionCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    // The order of subscription is kept in fl: adding A, then B, then C gives
                    // A+B+C.
                    setLicenseEditionCompleted = System.Threading.Interlocked.CompareExchange<SetLicenseEditionCompletedEventHandler>(ref this.fl, handler3, handler2);
                } while ((setLicenseEditionCompleted != handler2));
            }
            remove {
                SetLicenseEditionCompletedEventHandler handler2;
                SetLicenseEditionCompletedEventHandler setLicenseEditionCompleted = this.fl;
                do {
                    handler2 = setLicenseEditionCompleted;
                    SetLicenseEditionCompletedEventHandler handler3 = (SetLicenseEditionCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    setLicenseEditionCompleted = System.Threading.Interlocked.CompareExchange<SetLicenseEditionCompletedEventHandler>(ref this.fl, handler3, handler2);
                } while ((setLicenseEditionCompleted != handler2));
            }
        }
        
        /// <summary>
        /// CheckLicenseFeatureCompleted keeps its subscribers in fm, the last of the 27 separate
        /// fields used by the events here.
        /// </summary>
        public event CheckLicenseFeatureCompletedEventHandler CheckLicenseFeatureCompleted {
            add {
                CheckLicenseFeatureCompletedEventHandler handler2;
                CheckLicenseFeatureCompletedEventHandler checkLicenseFeatureCompleted = this.fm;
                do {
                    handler2 = checkLicenseFeatureCompleted;
                    CheckLicenseFeatureCompletedEventHandler handler3 = (CheckLicenseFeatureCompletedEventHandler) System.Delegate.Combine(handler2, value);
                    checkLicenseFeatureCompleted = System.Threading.Interlocked.CompareExchange<CheckLicenseFeatureCompletedEventHandler>(ref this.fm, handler3, handler2);
                } while ((checkLicenseFeatureCompleted != handler2));
            }
            remove {
                CheckLicenseFeatureCompletedEventHandler handler2;
                CheckLicenseFeatureCompletedEventHandler checkLicenseFeatureCompleted = this.fm;
                do {
                    handler2 = checkLicenseFeatureCompleted;
                    CheckLicenseFeatureCompletedEventHandler handler3 = (CheckLicenseFeatureCompletedEventHandler) System.Delegate.Remove(handler2, value);
                    // As in every accessor here, the exchange on fm takes effect only while fm
                    // still holds the snapshot. Otherwise the loop retries with the newer value.
                    checkLicenseFeatureCompleted = System.Threading.Interlocked.CompareExchange<CheckLicenseFeatureCompletedEventHandler>(ref this.fm, handler3, handler2);
                } while ((checkLicenseFeatureCompleted != handler2));
            }
        }
    }
}
