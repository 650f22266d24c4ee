/*
 * Drives one agent information source through its lifecycle. OpenAsync starts the concrete source,
 * waits for AcceptSnapshot to deliver the first snapshot and dispatches it, then StreamEvents
 * keeps pulling buffered event batches until CloseAsync, FaultSource or HandleError ends it. The
 * producers (AcceptSnapshot, AcceptEventCollection) and the consumer loop meet through
 * TaskCompletionSource objects that are swapped and completed under sourceStateLocker. Registered
 * callbacks are run through the AgentConnection action queue under sourceActionsLocker, and once
 * the source is disposed they are dropped. Outbound sources can postpone their clean-up so that a
 * reconnecting source can cancel it and keep the channel counted.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

using log4net;

using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Communication;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Diagnostics;
using CalnoRix.ZalriVio.Hypervisors;

using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    /// <summary>
    /// Subclasses supply InitiateSource and CloseSource; after InitiateSource, OpenAsync keeps
    /// waiting until AcceptSnapshot, a close or a fault completes the snapshot task. CloseSource is
    /// run synchronously while sourceActionsLocker is held.
    /// </summary>
    public abstract class ZalriVioInformationSource
    {
#pragma warning disable IDE1006 // Naming Styles
        protected static readonly ILog log = LogManager.GetLogger(typeof(ZalriVioInformationSource));
#pragma warning restore IDE1006 // Naming Styles
        /// <summary>
        /// Lifecycle state, read and written under sourceStateLocker except for the unlocked check
        /// in AcceptSnapshot; subclasses can read it.
        /// </summary>
        protected InformationSourceStatus status;
        /// <summary>
        /// True while a ReadEvents call is waiting on readEventsCompletion; ReleaseReader only
        /// delivers buffered events while it is set, and clears it when it does.
        /// </summary>
        private bool isInformationEventsReadingSuspended;
        private bool isDisposed;
        /// <summary>
        /// Set only by the settings-based constructor, where the cast always yields a value; null
        /// therefore marks a source built from an explicit id, and only such sources cancel or
        /// postpone the shared clean-up action.
        /// </summary>
        private readonly ExtensionTypes? extensionType;
        private readonly string regionDisplayName;
        private readonly string sourceName;

        /// <summary>
        /// Invoked after each handled snapshot and each delivered event batch by the wrappers built
        /// in OnSnapshot and OnEvents.
        /// </summary>
        private Action postDataUpdateAction;
        public Guid SourceId { get; protected set; }
        public Exception FaultException { get; private set; }

        public bool IsFaulted { get; private set; }

        /// <summary>
        /// Whether the connection provider saw the source connect within its timeout.
        /// </summary>
        public bool IsConnectionSucceeded { get; set; }

        public AgentConnection Connection { get; private set; }
        public AgentConnectionKey? ConnectionKey => Connection?.ConnectionKey;

        /// <summary>
        /// Guards status, the pending completions, the events buffer, the close task and the fault
        /// fields.
        /// </summary>
        private readonly object sourceStateLocker = new object();
        /// <summary>
        /// Guards the registered callbacks and isDisposed, so a registration or dispatch cannot
        /// interleave with CloseSource or error handling.
        /// </summary>
        private readonly object sourceActionsLocker = new object();
        /// <summary>
        /// Event batches that arrived while no reader was waiting; ReleaseReader drains them into
        /// one merged batch.
        /// </summary>
        private readonly Queue<RecordEventCollection> eventsBuffer = new Queue<RecordEventCollection>();

        /// <summary>
        /// Cancelled on close; its token is passed along with queued snapshot and event dispatches.
        /// </summary>
        private readonly CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Completed only by FinishClosingAsync, with 1 when faulted and 0 otherwise; OpenAsync's
        /// finally awaits it, so once OpenAsync has entered its try block it does not return until
        /// closing has finished.
        /// </summary>
        private readonly TaskCompletionSource<int> preparingSourcesForIntilizationCompletion = new TaskCompletionSource<int>();
        /// <summary>
        /// Created for each open attempt; completed by AcceptSnapshot, cancelled by a close or
        /// failed by FaultSource, and cleared once the source is Opened.
        /// </summary>
        private TaskCompletionSource<ComputerSnapshot> openSourceCompletion;
        /// <summary>
        /// Completion for the current ReadEvents call; ReleaseReader completes it and replaces it
        /// with a fresh one for the next read.
        /// </summary>
        private TaskCompletionSource<RecordEventCollection> readEventsCompletion;
        /// <summary>
        /// Shared close task, so concurrent CloseAsync calls get the same task; it is reset to null
        /// when closing finishes.
        /// </summary>
        private Task closeSourceTask;
        /// <summary>
        /// Cancelled in OpenAsync as soon as the first snapshot has been received.
        /// </summary>
        private readonly CancellationTokenSource preparingTimeoutCancelTokenSource = new CancellationTokenSource();

        /// <summary>
        /// True for a source created to resume an earlier connection; OpenAsync then requires that
        /// a postponed clean-up was still pending and got cancelled, and it refuses the opposite
        /// combination.
        /// </summary>
        private readonly bool isReconnectEstablished;

        /// <summary>
        /// Set once the registered snapshot handler has succeeded; it makes closing decrement the
        /// outbound channel counter and lets a sticky outbound close postpone its clean-up.
        /// </summary>
        private bool isSnapshotProcessed;
        /// <summary>
        /// True when OpenAsync cancelled the postponed clean-up of an earlier source, so that
        /// source's outbound channel count is taken over instead of incremented again.
        /// </summary>
        private bool isCleanUpCallbackCanceled;

        private Func<ComputerSnapshot, Task> readSnapshotCallback;
        private Action<RecordEventCollection> readEventCollectionCallback;
        private Action cleanUpCallback;
        private Action<Exception> errorCallback;
        private Action reconnectingCallback;

        protected abstract Task InitiateSource();
        protected abstract Task CloseSource();
        public abstract InformationSourceInfo GetInformationSourceInfo();

        /// <summary>
        /// Builds a fresh source from connection settings; extensionType always ends up set, so
        /// this source never takes part in clean-up cancellation or postponement.
        /// </summary>
        protected ZalriVioInformationSource(AgentConnection connection, VMConnectionSettings connectionSettings, int connectionSchema = -1)
        {
            if (connectionSettings == null)
            {
                throw new Exception("Cannot create ZalriVioInformationSource object. ConnectionSettings cannot be null");
            }

            extensionType = (ExtensionTypes)connectionSettings.ExtensionType;
            regionDisplayName = connectionSettings.RegionDisplayName;
            sourceName = connectionSettings.Name;
            Connection = connection;
            SourceId = new Guid(connectionSettings.ConnectionId);
            ConnectionSchemaCode = connectionSchema;
        }

        /// <summary>
        /// Builds a source from a known id with no settings; extensionType, regionDisplayName and
        /// sourceName stay null, which enables the outbound clean-up cancel and postpone logic.
        /// </summary>
        protected ZalriVioInformationSource(AgentConnection connection, Guid sourceId, bool isReconnectEstablished, int connectionSchema = -1)
        {
            Connection = connection;
            SourceId = sourceId;
            ConnectionSchemaCode = connectionSchema;
            this.isReconnectEstablished = isReconnectEstablished;
        }

        /// <summary>
        /// -1 when no schema is given; passed with the channel increment and decrement metrics.
        /// </summary>
        public int ConnectionSchemaCode { get; private set; }

        public bool IsReconnectEstablished => isReconnectEstablished;

        private bool IsSnapshotProcessed
        {
            get => isSnapshotProcessed;

            set => isSnapshotProcessed = value;
        }

        private bool IsCleanUpCallbackCanceled
        {
            get => isCleanUpCallbackCanceled;

            set => isCleanUpCallbackCanceled = value;
        }

        /// <summary>
        /// Stores a single post-update action, where a later call replaces it, and returns this for
        /// chaining; unlike the On* methods it is stored even after disposal.
        /// </summary>
        public ZalriVioInformationSource WithPostDataUpdateAction(Action postDataUpdateAction)
        {
            this.postDataUpdateAction = postDataUpdateAction;
            return this;
        }

        /// <summary>
        /// Adapts a synchronous handler to the async overload by returning a completed task.
        /// </summary>
        public ZalriVioInformationSource OnSnapshot(Action<ComputerSnapshot> readSnapshotCallback)
        {
            return OnSnapshot(snapshot => { readSnapshotCallback(snapshot); return Task.CompletedTask; });
        }

        /// <summary>
        /// Wraps the handler so that the outbound channel is counted and IsSnapshotProcessed is set
        /// only after the handler succeeds; a throwing handler leaves both untouched.
        /// </summary>
        public ZalriVioInformationSource OnSnapshot(Func<ComputerSnapshot, Task> readSnapshotCallback)
        {
            async Task InvokeSnapshotHandler(ComputerSnapshot snapshot)
            {
                await readSnapshotCallback(snapshot);

                try
                {
                    if (Connection.ConnectionType == ConnectionType.Outbound)
                    {
                        // A reconnect that cancelled the previous source's clean-up keeps that
                        // source's count, so the channel is incremented only for a new outbound
                        // connection.
                        if (!IsCleanUpCallbackCanceled)
                        {
                            Connection.ConnectionProvider.MetricsLogger.IncrementChannel(ConnectionSchemaCode, ConnectionType.Outbound);
                        }
                    }

                    // Read by RunCloseCleanUp and InternalCloseAsync to decide on decrementing the
                    // channel and on postponing clean-up.
                    IsSnapshotProcessed = true;
                    postDataUpdateAction?.Invoke();
                }
                catch (Exception e)
                {
                    log.Error($"event_name=ErrorOnSnapshotReceived", e);
                    throw;
                }
            }            
            // A registration after close or fault is silently ignored, and the previous handler,
            // or none, stays in place.
            lock (sourceActionsLocker)
            {
                if (!isDisposed)
                {
                    this.readSnapshotCallback = InvokeSnapshotHandler;
                }
            }
            return this;
        }

        /// <summary>
        /// The wrapper runs the post-update action after each delivered batch; an exception from
        /// the handler skips it.
        /// </summary>
        public ZalriVioInformationSource OnEvents(Action<RecordEventCollection> readEventsCallcback)
        {
            void DispatchEvents(RecordEventCollection events)
            {
                readEventsCallcback(events);
                postDataUpdateAction?.Invoke();
            }            
            lock (sourceActionsLocker)
            {
                if (!isDisposed)
                {
                    this.readEventCollectionCallback = DispatchEvents;
                }
            }
            return this;
        }

        public ZalriVioInformationSource OnError(Action<Exception> errorCallback)
        {
            lock (sourceActionsLocker)
            {
                if (!isDisposed)
                {
                    this.errorCallback = errorCallback;
                }
            }
            return this;
        }

        /// <summary>
        /// The wrapper tries the outbound decrement in finally, even when the clean-up callback
        /// throws.
        /// </summary>
        public ZalriVioInformationSource OnClose(Action cleanUpCallback)
        {
            void RunCloseCleanUp()
            {
                try
                {
                    cleanUpCallback();
                }
                finally
                {
                    // Counted if this source incremented the channel after its snapshot, or if it
                    // took over the count of a cancelled earlier clean-up; for example, a
                    // reconnect whose snapshot never arrived still decrements once.
                    bool isChannelCounted = IsSnapshotProcessed || IsCleanUpCallbackCanceled;
                    if (Connection.ConnectionType == ConnectionType.Outbound && isChannelCounted)
                    {
                        Connection.ConnectionProvider.MetricsLogger.DecrementChannel(ConnectionSchemaCode, ConnectionType.Outbound);
                    }
                }
            }            
            lock (sourceActionsLocker)
            {
                if (!isDisposed)
                {
                    this.cleanUpCallback = RunCloseCleanUp;
                }
            }
            return this;
        }

        public ZalriVioInformationSource OnReconnecting(Action reconnectingCallback)
        {
            lock (sourceActionsLocker)
            {
                if (!isDisposed)
                {
                    this.reconnectingCallback = reconnectingCallback;
                }
            }
            return this;
        }

        /// <summary>
        /// Runs the whole life of the source on the caller's await: start, wait for the snapshot,
        /// dispatch it, then read events until closed or faulted. Errors inside the try block go to
        /// HandleError instead of the caller; the checks before it throw or return directly.
        /// </summary>
        public async Task OpenAsync()
        {
            AgentConnectionKey? connectionKey = Connection?.ConnectionKey;
            log.Debug($"event_name=OpenAsyncConnecting connectionKey={connectionKey}");

            // Only sources without an extension type try to cancel a clean-up postponed for the
            // same DNS name and connection type, and success marks this open as resuming that
            // earlier connection.
            bool cancelExecutionOfCleanUpCallbackIsSuccsessful = extensionType == null && Connection.ConnectionProvider.CancelCleanUpAction(Connection.DnsName, Connection.ConnectionType);
            IsCleanUpCallbackCanceled = cancelExecutionOfCleanUpCallbackIsSuccsessful;

            lock (sourceStateLocker)
            {
                // A faulted inbound source fails straight to the caller; a faulted outbound one
                // fails inside the try below, so HandleError reports it.
                if (IsFaulted && Connection.ConnectionType == ConnectionType.Inbound)
                {
                    log.Error($"event_name=OpenAsyncIsFailedDueToSourceIsFaulted connectionType={Connection.ConnectionType} status={status} sourceName={sourceName} sourceId={SourceId} extenstionType={extensionType}");
                    throw new InvalidOperationException("Information source is faulted");
                }

                // Only Created may open; a closing or closed source returns quietly, and any other
                // state means Open was already called.
                switch (status)
                {
                    case InformationSourceStatus.Created:
                        break;
                    case InformationSourceStatus.Closing:
                    case InformationSourceStatus.Closed:
                        log.Error($"event_name=OpenAsyncIsFailedDueToWrongStatus connectionType={Connection.ConnectionType} status={status} sourceName={sourceName} sourceId={SourceId} extenstionType={extensionType}");
                        return;
                    default:
                        log.Error($"event_name=OpenAsyncIsFailedDueToUnhandledStatus connectionType={Connection.ConnectionType} status={status} sourceName={sourceName} sourceId={SourceId} extenstionType={extensionType}");
                        throw new InvalidOperationException("Open can only be called once.");
                }

                status = InformationSourceStatus.Opening;

                // Created before the lock is released, so AcceptSnapshot and a close find a
                // completion whenever the status is Opening.
                openSourceCompletion = new TaskCompletionSource<ComputerSnapshot>();
            }

            try
            {
                if (IsFaulted && Connection.ConnectionType == ConnectionType.Outbound)
                {
                    throw new InvalidOperationException("Information source is faulted");
                }

                // The reconnect flag and the clean-up cancellation must agree: a reconnect needs a
                // pending clean-up to cancel, and a new connection must not find one.
                if (IsReconnectEstablished && !IsCleanUpCallbackCanceled)
                {
                    throw new InvalidOperationException("Record state was cleaned, can not process reconnect");
                }

                if (!IsReconnectEstablished && IsCleanUpCallbackCanceled)
                {
                    throw new InvalidOperationException("Can not process connect, reconnect record state was not cleaned");
                }

                // Covers InitiateSource plus the wait, so the snapshot duration metric includes
                // source start-up; the same stopwatch later yields the connection duration.
                var sw = Stopwatch.StartNew();
                // If a close cancels the awaited snapshot task, the OperationCanceledException
                // catch below swallows it; if FaultSource fails the task, HandleError receives the
                // stored exception.
                await InitiateSource();

                log.Debug($"event_name=StartedWaitingForSnapshot connectionId={Connection.Id}");
                // Snapshot acceptance callback is executed here.
                ComputerSnapshot snapshot = await openSourceCompletion.Task;
                log.Debug($"event_name=FinishedWaitingForSnapshot connectionId={Connection.Id}");

                Connection.ConnectionProvider.MetricsLogger.AppendSnapshotDuration(sw.ElapsedMilliseconds);

                // Cancelling the task, watching for snapshot arrival.
                preparingTimeoutCancelTokenSource.Cancel();

                lock (sourceStateLocker)
                {
                    // A close during the wait returns quietly; a fault makes DisposedOrFaulted
                    // throw the stored exception into the catch blocks.
                    if (DisposedOrFaulted)
                    {
                        return;
                    }

                    status = InformationSourceStatus.Opened;
                    openSourceCompletion = null;
                }

                // Snapshot post processing callback is executed here.
                lock (sourceActionsLocker)
                {
                    if (isDisposed)
                    {
                        return;
                    }

                    // Runs on the connection's action queue under sourceActionsLocker and blocks
                    // on the async handler, so a close cannot run CloseSource while the handler is
                    // running; the connection duration therefore measures until the snapshot was
                    // handled.
                    Action<ComputerSnapshot> snapshotCallback = receivedSnapshot =>
                    {
                        lock (sourceActionsLocker)
                        {
                            if (isDisposed)
                            {
                                return;
                            }

                            readSnapshotCallback(receivedSnapshot).GetAwaiter().GetResult();
                            Connection.ConnectionProvider.MetricsLogger.AppendConnectionDuration(sw.ElapsedMilliseconds);
                        }
                    };

                    // Without a registered snapshot handler nothing is queued, so
                    // IsSnapshotProcessed stays false and no outbound channel is counted.
                    if (readSnapshotCallback != null)
                    {
                        Connection.EnqueueAction(this, snapshotCallback, snapshot, cancelTokenSource.Token);
                    }
                }

                lock (sourceStateLocker)
                {
                    if (DisposedOrFaulted)
                    {
                        return;
                    }

                    status = InformationSourceStatus.Reading;
                    // Fresh completion for the first ReadEvents call.
                    readEventsCompletion = CreateReadEventsCompletion();
                }

                // StreamEvents runs on the thread pool and ends either by returning on close or by
                // an exception, which the catches below route.
                await Task.Run(() => StreamEvents());
            }
            catch (AggregateException ae)
            {
                // This is a bit weird, but this is how AggregateException handling is described http://msdn.microsoft.com/en-us/library/dd997415.aspx
                ae.Handle(inner =>
                {
                    // Cancellations are expected and dropped, every other inner exception is
                    // reported, and all of them are marked handled so none is rethrown.
                    if (!(inner is OperationCanceledException))
                    {
                        HandleError(inner);
                    }

                    return true; // Async op is always canceled by the other side of a connection.
                });
            }
            catch (OperationCanceledException)
            {
                // Async op is always canceled by the other side of a connection.
            }
            catch (Exception e)
            {
                // Any other failure is logged, counted and sent to the error callback, and usually
                // starts a close; the finally then waits for that close to finish.
                HandleError(e);
            }
            finally
            {
                // Waiting for the batch initialization wait task to be signaled on close.
                await preparingSourcesForIntilizationCompletion.Task;
            }
        }

        /// <summary>
        /// Idempotent while a close is running: the first caller creates a cold task under the lock
        /// and starts it outside the lock, and later callers get the same task.
        /// </summary>
        public Task CloseAsync()
        {
            lock (sourceStateLocker)
            {
                if (closeSourceTask != null)
                {
                    return closeSourceTask;
                }

                closeSourceTask = new Task(InternalCloseAsync);
            }

            closeSourceTask.Start(TaskScheduler.Default);
            return closeSourceTask;
        }

        /// <summary>
        /// Captures whichever completion is pending for the current state before switching to
        /// Closing, then cancels it so OpenAsync or ReadEvents stops waiting; a run after Closing
        /// or Closed returns at once.
        /// </summary>
        private void InternalCloseAsync()
        {
            AgentConnectionKey? connectionKey = Connection?.ConnectionKey;
            log.Debug($"event_name=ClosingConnection connectionKey={connectionKey}");
            TaskCompletionSource<ComputerSnapshot> snapshotAquiringCompletionToCancel = null;
            TaskCompletionSource<RecordEventCollection> readEventsCompletionToCancel = null;

            lock (sourceStateLocker)
            {
                switch (status)
                {
                    case InformationSourceStatus.Opening:
                        snapshotAquiringCompletionToCancel = openSourceCompletion;
                        break;
                    case InformationSourceStatus.Reading:
                        readEventsCompletionToCancel = readEventsCompletion;
                        break;
                    case InformationSourceStatus.Closing:
                    case InformationSourceStatus.Closed:
                        return;
                }

                // Created and Opened have no pending wait, so they fall through to Closing with
                // nothing captured.
                status = InformationSourceStatus.Closing;
            }

            // Cancels a task, which waits for the source snapshot to arrive.
            snapshotAquiringCompletionToCancel?.TrySetCanceled();

            // Cancels a task, which waits for the information event to arrive.
            readEventsCompletionToCancel?.TrySetCanceled();

            bool executeCleanUpCallbackImmediately = false;

            lock (sourceActionsLocker)
            {
                try
                {
                    // isDisposed becomes true before CloseSource runs, so registrations and
                    // dispatch checks stop from here on; a failing CloseSource is swallowed and
                    // closing continues.
                    isDisposed = true;

                    // Cancels ongoing information events and snapshot reading operations.
                    cancelTokenSource.Cancel();

                    // Disposes the underlying source.
                    CloseSource().GetAwaiter().GetResult();
                }
                catch (Exception)
                {
                    // Disposing quietly.
                }

                if (cleanUpCallback != null)
                {
                    // Outbound connection CleanUp will be executed after timeout to give a chance to outbound source reconnect
                    if (Connection.ConnectionType == ConnectionType.Outbound && Connection.IsStickinessEnabled && IsSnapshotProcessed && extensionType == null)
                    {
                        // The reconnecting callback is queued with CancellationToken.None instead
                        // of the source token, which has just been cancelled.
                        if (reconnectingCallback != null)
                        {
                            Connection.EnqueueAction(this, reconnectingCallback, CancellationToken.None);
                        }

                        // The postponed clean-up runs with isNotifiedExternally false, so it does
                        // not finish closing a second time; a reconnecting source's OpenAsync can
                        // cancel it within the allowed timespan, while this source finishes
                        // closing right away.
                        Connection.ConnectionProvider.PostponeCleanUpAction(Connection.DnsName, Connection.ConnectionType, () => InvokeAsyncCleanUpCallbackOnNextNotification(snapshotAquiringCompletionToCancel, readEventsCompletionToCancel, isNotifiedExternally: false), OutboundConnectionConstants.AllowedReconnectTimespan);
                        executeCleanUpCallbackImmediately = true;
                    }
                    else
                    {
                        // The clean-up is queued here, and FinishClosingAsync runs only after it,
                        // through ExecuteAsyncCleanUp.
                        this.InvokeAsyncCleanUpCallbackOnNextNotification(snapshotAquiringCompletionToCancel, readEventsCompletionToCancel, isNotifiedExternally: true);
                    }
                }
                else
                {
                    // No clean-up is registered, so closing finishes directly.
                    executeCleanUpCallbackImmediately = true;
                }
            }

            if (executeCleanUpCallbackImmediately)
            {
                FinishClosingAsync(snapshotAquiringCompletionToCancel, readEventsCompletionToCancel);
            }
        }

        /// <summary>
        /// Final step of closing: detaches the source from its connection, marks it Closed and
        /// clears the close task so a later CloseAsync starts a new one. On the thread pool it then
        /// cancels leftover waits and releases OpenAsync's finally.
        /// </summary>
        private void FinishClosingAsync(TaskCompletionSource<ComputerSnapshot> snapshotAquiringCompletion, TaskCompletionSource<RecordEventCollection> readEventsCompletion)
        {
            log.Debug($"event_name=ConnectionCloseFinalizing connectionKey={Connection?.ConnectionKey}");
            Connection.RemoveInformationSource(SourceId);
            lock (sourceStateLocker)
            {
                status = InformationSourceStatus.Closed;
                closeSourceTask = null;
            }

            // Started and not awaited, so this method returns before OpenAsync's finally is
            // released.
            var t = Task.Run(() =>
            {
                snapshotAquiringCompletion?.TrySetCanceled();
                readEventsCompletion?.TrySetCanceled();

                // Signaling the batch initialization wait task.
                preparingSourcesForIntilizationCompletion.TrySetResult(IsFaulted ? 1 : 0);
            });

            log.Debug($"event_name=ConnectionCloseFinalized connectionKey={Connection?.ConnectionKey}");
        }

        /// <summary>
        /// Runs the wrapped clean-up callback on the action queue and logs its failure instead of
        /// propagating it; it finishes closing only when the close is waiting on it, that is when
        /// isNotifiedExternally is true.
        /// </summary>
        private void ExecuteAsyncCleanUp(TaskCompletionSource<ComputerSnapshot> snapshotAquiringCompletion, TaskCompletionSource<RecordEventCollection> readEventsCompletion, bool isNotifiedExternally)
        {
            try
            {
                log.Debug("Executing CleanUp callback ...");
                cleanUpCallback();
                log.Debug("CleanUp callback has completed");
            }
            catch (Exception e)
            {
                log.Warn("CleanUp callback has failed", e);
            }
            finally
            {
                if (isNotifiedExternally)
                {
                    FinishClosingAsync(snapshotAquiringCompletion, readEventsCompletion);
                }
            }
        }

        /// <summary>
        /// Producer side of the snapshot wait; any status other than Opening throws, so a snapshot
        /// after opening is rejected. The status check takes no lock.
        /// </summary>
        public void AcceptSnapshot(ComputerSnapshot snapshot)
        {
            if (status != InformationSourceStatus.Opening)
            {
                log.Error($"event_name=AcceptSnapshotIsFailedDueToWrongStatus connectionType={Connection.ConnectionType} status={status} sourceName={sourceName} sourceId={SourceId} extenstionType={extensionType}");
                throw new InvalidOperationException("Unexpected information source snapshot was received.");
            }

            // The subclass hook runs before the snapshot completion is set, so it sees the
            // snapshot before OpenAsync is released.
            OnSnapshotReceived(snapshot);

            openSourceCompletion.TrySetResult(snapshot);
        }


        protected virtual void OnSnapshotReceived(ComputerSnapshot snapshot)
        {
        }

        /// <summary>
        /// Producer side of event delivery: a batch is always buffered first, then handed over at
        /// once if a reader is waiting, and otherwise kept for the next ReadEvents call.
        /// </summary>
        public void AcceptEventCollection(RecordEventCollection eventCollection)
        {
            lock (sourceStateLocker)
            {
                eventsBuffer.Enqueue(eventCollection);
                // Only a warning; nothing is dropped, so the buffer keeps growing and each enqueue
                // at 100 or more pending batches logs again.
                if (eventsBuffer.Count >= 100)
                {
                    log.Warn($"event_name=eventsBufferOverlapped sourceName={sourceName} connectionKey={Connection?.ConnectionKey} DnsName={Connection?.DnsName}");
                }
            }

            ReleaseReader();
        }

        /// <summary>
        /// Marks the source faulted from outside and fails whichever wait is pending with exp, so
        /// OpenAsync's await throws it into HandleError. condition lets the caller fault only in
        /// chosen states; a null condition always faults.
        /// </summary>
        public void FaultSource(Exception exp, Predicate<InformationSourceStatus> condition = null)
        {
            log.Warn($"Source '{Connection?.DnsName}' has faulted.", exp);

            TaskCompletionSource<ComputerSnapshot> snapshotAquiringCompletionToCancel = null;
            TaskCompletionSource<RecordEventCollection> readEventsCompletionToCancel = null;

            lock (sourceStateLocker)
            {
                // A condition returning false skips the fault, although the warning above has
                // already been logged.
                if (condition?.Invoke(status) == false)
                {
                    return;
                }

                IsFaulted = true;
                FaultException = exp;

                // Cancels a task, which waits for the source snapshot to arrive.
                if (status == InformationSourceStatus.Opening)
                {
                    snapshotAquiringCompletionToCancel = openSourceCompletion;
                }

                // Cancels a task, which waits for the information event to arrive.
                if (status == InformationSourceStatus.Reading)
                {
                    readEventsCompletionToCancel = readEventsCompletion;
                }
            }

            // Completing outside the lock means any continuation that runs inline does not hold
            // sourceStateLocker.
            snapshotAquiringCompletionToCancel?.TrySetException(exp);

            readEventsCompletionToCancel?.TrySetException(exp);
        }

        /// <summary>
        /// Reports a failure: unwraps WCF fault details, counts the error with labels, marks the
        /// source disposed and faulted, queues the error callback and, unless the error is an
        /// access rejection, starts a close.
        /// </summary>
        private void HandleError(Exception exception)
        {
            log.Warn($"Source '{Connection?.DnsName}' has faulted.", exception);

            // A WCF FaultException<ExceptionDetail> is replaced by a plain exception carrying only
            // the detail message, and that exception is what gets counted, stored and passed on.
            if (exception is FaultException<ExceptionDetail> fe)
            {
                exception = new Exception(fe.Detail.Message);
            }

            // MachineName and SourceId are always present and the other labels are added only when
            // set; for example, a source built from an id alone reports these two plus any error
            // details.
            var labels = new List<Tuple<string, object>>
            {
                Tuple.Create<string, object>("MachineName", Connection.DnsName),
                Tuple.Create<string, object>("SourceId", SourceId),
            };

            if (exception is ExtensionConnectionException ece)
            {
                if (!string.IsNullOrEmpty(ece.Details))
                {
                    labels.Add(Tuple.Create<string, object>("ErrorDetails", ece.Details));
                }
            }

            if(extensionType != null)
            {
                labels.Add(Tuple.Create<string, object>("SourceType", extensionType.ToString()));
            }

            if(regionDisplayName != null)
            {
                labels.Add(Tuple.Create<string, object>("RegionDisplayName", regionDisplayName));
            }

            if(sourceName != null)
            {
                labels.Add(Tuple.Create<string, object>("SourceName", sourceName));
            }

            Connection.ConnectionProvider.MetricsLogger.IncrementChannelErrors(exception, labels.ToArray());

            lock (sourceActionsLocker)
            {
                // Setting isDisposed here stops further snapshot and event dispatches even before
                // a close runs.
                isDisposed = true;
                IsFaulted = true;
                FaultException = exception;

                try
                {
                    if (errorCallback != null)
                    {
                        // Queued with CancellationToken.None, since the source token may already
                        // be cancelled; errors from queuing are ignored.
                        Connection.EnqueueAction(this, errorCallback, exception, CancellationToken.None);
                    }
                }
                catch (Exception)
                {
                    // Ignore secondary errors here.
                }
            }

            if (IsConnectionTerminatingException(exception))
            {
                // Fire and forget; CloseAsync returns the running close task if one exists.
                _ = CloseAsync();
            }
        }

        /// <summary>
        /// Only an ExtensionConnectionException with AccessToVirtualMachineIsRejected keeps
        /// HandleError from starting a close; every other exception counts as terminating.
        /// </summary>
        private bool IsConnectionTerminatingException(Exception exception)
        {
            return !(exception is ExtensionConnectionException ece && ece.ErrorCode == MasterErrorCode.AccessToVirtualMachineIsRejected);
        }

        /// <summary>
        /// Hands the clean-up to the connection's action queue instead of running it on the closing
        /// thread.
        /// </summary>
        private void InvokeAsyncCleanUpCallbackOnNextNotification(TaskCompletionSource<ComputerSnapshot> snapshotAquiringCompletion, TaskCompletionSource<RecordEventCollection> readEventsCompletion, bool isNotifiedExternally)
        {
            Connection.EnqueueAction(this, () => ExecuteAsyncCleanUp(snapshotAquiringCompletion, readEventsCompletion, isNotifiedExternally), CancellationToken.None);
        }

        /// <summary>
        /// Hands all buffered batches to a waiting reader as one new batch tagged with SourceId;
        /// for example, pending batches of 2, 1 and 4 events give one batch of 7 in arrival order.
        /// It does nothing while no reader is suspended.
        /// </summary>
        private void ReleaseReader()
        {
            TaskCompletionSource<RecordEventCollection> tcs = null;
            RecordEventCollection eventCollection = null;

            lock (sourceStateLocker)
            {
                if (isInformationEventsReadingSuspended)
                {
                    eventCollection = new RecordEventCollection
                    {
                        InstanceId = SourceId.ToString()
                    };

                    log.Debug($"event_name=releaseReader connectionKey={Connection?.ConnectionKey} DnsName={Connection?.DnsName} eventsBuffer.Count={eventsBuffer?.Count}");
                    while (eventsBuffer.Count > 0)
                    {
                        foreach (var e in eventsBuffer.Dequeue().Events)
                        {
                            // The subclass hook sees each event just before it joins the merged
                            // batch.
                            OnBeforeInformationEvent(e);
                            eventCollection.Events.Add(e);
                        }
                    }

                    // The old completion is swapped out under the lock and completed after it, so
                    // the next ReadEvents always gets a new one.
                    tcs = readEventsCompletion;

                    readEventsCompletion = CreateReadEventsCompletion();

                    // Cleared so that another AcceptEventCollection before the next ReadEvents
                    // only buffers.
                    isInformationEventsReadingSuspended = false;
                }
            }

            tcs?.TrySetResult(eventCollection);
        }

        protected virtual void OnBeforeInformationEvent(RecordEvent e)
        {
        }

        private TaskCompletionSource<RecordEventCollection> CreateReadEventsCompletion() => new TaskCompletionSource<RecordEventCollection>();

        /// <summary>
        /// Serves as both the loop condition and the check after a wait: it throws the stored fault
        /// exception when faulted, returns true when closing or closed, and false otherwise.
        /// </summary>
        private bool DisposedOrFaulted
        {
            get
            {
                lock (sourceStateLocker)
                {
                    if (IsFaulted)
                    {
                        throw FaultException; // Throws an exception asynchronously, so no synchronization issues are expected.
                    }

                    switch (status)
                    {
                        case InformationSourceStatus.Closing:
                        case InformationSourceStatus.Closed:
                            return true;
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Consumer loop: counts an inbound channel for the lifetime of the loop, waits for each
        /// merged batch and queues it to the events handler, and ends on close, disposal or a
        /// thrown fault.
        /// </summary>
        private async Task StreamEvents()
        {
            ConnectionType connectionType = Connection.ConnectionType;
            if (connectionType == ConnectionType.Inbound)
            {
                Connection.ConnectionProvider.MetricsLogger.IncrementChannel(ConnectionSchemaCode, ConnectionType.Inbound);
            }

            try
            {
                while (!DisposedOrFaulted)
                {
                    var sw = Stopwatch.StartNew();

                    RecordEventCollection eventCollection = await ReadEvents();
                    lock (sourceActionsLocker)
                    {
                        if (isDisposed)
                        {
                            return;
                        }

                        if (readEventCollectionCallback != null)
                        {
                            // The source token is passed with the batch, and OnEventDispatched
                            // fires only when a handler is registered; without one the batch is
                            // read and discarded.
                            Connection.EnqueueAction(this, readEventCollectionCallback, eventCollection, cancelTokenSource.Token);
                            OnEventDispatched(eventCollection);
                        }
                    }

                    // Timing starts before the wait, so a long quiet period with no events is
                    // logged here too.
                    if (sw.ElapsedMilliseconds > 10_000)
                    {
                        log.Debug($"event_name=StreamEventsMoreThan10Sec sourceName={sourceName} connectionKey={Connection?.ConnectionKey} DnsName={Connection?.DnsName} duration={sw.ElapsedMilliseconds}");
                    }
                }
            }
            finally
            {
                log.Debug($"event_name=StreamIsAborted connectionKey={Connection?.ConnectionKey}");
                if (connectionType == ConnectionType.Inbound)
                {
                    Connection.ConnectionProvider.MetricsLogger.DecrementChannel(ConnectionSchemaCode, ConnectionType.Inbound);
                }
            }
        }

        protected virtual void OnEventDispatched(RecordEventCollection informationEvents)
        {
        }

        /// <summary>
        /// Consumer side of event delivery: valid only while Reading, it marks the reader suspended
        /// and takes the current completion, then releases at once if batches are already buffered,
        /// so the returned task may already be complete.
        /// </summary>
        private async Task<RecordEventCollection> ReadEvents()
        {
            TaskCompletionSource<RecordEventCollection> tcs;

            lock (sourceStateLocker)
            {
                if (status != InformationSourceStatus.Reading)
                {
                    throw new InvalidOperationException("The information source is not in events reading mode.");
                }

                isInformationEventsReadingSuspended = true;
                tcs = readEventsCompletion;

                // Release Pending Notifications
                if (eventsBuffer.Count > 0)
                {
                    // Monitor locks are re-entrant, so ReleaseReader can take sourceStateLocker
                    // again from inside this lock.
                    ReleaseReader();
                }
            }
            // Awaited outside the lock; a close cancels and a fault fails this task, which ends
            // StreamEvents.
            return await tcs.Task;
        }
    }
}
