/*
 * Keeps a local records database in step with one resource on a remote cluster node by subscribing
 * to an observable client. Bind creates and activates the observable once, and Rebind swaps in a
 * new client while active, moving the handlers over and counting the swap. Snapshots are merged
 * into Target. Dispatched event buffers are replayed as inserts, removes and updates in one
 * transaction, unless OnEvents has installed callbacks that take their place. The event validator
 * gates every snapshot and dispatch, and faults and pull-update signals go to callbacks registered
 * by the owner.
 */
using System;
using System.Collections.Generic;
using ZalriVio.ClusterMonitor.Abstractions;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using paCommon.Core.Misc;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Cluster;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class RemoteDBBinder : IDisposable
    {
        public IRecordsDB Target { get; set; }
        public ClusterNode RemoteNode { get; set; }
        /// <summary>
        /// Copied from RemoteNode.ID in the constructor; later assigning RemoteNode does not update
        /// it.
        /// </summary>
        public string remoteNodeId { get; set; }
        public ResourceDescriptor Resource;
        public ObservableClient ObservableClient;
        public bool IsActive { get; set; }
        public bool ClearDBOnDisconnect { get; set; }
        public string Tag { get; set; }
        public DateTime LastRebindUtc => lastRebindUtc;
        public int Rebinds => rebinds;
        /// <summary>
        /// Never null: the constructor and SetEventsValidator both fall back to
        /// PermissiveValidator.
        /// </summary>
        private IRemoteBindingValidator eventValidator;
        /// <summary>
        /// Set only by OnEvents and never cleared in this class. Once true, snapshots and
        /// dispatches go to the callbacks and no longer reach Target.
        /// </summary>
        private bool useCustomEventHandlers;
        private Action<IEnumerable<ZalriVioRecordData>>
            readCallback;

        private Action<OrderedEventBuffer<ZalriVioRecordData, ZalriVioRecordData, ZalriVioRecordData>>
            dispatchCallback;

        private Action<RemoteDBBinder, Exception> onFaultedCallback;
        private Action<RemoteDBBinder> onPullUpdateCallback;
        private DateTime lastRebindUtc = DateTime.MinValue;
        private int rebinds = 0;

        public RemoteDBBinder(IRecordsDB target, ClusterNode remoteNode, ResourceDescriptor resource)
        {
            Target = target;
            RemoteNode = remoteNode;
            remoteNodeId = RemoteNode.ID;
            Resource = resource;
            eventValidator = new PermissiveValidator();
        }

        public void Bind()
        {
            // A second Bind while active does nothing, so no second observable is created for the
            // same binder.
            if (IsActive)
                return;

            this.ObservableClient = RemoteNode.CreateObservable(Resource);
            AttachHandlers();
            ObservableClient.Activate();
            IsActive = true;
        }

        public void Rebind(ObservableClient client)
        {
            // A client passed before Bind or after Dispose is ignored, because IsActive is false
            // in both cases.
            if (!IsActive)
                return;

            // The old client's snapshot, dispatch, disconnect and fault handlers are cleared
            // before the swap, so it stops feeding this binder.
            DetachHandlers();
            lastRebindUtc = DateTime.UtcNow;
            rebinds++;

            this.ObservableClient = client;
            AttachHandlers();

            client.Activate();
        }

        void DetachHandlers()
        {
            // The null-conditional covers a binder whose client was never created. Passing null to
            // each registration clears that handler.
            ObservableClient?.OnSnapshot(null).OnDispatch(null).OnDisconnected(null).OnFaulted(null);
        }

        void AttachHandlers()
        {
            ObservableClient
                .OnSnapshot(HandleSnapshot)
                .OnDispatch(HandleDispatch)
                .OnDisconnected(() => { })
                .OnFaulted(HandleFaulted)
                .OnPullUpdate(HandlePullUpdate);
        }

        /// <summary>
        /// The validator is checked on every call. With the default handling, the whole snapshot is
        /// merged into Target for this Resource and committed at once.
        /// </summary>
        void HandleSnapshot(IEnumerable<ZalriVioRecordData> records)
        {
            if (!eventValidator.IsValid())
                return;

            if (useCustomEventHandlers)
            {
                readCallback(records);
            }
            else
            {
                Target.Merge(Resource, records).Commit();
            }
        }

        void HandleDispatch(
            OrderedEventBuffer<ZalriVioRecordData, ZalriVioRecordData, ZalriVioRecordData> buffer)
        {
            if (!eventValidator.IsValid())
                return;

            if (useCustomEventHandlers)
            {
                dispatchCallback(buffer);
            }
            else
            {
                // One transaction collects every insert, remove and update from the buffer and is
                // committed after Run returns, so each dispatch lands in Target as a single
                // commit.
                var trnx = Target.CreateTransaction();

                buffer.Run(
                    (record) => trnx.Insert(Target, record),
                    (record) => trnx.RemoveRecord(record.TableName,
                        record.RecordId, false),
                    (record) => trnx.Update(record)
                );

                trnx.Commit();
            }
        }

        void HandleFaulted(Exception exception)
        {
            // If no callback was registered through OnBindingFaulted, the exception is dropped
            // here.
            if (onFaultedCallback != null)
                onFaultedCallback(this, exception);
        }

        void HandlePullUpdate()
        {
            onPullUpdateCallback?.Invoke(this);
        }

        /// <summary>
        /// Disposes the client, unregisters from the node and marks the binder inactive. After
        /// this, Rebind is ignored and Bind would create a fresh observable.
        /// </summary>
        public void Dispose()
        {
            ObservableClient?.Dispose();
            RemoteNode.UnregisterDbBinder(this);
            IsActive = false;
        }

        public IRemoteBindingValidator GetEventValidator()
        {
            return eventValidator;
        }

        public void SetEventsValidator(IRemoteBindingValidator validator)
        {
            // Passing null restores the accept-everything default instead of leaving the field
            // empty.
            if (validator == null)
            {
                eventValidator = new PermissiveValidator();
            }
            else
            {
                eventValidator = validator;
            }
        }

        /// <summary>
        /// Both callbacks need to be non-null, since HandleSnapshot and HandleDispatch invoke them
        /// without checks once this has been called.
        /// </summary>
        public void OnEvents(Action<IEnumerable<ZalriVioRecordData>> readCallback,
            Action<OrderedEventBuffer<ZalriVioRecordData, ZalriVioRecordData, ZalriVioRecordData>>
                dispatchCallback)
        {
            this.readCallback = readCallback;
            this.dispatchCallback = dispatchCallback;
            useCustomEventHandlers = true;
        }

        public void OnBindingFaulted(Action<RemoteDBBinder, Exception> onFaultedCallback)
        {
            this.onFaultedCallback = onFaultedCallback;
        }

        public void OnPullUpdate(Action<RemoteDBBinder> onpullupdate)
        {
            onPullUpdateCallback = onpullupdate;
        }

        /// <summary>
        /// Default validator: IsValid always returns true, so every event passes.
        /// </summary>
        private class PermissiveValidator : IRemoteBindingValidator
        {
            public bool IsValid()
            {
                return true;
            }
        }
    }
}
