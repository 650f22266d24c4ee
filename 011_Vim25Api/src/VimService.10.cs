/*
 * Keeps the subscriber lists for twenty-six completion events on the VimService SOAP client, one
 * event per block, each list held in its own field. Every add and remove accessor uses the same
 * lock-free pattern. It takes a snapshot of the field, builds a new delegate list with
 * Delegate.Combine or Delegate.Remove, and publishes it with Interlocked.CompareExchange. If
 * another thread changed the field in between, it retries. Delegate lists are immutable, so a
 * thread that has already read a field keeps a complete list while others subscribe or
 * unsubscribe. No accessor takes a lock, and the accessors need no particular order of calls.
 */
namespace Vim25Api {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Subscribers to SetTaskDescriptionCompleted are held as one multicast delegate in field
        /// iy, where null means no subscriber. The accessors never change that delegate; they
        /// replace the field with a new one.
        /// </summary>
        public event SetTaskDescriptionCompletedEventHandler SetTaskDescriptionCompleted {
            add {
                // Reading iy once into a local gives the loop a fixed snapshot, so the list that
                // is combined is the same list later compared against the field.
                SetTaskDescriptionCompletedEventHandler current = this.iy;
                SetTaskDescriptionCompletedEventHandler previous;
                do {
                    previous = current;
                    // Delegate.Combine returns a new delegate with value's invocation list
                    // appended after previous. A null previous gives value itself, a null value
                    // gives previous, and previous [A] with value B gives [A, B].
                    SetTaskDescriptionCompletedEventHandler combined = ((SetTaskDescriptionCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // CompareExchange writes combined into iy only if iy still equals previous. It
                    // always returns what iy held, and that becomes the next pass's snapshot when
                    // another thread changed iy first.
                    current = System.Threading.Interlocked.CompareExchange(ref this.iy, combined, previous);
                }
                while ((current != previous));
            }
            // Removal uses the same retry loop, so an unsubscribe racing with another subscribe or
            // unsubscribe on this event keeps both changes.
            remove {
                SetTaskDescriptionCompletedEventHandler current = this.iy;
                SetTaskDescriptionCompletedEventHandler previous;
                do {
                    previous = current;
                    // Delegate.Remove drops the last occurrence of value's invocation list. For
                    // example, [A, B, A] minus A gives [A, B]. A handler not in the list leaves
                    // previous as it is, and removing the only handler yields null.
                    SetTaskDescriptionCompletedEventHandler reduced = ((SetTaskDescriptionCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    // If Remove found nothing, reduced is previous itself, so the exchange stores
                    // the same delegate and the loop ends after one pass.
                    current = System.Threading.Interlocked.CompareExchange(ref this.iy, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// ReadNextTasksCompleted keeps its list in field iz. A handler added twice appears twice
        /// in the list and needs two removals before it is gone.
        /// </summary>
        public event ReadNextTasksCompletedEventHandler ReadNextTasksCompleted {
            add {
                ReadNextTasksCompletedEventHandler current = this.iz;
                ReadNextTasksCompletedEventHandler previous;
                // The do-while body runs at least once, so the first attempt needs no separate
                // path; any later pass follows an exchange that found iz changed.
                do {
                    previous = current;
                    ReadNextTasksCompletedEventHandler combined = ((ReadNextTasksCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // Race trace: thread 1 snapshots null and builds A while thread 2 stores B.
                    // Thread 1's exchange then finds B instead of null, writes nothing and returns
                    // B. The next pass stores [B, A], so neither subscription is lost.
                    current = System.Threading.Interlocked.CompareExchange(ref this.iz, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                ReadNextTasksCompletedEventHandler current = this.iz;
                ReadNextTasksCompletedEventHandler previous;
                do {
                    previous = current;
                    // Passing null as value makes Remove return previous, so unsubscribing null
                    // leaves iz as it was.
                    ReadNextTasksCompletedEventHandler reduced = ((ReadNextTasksCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.iz, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// ReadPreviousTasksCompleted stores its handlers in field ja. The invocation list keeps
        /// the order in which handlers were combined, so A added before B sits ahead of it.
        /// </summary>
        public event ReadPreviousTasksCompletedEventHandler ReadPreviousTasksCompleted {
            add {
                ReadPreviousTasksCompletedEventHandler current = this.ja;
                ReadPreviousTasksCompletedEventHandler previous;
                do {
                    previous = current;
                    // The cast is needed because Delegate.Combine returns the base Delegate type.
                    // Since previous and value are both this handler type or null, the result is
                    // that type or null.
                    ReadPreviousTasksCompletedEventHandler combined = ((ReadPreviousTasksCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.ja, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                ReadPreviousTasksCompletedEventHandler current = this.ja;
                ReadPreviousTasksCompletedEventHandler previous;
                do {
                    previous = current;
                    ReadPreviousTasksCompletedEventHandler reduced = ((ReadPreviousTasksCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    // A thread that read ja before this exchange still holds the older delegate,
                    // removed handler included, because Remove builds a new list and leaves the
                    // old one untouched.
                    current = System.Threading.Interlocked.CompareExchange(ref this.ja, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// CreateCollectorForTasksCompleted has its own field jb, so subscribing here never
        /// competes with changes to the other events' lists. Retries happen only between threads
        /// touching this one event.
        /// </summary>
        public event CreateCollectorForTasksCompletedEventHandler CreateCollectorForTasksCompleted {
            add {
                CreateCollectorForTasksCompletedEventHandler current = this.jb;
                CreateCollectorForTasksCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateCollectorForTasksCompletedEventHandler combined = ((CreateCollectorForTasksCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // The loop has no retry limit. Under steady contention it repeats until one
                    // pass finds jb unchanged, building a fresh combined list on each pass.
                    current = System.Threading.Interlocked.CompareExchange(ref this.jb, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                CreateCollectorForTasksCompletedEventHandler current = this.jb;
                CreateCollectorForTasksCompletedEventHandler previous;
                do {
                    previous = current;
                    // Removal example: jb holding [A, B, C] minus B gives a new delegate [A, C],
                    // and the [A, B, C] delegate itself stays as it was.
                    CreateCollectorForTasksCompletedEventHandler reduced = ((CreateCollectorForTasksCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jb, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// Trace for CreateTaskCompleted: add A, add B, then remove A moves jc from null to A, then
        /// to [A, B], then to B. Each step is a separate exchange.
        /// </summary>
        public event CreateTaskCompletedEventHandler CreateTaskCompleted {
            add {
                CreateTaskCompletedEventHandler current = this.jc;
                CreateTaskCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateTaskCompletedEventHandler combined = ((CreateTaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jc, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                CreateTaskCompletedEventHandler current = this.jc;
                CreateTaskCompletedEventHandler previous;
                do {
                    previous = current;
                    // Removing B after that trace leaves no entries, which Remove reports as null,
                    // so jc goes back to null rather than to an empty delegate.
                    CreateTaskCompletedEventHandler reduced = ((CreateTaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jc, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// RetrieveUserGroupsCompleted keeps its handlers in jd. A value that is itself multicast
        /// is added and removed as a whole block.
        /// </summary>
        public event RetrieveUserGroupsCompletedEventHandler RetrieveUserGroupsCompleted {
            add {
                RetrieveUserGroupsCompletedEventHandler current = this.jd;
                RetrieveUserGroupsCompletedEventHandler previous;
                do {
                    previous = current;
                    // With jd holding A and value [C, D], Combine gives [A, C, D]. Every entry of
                    // value is appended in its own order.
                    RetrieveUserGroupsCompletedEventHandler combined = ((RetrieveUserGroupsCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jd, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                RetrieveUserGroupsCompletedEventHandler current = this.jd;
                RetrieveUserGroupsCompletedEventHandler previous;
                do {
                    previous = current;
                    // Remove matches value's list only as a contiguous run. [A, C, D] minus [C, D]
                    // gives A, but [C, A, D] minus [C, D] finds no such run and comes back
                    // unchanged.
                    RetrieveUserGroupsCompletedEventHandler reduced = ((RetrieveUserGroupsCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jd, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// UpdateVAppConfigCompleted follows the same pattern over je. Subscribing and
        /// unsubscribing touch only je and locals.
        /// </summary>
        public event UpdateVAppConfigCompletedEventHandler UpdateVAppConfigCompleted {
            add {
                UpdateVAppConfigCompletedEventHandler current = this.je;
                UpdateVAppConfigCompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateVAppConfigCompletedEventHandler combined = ((UpdateVAppConfigCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // When two threads subscribe A and B together, the thread whose exchange fails
                    // retries on the other's list. The final je is [A, B] or [B, A], depending on
                    // which exchange landed first.
                    current = System.Threading.Interlocked.CompareExchange(ref this.je, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                UpdateVAppConfigCompletedEventHandler current = this.je;
                UpdateVAppConfigCompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateVAppConfigCompletedEventHandler reduced = ((UpdateVAppConfigCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    // Unsubscribing a handler never added to je leaves reduced equal to previous,
                    // so the call ends quietly without error.
                    current = System.Threading.Interlocked.CompareExchange(ref this.je, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// UpdateLinkedChildrenCompleted keeps its handlers in jf. After add A, add A, remove A, jf
        /// holds the single entry A, since each remove takes away one occurrence.
        /// </summary>
        public event UpdateLinkedChildrenCompletedEventHandler UpdateLinkedChildrenCompleted {
            add {
                UpdateLinkedChildrenCompletedEventHandler current = this.jf;
                UpdateLinkedChildrenCompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateLinkedChildrenCompletedEventHandler combined = ((UpdateLinkedChildrenCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // CompareExchange compares by reference, so combined is stored only over the
                    // exact delegate instance it was built from.
                    current = System.Threading.Interlocked.CompareExchange(ref this.jf, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                UpdateLinkedChildrenCompletedEventHandler current = this.jf;
                UpdateLinkedChildrenCompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateLinkedChildrenCompletedEventHandler reduced = ((UpdateLinkedChildrenCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jf, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// CloneVApp_TaskCompleted stores its list in jg. Adding and then removing the same handler
        /// returns jg to its earlier handlers, for example [X] to [X, A] and back to X.
        /// </summary>
        public event CloneVApp_TaskCompletedEventHandler CloneVApp_TaskCompleted {
            add {
                CloneVApp_TaskCompletedEventHandler current = this.jg;
                CloneVApp_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    CloneVApp_TaskCompletedEventHandler combined = ((CloneVApp_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jg, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                CloneVApp_TaskCompletedEventHandler current = this.jg;
                CloneVApp_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    CloneVApp_TaskCompletedEventHandler reduced = ((CloneVApp_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    // Each retry takes current, the value the failed exchange returned, as its new
                    // snapshot, so no extra read of jg is needed between passes.
                    current = System.Threading.Interlocked.CompareExchange(ref this.jg, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// ExportVAppCompleted keeps its handlers in jh. Outside the class, the event offers only
        /// these two accessors, and both change jh through the same exchange loop.
        /// </summary>
        public event ExportVAppCompletedEventHandler ExportVAppCompleted {
            add {
                ExportVAppCompletedEventHandler current = this.jh;
                ExportVAppCompletedEventHandler previous;
                do {
                    previous = current;
                    ExportVAppCompletedEventHandler combined = ((ExportVAppCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jh, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                ExportVAppCompletedEventHandler current = this.jh;
                ExportVAppCompletedEventHandler previous;
                do {
                    previous = current;
                    ExportVAppCompletedEventHandler reduced = ((ExportVAppCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jh, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// PowerOnVApp_TaskCompleted keeps its subscribers in ji. A subscribe and an unsubscribe of
        /// different handlers racing on ji both survive, since the losing exchange rebuilds from
        /// the winner's list.
        /// </summary>
        public event PowerOnVApp_TaskCompletedEventHandler PowerOnVApp_TaskCompleted {
            add {
                PowerOnVApp_TaskCompletedEventHandler current = this.ji;
                PowerOnVApp_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    PowerOnVApp_TaskCompletedEventHandler combined = ((PowerOnVApp_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // Example: ji holds [A], thread 1 adds B and thread 2 removes A. If the
                    // removal lands first, ji becomes null, thread 1's exchange fails, and its
                    // retry stores B.
                    current = System.Threading.Interlocked.CompareExchange(ref this.ji, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                PowerOnVApp_TaskCompletedEventHandler current = this.ji;
                PowerOnVApp_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    PowerOnVApp_TaskCompletedEventHandler reduced = ((PowerOnVApp_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.ji, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// PowerOffVApp_TaskCompleted uses field jj. While jj is null, removing any handler leaves
        /// it null.
        /// </summary>
        public event PowerOffVApp_TaskCompletedEventHandler PowerOffVApp_TaskCompleted {
            add {
                PowerOffVApp_TaskCompletedEventHandler current = this.jj;
                PowerOffVApp_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    PowerOffVApp_TaskCompletedEventHandler combined = ((PowerOffVApp_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jj, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                PowerOffVApp_TaskCompletedEventHandler current = this.jj;
                PowerOffVApp_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    PowerOffVApp_TaskCompletedEventHandler reduced = ((PowerOffVApp_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    // Remove with a null previous returns null, so the exchange compares null with
                    // null and the loop ends at once.
                    current = System.Threading.Interlocked.CompareExchange(ref this.jj, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// SuspendVApp_TaskCompleted keeps its list in jk. Each add grows the list by the length of
        /// value's invocation list, one entry for a single handler.
        /// </summary>
        public event SuspendVApp_TaskCompletedEventHandler SuspendVApp_TaskCompleted {
            add {
                SuspendVApp_TaskCompletedEventHandler current = this.jk;
                SuspendVApp_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    SuspendVApp_TaskCompletedEventHandler combined = ((SuspendVApp_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jk, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                SuspendVApp_TaskCompletedEventHandler current = this.jk;
                SuspendVApp_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    SuspendVApp_TaskCompletedEventHandler reduced = ((SuspendVApp_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jk, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// unregisterVApp_TaskCompleted keeps its handlers in jl. One thread adding and then
        /// removing handler H leaves jl as it was, for example [X] to [X, H] and back to X.
        /// </summary>
        public event unregisterVApp_TaskCompletedEventHandler unregisterVApp_TaskCompleted {
            add {
                unregisterVApp_TaskCompletedEventHandler current = this.jl;
                unregisterVApp_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    unregisterVApp_TaskCompletedEventHandler combined = ((unregisterVApp_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jl, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                unregisterVApp_TaskCompletedEventHandler current = this.jl;
                unregisterVApp_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    unregisterVApp_TaskCompletedEventHandler reduced = ((unregisterVApp_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jl, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// CreateVirtualDisk_TaskCompleted keeps its handlers in jm. Removal matches entries by
        /// target object and method, not by delegate instance. A second delegate built for the same
        /// method on the same object removes the first; one on a different object does not.
        /// </summary>
        public event CreateVirtualDisk_TaskCompletedEventHandler CreateVirtualDisk_TaskCompleted {
            add {
                CreateVirtualDisk_TaskCompletedEventHandler current = this.jm;
                CreateVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateVirtualDisk_TaskCompletedEventHandler combined = ((CreateVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jm, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                CreateVirtualDisk_TaskCompletedEventHandler current = this.jm;
                CreateVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateVirtualDisk_TaskCompletedEventHandler reduced = ((CreateVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jm, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// DeleteVirtualDisk_TaskCompleted keeps its list in jn. With jn [A], a concurrent add A
        /// and remove A end with jn as A in either order: [A, A] minus A gives [A], or null plus A
        /// gives A.
        /// </summary>
        public event DeleteVirtualDisk_TaskCompletedEventHandler DeleteVirtualDisk_TaskCompleted {
            add {
                DeleteVirtualDisk_TaskCompletedEventHandler current = this.jn;
                DeleteVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    DeleteVirtualDisk_TaskCompletedEventHandler combined = ((DeleteVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jn, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                DeleteVirtualDisk_TaskCompletedEventHandler current = this.jn;
                DeleteVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    DeleteVirtualDisk_TaskCompletedEventHandler reduced = ((DeleteVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jn, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// MoveVirtualDisk_TaskCompleted uses jo. Neither loop calls any subscriber, because
        /// Combine and Remove only build lists, so a pass cannot run handler code.
        /// </summary>
        public event MoveVirtualDisk_TaskCompletedEventHandler MoveVirtualDisk_TaskCompleted {
            add {
                MoveVirtualDisk_TaskCompletedEventHandler current = this.jo;
                MoveVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    MoveVirtualDisk_TaskCompletedEventHandler combined = ((MoveVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jo, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                MoveVirtualDisk_TaskCompletedEventHandler current = this.jo;
                MoveVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    MoveVirtualDisk_TaskCompletedEventHandler reduced = ((MoveVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jo, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// CopyVirtualDisk_TaskCompleted keeps its handlers in jp. Adding null makes Combine return
        /// previous, so the exchange stores the same reference and one pass suffices.
        /// </summary>
        public event CopyVirtualDisk_TaskCompletedEventHandler CopyVirtualDisk_TaskCompleted {
            add {
                CopyVirtualDisk_TaskCompletedEventHandler current = this.jp;
                CopyVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    CopyVirtualDisk_TaskCompletedEventHandler combined = ((CopyVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jp, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                CopyVirtualDisk_TaskCompletedEventHandler current = this.jp;
                CopyVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    CopyVirtualDisk_TaskCompletedEventHandler reduced = ((CopyVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jp, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// ExtendVirtualDisk_TaskCompleted uses jq. Three adds A, B, C give [A, B, C], and removing
        /// C and then A leaves B.
        /// </summary>
        public event ExtendVirtualDisk_TaskCompletedEventHandler ExtendVirtualDisk_TaskCompleted {
            add {
                ExtendVirtualDisk_TaskCompletedEventHandler current = this.jq;
                ExtendVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    ExtendVirtualDisk_TaskCompletedEventHandler combined = ((ExtendVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jq, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                ExtendVirtualDisk_TaskCompletedEventHandler current = this.jq;
                ExtendVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    ExtendVirtualDisk_TaskCompletedEventHandler reduced = ((ExtendVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jq, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// QueryVirtualDiskFragmentationCompleted keeps its list in jr. A remove affects only
        /// handlers already in jr when its exchange lands, so a remove that lands before its
        /// matching add finds nothing, and the later add stays.
        /// </summary>
        public event QueryVirtualDiskFragmentationCompletedEventHandler QueryVirtualDiskFragmentationCompleted {
            add {
                QueryVirtualDiskFragmentationCompletedEventHandler current = this.jr;
                QueryVirtualDiskFragmentationCompletedEventHandler previous;
                do {
                    previous = current;
                    QueryVirtualDiskFragmentationCompletedEventHandler combined = ((QueryVirtualDiskFragmentationCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jr, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                QueryVirtualDiskFragmentationCompletedEventHandler current = this.jr;
                QueryVirtualDiskFragmentationCompletedEventHandler previous;
                do {
                    previous = current;
                    QueryVirtualDiskFragmentationCompletedEventHandler reduced = ((QueryVirtualDiskFragmentationCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jr, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// DefragmentVirtualDisk_TaskCompleted keeps its handlers in js. The local current serves
        /// both as the next snapshot and as the loop's exit test against previous.
        /// </summary>
        public event DefragmentVirtualDisk_TaskCompletedEventHandler DefragmentVirtualDisk_TaskCompleted {
            add {
                DefragmentVirtualDisk_TaskCompletedEventHandler current = this.js;
                DefragmentVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    DefragmentVirtualDisk_TaskCompletedEventHandler combined = ((DefragmentVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.js, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                DefragmentVirtualDisk_TaskCompletedEventHandler current = this.js;
                DefragmentVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    DefragmentVirtualDisk_TaskCompletedEventHandler reduced = ((DefragmentVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.js, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// ShrinkVirtualDisk_TaskCompleted keeps its list in jt. With jt [A, A], one remove of A
        /// gives A and a second gives null.
        /// </summary>
        public event ShrinkVirtualDisk_TaskCompletedEventHandler ShrinkVirtualDisk_TaskCompleted {
            add {
                ShrinkVirtualDisk_TaskCompletedEventHandler current = this.jt;
                ShrinkVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    ShrinkVirtualDisk_TaskCompletedEventHandler combined = ((ShrinkVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jt, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                ShrinkVirtualDisk_TaskCompletedEventHandler current = this.jt;
                ShrinkVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    ShrinkVirtualDisk_TaskCompletedEventHandler reduced = ((ShrinkVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jt, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// InflateVirtualDisk_TaskCompleted uses ju. Its remove accessor casts Remove's base
        /// Delegate result back to this handler type, and a null result passes through the cast
        /// unchanged.
        /// </summary>
        public event InflateVirtualDisk_TaskCompletedEventHandler InflateVirtualDisk_TaskCompleted {
            add {
                InflateVirtualDisk_TaskCompletedEventHandler current = this.ju;
                InflateVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    InflateVirtualDisk_TaskCompletedEventHandler combined = ((InflateVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.ju, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                InflateVirtualDisk_TaskCompletedEventHandler current = this.ju;
                InflateVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    InflateVirtualDisk_TaskCompletedEventHandler reduced = ((InflateVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.ju, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// EagerZeroVirtualDisk_TaskCompleted keeps its handlers in jv. When an exchange fails, the
        /// list built in that pass is discarded and rebuilt from the newer snapshot.
        /// </summary>
        public event EagerZeroVirtualDisk_TaskCompletedEventHandler EagerZeroVirtualDisk_TaskCompleted {
            add {
                EagerZeroVirtualDisk_TaskCompletedEventHandler current = this.jv;
                EagerZeroVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    EagerZeroVirtualDisk_TaskCompletedEventHandler combined = ((EagerZeroVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jv, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                EagerZeroVirtualDisk_TaskCompletedEventHandler current = this.jv;
                EagerZeroVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    EagerZeroVirtualDisk_TaskCompletedEventHandler reduced = ((EagerZeroVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jv, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// ZeroFillVirtualDisk_TaskCompleted keeps its list in jw. With jw [A, B], one thread
        /// removes A while another adds C.
        /// </summary>
        public event ZeroFillVirtualDisk_TaskCompletedEventHandler ZeroFillVirtualDisk_TaskCompleted {
            add {
                ZeroFillVirtualDisk_TaskCompletedEventHandler current = this.jw;
                ZeroFillVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    ZeroFillVirtualDisk_TaskCompletedEventHandler combined = ((ZeroFillVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jw, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                ZeroFillVirtualDisk_TaskCompletedEventHandler current = this.jw;
                ZeroFillVirtualDisk_TaskCompletedEventHandler previous;
                do {
                    previous = current;
                    // If the add lands first, jw becomes [A, B, C]. The removal's exchange then
                    // returns that list instead of [A, B], and the retry builds and stores [B, C].
                    ZeroFillVirtualDisk_TaskCompletedEventHandler reduced = ((ZeroFillVirtualDisk_TaskCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jw, reduced, previous);
                }
                while ((current != previous));
            }
        }
        
        /// <summary>
        /// SetVirtualDiskUuidCompleted keeps its handlers in jx. Starting from null, subscribing A
        /// gives A and subscribing A again gives [A, A].
        /// </summary>
        public event SetVirtualDiskUuidCompletedEventHandler SetVirtualDiskUuidCompleted {
            add {
                SetVirtualDiskUuidCompletedEventHandler current = this.jx;
                SetVirtualDiskUuidCompletedEventHandler previous;
                do {
                    previous = current;
                    SetVirtualDiskUuidCompletedEventHandler combined = ((SetVirtualDiskUuidCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jx, combined, previous);
                }
                while ((current != previous));
            }
            remove {
                SetVirtualDiskUuidCompletedEventHandler current = this.jx;
                SetVirtualDiskUuidCompletedEventHandler previous;
                do {
                    previous = current;
                    // Removing a multicast value [A, A] from jx [A, A] matches the whole list, so
                    // Remove returns null and jx goes back to having no subscribers.
                    SetVirtualDiskUuidCompletedEventHandler reduced = ((SetVirtualDiskUuidCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.jx, reduced, previous);
                }
                while ((current != previous));
            }
        }
    }
}
