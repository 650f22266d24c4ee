/*
 * Tracks pending action requests by Id in a dictionary guarded by a lock. StartTracking registers
 * a track item whose TaskSource a caller can await. StopTracking completes that item and drops it
 * when a result with the same Id arrives. Entries without an Id are never stored and resolve at
 * once.
 */
using System;
using System.Collections.Generic;
using Calnorix.ZalriVio.MasterService.Enums;
using CalnoRix.ZalriVio.Nodes.Common.Messages;
using CalnoRix.Core.Services;
using log4net;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class ClusterNotificationProvider : ClusterComponent, IClusterNotificationProvider
    {
        private static readonly ILog log = LogManager.GetLogger(nameof(ClusterNotificationProvider));
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Keyed by the entry Id, so there is at most one pending item per Id.
        /// </summary>
        private readonly Dictionary<string, ActionExecutionTrackItem> _trackingActionEntries = new Dictionary<string, ActionExecutionTrackItem>();

        public ClusterNotificationProvider()
        {
        }

        public ActionExecutionTrackItem StartTracking(ActionRequestEntry entry)
        {
            var trackItem = new ActionExecutionTrackItem(entry);
            try
            {
                lock (_syncRoot)
                {
                    // A result could never be matched to an entry with no Id, so its task is
                    // resolved right away with the request entry itself.
                    if (string.IsNullOrEmpty(entry.Id))
                    {
                        trackItem.TaskSource.TrySetResult(entry);
                        return trackItem;
                    }

                    // Dictionary.Add throws on a duplicate Id. The exception is logged and
                    // rethrown, and the new item is not registered.
                    _trackingActionEntries.Add(entry.Id, trackItem);
                }
            }
            catch (Exception ex)
            {
                log.Error($"[{entry.Id}][{entry.RequestingMonitor}][{entry.OperationId}] StartTracking failed - {ex}");
                throw;
            }
            return trackItem;
        }

        public void StopTracking(ActionRequestEntry entry)
        {
            ActionExecutionTrackItem trackItem = null;
            try
            {
                lock (_syncRoot)
                {
                    // A result whose Id is not tracked is ignored without error. A null Id makes
                    // TryGetValue throw ArgumentNullException, which the general catch handles
                    // while trackItem is still null.
                    if (_trackingActionEntries.TryGetValue(entry.Id, out trackItem))
                    {
                        trackItem.Complete(entry);
                        _trackingActionEntries.Remove(trackItem.Id);
                    }
                }
            }
            catch (KeyNotFoundException ex)
            {
                log.Error($"[{entry.Id}][{entry.RequestingMonitor}][{entry.OperationId}] StopTracking failed - {ex}");
                throw;
            }
            catch (Exception ex)
            {
                log.Error($"[{entry.Id}][{entry.RequestingMonitor}][{entry.OperationId}] StopTracking failed - {ex}");
                // Faulting the task stops awaiting callers from waiting forever when completion
                // fails.
                trackItem?.TaskSource.TrySetException(ex);
                throw;
            }
            finally
            {
                // The entry is removed even when Complete threw, so a failed item does not stay
                // tracked. On success the second Remove simply returns false.
                if (trackItem != null)
                {
                    lock (_syncRoot)
                    {
                        _trackingActionEntries.Remove(trackItem.Id);
                    }
                }
            }
        }
    }
}
