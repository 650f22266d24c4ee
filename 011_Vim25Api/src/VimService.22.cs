/*
 * Keeps a subscriber list for each of a set of Completed events on a partial SOAP HTTP client
 * proxy class, whose names follow view, snapshot, compatibility, migration and in-guest credential
 * and file operations. Each private delegate field stores the handlers for the public event of the
 * matching name. Each event's add and remove accessors rebuild that list with Delegate.Combine or
 * Delegate.Remove and publish it with Interlocked.CompareExchange inside a retry loop. No lock is
 * taken, so concurrent subscribers never block one another; a thread that loses a race recomputes
 * from the newer list and tries again. The events share no state: each accessor pair touches only
 * its own field.
 */
namespace Vim25Api {
    
    
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Subscriber list behind DestroyViewCompleted, and null while nobody is subscribed. The
        /// accessors never edit the delegate this field points to. They swap in a new one, so a
        /// copy read from here stays a fixed list even while other threads subscribe.
        /// </summary>
        private DestroyViewCompletedEventHandler destroyViewCompleted;
        
        /// <summary>
        /// Each field in this run backs exactly one event below. Subscribing to
        /// CreateInventoryViewCompleted and to some other event at the same moment therefore never
        /// forces either accessor to retry.
        /// </summary>
        private CreateInventoryViewCompletedEventHandler createInventoryViewCompleted;
        
        private CreateContainerViewCompletedEventHandler createContainerViewCompleted;
        
        private CreateListViewCompletedEventHandler createListViewCompleted;
        
        private CreateListViewFromViewCompletedEventHandler createListViewFromViewCompleted;
        
        /// <summary>
        /// Backs RevertToSnapshot_TaskCompleted. Like every field here it has no initializer, so it
        /// starts as null, meaning no subscribers.
        /// </summary>
        private RevertToSnapshot_TaskCompletedEventHandler revertToSnapshot_TaskCompleted;
        
        private RemoveSnapshot_TaskCompletedEventHandler removeSnapshot_TaskCompleted;
        
        private RenameSnapshotCompletedEventHandler renameSnapshotCompleted;
        
        private ExportSnapshotCompletedEventHandler exportSnapshotCompleted;
        
        private CheckCompatibility_TaskCompletedEventHandler checkCompatibility_TaskCompleted;
        
        private QueryVMotionCompatibilityEx_TaskCompletedEventHandler queryVMotionCompatibilityEx_TaskCompleted;
        
        private CheckMigrate_TaskCompletedEventHandler checkMigrate_TaskCompleted;
        
        private CheckRelocate_TaskCompletedEventHandler checkRelocate_TaskCompleted;
        
        private ValidateCredentialsInGuestCompletedEventHandler validateCredentialsInGuestCompleted;
        
        private AcquireCredentialsInGuestCompletedEventHandler acquireCredentialsInGuestCompleted;
        
        private ReleaseCredentialsInGuestCompletedEventHandler releaseCredentialsInGuestCompleted;
        
        private MakeDirectoryInGuestCompletedEventHandler makeDirectoryInGuestCompleted;
        
        private DeleteFileInGuestCompletedEventHandler deleteFileInGuestCompleted;
        
        private DeleteDirectoryInGuestCompletedEventHandler deleteDirectoryInGuestCompleted;
        
        private MoveDirectoryInGuestCompletedEventHandler moveDirectoryInGuestCompleted;
        
        private MoveFileInGuestCompletedEventHandler moveFileInGuestCompleted;
        
        private CreateTemporaryFileInGuestCompletedEventHandler createTemporaryFileInGuestCompleted;
        
        private CreateTemporaryDirectoryInGuestCompletedEventHandler createTemporaryDirectoryInGuestCompleted;
        
        private ListFilesInGuestCompletedEventHandler listFilesInGuestCompleted;
        
        private ChangeFileAttributesInGuestCompletedEventHandler changeFileAttributesInGuestCompleted;
        
        /// <summary>
        /// Last of the backing fields. Like the others it is private, so code outside the class can
        /// change it only through the += and -= of InitiateFileTransferFromGuestCompleted.
        /// </summary>
        private InitiateFileTransferFromGuestCompletedEventHandler initiateFileTransferFromGuestCompleted;
        
        /// <summary>
        /// The custom accessors make subscription atomic without a lock. Every add or remove reads
        /// the list, builds a replacement, and installs it only if no other thread changed the
        /// field in between. Combine and Remove both return new delegates, so a list that a reader
        /// already holds is never altered.
        /// </summary>
        public event DestroyViewCompletedEventHandler DestroyViewCompleted {
            add {
                // An ordinary read of the field. It may be stale under contention, which is
                // harmless: the compare-exchange below detects it, and the loop retries with the
                // fresher value it returns.
                DestroyViewCompletedEventHandler handler = this.destroyViewCompleted;
                DestroyViewCompletedEventHandler handlerOLD;
                // The loop ends when the returned prior value is the very object this attempt
                // started from. Both sides are cast to object to force a reference test. The
                // delegate == operator compares invocation lists by content, so a failed exchange
                // against a different but equal-looking list would be taken for success and the
                // update lost.
                do {
                    // handlerOLD is the list this attempt builds on. The exchange succeeds only if
                    // the field still refers to this same object.
                    handlerOLD = handler;
                    // Combine appends value's invocation list after the existing one, so handlers
                    // sit in subscription order. If handlerOLD is null the result is value itself,
                    // and if value is null the result is handlerOLD, leaving the list unchanged.
                    // The cast is needed because Combine is declared to return System.Delegate.
                    DestroyViewCompletedEventHandler handlerNEW = ((DestroyViewCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    // CompareExchange writes handlerNEW only when the field still equals
                    // handlerOLD, and it always returns what the field held before the call.
                    // Trace: the field holds [A]; thread 1 adds B while thread 2 adds C, and both
                    // read [A]. Thread 1 installs [A,B], gets [A] back and stops. Thread 2 finds
                    // [A,B], gets it back, loops, builds [A,B,C] and installs that.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.destroyViewCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            // Removal follows the same read, rebuild and compare-exchange loop as add; only the
            // Delegate.Remove call differs.
            remove {
                DestroyViewCompletedEventHandler handler = this.destroyViewCompleted;
                DestroyViewCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    // Remove deletes the last occurrence of value's invocation list. If value is
                    // not subscribed, or is null, the same handlerOLD object comes back. The
                    // exchange then rewrites the field with the reference it already holds, and
                    // the loop ends after one pass. Removing the sole handler yields null, which
                    // returns the field to the no-subscriber state.
                    DestroyViewCompletedEventHandler handlerNEW = ((DestroyViewCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.destroyViewCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        /// <summary>
        /// Subscribing the same handler twice is not rejected. Combine appends it again, so it
        /// appears twice in the invocation list, and one remove takes away only one copy.
        /// </summary>
        public event CreateInventoryViewCompletedEventHandler CreateInventoryViewCompleted {
            add {
                CreateInventoryViewCompletedEventHandler handler = this.createInventoryViewCompleted;
                CreateInventoryViewCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    // Combine allocates a new delegate holding the whole list. Each add therefore
                    // costs time proportional to the list's current length, and a retry repeats
                    // that work.
                    CreateInventoryViewCompletedEventHandler handlerNEW = ((CreateInventoryViewCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createInventoryViewCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                CreateInventoryViewCompletedEventHandler handler = this.createInventoryViewCompleted;
                CreateInventoryViewCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    // Matching uses delegate equality. A different delegate instance bound to the
                    // same method and target counts as a match, so unsubscribing does not need the
                    // exact object that was added.
                    CreateInventoryViewCompletedEventHandler handlerNEW = ((CreateInventoryViewCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createInventoryViewCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event CreateContainerViewCompletedEventHandler CreateContainerViewCompleted {
            add {
                CreateContainerViewCompletedEventHandler handler = this.createContainerViewCompleted;
                CreateContainerViewCompletedEventHandler handlerOLD;
                do {
                    // handlerOLD is reassigned at the top of every pass. A retry therefore builds
                    // from the list the failed exchange reported, not from the first read.
                    handlerOLD = handler;
                    CreateContainerViewCompletedEventHandler handlerNEW = ((CreateContainerViewCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createContainerViewCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                CreateContainerViewCompletedEventHandler handler = this.createContainerViewCompleted;
                CreateContainerViewCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    // With the list [A,B,A], removing A gives [A,B]. Remove takes the last
                    // occurrence, so the earlier copy keeps its place at the front.
                    CreateContainerViewCompletedEventHandler handlerNEW = ((CreateContainerViewCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createContainerViewCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event CreateListViewCompletedEventHandler CreateListViewCompleted {
            add {
                CreateListViewCompletedEventHandler handler = this.createListViewCompleted;
                CreateListViewCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    // If value is itself multicast, such as A+B, its whole list is appended in one
                    // atomic step, giving [existing..., A, B] rather than two separate
                    // subscriptions.
                    CreateListViewCompletedEventHandler handlerNEW = ((CreateListViewCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createListViewCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                CreateListViewCompletedEventHandler handler = this.createListViewCompleted;
                CreateListViewCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    // A multicast value is removed only as a contiguous run. From [A,B,C],
                    // removing A+B leaves [C], while removing A+C matches nothing and the list
                    // stays as it was.
                    CreateListViewCompletedEventHandler handlerNEW = ((CreateListViewCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createListViewCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        /// <summary>
        /// No lock object is involved, so an add or remove never blocks. Under heavy contention a
        /// thread may instead pass through the loop several times, each pass recomputing from the
        /// newest list.
        /// </summary>
        public event CreateListViewFromViewCompletedEventHandler CreateListViewFromViewCompleted {
            add {
                // The rest of the attempt works from the local copy, not the field. Reading the
                // field again partway through could mix two versions of the list.
                CreateListViewFromViewCompletedEventHandler handler = this.createListViewFromViewCompleted;
                CreateListViewFromViewCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    CreateListViewFromViewCompletedEventHandler handlerNEW = ((CreateListViewFromViewCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createListViewFromViewCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                CreateListViewFromViewCompletedEventHandler handler = this.createListViewFromViewCompleted;
                CreateListViewFromViewCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    CreateListViewFromViewCompletedEventHandler handlerNEW = ((CreateListViewFromViewCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createListViewFromViewCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event RevertToSnapshot_TaskCompletedEventHandler RevertToSnapshot_TaskCompleted {
            add {
                RevertToSnapshot_TaskCompletedEventHandler handler = this.revertToSnapshot_TaskCompleted;
                RevertToSnapshot_TaskCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    RevertToSnapshot_TaskCompletedEventHandler handlerNEW = ((RevertToSnapshot_TaskCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.revertToSnapshot_TaskCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                RevertToSnapshot_TaskCompletedEventHandler handler = this.revertToSnapshot_TaskCompleted;
                RevertToSnapshot_TaskCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    RevertToSnapshot_TaskCompletedEventHandler handlerNEW = ((RevertToSnapshot_TaskCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    // Trace of a remove racing an add: the field is [A,B], thread 1 removes A and
                    // thread 2 adds C, both starting from [A,B]. If the add lands first, the field
                    // becomes [A,B,C]. Thread 1's exchange fails and returns that list, and its
                    // retry removes A from it, leaving [B,C], so neither change is lost.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.revertToSnapshot_TaskCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        /// <summary>
        /// Each accessor of this event reads and writes only removeSnapshot_TaskCompleted. The
        /// pattern repeats per event because each needs its own field passed by ref to
        /// CompareExchange and its own handler type for the casts.
        /// </summary>
        public event RemoveSnapshot_TaskCompletedEventHandler RemoveSnapshot_TaskCompleted {
            add {
                RemoveSnapshot_TaskCompletedEventHandler handler = this.removeSnapshot_TaskCompleted;
                RemoveSnapshot_TaskCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    // The cast succeeds because combining two delegates of the same type yields
                    // that type, and both handlerOLD and value are
                    // RemoveSnapshot_TaskCompletedEventHandler.
                    RemoveSnapshot_TaskCompletedEventHandler handlerNEW = ((RemoveSnapshot_TaskCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.removeSnapshot_TaskCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                RemoveSnapshot_TaskCompletedEventHandler handler = this.removeSnapshot_TaskCompleted;
                RemoveSnapshot_TaskCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    // When the last subscriber leaves, Remove returns null and null is stored. The
                    // field then reads as having no subscribers, exactly as before the first add.
                    RemoveSnapshot_TaskCompletedEventHandler handlerNEW = ((RemoveSnapshot_TaskCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.removeSnapshot_TaskCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        /// <summary>
        /// A thread that copied the field before a change keeps the list as it was at that moment.
        /// Changes made afterwards show up only in later reads of the field.
        /// </summary>
        public event RenameSnapshotCompletedEventHandler RenameSnapshotCompleted {
            add {
                RenameSnapshotCompletedEventHandler handler = this.renameSnapshotCompleted;
                RenameSnapshotCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    // On the very first subscription handlerOLD is null, and Combine returns value
                    // unchanged. A single subscriber is therefore stored as itself.
                    RenameSnapshotCompletedEventHandler handlerNEW = ((RenameSnapshotCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.renameSnapshotCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                RenameSnapshotCompletedEventHandler handler = this.renameSnapshotCompleted;
                RenameSnapshotCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    RenameSnapshotCompletedEventHandler handlerNEW = ((RenameSnapshotCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.renameSnapshotCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        /// <summary>
        /// Subscribers added from different threads end up in the order their exchanges succeeded.
        /// That need not match the order in which the add calls began.
        /// </summary>
        public event ExportSnapshotCompletedEventHandler ExportSnapshotCompleted {
            add {
                ExportSnapshotCompletedEventHandler handler = this.exportSnapshotCompleted;
                ExportSnapshotCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    ExportSnapshotCompletedEventHandler handlerNEW = ((ExportSnapshotCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    // The ref argument lets CompareExchange read and replace the field as one
                    // indivisible step. This keeps two concurrent adds from both building on the
                    // same old list and one overwriting the other.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.exportSnapshotCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                ExportSnapshotCompletedEventHandler handler = this.exportSnapshotCompleted;
                ExportSnapshotCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    ExportSnapshotCompletedEventHandler handlerNEW = ((ExportSnapshotCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.exportSnapshotCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        /// <summary>
        /// Adds and removes on this event may interleave freely. Because each succeeds only against
        /// the exact list it read, the final field matches some one-at-a-time order of those
        /// operations.
        /// </summary>
        public event CheckCompatibility_TaskCompletedEventHandler CheckCompatibility_TaskCompleted {
            add {
                CheckCompatibility_TaskCompletedEventHandler handler = this.checkCompatibility_TaskCompleted;
                CheckCompatibility_TaskCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    CheckCompatibility_TaskCompletedEventHandler handlerNEW = ((CheckCompatibility_TaskCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.checkCompatibility_TaskCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                CheckCompatibility_TaskCompletedEventHandler handler = this.checkCompatibility_TaskCompleted;
                CheckCompatibility_TaskCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    CheckCompatibility_TaskCompletedEventHandler handlerNEW = ((CheckCompatibility_TaskCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    // Unsubscribing from an empty event is allowed. Remove(null, value) returns
                    // null, null is exchanged for null, and the loop exits after one pass.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.checkCompatibility_TaskCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        /// <summary>
        /// The same lock-free accessors, backed by queryVMotionCompatibilityEx_TaskCompleted.
        /// Nothing in the loop depends on the handler type beyond the casts and the field's
        /// declared type.
        /// </summary>
        public event QueryVMotionCompatibilityEx_TaskCompletedEventHandler QueryVMotionCompatibilityEx_TaskCompleted {
            add {
                QueryVMotionCompatibilityEx_TaskCompletedEventHandler handler = this.queryVMotionCompatibilityEx_TaskCompleted;
                QueryVMotionCompatibilityEx_TaskCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    QueryVMotionCompatibilityEx_TaskCompletedEventHandler handlerNEW = ((QueryVMotionCompatibilityEx_TaskCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    // The field has the exact handler type, so the generic CompareExchange
                    // overload is used. Its result needs no cast, and its comparison is by
                    // reference.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.queryVMotionCompatibilityEx_TaskCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                QueryVMotionCompatibilityEx_TaskCompletedEventHandler handler = this.queryVMotionCompatibilityEx_TaskCompleted;
                QueryVMotionCompatibilityEx_TaskCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    QueryVMotionCompatibilityEx_TaskCompletedEventHandler handlerNEW = ((QueryVMotionCompatibilityEx_TaskCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.queryVMotionCompatibilityEx_TaskCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        /// <summary>
        /// Every failed pass means another thread's exchange on this field succeeded in the
        /// meantime. Some subscriber always makes progress, even though one thread may retry
        /// repeatedly while others keep changing the list.
        /// </summary>
        public event CheckMigrate_TaskCompletedEventHandler CheckMigrate_TaskCompleted {
            add {
                CheckMigrate_TaskCompletedEventHandler handler = this.checkMigrate_TaskCompleted;
                CheckMigrate_TaskCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    CheckMigrate_TaskCompletedEventHandler handlerNEW = ((CheckMigrate_TaskCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.checkMigrate_TaskCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                CheckMigrate_TaskCompletedEventHandler handler = this.checkMigrate_TaskCompleted;
                CheckMigrate_TaskCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    CheckMigrate_TaskCompletedEventHandler handlerNEW = ((CheckMigrate_TaskCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    // A handler subscribed twice needs two removes before it is gone. From [A,A],
                    // one Remove of A leaves [A].
                    handler = System.Threading.Interlocked.CompareExchange(ref this.checkMigrate_TaskCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event CheckRelocate_TaskCompletedEventHandler CheckRelocate_TaskCompleted {
            add {
                CheckRelocate_TaskCompletedEventHandler handler = this.checkRelocate_TaskCompleted;
                CheckRelocate_TaskCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    CheckRelocate_TaskCompletedEventHandler handlerNEW = ((CheckRelocate_TaskCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    // handlerNEW is rebuilt on every pass. A list computed from a superseded
                    // snapshot is discarded when its exchange fails and never reaches the field.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.checkRelocate_TaskCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                CheckRelocate_TaskCompletedEventHandler handler = this.checkRelocate_TaskCompleted;
                CheckRelocate_TaskCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    CheckRelocate_TaskCompletedEventHandler handlerNEW = ((CheckRelocate_TaskCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    // A delegate bound to the same method but a different target object is not
                    // equal to a subscribed one. Removing it leaves the list unchanged, with no
                    // error.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.checkRelocate_TaskCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        /// <summary>
        /// A subscribed instance-method delegate holds a reference to its target object. That
        /// object therefore stays reachable through validateCredentialsInGuestCompleted for as long
        /// as the handler remains in the list.
        /// </summary>
        public event ValidateCredentialsInGuestCompletedEventHandler ValidateCredentialsInGuestCompleted {
            add {
                ValidateCredentialsInGuestCompletedEventHandler handler = this.validateCredentialsInGuestCompleted;
                ValidateCredentialsInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    ValidateCredentialsInGuestCompletedEventHandler handlerNEW = ((ValidateCredentialsInGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.validateCredentialsInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                ValidateCredentialsInGuestCompletedEventHandler handler = this.validateCredentialsInGuestCompleted;
                ValidateCredentialsInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    ValidateCredentialsInGuestCompletedEventHandler handlerNEW = ((ValidateCredentialsInGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    // For static-method handlers there is no target to compare. Any delegate of
                    // this type for the same static method matches and can unsubscribe it.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.validateCredentialsInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event AcquireCredentialsInGuestCompletedEventHandler AcquireCredentialsInGuestCompleted {
            add {
                AcquireCredentialsInGuestCompletedEventHandler handler = this.acquireCredentialsInGuestCompleted;
                AcquireCredentialsInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    AcquireCredentialsInGuestCompletedEventHandler handlerNEW = ((AcquireCredentialsInGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    // Subscribing A+A in one call appends both copies, giving [existing..., A, A].
                    // A later remove of A takes them away one at a time.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.acquireCredentialsInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                AcquireCredentialsInGuestCompletedEventHandler handler = this.acquireCredentialsInGuestCompleted;
                AcquireCredentialsInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    AcquireCredentialsInGuestCompletedEventHandler handlerNEW = ((AcquireCredentialsInGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    // If value's list equals the entire current list, as when [A,B] has A+B
                    // removed, Remove returns null and the field goes back to having no
                    // subscribers.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.acquireCredentialsInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event ReleaseCredentialsInGuestCompletedEventHandler ReleaseCredentialsInGuestCompleted {
            add {
                ReleaseCredentialsInGuestCompletedEventHandler handler = this.releaseCredentialsInGuestCompleted;
                ReleaseCredentialsInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    ReleaseCredentialsInGuestCompletedEventHandler handlerNEW = ((ReleaseCredentialsInGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    // The value returned by the exchange, not a fresh read of the field, decides
                    // whether to retry. A change landing after the exchange therefore cannot
                    // confuse the check.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.releaseCredentialsInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                ReleaseCredentialsInGuestCompletedEventHandler handler = this.releaseCredentialsInGuestCompleted;
                ReleaseCredentialsInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    ReleaseCredentialsInGuestCompletedEventHandler handlerNEW = ((ReleaseCredentialsInGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    // [A,B,A,B] minus A+B gives [A,B]. The last matching run is taken out, so the
                    // front pair keeps its position.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.releaseCredentialsInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        /// <summary>
        /// Each accessor returns only after its change is part of the stored list. A handler added
        /// here is present in any later read of the field unless it is removed again.
        /// </summary>
        public event MakeDirectoryInGuestCompletedEventHandler MakeDirectoryInGuestCompleted {
            add {
                MakeDirectoryInGuestCompletedEventHandler handler = this.makeDirectoryInGuestCompleted;
                MakeDirectoryInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    MakeDirectoryInGuestCompletedEventHandler handlerNEW = ((MakeDirectoryInGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.makeDirectoryInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                MakeDirectoryInGuestCompletedEventHandler handler = this.makeDirectoryInGuestCompleted;
                MakeDirectoryInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    MakeDirectoryInGuestCompletedEventHandler handlerNEW = ((MakeDirectoryInGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.makeDirectoryInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        /// <summary>
        /// From a caller's side the accessor is just +=. The retry loop is invisible and ends once
        /// the new list has been stored.
        /// </summary>
        public event DeleteFileInGuestCompletedEventHandler DeleteFileInGuestCompleted {
            add {
                DeleteFileInGuestCompletedEventHandler handler = this.deleteFileInGuestCompleted;
                DeleteFileInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    DeleteFileInGuestCompletedEventHandler handlerNEW = ((DeleteFileInGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteFileInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                DeleteFileInGuestCompletedEventHandler handler = this.deleteFileInGuestCompleted;
                DeleteFileInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    // value is matched against entries by delegate equality, not by position, so
                    // the caller need not know where in the list its handler sits.
                    DeleteFileInGuestCompletedEventHandler handlerNEW = ((DeleteFileInGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteFileInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event DeleteDirectoryInGuestCompletedEventHandler DeleteDirectoryInGuestCompleted {
            add {
                DeleteDirectoryInGuestCompletedEventHandler handler = this.deleteDirectoryInGuestCompleted;
                DeleteDirectoryInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    DeleteDirectoryInGuestCompletedEventHandler handlerNEW = ((DeleteDirectoryInGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    // A stale starting list is the only reason this exchange fails. Any add or
                    // remove that lands on deleteDirectoryInGuestCompleted between the read and
                    // the exchange forces one more pass.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteDirectoryInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                DeleteDirectoryInGuestCompletedEventHandler handler = this.deleteDirectoryInGuestCompleted;
                DeleteDirectoryInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    DeleteDirectoryInGuestCompletedEventHandler handlerNEW = ((DeleteDirectoryInGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteDirectoryInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event MoveDirectoryInGuestCompletedEventHandler MoveDirectoryInGuestCompleted {
            add {
                MoveDirectoryInGuestCompletedEventHandler handler = this.moveDirectoryInGuestCompleted;
                MoveDirectoryInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    MoveDirectoryInGuestCompletedEventHandler handlerNEW = ((MoveDirectoryInGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    // The new list and the comparand both come from the same pass. Mixing values
                    // from two passes could let the exchange install a list built on an outdated
                    // base.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.moveDirectoryInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                MoveDirectoryInGuestCompletedEventHandler handler = this.moveDirectoryInGuestCompleted;
                MoveDirectoryInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    MoveDirectoryInGuestCompletedEventHandler handlerNEW = ((MoveDirectoryInGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.moveDirectoryInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event MoveFileInGuestCompletedEventHandler MoveFileInGuestCompleted {
            add {
                MoveFileInGuestCompletedEventHandler handler = this.moveFileInGuestCompleted;
                MoveFileInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    MoveFileInGuestCompletedEventHandler handlerNEW = ((MoveFileInGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.moveFileInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                MoveFileInGuestCompletedEventHandler handler = this.moveFileInGuestCompleted;
                MoveFileInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    MoveFileInGuestCompletedEventHandler handlerNEW = ((MoveFileInGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    // Concurrent removals of two different handlers both take effect. Removing A
                    // and B from [A,B,C], the second thread to exchange retries from [B,C] or
                    // [A,C], and the field ends at [C].
                    handler = System.Threading.Interlocked.CompareExchange(ref this.moveFileInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event CreateTemporaryFileInGuestCompletedEventHandler CreateTemporaryFileInGuestCompleted {
            add {
                CreateTemporaryFileInGuestCompletedEventHandler handler = this.createTemporaryFileInGuestCompleted;
                CreateTemporaryFileInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    CreateTemporaryFileInGuestCompletedEventHandler handlerNEW = ((CreateTemporaryFileInGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createTemporaryFileInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                CreateTemporaryFileInGuestCompletedEventHandler handler = this.createTemporaryFileInGuestCompleted;
                CreateTemporaryFileInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    // Removing from the middle keeps the relative order of the rest: B removed
                    // from [A,B,C] leaves [A,C] with A still first.
                    CreateTemporaryFileInGuestCompletedEventHandler handlerNEW = ((CreateTemporaryFileInGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createTemporaryFileInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event CreateTemporaryDirectoryInGuestCompletedEventHandler CreateTemporaryDirectoryInGuestCompleted {
            add {
                CreateTemporaryDirectoryInGuestCompletedEventHandler handler = this.createTemporaryDirectoryInGuestCompleted;
                CreateTemporaryDirectoryInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    CreateTemporaryDirectoryInGuestCompletedEventHandler handlerNEW = ((CreateTemporaryDirectoryInGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    // A thread paused between its read and its exchange fails the exchange if
                    // anything changed meanwhile and redoes the work. A stalled subscriber cannot
                    // hold up the others.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createTemporaryDirectoryInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                CreateTemporaryDirectoryInGuestCompletedEventHandler handler = this.createTemporaryDirectoryInGuestCompleted;
                CreateTemporaryDirectoryInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    CreateTemporaryDirectoryInGuestCompletedEventHandler handlerNEW = ((CreateTemporaryDirectoryInGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.createTemporaryDirectoryInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        /// <summary>
        /// A consumer that reads listFilesInGuestCompleted once into a local gets one consistent
        /// list. These accessors can replace the field at any moment, but they never change a list
        /// already read.
        /// </summary>
        public event ListFilesInGuestCompletedEventHandler ListFilesInGuestCompleted {
            add {
                ListFilesInGuestCompletedEventHandler handler = this.listFilesInGuestCompleted;
                ListFilesInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    ListFilesInGuestCompletedEventHandler handlerNEW = ((ListFilesInGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.listFilesInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                ListFilesInGuestCompletedEventHandler handler = this.listFilesInGuestCompleted;
                ListFilesInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    ListFilesInGuestCompletedEventHandler handlerNEW = ((ListFilesInGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.listFilesInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event ChangeFileAttributesInGuestCompletedEventHandler ChangeFileAttributesInGuestCompleted {
            add {
                ChangeFileAttributesInGuestCompletedEventHandler handler = this.changeFileAttributesInGuestCompleted;
                ChangeFileAttributesInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    // This update is a read-modify-write. A plain assignment of the combined
                    // delegate could interleave with another thread's and silently drop one of the
                    // two handlers; the compare-exchange loop rules that out.
                    ChangeFileAttributesInGuestCompletedEventHandler handlerNEW = ((ChangeFileAttributesInGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.changeFileAttributesInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                ChangeFileAttributesInGuestCompletedEventHandler handler = this.changeFileAttributesInGuestCompleted;
                ChangeFileAttributesInGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    ChangeFileAttributesInGuestCompletedEventHandler handlerNEW = ((ChangeFileAttributesInGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.changeFileAttributesInGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
        
        public event InitiateFileTransferFromGuestCompletedEventHandler InitiateFileTransferFromGuestCompleted {
            add {
                InitiateFileTransferFromGuestCompletedEventHandler handler = this.initiateFileTransferFromGuestCompleted;
                InitiateFileTransferFromGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    InitiateFileTransferFromGuestCompletedEventHandler handlerNEW = ((InitiateFileTransferFromGuestCompletedEventHandler)(System.Delegate.Combine(handlerOLD, value)));
                    // On success the field holds value's list appended after the exact list that
                    // this pass read and replaced.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.initiateFileTransferFromGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
            remove {
                InitiateFileTransferFromGuestCompletedEventHandler handler = this.initiateFileTransferFromGuestCompleted;
                InitiateFileTransferFromGuestCompletedEventHandler handlerOLD;
                do {
                    handlerOLD = handler;
                    InitiateFileTransferFromGuestCompletedEventHandler handlerNEW = ((InitiateFileTransferFromGuestCompletedEventHandler)(System.Delegate.Remove(handlerOLD, value)));
                    // The loop exits once the field has been swapped from the exact list this pass
                    // read to that list minus the last matching run of value.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.initiateFileTransferFromGuestCompleted, handlerNEW, handlerOLD);
                }
                while ((object)handler != (object)handlerOLD);
            }
        }
    }
}
