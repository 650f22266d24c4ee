/*
 * Extends the VimService SOAP client with 26 public events, each backed by its own private
 * delegate field and each given explicit add and remove accessors instead of a plain field-like
 * event. Every accessor follows one path: read the field, build a new delegate with
 * Delegate.Combine or Delegate.Remove, then publish it with Interlocked.CompareExchange, retrying
 * if another thread changed the field in the meantime. The fields are the only shared state, and
 * each is touched only by its own event's pair of accessors. So subscribing and unsubscribing need
 * no lock and no particular call order, and may happen from any thread.
 */
namespace Vim25Api {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Holds the current invocation list for UpdateHostProfileCompleted. It is null while
        /// nobody is subscribed, and it is only ever replaced as a whole by the CompareExchange
        /// loops in that event's accessors, never edited in place.
        /// </summary>
        private UpdateHostProfileCompletedEventHandler UpdateHostProfileCompletedEvent;
        
        /// <summary>
        /// Backing store for ExecuteHostProfileCompleted. Delegates are immutable, so any reader
        /// that copies this field into a local keeps a list that later subscriptions cannot change
        /// underneath it.
        /// </summary>
        private ExecuteHostProfileCompletedEventHandler ExecuteHostProfileCompletedEvent;
        
        /// <summary>
        /// Starts as null, the default for a delegate-typed field. The first add therefore combines
        /// null with the handler, and the field ends up holding that handler itself, not a wrapper
        /// around it.
        /// </summary>
        private ApplyHostConfig_TaskCompletedEventHandler ApplyHostConfig_TaskCompletedEvent;
        
        /// <summary>
        /// Written only through Interlocked.CompareExchange in the GenerateConfigTaskListCompleted
        /// accessors. Any plain assignment to it would not take part in the retry protocol and
        /// could overwrite a subscription made concurrently by another thread.
        /// </summary>
        private GenerateConfigTaskListCompletedEventHandler GenerateConfigTaskListCompletedEvent;
        
        /// <summary>
        /// Each field in this group belongs to exactly one event. Contention on
        /// GenerateHostProfileTaskList_TaskCompleted therefore never forces a retry for subscribers
        /// of any other event.
        /// </summary>
        private GenerateHostProfileTaskList_TaskCompletedEventHandler GenerateHostProfileTaskList_TaskCompletedEvent;
        
        /// <summary>
        /// May hold the same handler more than once, because the add accessor appends with
        /// Delegate.Combine and never checks whether the handler is already present.
        /// </summary>
        private QueryHostProfileMetadataCompletedEventHandler QueryHostProfileMetadataCompletedEvent;
        
        /// <summary>
        /// Returns to null once the last handler is removed, because Delegate.Remove yields null
        /// when the resulting invocation list would be empty.
        /// </summary>
        private QueryProfileStructureCompletedEventHandler QueryProfileStructureCompletedEvent;
        
        /// <summary>
        /// The declared type CreateDefaultProfileCompletedEventHandler fixes the handler signature.
        /// The casts in the accessors turn the plain Delegate returned by Combine and Remove back
        /// into this type.
        /// </summary>
        private CreateDefaultProfileCompletedEventHandler CreateDefaultProfileCompletedEvent;
        
        /// <summary>
        /// Keeps handlers in subscription order. A multicast delegate calls its list front to back,
        /// so handlers added earlier run before those added later.
        /// </summary>
        private UpdateAnswerFile_TaskCompletedEventHandler UpdateAnswerFile_TaskCompletedEvent;
        
        /// <summary>
        /// Backing field for RetrieveAnswerFileCompleted. Each accessor call reads it once to get
        /// the starting snapshot for its retry loop.
        /// </summary>
        private RetrieveAnswerFileCompletedEventHandler RetrieveAnswerFileCompletedEvent;
        
        /// <summary>
        /// Backing field for RetrieveAnswerFileForProfileCompleted. It is kept private, so code
        /// outside the class can only add or remove handlers through the event and can neither
        /// replace nor clear the whole list.
        /// </summary>
        private RetrieveAnswerFileForProfileCompletedEventHandler RetrieveAnswerFileForProfileCompletedEvent;
        
        /// <summary>
        /// Backing field for ExportAnswerFile_TaskCompleted. It is swapped atomically, so
        /// concurrent += and -= calls from different threads all take effect instead of one
        /// overwriting another.
        /// </summary>
        private ExportAnswerFile_TaskCompletedEventHandler ExportAnswerFile_TaskCompletedEvent;
        
        /// <summary>
        /// Backing field for CheckAnswerFileStatus_TaskCompleted. A multicast value added through
        /// the event brings in all of its entries in a single swap.
        /// </summary>
        private CheckAnswerFileStatus_TaskCompletedEventHandler CheckAnswerFileStatus_TaskCompletedEvent;
        
        /// <summary>
        /// Backing field for QueryAnswerFileStatusCompleted. It is not volatile, so the first read
        /// in an accessor may be stale; CompareExchange then fails, returns the real current value,
        /// and the loop starts again from that value.
        /// </summary>
        private QueryAnswerFileStatusCompletedEventHandler QueryAnswerFileStatusCompletedEvent;
        
        /// <summary>
        /// Backing field for RemoveScheduledTaskCompleted, managed by the same lock-free add and
        /// remove pattern as the fields above.
        /// </summary>
        private RemoveScheduledTaskCompletedEventHandler RemoveScheduledTaskCompletedEvent;
        
        /// <summary>
        /// Backing field for ReconfigureScheduledTaskCompleted; null means no subscribers.
        /// </summary>
        private ReconfigureScheduledTaskCompletedEventHandler ReconfigureScheduledTaskCompletedEvent;
        
        /// <summary>
        /// Backing field for RunScheduledTaskCompleted, replaced wholesale on every successful add
        /// or remove.
        /// </summary>
        private RunScheduledTaskCompletedEventHandler RunScheduledTaskCompletedEvent;
        
        /// <summary>
        /// Backing field for CreateScheduledTaskCompleted; duplicates allowed, order kept.
        /// </summary>
        private CreateScheduledTaskCompletedEventHandler CreateScheduledTaskCompletedEvent;
        
        /// <summary>
        /// Backing field for RetrieveEntityScheduledTaskCompleted, shared by nothing but its own
        /// two accessors.
        /// </summary>
        private RetrieveEntityScheduledTaskCompletedEventHandler RetrieveEntityScheduledTaskCompletedEvent;
        
        /// <summary>
        /// Backing field for CreateObjectScheduledTaskCompleted, written only by CompareExchange.
        /// </summary>
        private CreateObjectScheduledTaskCompletedEventHandler CreateObjectScheduledTaskCompletedEvent;
        
        /// <summary>
        /// Backing field for RetrieveObjectScheduledTaskCompleted; becomes null again when emptied.
        /// </summary>
        private RetrieveObjectScheduledTaskCompletedEventHandler RetrieveObjectScheduledTaskCompletedEvent;
        
        /// <summary>
        /// Backing field for OpenInventoryViewFolderCompleted, independent of the close counterpart
        /// below.
        /// </summary>
        private OpenInventoryViewFolderCompletedEventHandler OpenInventoryViewFolderCompletedEvent;
        
        /// <summary>
        /// Backing field for CloseInventoryViewFolderCompleted; subscribing to the open event does
        /// not affect it.
        /// </summary>
        private CloseInventoryViewFolderCompletedEventHandler CloseInventoryViewFolderCompletedEvent;
        
        /// <summary>
        /// Backing field for ModifyListViewCompleted, following the same immutable-snapshot rules.
        /// </summary>
        private ModifyListViewCompletedEventHandler ModifyListViewCompletedEvent;
        
        /// <summary>
        /// Backing field for ResetListViewCompleted. It is separate from the ResetListViewFromView
        /// field below, so handlers on one never see the other's updates.
        /// </summary>
        private ResetListViewCompletedEventHandler ResetListViewCompletedEvent;
        
        /// <summary>
        /// Backing field for ResetListViewFromViewCompleted, the last of the 26 delegate fields in
        /// this part of the class.
        /// </summary>
        private ResetListViewFromViewCompletedEventHandler ResetListViewFromViewCompletedEvent;
        
        /// <summary>
        /// Explicit accessors give += and -= lock-free updates of UpdateHostProfileCompletedEvent
        /// that concurrent callers cannot lose. Every other event in this part repeats this exact
        /// shape with its own field and handler type.
        /// </summary>
        public event UpdateHostProfileCompletedEventHandler UpdateHostProfileCompleted {
            // Appends value to the list. Example: the field holds A and B is added. The loop reads
            // A, builds [A,B], and CompareExchange finds A still in place, stores [A,B] and
            // returns A. The exit test sees the same reference and the loop ends after one pass.
            add {
                // This local carries the value last observed in the field. It starts as the plain
                // read and is then refreshed with whatever CompareExchange returns.
                UpdateHostProfileCompletedEventHandler UpdateHostProfileCompleted2;
                // This local is the snapshot the new list is built from, and the expected value
                // the swap checks against. It differs from the other local only after a failed
                // swap.
                UpdateHostProfileCompletedEventHandler UpdateHostProfileCompleted3;
                // A single unsynchronised read. Correctness does not depend on its being current,
                // because CompareExchange rejects the swap if the value is stale.
                UpdateHostProfileCompleted2 = this.UpdateHostProfileCompletedEvent;
                // Each pass rebuilds the list from the newest snapshot, so a handler added by
                // another thread during a failed pass is kept in the next attempt.
                do {
                    UpdateHostProfileCompleted3 = UpdateHostProfileCompleted2;
                    // CompareExchange stores the combined list only if the field still holds
                    // exactly the snapshot, and it returns the field's prior value either way. The
                    // object casts in the loop condition compare references, not the value
                    // equality that delegate operators use, so success means "the field held this
                    // very instance".
                    UpdateHostProfileCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.UpdateHostProfileCompletedEvent, ((UpdateHostProfileCompletedEventHandler)(System.Delegate.Combine(UpdateHostProfileCompleted3, value))), UpdateHostProfileCompleted2);
                } while ((object)UpdateHostProfileCompleted2 != (object)UpdateHostProfileCompleted3);
            }
            // Removes value from the list. Example: the field holds [A,B,C] and B is removed.
            // Delegate.Remove builds [A,C], the swap succeeds against [A,B,C], and the loop exits.
            // Removing the only handler leaves null.
            remove {
                UpdateHostProfileCompletedEventHandler UpdateHostProfileCompleted2;
                UpdateHostProfileCompletedEventHandler UpdateHostProfileCompleted3;
                // Same starting read as in add. If the field is already null,
                // Delegate.Remove(null, value) returns null, and the swap just writes null back.
                UpdateHostProfileCompleted2 = this.UpdateHostProfileCompletedEvent;
                do {
                    UpdateHostProfileCompleted3 = UpdateHostProfileCompleted2;
                    // When value is not in the list, Delegate.Remove returns the snapshot itself.
                    // CompareExchange then stores the same reference, returns it, and the loop
                    // ends after one pass without any change.
                    UpdateHostProfileCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.UpdateHostProfileCompletedEvent, ((UpdateHostProfileCompletedEventHandler)(System.Delegate.Remove(UpdateHostProfileCompleted3, value))), UpdateHostProfileCompleted2);
                } while ((object)UpdateHostProfileCompleted2 != (object)UpdateHostProfileCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for the ExecuteHostProfileCompleted subscription list, built the same
        /// way as UpdateHostProfileCompleted.
        /// </summary>
        public event ExecuteHostProfileCompletedEventHandler ExecuteHostProfileCompleted {
            // Race example: the field holds A. Thread 1 reads A to add B, but thread 2 adds C
            // first, so the field becomes [A,C]. Thread 1's swap then fails and returns [A,C]. The
            // next pass builds [A,C,B] and succeeds, and neither handler is lost.
            add {
                ExecuteHostProfileCompletedEventHandler ExecuteHostProfileCompleted2;
                ExecuteHostProfileCompletedEventHandler ExecuteHostProfileCompleted3;
                // The starting snapshot; it goes stale if another subscriber wins the race.
                ExecuteHostProfileCompleted2 = this.ExecuteHostProfileCompletedEvent;
                do {
                    ExecuteHostProfileCompleted3 = ExecuteHostProfileCompleted2;
                    // A failed swap leaves the field untouched. The [A,B] built in that pass is
                    // simply discarded and rebuilt from the newer value.
                    ExecuteHostProfileCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ExecuteHostProfileCompletedEvent, ((ExecuteHostProfileCompletedEventHandler)(System.Delegate.Combine(ExecuteHostProfileCompleted3, value))), ExecuteHostProfileCompleted2);
                } while ((object)ExecuteHostProfileCompleted2 != (object)ExecuteHostProfileCompleted3);
            }
            // Unsubscribes value with the same retry loop, so a removal racing an add on another
            // thread does not undo that add.
            remove {
                ExecuteHostProfileCompletedEventHandler ExecuteHostProfileCompleted2;
                ExecuteHostProfileCompletedEventHandler ExecuteHostProfileCompleted3;
                ExecuteHostProfileCompleted2 = this.ExecuteHostProfileCompletedEvent;
                do {
                    ExecuteHostProfileCompleted3 = ExecuteHostProfileCompleted2;
                    // Retry example: the field holds [A,B], and this thread removes A while
                    // another adds C, giving [A,B,C]. The swap against [A,B] fails and returns
                    // [A,B,C]. The next pass stores [B,C].
                    ExecuteHostProfileCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ExecuteHostProfileCompletedEvent, ((ExecuteHostProfileCompletedEventHandler)(System.Delegate.Remove(ExecuteHostProfileCompleted3, value))), ExecuteHostProfileCompleted2);
                } while ((object)ExecuteHostProfileCompleted2 != (object)ExecuteHostProfileCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for ApplyHostConfig_TaskCompleted, the same lock-free pattern.
        /// </summary>
        public event ApplyHostConfig_TaskCompletedEventHandler ApplyHostConfig_TaskCompleted {
            // Adding null leaves the list as it was: Delegate.Combine(x, null) returns x, and the
            // swap stores the same reference.
            add {
                ApplyHostConfig_TaskCompletedEventHandler ApplyHostConfig_TaskCompleted2;
                ApplyHostConfig_TaskCompletedEventHandler ApplyHostConfig_TaskCompleted3;
                // The snapshot is read once per call, and the loop refreshes it from
                // CompareExchange.
                ApplyHostConfig_TaskCompleted2 = this.ApplyHostConfig_TaskCompletedEvent;
                do {
                    ApplyHostConfig_TaskCompleted3 = ApplyHostConfig_TaskCompleted2;
                    // Combine requires both operands to be the same delegate type. The typed value
                    // parameter guarantees that, so the cast back to
                    // ApplyHostConfig_TaskCompletedEventHandler always matches.
                    ApplyHostConfig_TaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ApplyHostConfig_TaskCompletedEvent, ((ApplyHostConfig_TaskCompletedEventHandler)(System.Delegate.Combine(ApplyHostConfig_TaskCompleted3, value))), ApplyHostConfig_TaskCompleted2);
                } while ((object)ApplyHostConfig_TaskCompleted2 != (object)ApplyHostConfig_TaskCompleted3);
            }
            // Removing null likewise changes nothing, because Delegate.Remove(x, null) returns x.
            remove {
                ApplyHostConfig_TaskCompletedEventHandler ApplyHostConfig_TaskCompleted2;
                ApplyHostConfig_TaskCompletedEventHandler ApplyHostConfig_TaskCompleted3;
                ApplyHostConfig_TaskCompleted2 = this.ApplyHostConfig_TaskCompletedEvent;
                do {
                    ApplyHostConfig_TaskCompleted3 = ApplyHostConfig_TaskCompleted2;
                    // Only the list that this thread's snapshot produced is written, so a removal
                    // never resurrects a handler that another thread has just removed.
                    ApplyHostConfig_TaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ApplyHostConfig_TaskCompletedEvent, ((ApplyHostConfig_TaskCompletedEventHandler)(System.Delegate.Remove(ApplyHostConfig_TaskCompleted3, value))), ApplyHostConfig_TaskCompleted2);
                } while ((object)ApplyHostConfig_TaskCompleted2 != (object)ApplyHostConfig_TaskCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for GenerateConfigTaskListCompleted, the same structure as the events
        /// above.
        /// </summary>
        public event GenerateConfigTaskListCompletedEventHandler GenerateConfigTaskListCompleted {
            // Duplicate example: adding handler A twice to an empty list yields [A,A], so A will
            // be invoked twice for one raise of the event.
            add {
                GenerateConfigTaskListCompletedEventHandler GenerateConfigTaskListCompleted2;
                GenerateConfigTaskListCompletedEventHandler GenerateConfigTaskListCompleted3;
                GenerateConfigTaskListCompleted2 = this.GenerateConfigTaskListCompletedEvent;
                do {
                    GenerateConfigTaskListCompleted3 = GenerateConfigTaskListCompleted2;
                    // Combine copies the existing list into a new delegate, so each attempt costs
                    // time proportional to the subscriber count, and a retry repeats that cost.
                    GenerateConfigTaskListCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.GenerateConfigTaskListCompletedEvent, ((GenerateConfigTaskListCompletedEventHandler)(System.Delegate.Combine(GenerateConfigTaskListCompleted3, value))), GenerateConfigTaskListCompleted2);
                } while ((object)GenerateConfigTaskListCompleted2 != (object)GenerateConfigTaskListCompleted3);
            }
            // With duplicates, one removal takes out one entry: [A,B,A] minus A becomes [A,B],
            // because Delegate.Remove drops the last occurrence.
            remove {
                GenerateConfigTaskListCompletedEventHandler GenerateConfigTaskListCompleted2;
                GenerateConfigTaskListCompletedEventHandler GenerateConfigTaskListCompleted3;
                GenerateConfigTaskListCompleted2 = this.GenerateConfigTaskListCompletedEvent;
                do {
                    GenerateConfigTaskListCompleted3 = GenerateConfigTaskListCompleted2;
                    // The loop is lock-free: every failed pass means another thread's swap
                    // succeeded, so the system as a whole always progresses, though one caller may
                    // retry several times.
                    GenerateConfigTaskListCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.GenerateConfigTaskListCompletedEvent, ((GenerateConfigTaskListCompletedEventHandler)(System.Delegate.Remove(GenerateConfigTaskListCompleted3, value))), GenerateConfigTaskListCompleted2);
                } while ((object)GenerateConfigTaskListCompleted2 != (object)GenerateConfigTaskListCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for GenerateHostProfileTaskList_TaskCompleted, the same pattern.
        /// </summary>
        public event GenerateHostProfileTaskList_TaskCompletedEventHandler GenerateHostProfileTaskList_TaskCompleted {
            // A multicast value is appended as a block: adding [B,C] to [A] yields [A,B,C].
            add {
                GenerateHostProfileTaskList_TaskCompletedEventHandler GenerateHostProfileTaskList_TaskCompleted2;
                GenerateHostProfileTaskList_TaskCompletedEventHandler GenerateHostProfileTaskList_TaskCompleted3;
                GenerateHostProfileTaskList_TaskCompleted2 = this.GenerateHostProfileTaskList_TaskCompletedEvent;
                do {
                    GenerateHostProfileTaskList_TaskCompleted3 = GenerateHostProfileTaskList_TaskCompleted2;
                    // Builds the candidate list outside any lock. Other threads can still read the
                    // old list while the new one is built.
                    GenerateHostProfileTaskList_TaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.GenerateHostProfileTaskList_TaskCompletedEvent, ((GenerateHostProfileTaskList_TaskCompletedEventHandler)(System.Delegate.Combine(GenerateHostProfileTaskList_TaskCompleted3, value))), GenerateHostProfileTaskList_TaskCompleted2);
                } while ((object)GenerateHostProfileTaskList_TaskCompleted2 != (object)GenerateHostProfileTaskList_TaskCompleted3);
            }
            // A multicast value is removed only as a contiguous block: [A,B,C] minus [B,C] gives
            // [A], but [B,A,C] minus [B,C] stays unchanged.
            remove {
                GenerateHostProfileTaskList_TaskCompletedEventHandler GenerateHostProfileTaskList_TaskCompleted2;
                GenerateHostProfileTaskList_TaskCompletedEventHandler GenerateHostProfileTaskList_TaskCompleted3;
                GenerateHostProfileTaskList_TaskCompleted2 = this.GenerateHostProfileTaskList_TaskCompletedEvent;
                do {
                    GenerateHostProfileTaskList_TaskCompleted3 = GenerateHostProfileTaskList_TaskCompleted2;
                    // If the block is not found, the snapshot is returned unchanged, and the swap
                    // completes as a no-op.
                    GenerateHostProfileTaskList_TaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.GenerateHostProfileTaskList_TaskCompletedEvent, ((GenerateHostProfileTaskList_TaskCompletedEventHandler)(System.Delegate.Remove(GenerateHostProfileTaskList_TaskCompleted3, value))), GenerateHostProfileTaskList_TaskCompleted2);
                } while ((object)GenerateHostProfileTaskList_TaskCompleted2 != (object)GenerateHostProfileTaskList_TaskCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for QueryHostProfileMetadataCompleted, following the shared add and
        /// remove scheme.
        /// </summary>
        public event QueryHostProfileMetadataCompletedEventHandler QueryHostProfileMetadataCompleted {
            // The add path needs no lock object, so the class holds no extra synchronisation field
            // for this event.
            add {
                QueryHostProfileMetadataCompletedEventHandler QueryHostProfileMetadataCompleted2;
                QueryHostProfileMetadataCompletedEventHandler QueryHostProfileMetadataCompleted3;
                QueryHostProfileMetadataCompleted2 = this.QueryHostProfileMetadataCompletedEvent;
                do {
                    QueryHostProfileMetadataCompleted3 = QueryHostProfileMetadataCompleted2;
                    // A different instance in the field, even one with the same handlers, counts
                    // as a change and causes another pass. Only reference identity matters.
                    QueryHostProfileMetadataCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.QueryHostProfileMetadataCompletedEvent, ((QueryHostProfileMetadataCompletedEventHandler)(System.Delegate.Combine(QueryHostProfileMetadataCompleted3, value))), QueryHostProfileMetadataCompleted2);
                } while ((object)QueryHostProfileMetadataCompleted2 != (object)QueryHostProfileMetadataCompleted3);
            }
            // The remove path mirrors add, using Delegate.Remove in place of Combine.
            remove {
                QueryHostProfileMetadataCompletedEventHandler QueryHostProfileMetadataCompleted2;
                QueryHostProfileMetadataCompletedEventHandler QueryHostProfileMetadataCompleted3;
                QueryHostProfileMetadataCompleted2 = this.QueryHostProfileMetadataCompletedEvent;
                do {
                    QueryHostProfileMetadataCompleted3 = QueryHostProfileMetadataCompleted2;
                    // When the last handler goes, Delegate.Remove returns null, and
                    // CompareExchange stores null, leaving the event unsubscribed.
                    QueryHostProfileMetadataCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.QueryHostProfileMetadataCompletedEvent, ((QueryHostProfileMetadataCompletedEventHandler)(System.Delegate.Remove(QueryHostProfileMetadataCompleted3, value))), QueryHostProfileMetadataCompleted2);
                } while ((object)QueryHostProfileMetadataCompleted2 != (object)QueryHostProfileMetadataCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for QueryProfileStructureCompleted.
        /// </summary>
        public event QueryProfileStructureCompletedEventHandler QueryProfileStructureCompleted {
            // Subscribes through a single atomic publish. The field never holds a partly built
            // list.
            add {
                QueryProfileStructureCompletedEventHandler QueryProfileStructureCompleted2;
                QueryProfileStructureCompletedEventHandler QueryProfileStructureCompleted3;
                QueryProfileStructureCompleted2 = this.QueryProfileStructureCompletedEvent;
                do {
                    QueryProfileStructureCompleted3 = QueryProfileStructureCompleted2;
                    // The new list is published in one reference write, so a concurrent reader
                    // sees either the old list or the new one.
                    QueryProfileStructureCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.QueryProfileStructureCompletedEvent, ((QueryProfileStructureCompletedEventHandler)(System.Delegate.Combine(QueryProfileStructureCompleted3, value))), QueryProfileStructureCompleted2);
                } while ((object)QueryProfileStructureCompleted2 != (object)QueryProfileStructureCompleted3);
            }
            // Unsubscribes with one atomic publish, matching the add accessor.
            remove {
                QueryProfileStructureCompletedEventHandler QueryProfileStructureCompleted2;
                QueryProfileStructureCompletedEventHandler QueryProfileStructureCompleted3;
                QueryProfileStructureCompleted2 = this.QueryProfileStructureCompletedEvent;
                do {
                    QueryProfileStructureCompleted3 = QueryProfileStructureCompleted2;
                    // Loops until its own removal lands on the current list.
                    QueryProfileStructureCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.QueryProfileStructureCompletedEvent, ((QueryProfileStructureCompletedEventHandler)(System.Delegate.Remove(QueryProfileStructureCompleted3, value))), QueryProfileStructureCompleted2);
                } while ((object)QueryProfileStructureCompleted2 != (object)QueryProfileStructureCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for CreateDefaultProfileCompleted.
        /// </summary>
        public event CreateDefaultProfileCompletedEventHandler CreateDefaultProfileCompleted {
            // Each successful add produces a fresh delegate instance. Earlier snapshots held
            // elsewhere keep their old contents.
            add {
                CreateDefaultProfileCompletedEventHandler CreateDefaultProfileCompleted2;
                CreateDefaultProfileCompletedEventHandler CreateDefaultProfileCompleted3;
                CreateDefaultProfileCompleted2 = this.CreateDefaultProfileCompletedEvent;
                do {
                    CreateDefaultProfileCompleted3 = CreateDefaultProfileCompleted2;
                    // Combines onto the snapshot, not onto a re-read field, so the value compared
                    // in the swap is exactly what the new list was derived from.
                    CreateDefaultProfileCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.CreateDefaultProfileCompletedEvent, ((CreateDefaultProfileCompletedEventHandler)(System.Delegate.Combine(CreateDefaultProfileCompleted3, value))), CreateDefaultProfileCompleted2);
                } while ((object)CreateDefaultProfileCompleted2 != (object)CreateDefaultProfileCompleted3);
            }
            // Removal does not affect a snapshot someone else already copied. A copy taken before
            // the removal still contains the handler.
            remove {
                CreateDefaultProfileCompletedEventHandler CreateDefaultProfileCompleted2;
                CreateDefaultProfileCompletedEventHandler CreateDefaultProfileCompleted3;
                CreateDefaultProfileCompleted2 = this.CreateDefaultProfileCompletedEvent;
                do {
                    CreateDefaultProfileCompleted3 = CreateDefaultProfileCompleted2;
                    // Swap-and-verify step for removal; it repeats while another thread keeps
                    // changing the field.
                    CreateDefaultProfileCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.CreateDefaultProfileCompletedEvent, ((CreateDefaultProfileCompletedEventHandler)(System.Delegate.Remove(CreateDefaultProfileCompleted3, value))), CreateDefaultProfileCompleted2);
                } while ((object)CreateDefaultProfileCompleted2 != (object)CreateDefaultProfileCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for UpdateAnswerFile_TaskCompleted.
        /// </summary>
        public event UpdateAnswerFile_TaskCompletedEventHandler UpdateAnswerFile_TaskCompleted {
            // Adds value using the read, combine, swap and compare cycle.
            add {
                UpdateAnswerFile_TaskCompletedEventHandler UpdateAnswerFile_TaskCompleted2;
                UpdateAnswerFile_TaskCompletedEventHandler UpdateAnswerFile_TaskCompleted3;
                UpdateAnswerFile_TaskCompleted2 = this.UpdateAnswerFile_TaskCompletedEvent;
                do {
                    UpdateAnswerFile_TaskCompleted3 = UpdateAnswerFile_TaskCompleted2;
                    // Publishes the extended list only if no other update slipped in since the
                    // snapshot.
                    UpdateAnswerFile_TaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.UpdateAnswerFile_TaskCompletedEvent, ((UpdateAnswerFile_TaskCompletedEventHandler)(System.Delegate.Combine(UpdateAnswerFile_TaskCompleted3, value))), UpdateAnswerFile_TaskCompleted2);
                } while ((object)UpdateAnswerFile_TaskCompleted2 != (object)UpdateAnswerFile_TaskCompleted3);
            }
            // Removes value using the read, remove, swap and compare cycle.
            remove {
                UpdateAnswerFile_TaskCompletedEventHandler UpdateAnswerFile_TaskCompleted2;
                UpdateAnswerFile_TaskCompletedEventHandler UpdateAnswerFile_TaskCompleted3;
                UpdateAnswerFile_TaskCompleted2 = this.UpdateAnswerFile_TaskCompletedEvent;
                do {
                    UpdateAnswerFile_TaskCompleted3 = UpdateAnswerFile_TaskCompleted2;
                    // Publishes the reduced list only if the field still holds the snapshot.
                    UpdateAnswerFile_TaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.UpdateAnswerFile_TaskCompletedEvent, ((UpdateAnswerFile_TaskCompletedEventHandler)(System.Delegate.Remove(UpdateAnswerFile_TaskCompleted3, value))), UpdateAnswerFile_TaskCompleted2);
                } while ((object)UpdateAnswerFile_TaskCompleted2 != (object)UpdateAnswerFile_TaskCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for RetrieveAnswerFileCompleted.
        /// </summary>
        public event RetrieveAnswerFileCompletedEventHandler RetrieveAnswerFileCompleted {
            // The first subscriber turns the field from null into that handler.
            add {
                RetrieveAnswerFileCompletedEventHandler RetrieveAnswerFileCompleted2;
                RetrieveAnswerFileCompletedEventHandler RetrieveAnswerFileCompleted3;
                RetrieveAnswerFileCompleted2 = this.RetrieveAnswerFileCompletedEvent;
                do {
                    RetrieveAnswerFileCompleted3 = RetrieveAnswerFileCompleted2;
                    // Delegate.Combine(null, value) returns value, so the first pass stores the
                    // handler directly.
                    RetrieveAnswerFileCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.RetrieveAnswerFileCompletedEvent, ((RetrieveAnswerFileCompletedEventHandler)(System.Delegate.Combine(RetrieveAnswerFileCompleted3, value))), RetrieveAnswerFileCompleted2);
                } while ((object)RetrieveAnswerFileCompleted2 != (object)RetrieveAnswerFileCompleted3);
            }
            // The last unsubscriber turns the field back to null.
            remove {
                RetrieveAnswerFileCompletedEventHandler RetrieveAnswerFileCompleted2;
                RetrieveAnswerFileCompletedEventHandler RetrieveAnswerFileCompleted3;
                RetrieveAnswerFileCompleted2 = this.RetrieveAnswerFileCompletedEvent;
                do {
                    RetrieveAnswerFileCompleted3 = RetrieveAnswerFileCompleted2;
                    // Works from the freshest value CompareExchange reported.
                    RetrieveAnswerFileCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.RetrieveAnswerFileCompletedEvent, ((RetrieveAnswerFileCompletedEventHandler)(System.Delegate.Remove(RetrieveAnswerFileCompleted3, value))), RetrieveAnswerFileCompleted2);
                } while ((object)RetrieveAnswerFileCompleted2 != (object)RetrieveAnswerFileCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for RetrieveAnswerFileForProfileCompleted.
        /// </summary>
        public event RetrieveAnswerFileForProfileCompletedEventHandler RetrieveAnswerFileForProfileCompleted {
            // Subscribes by appending to the end of the current list.
            add {
                RetrieveAnswerFileForProfileCompletedEventHandler RetrieveAnswerFileForProfileCompleted2;
                RetrieveAnswerFileForProfileCompletedEventHandler RetrieveAnswerFileForProfileCompleted3;
                RetrieveAnswerFileForProfileCompleted2 = this.RetrieveAnswerFileForProfileCompletedEvent;
                do {
                    RetrieveAnswerFileForProfileCompleted3 = RetrieveAnswerFileForProfileCompleted2;
                    // Retries on contention exactly like the events above.
                    RetrieveAnswerFileForProfileCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.RetrieveAnswerFileForProfileCompletedEvent, ((RetrieveAnswerFileForProfileCompletedEventHandler)(System.Delegate.Combine(RetrieveAnswerFileForProfileCompleted3, value))), RetrieveAnswerFileForProfileCompleted2);
                } while ((object)RetrieveAnswerFileForProfileCompleted2 != (object)RetrieveAnswerFileForProfileCompleted3);
            }
            // Unsubscribes the last matching occurrence.
            remove {
                RetrieveAnswerFileForProfileCompletedEventHandler RetrieveAnswerFileForProfileCompleted2;
                RetrieveAnswerFileForProfileCompletedEventHandler RetrieveAnswerFileForProfileCompleted3;
                RetrieveAnswerFileForProfileCompleted2 = this.RetrieveAnswerFileForProfileCompletedEvent;
                do {
                    RetrieveAnswerFileForProfileCompleted3 = RetrieveAnswerFileForProfileCompleted2;
                    // Retries on contention exactly like the events above.
                    RetrieveAnswerFileForProfileCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.RetrieveAnswerFileForProfileCompletedEvent, ((RetrieveAnswerFileForProfileCompletedEventHandler)(System.Delegate.Remove(RetrieveAnswerFileForProfileCompleted3, value))), RetrieveAnswerFileForProfileCompleted2);
                } while ((object)RetrieveAnswerFileForProfileCompleted2 != (object)RetrieveAnswerFileForProfileCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for ExportAnswerFile_TaskCompleted.
        /// </summary>
        public event ExportAnswerFile_TaskCompletedEventHandler ExportAnswerFile_TaskCompleted {
            // Any number of threads may run this at once; each ends with its handler in the list.
            add {
                ExportAnswerFile_TaskCompletedEventHandler ExportAnswerFile_TaskCompleted2;
                ExportAnswerFile_TaskCompletedEventHandler ExportAnswerFile_TaskCompleted3;
                ExportAnswerFile_TaskCompleted2 = this.ExportAnswerFile_TaskCompletedEvent;
                do {
                    ExportAnswerFile_TaskCompleted3 = ExportAnswerFile_TaskCompleted2;
                    // Appends to the snapshot and swaps it in atomically.
                    ExportAnswerFile_TaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ExportAnswerFile_TaskCompletedEvent, ((ExportAnswerFile_TaskCompletedEventHandler)(System.Delegate.Combine(ExportAnswerFile_TaskCompleted3, value))), ExportAnswerFile_TaskCompleted2);
                } while ((object)ExportAnswerFile_TaskCompleted2 != (object)ExportAnswerFile_TaskCompleted3);
            }
            // Any number of threads may run this at once; each removal is applied once.
            remove {
                ExportAnswerFile_TaskCompletedEventHandler ExportAnswerFile_TaskCompleted2;
                ExportAnswerFile_TaskCompletedEventHandler ExportAnswerFile_TaskCompleted3;
                ExportAnswerFile_TaskCompleted2 = this.ExportAnswerFile_TaskCompletedEvent;
                do {
                    ExportAnswerFile_TaskCompleted3 = ExportAnswerFile_TaskCompleted2;
                    // Removes from the snapshot and swaps the result in atomically.
                    ExportAnswerFile_TaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ExportAnswerFile_TaskCompletedEvent, ((ExportAnswerFile_TaskCompletedEventHandler)(System.Delegate.Remove(ExportAnswerFile_TaskCompleted3, value))), ExportAnswerFile_TaskCompleted2);
                } while ((object)ExportAnswerFile_TaskCompleted2 != (object)ExportAnswerFile_TaskCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for CheckAnswerFileStatus_TaskCompleted.
        /// </summary>
        public event CheckAnswerFileStatus_TaskCompletedEventHandler CheckAnswerFileStatus_TaskCompleted {
            // Appends a handler, or a whole multicast list, in one publish.
            add {
                CheckAnswerFileStatus_TaskCompletedEventHandler CheckAnswerFileStatus_TaskCompleted2;
                CheckAnswerFileStatus_TaskCompletedEventHandler CheckAnswerFileStatus_TaskCompleted3;
                CheckAnswerFileStatus_TaskCompleted2 = this.CheckAnswerFileStatus_TaskCompletedEvent;
                do {
                    CheckAnswerFileStatus_TaskCompleted3 = CheckAnswerFileStatus_TaskCompleted2;
                    // A stale snapshot makes the swap fail and triggers a rebuild.
                    CheckAnswerFileStatus_TaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.CheckAnswerFileStatus_TaskCompletedEvent, ((CheckAnswerFileStatus_TaskCompletedEventHandler)(System.Delegate.Combine(CheckAnswerFileStatus_TaskCompleted3, value))), CheckAnswerFileStatus_TaskCompleted2);
                } while ((object)CheckAnswerFileStatus_TaskCompleted2 != (object)CheckAnswerFileStatus_TaskCompleted3);
            }
            // Removes a handler, or a contiguous block of handlers, in one publish.
            remove {
                CheckAnswerFileStatus_TaskCompletedEventHandler CheckAnswerFileStatus_TaskCompleted2;
                CheckAnswerFileStatus_TaskCompletedEventHandler CheckAnswerFileStatus_TaskCompleted3;
                CheckAnswerFileStatus_TaskCompleted2 = this.CheckAnswerFileStatus_TaskCompletedEvent;
                do {
                    CheckAnswerFileStatus_TaskCompleted3 = CheckAnswerFileStatus_TaskCompleted2;
                    // A stale snapshot makes the swap fail and triggers a rebuild.
                    CheckAnswerFileStatus_TaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.CheckAnswerFileStatus_TaskCompletedEvent, ((CheckAnswerFileStatus_TaskCompletedEventHandler)(System.Delegate.Remove(CheckAnswerFileStatus_TaskCompleted3, value))), CheckAnswerFileStatus_TaskCompleted2);
                } while ((object)CheckAnswerFileStatus_TaskCompleted2 != (object)CheckAnswerFileStatus_TaskCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for QueryAnswerFileStatusCompleted.
        /// </summary>
        public event QueryAnswerFileStatusCompletedEventHandler QueryAnswerFileStatusCompleted {
            // Subscribes without blocking other subscribers.
            add {
                QueryAnswerFileStatusCompletedEventHandler QueryAnswerFileStatusCompleted2;
                QueryAnswerFileStatusCompletedEventHandler QueryAnswerFileStatusCompleted3;
                QueryAnswerFileStatusCompleted2 = this.QueryAnswerFileStatusCompletedEvent;
                do {
                    QueryAnswerFileStatusCompleted3 = QueryAnswerFileStatusCompleted2;
                    // Combine followed by a conditional swap; it loops while contended.
                    QueryAnswerFileStatusCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.QueryAnswerFileStatusCompletedEvent, ((QueryAnswerFileStatusCompletedEventHandler)(System.Delegate.Combine(QueryAnswerFileStatusCompleted3, value))), QueryAnswerFileStatusCompleted2);
                } while ((object)QueryAnswerFileStatusCompleted2 != (object)QueryAnswerFileStatusCompleted3);
            }
            // Unsubscribes without blocking other subscribers.
            remove {
                QueryAnswerFileStatusCompletedEventHandler QueryAnswerFileStatusCompleted2;
                QueryAnswerFileStatusCompletedEventHandler QueryAnswerFileStatusCompleted3;
                QueryAnswerFileStatusCompleted2 = this.QueryAnswerFileStatusCompletedEvent;
                do {
                    QueryAnswerFileStatusCompleted3 = QueryAnswerFileStatusCompleted2;
                    // Remove followed by a conditional swap; it loops while contended.
                    QueryAnswerFileStatusCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.QueryAnswerFileStatusCompletedEvent, ((QueryAnswerFileStatusCompletedEventHandler)(System.Delegate.Remove(QueryAnswerFileStatusCompleted3, value))), QueryAnswerFileStatusCompleted2);
                } while ((object)QueryAnswerFileStatusCompleted2 != (object)QueryAnswerFileStatusCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for RemoveScheduledTaskCompleted.
        /// </summary>
        public event RemoveScheduledTaskCompletedEventHandler RemoveScheduledTaskCompleted {
            // Adds a handler to this event's own list only.
            add {
                RemoveScheduledTaskCompletedEventHandler RemoveScheduledTaskCompleted2;
                RemoveScheduledTaskCompletedEventHandler RemoveScheduledTaskCompleted3;
                RemoveScheduledTaskCompleted2 = this.RemoveScheduledTaskCompletedEvent;
                do {
                    RemoveScheduledTaskCompleted3 = RemoveScheduledTaskCompleted2;
                    // The swap targets only RemoveScheduledTaskCompletedEvent; no other field is
                    // read or written.
                    RemoveScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.RemoveScheduledTaskCompletedEvent, ((RemoveScheduledTaskCompletedEventHandler)(System.Delegate.Combine(RemoveScheduledTaskCompleted3, value))), RemoveScheduledTaskCompleted2);
                } while ((object)RemoveScheduledTaskCompleted2 != (object)RemoveScheduledTaskCompleted3);
            }
            // Removes a handler from this event's own list only.
            remove {
                RemoveScheduledTaskCompletedEventHandler RemoveScheduledTaskCompleted2;
                RemoveScheduledTaskCompletedEventHandler RemoveScheduledTaskCompleted3;
                RemoveScheduledTaskCompleted2 = this.RemoveScheduledTaskCompletedEvent;
                do {
                    RemoveScheduledTaskCompleted3 = RemoveScheduledTaskCompleted2;
                    // The swap targets only RemoveScheduledTaskCompletedEvent.
                    RemoveScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.RemoveScheduledTaskCompletedEvent, ((RemoveScheduledTaskCompletedEventHandler)(System.Delegate.Remove(RemoveScheduledTaskCompleted3, value))), RemoveScheduledTaskCompleted2);
                } while ((object)RemoveScheduledTaskCompleted2 != (object)RemoveScheduledTaskCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for ReconfigureScheduledTaskCompleted.
        /// </summary>
        public event ReconfigureScheduledTaskCompletedEventHandler ReconfigureScheduledTaskCompleted {
            // Adds value and keeps order and duplicates.
            add {
                ReconfigureScheduledTaskCompletedEventHandler ReconfigureScheduledTaskCompleted2;
                ReconfigureScheduledTaskCompletedEventHandler ReconfigureScheduledTaskCompleted3;
                ReconfigureScheduledTaskCompleted2 = this.ReconfigureScheduledTaskCompletedEvent;
                do {
                    ReconfigureScheduledTaskCompleted3 = ReconfigureScheduledTaskCompleted2;
                    // Succeeds once the field still equals the snapshot.
                    ReconfigureScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ReconfigureScheduledTaskCompletedEvent, ((ReconfigureScheduledTaskCompletedEventHandler)(System.Delegate.Combine(ReconfigureScheduledTaskCompleted3, value))), ReconfigureScheduledTaskCompleted2);
                } while ((object)ReconfigureScheduledTaskCompleted2 != (object)ReconfigureScheduledTaskCompleted3);
            }
            // Removes value; it is a no-op when value is absent.
            remove {
                ReconfigureScheduledTaskCompletedEventHandler ReconfigureScheduledTaskCompleted2;
                ReconfigureScheduledTaskCompletedEventHandler ReconfigureScheduledTaskCompleted3;
                ReconfigureScheduledTaskCompleted2 = this.ReconfigureScheduledTaskCompletedEvent;
                do {
                    ReconfigureScheduledTaskCompleted3 = ReconfigureScheduledTaskCompleted2;
                    // Succeeds once the field still equals the snapshot.
                    ReconfigureScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ReconfigureScheduledTaskCompletedEvent, ((ReconfigureScheduledTaskCompletedEventHandler)(System.Delegate.Remove(ReconfigureScheduledTaskCompleted3, value))), ReconfigureScheduledTaskCompleted2);
                } while ((object)ReconfigureScheduledTaskCompleted2 != (object)ReconfigureScheduledTaskCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for RunScheduledTaskCompleted.
        /// </summary>
        public event RunScheduledTaskCompletedEventHandler RunScheduledTaskCompleted {
            // Subscribes atomically with respect to other adds and removes on this event.
            add {
                RunScheduledTaskCompletedEventHandler RunScheduledTaskCompleted2;
                RunScheduledTaskCompletedEventHandler RunScheduledTaskCompleted3;
                RunScheduledTaskCompleted2 = this.RunScheduledTaskCompletedEvent;
                do {
                    RunScheduledTaskCompleted3 = RunScheduledTaskCompleted2;
                    // Builds and publishes the combined list.
                    RunScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.RunScheduledTaskCompletedEvent, ((RunScheduledTaskCompletedEventHandler)(System.Delegate.Combine(RunScheduledTaskCompleted3, value))), RunScheduledTaskCompleted2);
                } while ((object)RunScheduledTaskCompleted2 != (object)RunScheduledTaskCompleted3);
            }
            // Unsubscribes atomically with respect to other adds and removes on this event.
            remove {
                RunScheduledTaskCompletedEventHandler RunScheduledTaskCompleted2;
                RunScheduledTaskCompletedEventHandler RunScheduledTaskCompleted3;
                RunScheduledTaskCompleted2 = this.RunScheduledTaskCompletedEvent;
                do {
                    RunScheduledTaskCompleted3 = RunScheduledTaskCompleted2;
                    // Builds and publishes the reduced list.
                    RunScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.RunScheduledTaskCompletedEvent, ((RunScheduledTaskCompletedEventHandler)(System.Delegate.Remove(RunScheduledTaskCompleted3, value))), RunScheduledTaskCompleted2);
                } while ((object)RunScheduledTaskCompleted2 != (object)RunScheduledTaskCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for CreateScheduledTaskCompleted.
        /// </summary>
        public event CreateScheduledTaskCompletedEventHandler CreateScheduledTaskCompleted {
            // Appends value; null leaves the list unchanged.
            add {
                CreateScheduledTaskCompletedEventHandler CreateScheduledTaskCompleted2;
                CreateScheduledTaskCompletedEventHandler CreateScheduledTaskCompleted3;
                CreateScheduledTaskCompleted2 = this.CreateScheduledTaskCompletedEvent;
                do {
                    CreateScheduledTaskCompleted3 = CreateScheduledTaskCompleted2;
                    // Conditional publish of the appended list.
                    CreateScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.CreateScheduledTaskCompletedEvent, ((CreateScheduledTaskCompletedEventHandler)(System.Delegate.Combine(CreateScheduledTaskCompleted3, value))), CreateScheduledTaskCompleted2);
                } while ((object)CreateScheduledTaskCompleted2 != (object)CreateScheduledTaskCompleted3);
            }
            // Removes value; null leaves the list unchanged.
            remove {
                CreateScheduledTaskCompletedEventHandler CreateScheduledTaskCompleted2;
                CreateScheduledTaskCompletedEventHandler CreateScheduledTaskCompleted3;
                CreateScheduledTaskCompleted2 = this.CreateScheduledTaskCompletedEvent;
                do {
                    CreateScheduledTaskCompleted3 = CreateScheduledTaskCompleted2;
                    // Conditional publish of the reduced list.
                    CreateScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.CreateScheduledTaskCompletedEvent, ((CreateScheduledTaskCompletedEventHandler)(System.Delegate.Remove(CreateScheduledTaskCompleted3, value))), CreateScheduledTaskCompleted2);
                } while ((object)CreateScheduledTaskCompleted2 != (object)CreateScheduledTaskCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for RetrieveEntityScheduledTaskCompleted.
        /// </summary>
        public event RetrieveEntityScheduledTaskCompletedEventHandler RetrieveEntityScheduledTaskCompleted {
            // Adds through the same retry loop as every other event here.
            add {
                RetrieveEntityScheduledTaskCompletedEventHandler RetrieveEntityScheduledTaskCompleted2;
                RetrieveEntityScheduledTaskCompletedEventHandler RetrieveEntityScheduledTaskCompleted3;
                RetrieveEntityScheduledTaskCompleted2 = this.RetrieveEntityScheduledTaskCompletedEvent;
                do {
                    RetrieveEntityScheduledTaskCompleted3 = RetrieveEntityScheduledTaskCompleted2;
                    // Rebuilds from the returned value on each failed swap.
                    RetrieveEntityScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.RetrieveEntityScheduledTaskCompletedEvent, ((RetrieveEntityScheduledTaskCompletedEventHandler)(System.Delegate.Combine(RetrieveEntityScheduledTaskCompleted3, value))), RetrieveEntityScheduledTaskCompleted2);
                } while ((object)RetrieveEntityScheduledTaskCompleted2 != (object)RetrieveEntityScheduledTaskCompleted3);
            }
            // Removes through the same retry loop as every other event here.
            remove {
                RetrieveEntityScheduledTaskCompletedEventHandler RetrieveEntityScheduledTaskCompleted2;
                RetrieveEntityScheduledTaskCompletedEventHandler RetrieveEntityScheduledTaskCompleted3;
                RetrieveEntityScheduledTaskCompleted2 = this.RetrieveEntityScheduledTaskCompletedEvent;
                do {
                    RetrieveEntityScheduledTaskCompleted3 = RetrieveEntityScheduledTaskCompleted2;
                    // Rebuilds from the returned value on each failed swap.
                    RetrieveEntityScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.RetrieveEntityScheduledTaskCompletedEvent, ((RetrieveEntityScheduledTaskCompletedEventHandler)(System.Delegate.Remove(RetrieveEntityScheduledTaskCompleted3, value))), RetrieveEntityScheduledTaskCompleted2);
                } while ((object)RetrieveEntityScheduledTaskCompleted2 != (object)RetrieveEntityScheduledTaskCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for CreateObjectScheduledTaskCompleted.
        /// </summary>
        public event CreateObjectScheduledTaskCompletedEventHandler CreateObjectScheduledTaskCompleted {
            // Subscribes; the list may already contain value.
            add {
                CreateObjectScheduledTaskCompletedEventHandler CreateObjectScheduledTaskCompleted2;
                CreateObjectScheduledTaskCompletedEventHandler CreateObjectScheduledTaskCompleted3;
                CreateObjectScheduledTaskCompleted2 = this.CreateObjectScheduledTaskCompletedEvent;
                do {
                    CreateObjectScheduledTaskCompleted3 = CreateObjectScheduledTaskCompleted2;
                    // Appends and swaps.
                    CreateObjectScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.CreateObjectScheduledTaskCompletedEvent, ((CreateObjectScheduledTaskCompletedEventHandler)(System.Delegate.Combine(CreateObjectScheduledTaskCompleted3, value))), CreateObjectScheduledTaskCompleted2);
                } while ((object)CreateObjectScheduledTaskCompleted2 != (object)CreateObjectScheduledTaskCompleted3);
            }
            // Unsubscribes one occurrence of value.
            remove {
                CreateObjectScheduledTaskCompletedEventHandler CreateObjectScheduledTaskCompleted2;
                CreateObjectScheduledTaskCompletedEventHandler CreateObjectScheduledTaskCompleted3;
                CreateObjectScheduledTaskCompleted2 = this.CreateObjectScheduledTaskCompletedEvent;
                do {
                    CreateObjectScheduledTaskCompleted3 = CreateObjectScheduledTaskCompleted2;
                    // Removes and swaps.
                    CreateObjectScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.CreateObjectScheduledTaskCompletedEvent, ((CreateObjectScheduledTaskCompletedEventHandler)(System.Delegate.Remove(CreateObjectScheduledTaskCompleted3, value))), CreateObjectScheduledTaskCompleted2);
                } while ((object)CreateObjectScheduledTaskCompleted2 != (object)CreateObjectScheduledTaskCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for RetrieveObjectScheduledTaskCompleted.
        /// </summary>
        public event RetrieveObjectScheduledTaskCompletedEventHandler RetrieveObjectScheduledTaskCompleted {
            // Subscribes without locks.
            add {
                RetrieveObjectScheduledTaskCompletedEventHandler RetrieveObjectScheduledTaskCompleted2;
                RetrieveObjectScheduledTaskCompletedEventHandler RetrieveObjectScheduledTaskCompleted3;
                RetrieveObjectScheduledTaskCompleted2 = this.RetrieveObjectScheduledTaskCompletedEvent;
                do {
                    RetrieveObjectScheduledTaskCompleted3 = RetrieveObjectScheduledTaskCompleted2;
                    // Appends to the snapshot and publishes it conditionally.
                    RetrieveObjectScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.RetrieveObjectScheduledTaskCompletedEvent, ((RetrieveObjectScheduledTaskCompletedEventHandler)(System.Delegate.Combine(RetrieveObjectScheduledTaskCompleted3, value))), RetrieveObjectScheduledTaskCompleted2);
                } while ((object)RetrieveObjectScheduledTaskCompleted2 != (object)RetrieveObjectScheduledTaskCompleted3);
            }
            // Unsubscribes without locks.
            remove {
                RetrieveObjectScheduledTaskCompletedEventHandler RetrieveObjectScheduledTaskCompleted2;
                RetrieveObjectScheduledTaskCompletedEventHandler RetrieveObjectScheduledTaskCompleted3;
                RetrieveObjectScheduledTaskCompleted2 = this.RetrieveObjectScheduledTaskCompletedEvent;
                do {
                    RetrieveObjectScheduledTaskCompleted3 = RetrieveObjectScheduledTaskCompleted2;
                    // Removes from the snapshot and publishes it conditionally.
                    RetrieveObjectScheduledTaskCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.RetrieveObjectScheduledTaskCompletedEvent, ((RetrieveObjectScheduledTaskCompletedEventHandler)(System.Delegate.Remove(RetrieveObjectScheduledTaskCompleted3, value))), RetrieveObjectScheduledTaskCompleted2);
                } while ((object)RetrieveObjectScheduledTaskCompleted2 != (object)RetrieveObjectScheduledTaskCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for OpenInventoryViewFolderCompleted.
        /// </summary>
        public event OpenInventoryViewFolderCompletedEventHandler OpenInventoryViewFolderCompleted {
            // Adds to OpenInventoryViewFolderCompletedEvent only.
            add {
                OpenInventoryViewFolderCompletedEventHandler OpenInventoryViewFolderCompleted2;
                OpenInventoryViewFolderCompletedEventHandler OpenInventoryViewFolderCompleted3;
                OpenInventoryViewFolderCompleted2 = this.OpenInventoryViewFolderCompletedEvent;
                do {
                    OpenInventoryViewFolderCompleted3 = OpenInventoryViewFolderCompleted2;
                    // Appends and publishes, retrying while another thread interferes.
                    OpenInventoryViewFolderCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.OpenInventoryViewFolderCompletedEvent, ((OpenInventoryViewFolderCompletedEventHandler)(System.Delegate.Combine(OpenInventoryViewFolderCompleted3, value))), OpenInventoryViewFolderCompleted2);
                } while ((object)OpenInventoryViewFolderCompleted2 != (object)OpenInventoryViewFolderCompleted3);
            }
            // Removes from OpenInventoryViewFolderCompletedEvent only.
            remove {
                OpenInventoryViewFolderCompletedEventHandler OpenInventoryViewFolderCompleted2;
                OpenInventoryViewFolderCompletedEventHandler OpenInventoryViewFolderCompleted3;
                OpenInventoryViewFolderCompleted2 = this.OpenInventoryViewFolderCompletedEvent;
                do {
                    OpenInventoryViewFolderCompleted3 = OpenInventoryViewFolderCompleted2;
                    // Removes and publishes, retrying while another thread interferes.
                    OpenInventoryViewFolderCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.OpenInventoryViewFolderCompletedEvent, ((OpenInventoryViewFolderCompletedEventHandler)(System.Delegate.Remove(OpenInventoryViewFolderCompleted3, value))), OpenInventoryViewFolderCompleted2);
                } while ((object)OpenInventoryViewFolderCompleted2 != (object)OpenInventoryViewFolderCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for CloseInventoryViewFolderCompleted, kept apart from the open
        /// event's list.
        /// </summary>
        public event CloseInventoryViewFolderCompletedEventHandler CloseInventoryViewFolderCompleted {
            // Adds to CloseInventoryViewFolderCompletedEvent only.
            add {
                CloseInventoryViewFolderCompletedEventHandler CloseInventoryViewFolderCompleted2;
                CloseInventoryViewFolderCompletedEventHandler CloseInventoryViewFolderCompleted3;
                CloseInventoryViewFolderCompleted2 = this.CloseInventoryViewFolderCompletedEvent;
                do {
                    CloseInventoryViewFolderCompleted3 = CloseInventoryViewFolderCompleted2;
                    // Appends and publishes conditionally.
                    CloseInventoryViewFolderCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.CloseInventoryViewFolderCompletedEvent, ((CloseInventoryViewFolderCompletedEventHandler)(System.Delegate.Combine(CloseInventoryViewFolderCompleted3, value))), CloseInventoryViewFolderCompleted2);
                } while ((object)CloseInventoryViewFolderCompleted2 != (object)CloseInventoryViewFolderCompleted3);
            }
            // Removes from CloseInventoryViewFolderCompletedEvent only.
            remove {
                CloseInventoryViewFolderCompletedEventHandler CloseInventoryViewFolderCompleted2;
                CloseInventoryViewFolderCompletedEventHandler CloseInventoryViewFolderCompleted3;
                CloseInventoryViewFolderCompleted2 = this.CloseInventoryViewFolderCompletedEvent;
                do {
                    CloseInventoryViewFolderCompleted3 = CloseInventoryViewFolderCompleted2;
                    // Removes and publishes conditionally.
                    CloseInventoryViewFolderCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.CloseInventoryViewFolderCompletedEvent, ((CloseInventoryViewFolderCompletedEventHandler)(System.Delegate.Remove(CloseInventoryViewFolderCompleted3, value))), CloseInventoryViewFolderCompleted2);
                } while ((object)CloseInventoryViewFolderCompleted2 != (object)CloseInventoryViewFolderCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for ModifyListViewCompleted.
        /// </summary>
        public event ModifyListViewCompletedEventHandler ModifyListViewCompleted {
            // Subscribes by combining and swapping.
            add {
                ModifyListViewCompletedEventHandler ModifyListViewCompleted2;
                ModifyListViewCompletedEventHandler ModifyListViewCompleted3;
                ModifyListViewCompleted2 = this.ModifyListViewCompletedEvent;
                do {
                    ModifyListViewCompleted3 = ModifyListViewCompleted2;
                    // The loop ends when the returned reference equals the snapshot.
                    ModifyListViewCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ModifyListViewCompletedEvent, ((ModifyListViewCompletedEventHandler)(System.Delegate.Combine(ModifyListViewCompleted3, value))), ModifyListViewCompleted2);
                } while ((object)ModifyListViewCompleted2 != (object)ModifyListViewCompleted3);
            }
            // Unsubscribes by removing and swapping.
            remove {
                ModifyListViewCompletedEventHandler ModifyListViewCompleted2;
                ModifyListViewCompletedEventHandler ModifyListViewCompleted3;
                ModifyListViewCompleted2 = this.ModifyListViewCompletedEvent;
                do {
                    ModifyListViewCompleted3 = ModifyListViewCompleted2;
                    // The loop ends when the returned reference equals the snapshot.
                    ModifyListViewCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ModifyListViewCompletedEvent, ((ModifyListViewCompletedEventHandler)(System.Delegate.Remove(ModifyListViewCompleted3, value))), ModifyListViewCompleted2);
                } while ((object)ModifyListViewCompleted2 != (object)ModifyListViewCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for ResetListViewCompleted.
        /// </summary>
        public event ResetListViewCompletedEventHandler ResetListViewCompleted {
            // Adds value to the ResetListViewCompleted list.
            add {
                ResetListViewCompletedEventHandler ResetListViewCompleted2;
                ResetListViewCompletedEventHandler ResetListViewCompleted3;
                ResetListViewCompleted2 = this.ResetListViewCompletedEvent;
                do {
                    ResetListViewCompleted3 = ResetListViewCompleted2;
                    // Appends and publishes conditionally.
                    ResetListViewCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ResetListViewCompletedEvent, ((ResetListViewCompletedEventHandler)(System.Delegate.Combine(ResetListViewCompleted3, value))), ResetListViewCompleted2);
                } while ((object)ResetListViewCompleted2 != (object)ResetListViewCompleted3);
            }
            // Removes value from the ResetListViewCompleted list.
            remove {
                ResetListViewCompletedEventHandler ResetListViewCompleted2;
                ResetListViewCompletedEventHandler ResetListViewCompleted3;
                ResetListViewCompleted2 = this.ResetListViewCompletedEvent;
                do {
                    ResetListViewCompleted3 = ResetListViewCompleted2;
                    // Removes and publishes conditionally.
                    ResetListViewCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ResetListViewCompletedEvent, ((ResetListViewCompletedEventHandler)(System.Delegate.Remove(ResetListViewCompleted3, value))), ResetListViewCompleted2);
                } while ((object)ResetListViewCompleted2 != (object)ResetListViewCompleted3);
            }
        }
        
        /// <summary>
        /// Explicit accessors for ResetListViewFromViewCompleted, the last of the 26 events, with
        /// the same lock-free add and remove.
        /// </summary>
        public event ResetListViewFromViewCompletedEventHandler ResetListViewFromViewCompleted {
            // Adds value to the ResetListViewFromViewCompleted list.
            add {
                ResetListViewFromViewCompletedEventHandler ResetListViewFromViewCompleted2;
                ResetListViewFromViewCompletedEventHandler ResetListViewFromViewCompleted3;
                ResetListViewFromViewCompleted2 = this.ResetListViewFromViewCompletedEvent;
                do {
                    ResetListViewFromViewCompleted3 = ResetListViewFromViewCompleted2;
                    // Appends to the snapshot and swaps it in, retrying on a changed field.
                    ResetListViewFromViewCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ResetListViewFromViewCompletedEvent, ((ResetListViewFromViewCompletedEventHandler)(System.Delegate.Combine(ResetListViewFromViewCompleted3, value))), ResetListViewFromViewCompleted2);
                } while ((object)ResetListViewFromViewCompleted2 != (object)ResetListViewFromViewCompleted3);
            }
            // Removes value from the ResetListViewFromViewCompleted list.
            remove {
                ResetListViewFromViewCompletedEventHandler ResetListViewFromViewCompleted2;
                ResetListViewFromViewCompletedEventHandler ResetListViewFromViewCompleted3;
                ResetListViewFromViewCompleted2 = this.ResetListViewFromViewCompletedEvent;
                do {
                    ResetListViewFromViewCompleted3 = ResetListViewFromViewCompleted2;
                    // Removes from the snapshot and swaps it in, retrying on a changed field.
                    ResetListViewFromViewCompleted2 = System.Threading.Interlocked.CompareExchange(ref this.ResetListViewFromViewCompletedEvent, ((ResetListViewFromViewCompletedEventHandler)(System.Delegate.Remove(ResetListViewFromViewCompleted3, value))), ResetListViewFromViewCompleted2);
                } while ((object)ResetListViewFromViewCompleted2 != (object)ResetListViewFromViewCompleted3);
            }
        }
    }
}
