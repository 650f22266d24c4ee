/*
 * Moves an information source from closed through opening and opened to reading. OpenAsync checks
 * the fault and reconnect state, starts the source, waits for the first computer snapshot, passes
 * it to the monitor event service, then runs HandleEvents on the thread pool. HandleEvents loops
 * on GetEvents and forwards each batch to EventsReceived subscribers. Status and completion
 * sources are guarded by syncLock, while subscriber dispatch and the stop flag are guarded by
 * eventsCallbackLock. After each await the code rechecks whether reading was stopped before
 * changing status.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Communication.Agent;
using CalnoRix.ZalriVio.Communication.Data;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    /// <summary>
    /// A zalrivio specific information source.
    /// </summary>
    public abstract partial class ZalriVioInformationSource
    {
        #region General

        /// <summary>
        /// Opens the information source for reading agent events.
        /// </summary>
        /// <returns>A task representing the asynchronous open operation.</returns>
        /// <exception cref="System.InvalidOperationException">
        /// if the information source is not in closed mode.
        /// </exception>
        public async Task OpenAsync()
        {
            log.Debug($"event_name=OpenAsyncConnecting connectionKey={Connection?.ConnectionKey}");

            // Because && short-circuits, CancelCleanUpAction is only called when extensionType has
            // no value; with an extension type the flag is simply false. The flag feeds the
            // reconnect consistency checks below.
            IsCleanUpCallbackCanceled = !extensionType.HasValue &&
                                        Connection.ConnectionProvider.CancelCleanUpAction(Connection.DnsName, Connection.ConnectionType);

            lock (syncLock)
            {
                // A faulted inbound source is rejected inside the lock, and the exception leaves
                // OpenAsync directly. The outbound case below is thrown inside the try and so goes
                // to SetInitiationError instead.
                if (IsFaulted && Connection.ConnectionType == ConnectionType.Inbound)
                {
                    log.Error($"event_name=OpenAsyncIsFailedDueToSourceIsFaulted connectionType={Connection.ConnectionType} status={status} sourceName={SourceName} sourceId={SourceId} extenstionType={extensionType}");
                    throw new InvalidOperationException("Information source is faulted");
                }
                switch (status)
                {
                    case InformationSourceStatus.Closed:
                        break;

                    // A repeated open on a source that is already opened or reading logs and
                    // returns without touching the status or the completion sources.
                    case InformationSourceStatus.Opened:
                    case InformationSourceStatus.Reading:
                        log.Error($"event_name=OpenAsyncIsFailedDueToWrongStatus connectionType={Connection.ConnectionType} status={status} sourceName={SourceName} sourceId={SourceId} extenstionType={extensionType}");
                        return;

                    default:
                        log.Error($"event_name=OpenAsyncIsFailedDueToUnhandledStatus connectionType={Connection.ConnectionType} status={status} sourceName={SourceName} sourceId={SourceId} extenstionType={extensionType}");
                        throw new InvalidOperationException("Open can only be called once.");

                }

                // A fresh snapshot source is created under the lock so that the snapshot awaited
                // below belongs to this open.
                status = InformationSourceStatus.Opening;
                snapshotCompletionSource = new TaskCompletionSource<ComputerSnapshot>();
            }

            try
            {
                if (IsFaulted && Connection.ConnectionType == ConnectionType.Outbound)
                {
                    throw new InvalidOperationException("Information source is faulted");
                }

                // Reconnect and canceled cleanup must agree: a reconnect needs its cleanup to have
                // been canceled, and a plain connect must not have canceled one.
                if (IsReconnectEstablished && !IsCleanUpCallbackCanceled)
                {
                    throw new InvalidOperationException("Record state was cleaned, can not process reconnect");
                }

                if (!IsReconnectEstablished && IsCleanUpCallbackCanceled)
                {
                    throw new InvalidOperationException(
                        "Can not process connect, reconnect record state was not cleaned");
                }

                Stopwatch stopwatch = Stopwatch.StartNew();

                await InitiateSource();

                log.Debug($"event_name=StartedWaitingForSnapshot connectionId={Connection.Id}");

                // The stopwatch therefore measures InitiateSource plus the wait for whatever
                // completes snapshotCompletionSource, and that total is reported as the snapshot
                // duration.
                ComputerSnapshot snapshot = await snapshotCompletionSource.Task;

                log.Debug($"event_name=FinishedWaitingForSnapshot connectionId={Connection.Id}");

                Connection.ConnectionProvider.MetricsLogger.AppendSnapshotDuration(stopwatch.ElapsedMilliseconds);

                readingToken.Cancel();

                // The lock was released across the awaits, so reading may have been stopped in the
                // meantime. In that case the status is left as it is and the method returns, still
                // passing through finally.
                lock (syncLock)
                {
                    if (IsReadingStopped())
                    {
                        return;
                    }
                    status = InformationSourceStatus.Opened;
                    snapshotCompletionSource = null;
                }

                lock (eventsCallbackLock)
                {
                    if (stopRecordEvents)
                    {
                        return;
                    }
                    // The snapshot goes to the event service under SourceName, dispatched through
                    // the connection, and only when AgentStatusChanged has a subscriber.
                    Action<ComputerSnapshot> lambda = (valueSnapshot) => { EventService.OnMonitorEventReceived(SourceName, valueSnapshot); };
                    if (AgentStatusChanged != null)
                    {
                        Connection.InvokeAsync(this, lambda, snapshot, CancellationToken.Token);
                    }
                }

                lock (syncLock)
                {
                    if (IsReadingStopped())
                    {
                        return;
                    }
                    // Status must be Reading before HandleEvents starts, because GetEvents throws
                    // for any other status.
                    status = InformationSourceStatus.Reading;
                    getEventsCompletionSource = GetEventsCompletion();
                }

                await Task.Run(HandleEvents);
            }
            catch (AggregateException ex)
            {
                // Each inner exception is passed to HandleInitiationException, and any that it
                // does not mark as handled are rethrown in a new AggregateException.
                ex.Handle(HandleInitiationException);
            }

            catch (OperationCanceledException) { } // ok

            catch (Exception ex)
            {
                SetInitiationError(ex);
            }
            finally
            {
                // Every exit, including the early returns, waits here until openCompletionSource
                // completes, so OpenAsync never finishes before that source does.
                await openCompletionSource.Task;
            }
        }

        private async Task HandleEvents()
        {
            ConnectionType connectionType = Connection.ConnectionType;
            // The inbound channel counter is raised here and lowered in finally, so it stays
            // balanced however the loop ends.
            if (connectionType == ConnectionType.Inbound)
            {
                Connection.ConnectionProvider.MetricsLogger.IncrementChannel(ConnectionSchemaCode, ConnectionType.Inbound);
            }

            try
            {
                while (!IsReadingStopped())
                {
                    Stopwatch eventStreamStopWatch = Stopwatch.StartNew();

                    // An exception from GetEvents, such as the status no longer being Reading,
                    // ends the loop through finally.
                    RecordEventCollection events = await GetEvents();
                

                    // the object might have been disposed while waiting.
                    //
                    // This means that the client is not listening for events,
                    // so we might as well stop streaming.
                    lock (eventsCallbackLock)
                    {
                        if (stopRecordEvents)
                        {
                            break;
                        }

                        if (EventsReceived != null)
                        {
                            Connection.InvokeAsync(this, EventsReceived, events, CancellationToken.Token);
                            OnEventDispatched(events);
                        }
                    }


                    // The time covers the GetEvents wait plus dispatch, so a batch that arrives
                    // after 12000 ms of waiting is logged even if dispatch is instant.
                    if (eventStreamStopWatch.ElapsedMilliseconds > 10000)
                    {
                        log.Debug(
                            $"event_name=StreamEventsMoreThan10Sec sourceName={SourceName} connectionKey={Connection?.ConnectionKey} DnsName={Connection?.DnsName} duration={eventStreamStopWatch.ElapsedMilliseconds}");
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

        /// <summary>
        /// Gets the next events.
        /// </summary>
        /// <returns>A task representing the asynchronous get operation.</returns>
        
        
        private async Task<RecordEventCollection> GetEvents()
        {
            TaskCompletionSource<RecordEventCollection> getEventsCompletion;

            lock (syncLock)
            {
                if (status != InformationSourceStatus.Reading)
                {
                    throw new InvalidOperationException("The information source is not in events reading mode.");
                }

                // Marks a reader as waiting and captures the current completion source while still
                // under the lock, so a later replacement of the field does not change what this
                // call awaits.
                canToGetEvents = true;
                getEventsCompletion = getEventsCompletionSource;

                // PerformGetEvents runs at once when the buffer already holds events.
                if (eventsBuffer.Count > 0)
                {
                    PerformGetEvents();
                }
            }

            // The completion is awaited after the lock is released, so syncLock is not held while
            // waiting.
            return await getEventsCompletion.Task;
        }
        #endregion
    }
}
