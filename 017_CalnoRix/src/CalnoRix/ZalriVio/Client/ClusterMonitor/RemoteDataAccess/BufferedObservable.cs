/*
 * Buffers record changes from a DBRecordObservable so that a caller can collect them in batches.
 * Init, run from the constructor, registers snapshot, add, remove and update handlers on the
 * observable. Each handler turns records into RecordEvents of the matching RecordEventType and
 * queues them in _instanceBuffer. PullUpdates drains that queue, adds the drained count to
 * PulledEventCount and stamps the batch with the observable's Uuid. Dispose disposes the
 * observable and removes this object from the ObservableCollection given at construction.
 */
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Client.Observables;
using System;
using System.Collections.Generic;
using System.Linq;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
#pragma warning disable CS0618 // Type or member is obsolete
    public class BufferedObservable : IDisposable
    {
       /// <summary>
       /// Source of record events; the handlers registered in Init feed _instanceBuffer from it.
       /// </summary>
       private readonly DBRecordObservable _observable;
        /// <summary>
        /// Owning collection; Dispose removes this instance from it.
        /// </summary>
        private readonly ObservableCollection _collection;
        /// <summary>
        /// Running total of events handed out by PullUpdates; nothing here resets it.
        /// </summary>
        private int _pulledEventCount;
        private string _nodeId;
        /// <summary>
        /// Queue that all four handlers write to and that PullUpdates empties.
        /// </summary>
        private readonly RecordEventQueue _instanceBuffer = new RecordEventQueue();

        public BufferedObservable(ObservableCollection collection, DBRecordObservable observable)
        {
            _observable = observable;
            _collection = collection;
            Init();
        }


        public int PulledEventCount
        {
            get { return _pulledEventCount; }
            private set { _pulledEventCount = value; }
        }


        public string ObservaleId
        {
            get { return _observable.Uuid.ToString(); }
        }

        public string NodeId
        {
            get { return _nodeId; }
            set { _nodeId = value; }
        }

        /// <summary>
        /// Runs from the constructor, so the handlers are registered before any call to Activate.
        /// </summary>
        private void Init()
        {
            _observable.OnSnapshot(OnSnapshot)
                       .OnAdd(OnAdd)
                       .OnRemove(OnRemove)
                       .OnUpdate(OnUpdate);
        }


        /// <summary>
        /// Queues an event with the default RecordEventType whose record data names "Observable"
        /// and this observable's id; OnSnapshot adds it after the snapshot's records.
        /// </summary>
        private void OnUpdateInstance()
        {
            _instanceBuffer.AddEvent(new RecordEvent(default(RecordEventType), new CalnoRix.ZalriVio.Schema.ZalriVioRecordData("Observable", this.ObservaleId)));
        }

        public void Activate()
        {
            _observable.Activate();
        }

        /// <summary>
        /// Returns everything queued since the last pull. A snapshot of 3 records yields 4 events
        /// (3 Snapshot plus the trailing instance event), so PulledEventCount rises by 4.
        /// </summary>
        public RecordEventCollection PullUpdates()
        {
            var events = _instanceBuffer.DrainEvents();
            PulledEventCount += events.Events.Count;

            events.InstanceId = ObservaleId;

            return events;
        }

        public void Dispose()
        {
            _observable.Dispose();
            _collection.Remove(this);
        }


        /// <summary>
        /// Records become Snapshot events in list order; an empty list still queues the single
        /// instance event.
        /// </summary>
        private void OnSnapshot(IList<paRecord> records)
        {
            var events = records.Select(r => new RecordEvent(RecordEventType.Snapshot, r.GetRecordData()));

            foreach (var recordEvent in events)
            {
                _instanceBuffer.AddEvent(recordEvent);
            }

            OnUpdateInstance();
        }


        private void OnAdd(AddRecordEventArgs args)
        {
            var recordEvent = new RecordEvent(RecordEventType.Add, args.Record.GetRecordData());

            _instanceBuffer.AddEvent(recordEvent);
        }


        private void OnRemove(RemoveRecordEventArgs args)
        {
            var recordEvent = new RecordEvent(RecordEventType.Remove, args.Record.GetRecordData());

            _instanceBuffer.AddEvent(recordEvent);
        }


        /// <summary>
        /// Record data is built from the update result's AffectedProperties instead of from the
        /// whole record, unlike add and remove.
        /// </summary>
        private void OnUpdate(UpdateRecordEventArgs args)
        {
            var recordEvent = new RecordEvent(RecordEventType.Update,
                                              args.Record.GetRecordData(args.Results.AffectedProperties));

            _instanceBuffer.AddEvent(recordEvent);
        }
    }
#pragma warning restore CS0618 // Type or member is obsolete
}
