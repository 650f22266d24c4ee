/*
 * Model turns record observables from its view scope into view-level callbacks. Each activation or
 * later scope change starts a new snapshot cycle: a counter is incremented, a fresh observable is
 * created from the scope, and its snapshot and dispatch handlers are tagged with that cycle's
 * number. Handlers drop output from any cycle that is no longer current, so only the latest
 * observable drives the callbacks. A snapshot becomes one reset call, and dispatched add, remove
 * and update events become the matching callbacks. Callbacks are set through the chainable On*
 * methods. Dispose unhooks the scope event and removes the model from the scope.
 */
using Castle.Core.Logging;
using CalnoRix.ZalriVio.Client.IncidentsManagement;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ModelView
{
    public class Model : IModel, IDisposable
    {
        IViewScope m_scope;
        ViewDescriptor m_descriptor;
        Records.DB.ResourceDescriptor m_resourceDescriptor;
        /// <summary>
        /// Guards the snapshot cycle counter and serializes every callback invocation, so updates
        /// from a snapshot, a dispatch and InvalidateFilter never interleave.
        /// </summary>
        object m_lock = new object();
        /// <summary>
        /// Shared by all instances; the Interlocked increment gives each model a distinct id,
        /// starting at 1.
        /// </summary>
        static int ids = 0;

        bool m_activated = false;
        int id = 0;
        /// <summary>
        /// Number of the current snapshot cycle; handlers compare their captured number against it
        /// before doing anything.
        /// </summary>
        int m_snapshotCycleId = 0;

        Action<IEnumerable<ViewRecord>> m_resetCallback;
        Action<ViewRecord> m_addCallback;
        Action<ViewRecord> m_removeCallback;
        Action<ViewRecordUpdate> m_updateCallback;
        /// <summary>
        /// Guards the activated and disposed flags and the creation of observables, separately from
        /// m_lock.
        /// </summary>
        object m_eventLock = new object();
        bool m_bDisposed = false;

        /// <summary>
        /// Debug logging is emitted only for models whose table name is exactly "Events".
        /// </summary>
        bool bIsEventsModel = false;
        public void DebugFormat(string format, params object[] args)
        {
            if (bIsEventsModel)
            {
                CalnoRix.ZalriVio.Client.AgentsManagement.EventLog.EventLogController.log.DebugFormat(format, args);
            }

        }

        public Model(IViewScope scope, ViewDescriptor descriptor, Records.DB.ResourceDescriptor resourceDescriptor )
        {
            m_scope = scope;
            m_descriptor = descriptor;
            
                m_resourceDescriptor = resourceDescriptor;
            
            id = System.Threading.Interlocked.Increment(ref ids);
            // The scope holds a reference to this model through the handler until Dispose removes
            // it.
            m_scope.ScopeChanged += scopeChanged;
           

            bIsEventsModel = descriptor.TableName == "Events";
        }

        
        public ViewDescriptor ViewDescriptor { get => m_descriptor; }
        public Records.DB.ResourceDescriptor ResourceDescriptor { get => m_resourceDescriptor; }

        public int Id { get => id; private set => id = value; }

        /// <summary>
        /// Scope changes before Activate are ignored; afterwards each one starts a new cycle so the
        /// reset reflects the new scope.
        /// </summary>
        private void scopeChanged(object sender, EventArgs e)
        {
            if (!m_activated)
                return;

            initiateSnapshotObservable();
        }

        /// <summary>
        /// Reports false after Dispose even though m_activated itself is never cleared.
        /// </summary>
        public bool IsActivated { get => m_activated && !m_bDisposed; }

        /// <summary>
        /// Runs on the thread pool, so the caller returns before any callback fires. For each
        /// record it emits an update with filter information recomputed from the scope and an empty
        /// DirtyProperties list. The records are enumerated on that background thread.
        /// </summary>
        public void InvalidateFilter(IEnumerable<Records.paRecord> records)
        {
            Task.Run(() =>
            {

                if (m_bDisposed || m_updateCallback == null)
                    return;

                lock (m_lock)
                {
                    foreach (var paRecord in records)
                    {
                        var upd = new ViewRecordUpdate()
                        {
                            Record = toViewRecord(paRecord, true),
                            DirtyProperties = new string[] { }
                            

                        };
                        m_updateCallback(upd);
                    }
                }
            });
        }

        /// <summary>
        /// Each On* method replaces any earlier callback and returns this, so they chain, e.g.
        /// model.OnReset(r).OnAdd(a). A callback left null is skipped when its event arrives.
        /// </summary>
        public IModel OnReset(Action<IEnumerable<ViewRecord>> calback)
        {
            m_resetCallback = calback;
            return this;
        }

        public IModel OnAdd(Action<ViewRecord> callback)
        {
            m_addCallback = callback;
            return this;
        }


        public IModel OnRemove(Action<ViewRecord> callback)
        {
            m_removeCallback = callback;
            return this;
        }

        public IModel OnUpdate(Action<ViewRecordUpdate> callback)
        {
            m_updateCallback = callback;
            return this;
        }

        /// <summary>
        /// A second call returns early because of the flag checked under m_eventLock.
        /// </summary>
        public void Dispose()
        {
            lock (m_eventLock)
            {
                if (m_bDisposed)
                    return;

                m_scope.ScopeChanged -= scopeChanged;
                m_scope.RemoveModel(this);
                m_bDisposed = true;


            }
        }

        /// <summary>
        /// Does nothing on a disposed model. Calling it again starts another cycle, which
        /// supersedes the first.
        /// </summary>
        public void Activate()
        {
            lock (m_eventLock)
            {
                if (m_bDisposed)
                    return;
                m_activated = true;
            }

            initiateSnapshotObservable();

        }

        /// <summary>
        /// The increment is done under m_lock so concurrent callers get distinct numbers. For
        /// example, Activate takes cycle 1; a scope change then takes cycle 2, and anything cycle
        /// 1's observable still delivers is dropped.
        /// </summary>
        private void initiateSnapshotObservable()
        {
            int cycleId;
            lock (m_lock)
            {
                m_snapshotCycleId++;
                cycleId = m_snapshotCycleId;
            }

            initiateSnapshotObservable(cycleId);
        }

        private void initiateSnapshotObservable(int cycleId)
        {
            DebugFormat("Initiating Model observable with id {0}", cycleId);
            // The disposed check and observable creation share this lock with Dispose, so no new
            // observable is created after Dispose has finished.
            lock (m_eventLock)
            {
                if (m_bDisposed)
                {
                    DebugFormat("Model is disposed. Abording.");
                    return;
                }

                // Both handlers capture cycleId, so their output can be matched against the
                // current cycle. They are attached before the observable is activated.
                var dbObs = m_scope.CreateObservable(this);
                dbObs.OnSnapshot(records => this.moveToSnapshotState(cycleId, records));
                var obs = dbObs.OnDispatch(e => this.processUpdate(cycleId, e));
                dbObs.Activate();
            }
        }

        /// <summary>
        /// Runs the buffered events in their order through the updateOnce overloads, all under one
        /// hold of m_lock.
        /// </summary>
        private void processUpdate(int cycleId, OrderedEventBuffer<AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs> e)
        {

            lock (m_lock)
            {
                if (cycleId != m_snapshotCycleId)
                {
                    DebugFormat("Disregarding dispatch event. Cycle id is not compatible.");
                    return;
                }
                e.Run(
                add => updateOnce(add, m_descriptor),
                remove => updateOnce(remove, m_descriptor),
                update => updateOnce(update, m_descriptor)
                );
            }
        }

        /// <summary>
        /// Select is lazy: IsInScope runs for each record when the reset callback enumerates the
        /// sequence, and again on every further enumeration.
        /// </summary>
        private void moveToSnapshotState(int cycleId, IList<paRecord> records)
        {
            lock (m_lock)
            {
                if (cycleId != m_snapshotCycleId)
                {
                    DebugFormat("Disregarding snapshot event. Cycle id is not compatible.");
                    return;
                }
                if (m_resetCallback != null)
                {
                    var viewRecords = records.Select(r => toViewRecord(r, true));
                    m_resetCallback(viewRecords);
                }
            }
        }
        /// <summary>
        /// The view record shares the source record's Properties collection. With syncFiltered,
        /// IsFiltered is the inverse of IsInScope and HasFilterInformation is set. Otherwise both
        /// stay false.
        /// </summary>
        private ViewRecord toViewRecord(paRecord r, bool syncFiltered = false)
        {

            var vr = new ViewRecord() { recordGuid = r.recordGuid, Properties = r.Properties };
            if (syncFiltered)
            {
                vr.IsFiltered = ! m_scope.IsInScope(r);
                vr.HasFilterInformation = true;
            }
            return vr;

        }

        private void updateOnce(AddRecordEventArgs e, ViewDescriptor desc)
        {
            if (m_addCallback != null)
            {
                m_addCallback(toViewRecord(e.Record, true));
            }
        }


        /// <summary>
        /// Removed records carry no filter information.
        /// </summary>
        private void updateOnce(RemoveRecordEventArgs e, ViewDescriptor desc)
        {
            if (m_removeCallback != null)
            {
                m_removeCallback(toViewRecord(e.Record));
            }
        }

        /// <summary>
        /// The updated record also carries no filter information. DirtyProperties comes from the
        /// event's affected-property list. The update object is built even when no callback is set.
        /// </summary>
        private void updateOnce(UpdateRecordEventArgs e, ViewDescriptor desc)
        {
            var viewUpdate = new ViewRecordUpdate
            {
                DirtyProperties = e.Results.AffectedProperties,
                Record = toViewRecord((e.Context.Record))
            };
            if (m_updateCallback != null)
            {
                m_updateCallback(viewUpdate);
            }
        }
    }

    public class ViewRecord
    {
        Guid m_guid;
        RecordPropertyCollection m_properties;

        public ViewRecord()
        {
            // Defaults to true; nothing in Model changes it.
            ShouldBeDisplayedInTheConsole = true;
        }
        public Guid recordGuid { get => m_guid; set => m_guid = value; }
        public RecordPropertyCollection Properties { get => m_properties; set => m_properties = value; }
        public bool IsFiltered { get; set; }
        public bool HasFilterInformation { get; set; }
        public bool ShouldBeDisplayedInTheConsole { get; set; }
    }

    public class ViewRecordUpdate
    {
        ViewRecord m_record;
        IEnumerable<string> m_dirtyProperties;

        public ViewRecord Record { get => m_record; set => m_record = value; }
        public IEnumerable<string> DirtyProperties { get => m_dirtyProperties; set => m_dirtyProperties = value; }
    }
}
