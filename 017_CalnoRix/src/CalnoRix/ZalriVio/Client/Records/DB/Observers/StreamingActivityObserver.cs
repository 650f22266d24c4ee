/*
 * Watches a set of record entities in the records database and republishes their snapshot and
 * change events to subscribers of UpdatedRecordsEvent. Init builds one observable per entity name
 * and wires its snapshot callback to OnSnapshot and its dispatch callback to OnDispatch. Start
 * activates those observables, and Stop aborts the latest jobs and disposes them; Start, Stop and
 * Restart are serialized on one lock. Init must run before Start, because Start only activates
 * observables already held in _observers. Each snapshot or dispatched buffer is handed to a new
 * job on the runspace, and every resulting event gets its EventType from a shared generator before
 * subscribers see it. Several base-class overrides for sessions, chains and aborts have empty
 * bodies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using log4net;
using Newtonsoft.Json;
using paCommon.Core.Infra;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.Components;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Common.Utils;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Threading;
using CalnoRix.Threading.Declarations;
using CalnoRix.Threading.Jobs;

namespace CalnoRix.ZalriVio.Client.Records.DB.Observers
{
  /// <summary>
  /// Turns record observables into IRecordEventArgs notifications, running snapshot and transaction
  /// handling as runspace jobs rather than inside the observable callbacks themselves.
  /// </summary>
  public class StreamingActivityObserver : ActivityObserverBase
  {
    private readonly Runspace _runspace;
    private readonly IRecordsDB _recordsDatabase;
    /// <summary>
    /// Holds only the most recent dispatch job, because every OnDispatch call overwrites it; Stop
    /// therefore aborts only that latest job.
    /// </summary>
    private ActionJob<OrderedEventBuffer<AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs>> _collectionJob;
    /// <summary>
    /// Holds only the most recent snapshot job, because every OnSnapshot call overwrites it, so
    /// Stop aborts just that one.
    /// </summary>
    private ActionJob<IList<paRecord>> _runstateJob;
    /// <summary>
    /// One observable per entity name, replaced as a whole by UpdateObservers and iterated by
    /// StartObserving and StopObserving.
    /// </summary>
    private readonly IList<IDBObservable> _observers = (IList<IDBObservable>) new List<IDBObservable>();
    /// <summary>
    /// Tracks dispatched buffers: OnDispatch adds one waiting item, OnDBTransaction removes it, and
    /// every run adds one executed item even when a callback throws.
    /// </summary>
    private readonly PartitionPoolLogger _partitionLogger = new PartitionPoolLogger("Insights");
    private readonly StreamingSplunkLogger _streamingSplunkLogger = new StreamingSplunkLogger();
    /// <summary>
    /// Serializes Start, Stop and Restart. Restart calls Stop and Start while it already holds this
    /// lock, which works because C# locks are reentrant on the same thread.
    /// </summary>
    private readonly object _updateStartStopSyncMutex = new object();
    private readonly object _stopStartSync = new object();

    public StreamingActivityObserver(IRecordsDB recordsDB, IPacketManager packetManager, ICacheActivitySettings settings)
      : base(packetManager, settings, LogManager.GetLogger("CalnoRix.ZalriVio.Client.Cache.StreamingActivityObserver"))
    {
      this._log.Debug((object) nameof (StreamingActivityObserver) + " CTOR called");
      // Every snapshot and dispatch job in this class is created from this runspace.
      this._runspace = RunspaceFactory.Create<CurrentThreadRunspace>("Activity");
      this.IsCurrentChainFaultedRestart = false;
      this._recordsDatabase = recordsDB;
      this._log.Debug((object) nameof (StreamingActivityObserver) + " CTOR finished");
    }

    /// <summary>
    /// Static, so all instances share one generator; it maps the action kind and the event's
    /// Connectivity flag to the EventType that subscribers receive.
    /// </summary>
    private static readonly IEventTypeGenerator _eventTypeGenerator = (IEventTypeGenerator) new DefaultEventTypeGenerator();

    /// <summary>
    /// Raised once for each snapshot record and once for each add, remove or update in a dispatched
    /// buffer, with EventType already set.
    /// </summary>
    public event Action<IRecordEventArgs> UpdatedRecordsEvent;

    /// <summary>The summary of the uploader this activity hands its packages to; null before one is set.</summary>
    public override UploaderStatus UploaderSummary => HRUploaderManagement?.UploaderSummary;

    public override void EnterRedundancyMode()
    {
    }

    public override void ExitRedundancyMode()
    {
    }

    /// <summary>
    /// The inner catch logs and swallows any failure from UpdateObservers, so the method returns
    /// true in that case as well.
    /// </summary>
    public bool Init(HashSet<string> entitiesNames)
    {
      this._log.Info((object) ("Init entitiesNames=" + JsonConvert.SerializeObject((object) entitiesNames)));
      this._streamingSplunkLogger.ReportSchemaStatus(new Tuple<string, object>("StreamingActivityObserver", (object) ("Init entitiesNames=" + JsonConvert.SerializeObject((object) entitiesNames))));

      try
      {
        try
        {
          this.UpdateObservers(entitiesNames);
        }
        catch (Exception ex)
        {
          this._log.Error((object) ("Failed to StartObserving on entitiesNames=" + JsonConvert.SerializeObject((object) entitiesNames)), ex);
        }
      }
      catch (Exception ex)
      {
        this._log.Error((object) "Failed to Init.", ex);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Disposes every current observable before clearing the list, then creates one new observable
    /// per name. An empty set leaves no observers. The new observables are not activated here, so
    /// Start is still needed afterwards.
    /// </summary>
    private void UpdateObservers(HashSet<string> entitiesNames)
    {
      this._log.Info((object) ("UpdateObservers() - entitiesNames=" + JsonConvert.SerializeObject((object) entitiesNames, Formatting.Indented)));
      foreach (IDBObservable recordObservable in (IEnumerable<IDBObservable>)this._observers)
        this.StopRecordObserver(recordObservable);
      this._observers.Clear();
      foreach (string entityName in entitiesNames)
        this._observers.Add(this.CreateRecordObserver(entityName));
    }

    /// <summary>
    /// _started is set only after every observable has been activated. If StartObserving rethrows,
    /// the flag is set back to false and the error is logged here.
    /// </summary>
    public override void Start()
    {
      try
      {
        lock (this._updateStartStopSyncMutex)
        {
          this._log.Debug((object) string.Format("Start() utcNow:{0}", (object) DateTime.UtcNow));
          this.StartObserving();
          this._started = true;
          this._log.Debug((object) "Start() finished successfully");
          this._streamingSplunkLogger.ReportSchemaStatus(new Tuple<string, object>("StreamingActivityObserver", (object)
            $"Started successfully utcNow:{DateTime.UtcNow}"));
        }
      }
      catch (Exception ex)
      {
        this._log.Error((object) "Failed to start StreamingActivityObserver", ex);
        this._started = false;
      }
    }

    /// <summary>
    /// An observable that is already active is logged and skipped, so the loop carries on. Any
    /// other exception ends the loop, leaves the earlier observables active, and is rethrown to
    /// Start after the resource names are logged.
    /// </summary>
    private void StartObserving()
    {
      try
      {
        foreach (IDBObservable dbObserver in (IEnumerable<IDBObservable>)this._observers)
        {
          try
          {
            dbObserver.Activate();
            this._streamingSplunkLogger.ReportSchemaStatus(new Tuple<string, object>("StreamingActivityObserver",
              $"Start to observe dbObserver.ObservedResource.ResourceName={dbObserver?.ObservedResource?.ResourceName}"));
          }
          catch (ObservableAlreadyActivatedException ex)
          {
            this._log.Warn((object) ("Observable for ObservedResource.ResourceName=" + dbObserver?.ObservedResource?.ResourceName + " is already activated"));
          }
        }
      }
      catch (Exception ex)
      {
        this._log.Error((object) ("Start() - Failed to StartObserving on entitiesNames=" +
                                  JsonConvert.SerializeObject((object)
                                    this._observers.Select<IDBObservable, string>((Func<IDBObservable, string>) (o => o.ObservedResource.ResourceName)).ToArray<string>())), ex);
        throw;
      }
    }

    /// <summary>
    /// Registers this class's OnSnapshot and OnDispatch handlers on a new records-type observable
    /// and returns it without activating it.
    /// </summary>
    private IDBObservable CreateRecordObserver(string entityName)
    {
      this._log.Info((object) ("CreateRecordObserver() - entityName=" + entityName));
      DBRecordObservable recordObservable = this._recordsDatabase.CreateRecordObservable(new ResourceDescriptor(entityName, RecordsDBQueryType.Records));
      DBObservable<paRecord, AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs> dbObservable1 = recordObservable.OnSnapshot(new Action<IList<paRecord>>(this.OnSnapshot));
      DBObservable<paRecord, AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs> dbObservable2 = recordObservable.OnDispatch(new Action<OrderedEventBuffer<AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs>>(this.OnDispatch));
      return (IDBObservable) recordObservable;
    }

    /// <summary>
    /// Disposes the observable, which is why UpdateObservers creates fresh ones instead of reusing
    /// disposed ones.
    /// </summary>
    private void StopRecordObserver(IDBObservable recordObservable)
    {
      this._log.Info((object) ("StopRecordObserver() - recordObservable=" + recordObservable.ObservedResource.ResourceName));
      recordObservable.Dispose();
    }

    private void StopObserving()
    {
      foreach (IDBObservable recordObservable in (IEnumerable<IDBObservable>)
        this._observers)
        this.StopRecordObserver(recordObservable);
      this._collectingDataMode = false;
    }

    /// <summary>
    /// Converts a snapshot into add events, with IsFromSnapshot and Connectivity both set to true.
    /// </summary>
    private void HandleOnSnapshot(IList<paRecord> data)
    {
      this._log.Info((object) string.Format("OnSnapshot::Starting handling data.Count:{0}", (object) data.Count));
      IEnumerable<IGrouping<string, paRecord>> source  = data.GroupBy<paRecord, string>((Func<paRecord, string>)(r => r.EntityName));
      // The groups are keyed by EntityName, so the keys are unique. The dictionary only drives
      // per-entity logging and the order in which events are raised.
      Dictionary<string, IGrouping<string, paRecord>> dictionary = source.ToDictionary<IGrouping<string, paRecord>, string>((Func<IGrouping<string, paRecord>, string>)(g => g.Key));
      DateTime utcNow = DateTime.UtcNow;
      // Drops the millisecond part, so every record in this snapshot shares one time. For example,
      // 12:00:05.742 becomes 12:00:05.000, plus any sub-millisecond ticks, which are kept.
      DateTime updateTime = utcNow.Subtract(TimeSpan.FromMilliseconds((double) utcNow.Millisecond));
      foreach (KeyValuePair<string, IGrouping<string, paRecord>> keyValuePair in dictionary)
      {
        string key = keyValuePair.Key;
        this._log.Info((object) string.Format("OnSnapshot::Handling entityName:{0} with {1} records", (object) key, (object) keyValuePair.Value.Count<paRecord>()));
        foreach (paRecord rec in (IEnumerable<paRecord>) keyValuePair.Value)
        {
          RecordIdentifier recordIdentifier = rec.GetRecordIdentifier();
          this._log.Debug((object) string.Format("OnSnapshot::Adding record:{0}", (object) recordIdentifier));
          AddRecordEventArgs recordEventArgs = new AddRecordEventArgs((paRecord)rec)
                                                   {
                                                     UpdateTime       = updateTime,
                                                     Connectivity     = true,
                                                     IsFromSnapshot   = true
                                                   };
          this.RaiseUpdatedRecordEvent(ObservableEventKind.Add, (IRecordEventArgs) recordEventArgs);
        }
      }
      this._log.Info((object) string.Format("OnSnapshot::Finished handling data.Count:{0}", (object) data.Count));
    }

    /// <summary>
    /// Runs on a job created by OnDispatch. The buffer calls addCallback, removeCallback and
    /// updateCallback in its own order.
    /// </summary>
    private void OnDBTransaction(OrderedEventBuffer<AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs> orderedEventBuffer)
    {
      this._partitionLogger.IncrementWaitingCount(-1);
      this._log.Info((object) string.Format("OnDBTransaction::Starting handling orderedEventBuffer.Count:{0}", (object)orderedEventBuffer.Count));
      Stopwatch stopwatch = Stopwatch.StartNew();
      try
      {
        orderedEventBuffer.Run(new Action<AddRecordEventArgs>(this.addCallback), new Action<RemoveRecordEventArgs>(this.removeCallback), new Action<UpdateRecordEventArgs>(this.updateCallback));
      }
      finally
      {
        this._partitionLogger.IncrementExecutedItems(1);
      }
      long millisecondsDelta = stopwatch.ElapsedMilliseconds;
      // The per-event average uses integer division, so 25 ms over 10 events is logged as 2.
      this._log.Info((object) string.Format("OnDBTransaction::Handling orderedEventBuffer.Count:{0} took {1} milliseconds ({2} milliseconds per event.", (object) orderedEventBuffer.Count, (object) millisecondsDelta, (object) (millisecondsDelta / (long)orderedEventBuffer.Count)));
    }

    private void RaiseUpdatedRecordEvent(
      ObservableEventKind actionType,
      IRecordEventArgs recordEvent)
    {
      try
      {
        // EventType is set on the shared args object before any handler runs, so handlers always
        // see the generated value.
        recordEvent.EventType = StreamingActivityObserver._eventTypeGenerator.Create(actionType, recordEvent.Connectivity);

        // Copying the delegate to a local means an unsubscribe between the null check and the call
        // cannot leave a null to invoke.
        var x = this.UpdatedRecordsEvent;

        if (x != null)
        {
          // If a handler throws, the handlers after it in the invocation list are skipped, and the
          // exception is logged below rather than passed back to the job.
          x(recordEvent);
        }
      }
      catch (Exception ex)
      {
        this._log.Error((object) nameof (RaiseUpdatedRecordEvent) + "::failed.", ex);
      }
    }

    /// <summary>
    /// Does nothing when not started. It holds the lock across both Stop and Start, so no other
    /// Start or Stop can run in between.
    /// </summary>
    public override void Restart()
    {
      lock (this._updateStartStopSyncMutex)
      {
        if (!_started)
        {
          _log.Debug($"Restart()   not executed since  NOT STARTED    utcNow= {DateTime.UtcNow}");
          return;
        }

        try
        {
          this.Stop();
          this.Start();
        }
        catch (Exception ex)
        {
          this._log.Error((object) "Failed to restart.", ex);
        }
      }
    }

    /// <summary>
    /// Acts only when Started is true and _started is set. It aborts the snapshot job, then the
    /// dispatch job, before disposing the observables. _collectingDataMode is cleared whether or
    /// not the observer was started.
    /// </summary>
    public override void Stop()
    {
      lock (this._updateStartStopSyncMutex)
      {
        try
        {
          if (Started)
          {
            if (!_started)
            {
              _log.Debug($"Stop()   not executed since  NOT STARTED    utcNow= {DateTime.UtcNow}");
              return;
            }
            _log.Debug($"Stop()   utcNow= {DateTime.UtcNow}");
            _runstateJob?.Abort(10000);
            _collectionJob?.Abort(10000);
            StopObserving();
            _started = false;
          }
          
          _collectingDataMode = false;
        }
        catch (Exception ex)
        {
          this._log.Error((object) "Failed to Stop.", ex);
        }
      }
    }

    public override void StartNextPackage()
    {
    }

    public override void StartNewChain()
    {
    }

    /// <summary>
    /// Detaching a session fully stops observation through the same locked Stop path.
    /// </summary>
    public override void Detach(ZalriVioSession session)
    {
      this.Stop();
    }

    public override void InvalidateChains(out bool currentChainFaulted)
    {
      // Always reports that the current chain is not faulted.
      currentChainFaulted = false;
    }

    public override void ResetAbort()
    {
    }

    public override void SetAbort()
    {
    }

    public override UploaderInfo GetUploaderInfo()
    {
      // Returns a new default-constructed UploaderInfo on every call.
      return new UploaderInfo();
    }

    public override void OnSessionCreated(ZalriVioSession session)
    {
    }

    /// <summary>
    /// Starts a job that hands the snapshot list to HandleOnSnapshot, and replaces any earlier
    /// reference held in _runstateJob.
    /// </summary>
    private void OnSnapshot(IList<paRecord> data)
    {
      this._runstateJob = this._runspace.Create<IList<paRecord>>(new JobActionMethod<IList<paRecord>>(this.HandleOnSnapshot));
      this._runstateJob.Begin(data);
    }

    private void OnDispatch(OrderedEventBuffer<AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs> orderedEventBuffer)
    {
      // The waiting count is raised before the job is created, so it includes buffers that have
      // been received but not yet handled by OnDBTransaction.
      this._partitionLogger.IncrementWaitingCount(1);
      this._collectionJob = this._runspace.Create<OrderedEventBuffer<AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs>>(new JobActionMethod<OrderedEventBuffer<AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs>>(this.OnDBTransaction));
      this._collectionJob.Begin(orderedEventBuffer);
    }

    private void addCallback(AddRecordEventArgs recordEvent)
    {
      // The IsDebugEnabled guard avoids building this long format string for each event when debug
      // logging is off.
      if (this._log.IsDebugEnabled)
        this._log.Debug((object) string.Format("OnDBTransaction::addCallback recordEvent.Record.EntityType={0} recordEvent.Record.ID={1}-{2} Connectivity:{3} TransactionType:{4} UpdateTime:{5:yyyy-MM-dd HH:mm:ss.fff}", (object) recordEvent.Record.EntityType, (object) recordEvent.Record.GetRecordIdentifier(), (object) recordEvent.Record.IncidentSubject, (object) recordEvent.Connectivity, (object) recordEvent.TransactionType, (object) recordEvent.UpdateTime));
      this.RaiseUpdatedRecordEvent(ObservableEventKind.Add, (IRecordEventArgs) recordEvent);
    }

    private void removeCallback(RemoveRecordEventArgs recordEvent)
    {
      // Same guarded debug trace as addCallback, then the event is raised as a Remove.
      if (this._log.IsDebugEnabled)
        this._log.Debug((object) string.Format("OnDBTransaction::removeCallback recordEvent.Record.EntityType={0} recordEvent.Record.ID={1}-{2} Connectivity:{3} TransactionType:{4} UpdateTime:{5:yyyy-MM-dd HH:mm:ss.fff}", (object) recordEvent.Record.EntityType, (object) recordEvent.Record.GetRecordIdentifier(), (object) recordEvent.Record.IncidentSubject, (object) recordEvent.Connectivity, (object) recordEvent.TransactionType, (object) recordEvent.UpdateTime));
      this.RaiseUpdatedRecordEvent(ObservableEventKind.Remove, (IRecordEventArgs) recordEvent);
    }

    private void updateCallback(UpdateRecordEventArgs recordEvent)
    {
      // Same guarded debug trace as addCallback, then the event is raised as an Update.
      if (this._log.IsDebugEnabled)
        this._log.Debug((object) string.Format("OnDBTransaction::updateCallback recordEvent.Record.EntityType={0} recordEvent.Record.ID={1}-{2} Connectivity:{3} TransactionType:{4} UpdateTime:{5:yyyy-MM-dd HH:mm:ss.fff}", (object) recordEvent.Record.EntityType, (object) recordEvent.Record.GetRecordIdentifier(), (object) recordEvent.Record.IncidentSubject, (object) recordEvent.Connectivity, (object) recordEvent.TransactionType, (object) recordEvent.UpdateTime));
      this.RaiseUpdatedRecordEvent(ObservableEventKind.Update, (IRecordEventArgs) recordEvent);
    }
  }
}
