/*
 * Turns a folder-tree sync request into batched configuration changes, sends each batch to the
 * configuration service in turn, and reports per-kind counts of what was applied. GetResult builds
 * the batches in a fixed order: folders added, machines added, moved, updated and removed, then
 * folders removed. BuildBatches chunks each list and wraps each chunk in a BatchUpdate.
 * ApplyChanges sends them one at a time and logs failed items. CountAppliedChanges then tallies
 * successes from the resulting change sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static MoreLinq.Extensions.BatchExtension;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace FolderTreeSync
{
    internal class FolderTreeSyncer : IResultSource<FolderTreeSyncer.SyncResult>
    {
        private readonly IComponentLogger _logger;
        private ZalriVio.PowerShell.Configuration.IConfigurationService configurationService;
        private FolderTreeSyncer.SyncRequest request;
        /// <summary>
        /// Chunk size for machine lists; folder lists use maxFolderBatchSize (100) instead.
        /// </summary>
        private int maxBatchSize = 1000;
        private int maxFolderBatchSize = 100;

        public FolderTreeSyncer(FolderTreeSyncer.SyncRequest request, ZalriVio.PowerShell.Configuration.IConfigurationService configurationService)
        {
            // The property callback reads _request each time it runs, so it relies on the request
            // assigned on the next line.
            _logger = new CommandLogger(CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.ExtensionInfo.Namespace, CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.SyncOperations.ApplySyncChangesOperation, () => GetExtensionNameProperty());
            _request = request;
            _configurationService = configurationService;
        }

        private int MaxBatchSize
        {
            get { return maxBatchSize; }
            set { maxBatchSize = value; }
        }

        private int MaxFolderBatchSize
        {
            get { return maxFolderBatchSize; }
            set { maxFolderBatchSize = value; }
        }

        private ZalriVio.PowerShell.Configuration.IConfigurationService _configurationService
        {
            get { return configurationService; }
            set { configurationService = value; }
        }

        private FolderTreeSyncer.SyncRequest _request
        {
            get { return request; }
            set { request = value; }
        }

        public FolderTreeSyncer.SyncResult GetResult()
        {
            // Machines to remove become "Computers" descriptors keyed by name, so they share the
            // Remove list type with folder removals; CountAppliedChanges separates the two by
            // Table.
            var machinesToRemove = _request.MachinesToRemove.Select(machine => new ZalriVio.PowerShell.Configuration.ObjectDescriptor { Table = "Computers", NameOrPath = machine.Name }).ToList();
            // Concat order is the order in which ApplyChanges sends the batches. BuildBatches is
            // lazy, so the batches are built only as ApplyChanges enumerates them. For example,
            // 2500 machines to add become batches of 1000, 1000 and 500.
            var changeRequests = new List<ZalriVio.PowerShell.User.Cmdlets.BatchUpdate>()
                .Concat(BuildBatches(_request.FoldersToAdd, MaxFolderBatchSize, change => change.AddFolders))
                .Concat(BuildBatches(_request.MachinesToAdd, MaxBatchSize, change => change.AddComputers))
                .Concat(BuildBatches(_request.MachinesToMove, MaxBatchSize, change => change.Move))
                .Concat(BuildBatches(_request.MachinesToUpdate, MaxBatchSize, change => change.ComputerAddedViaSyncByExtensionId))
                .Concat(BuildBatches(machinesToRemove, MaxBatchSize, change => change.Remove))
                .Concat(BuildBatches(_request.FoldersToRemove, MaxFolderBatchSize, change => change.Remove));
            var chTemp = ApplyChanges(changeRequests);
            // The success flag only controls this debug message; the result is returned whether or
            // not any item failed.
            if (chTemp.Item1) _logger.LogDebug("Folder tree synchronizaion has been finished successfully.");
            List<ConfigurationChangeSet> o1 = chTemp.Item2;
            return new SyncResult
            {
                ChangeConfigurationResults = o1,
                AppliedCounts = CountAppliedChanges(o1),
            };
        }

        /// <summary>
        /// Each change set is charged against every kind of change. Kinds with zero requested items
        /// add nothing, because CountSucceeded floors each count at 0.
        /// </summary>
        internal static FolderSyncCounts CountAppliedChanges(IEnumerable<ConfigurationChangeSet> changeSets)
        {
            var counts = new FolderSyncCounts();
            foreach (var chRes in changeSets)
            {
                var req = chRes.Request;
                var batchRes = chRes.Result;
                // A Remove list can mix computer and folder descriptors, so each table is counted
                // separately.
                var computersToRemove = req.Remove.Count(descriptor => descriptor.Table == "Computers");
                var foldersToRemove = req.Remove.Count(descriptor => descriptor.Table == "Folders");
                counts.FoldersToAdd += CountSucceeded(req.AddFolders.Count, batchRes);
                counts.MachinesToAdd += CountSucceeded(req.AddComputers.Count, batchRes);
                counts.MachinesToMove += CountSucceeded(req.Move.Count, batchRes);
                counts.MachinesToUpdate += CountSucceeded(req.ComputerAddedViaSyncByExtensionId.Count, batchRes);
                counts.MachinesToRemove += CountSucceeded(computersToRemove, batchRes);
                counts.FoldersToRemove += CountSucceeded(foldersToRemove, batchRes);
            }
            return counts;
        }

        /// <summary>
        /// Returns 0 when the batch as a whole failed. Otherwise it returns requested minus the
        /// failed items in the whole batch, floored at 0. For example, 1000 requested with 3
        /// failures gives 997, while 0 requested with 3 failures gives 0, not -3.
        /// </summary>
        private static int CountSucceeded(int requested, ZalriVio.PowerShell.Configuration.BatchResult batchResult)
        {
            if (!batchResult.IsSuccess) return 0;
            var failedCount = batchResult.Items.Count(item => !item.IsSuccess);
            return Math.Max(0, requested - failedCount);
        }

        private (bool, List<ConfigurationChangeSet>) ApplyChanges(IEnumerable<ZalriVio.PowerShell.User.Cmdlets.BatchUpdate> batches)
        {
            var success = true;
            // ToList forces every batch to be sent before returning, so the captured success flag
            // is final when the tuple is built.
            var changeSets = batches.Select(batch =>
            {
                var change = batch.GetRequest();
                var res = _configurationService.ChangeConfiguration(change);
                // This query is deferred and runs twice, once for Count and once for the logging
                // loop.
                var failedItems = res.Items.Where(item => !item.IsSuccess);
                // Once any batch has a failed item, success stays false for the rest of the run.
                success = success && failedItems.Count() == 0;
                foreach (var failedItem in failedItems)
                {
                    var err = $"Action ({failedItem.ActionName}) on {failedItem.Subject} gave error {failedItem.ErrorDescription} {failedItem.ErrorCode}";
                    _logger.LogInfo(err);
                }

                return new ConfigurationChangeSet
                {
                    Request = change,
                    Result = res,
                };
            }).ToList();

            return (success, changeSets);
        }

        /// <summary>
        /// MoreLinq Batch yields chunks of at most batchSize items. requestFactory picks which list
        /// on the new request receives the chunk, so each batch carries only one kind of change.
        /// </summary>
        private IEnumerable<ZalriVio.PowerShell.User.Cmdlets.BatchUpdate> BuildBatches<T>(IEnumerable<T> items, int batchSize, Func<ZalriVio.PowerShell.Configuration.ChangeConfigurationRequest, List<T>> requestFactory)
        {
            return items.Batch(batchSize).Select(batchItems =>
            {
                var up = new ZalriVio.PowerShell.User.Cmdlets.BatchUpdate();
                // The request is obtained from the BatchUpdate and filled in place; the
                // BatchUpdate itself is what gets returned.
                var csf = up.GetRequest();
                requestFactory(csf).AddRange(batchItems);
                csf.WaitForComputerUpdate = true;
                csf.ValidateDomain = false;
                return up;
            });
        }

        /// <summary>
        /// Supplies the extension name from the request's config as a logger property, keyed by
        /// ExtensionNameKey.
        /// </summary>
        private KeyValuePair<string, string> GetExtensionNameProperty()
        {
            return new KeyValuePair<string, string>(CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.ExtensionInfo.ExtensionMetadata.ExtensionNameKey, _request.ExtensionConfig.ExtensionName);
        }

        public class SyncRequest
        {
            public List<ZalriVio.PowerShell.Configuration.AddFolderRequest> FoldersToAdd { get; set; }

            public List<ZalriVio.PowerShell.Configuration.ObjectDescriptor> FoldersToRemove { get; set; }

            public List<ZalriVio.PowerShell.Configuration.AddComputerRequest> MachinesToAdd { get; set; }

            public List<ZalriVio.PowerShell.Configuration.MoveRequest> MachinesToMove { get; set; }

            public List<ZalriVio.PowerShell.Configuration.UpdateAddedViaSyncByExtensionIdRequest> MachinesToUpdate { get; set; }

            /// <summary>
            /// Only each machine's Name is used, to build a "Computers" removal descriptor.
            /// </summary>
            public List<ZalriVio.PowerShell.Configuration.ComputerDetails> MachinesToRemove { get; set; }

            public CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config.FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }

        public class SyncResult
        {
            /// <summary>
            /// Holds one entry per batch sent, in send order, each pairing the request with the
            /// service result.
            /// </summary>
            public List<ConfigurationChangeSet> ChangeConfigurationResults { get; set; }

            public CalnoRix.ZalriVio.Client.FolderTreeSync.Models.FolderSyncCounts AppliedCounts { get; set; }
        }
    }
}
