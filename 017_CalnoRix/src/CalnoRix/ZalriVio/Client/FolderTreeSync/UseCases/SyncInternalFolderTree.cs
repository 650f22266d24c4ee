/*
 * Applies a folder-tree sync plan through IConfigurationService in batches and totals how many
 * changes took effect. GetResult splits each kind of change into batches with GetBatchCollection
 * and joins them in a fixed order: folder adds, machine adds, moves, updates, machine removals,
 * then folder removals. GetChangeConfigurationResults sends the batches one at a time in that
 * order, logs failed items and pairs each request with its result. GetAppliedCounts then turns
 * those pairs into per-kind success counts.
 */
using System;
using ConfigurationChangeSet = FolderTreeSync.ConfigurationChangeSet;
using System.Collections.Generic;
using System.Linq;
using static MoreLinq.Extensions.BatchExtension;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.User.Cmdlets;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.UseCases
{
    internal class SyncInternalFolderTree : IBusinessProcess<SyncInternalFolderTree.Result>
    {
        private readonly IProcessLogger Logger;

        public SyncInternalFolderTree(Request request, IConfigurationService configurationService)
        {
            Logger = new ProcessLogger(LogConstants.Category, ProcessNames.SyncInternalFolderTree,
                new Func<KeyValuePair<string, string>>[] { GetLogContext });
            _request = request;
            _configurationService = configurationService;
        }

        /// <summary>
        /// These are item limits per request: 2500 machines to add become batches of 1000, 1000 and
        /// 500, and folder lists are cut into batches of 100.
        /// </summary>
        private int MaxBatchSize { get; set; } = 1000;
        private int MaxFolderBatchSize { get; set; } = 100;
        private IConfigurationService _configurationService { get; set; }
        private Request _request { get; set; }
        public Result GetResult()
        {
            // Machines to remove are turned into descriptors with Table "Computers". They then
            // share the Remove list with folder removals, and GetAppliedCounts tells the two apart
            // by Table.
            var removeMachinesWithDescriptors = _request.MachinesToRemove.Select(x => new ObjectDescriptor()
            {
                Table = "Computers",
                NameOrPath = x.Name
            }).ToList();

            // Concat is lazy, so nothing is sent here, and the order of the chain is the order of
            // the requests to the service. An empty list adds no batches.
            var batchUpdates = GetBatchCollection(_request.FoldersToAdd, MaxFolderBatchSize, (request) => request.AddFolders)
                .Concat(GetBatchCollection(_request.MachinesToAdd, MaxBatchSize, (request) => request.AddComputers))
                .Concat(GetBatchCollection(_request.MachinesToMove, MaxBatchSize, (request) => request.Move))
                .Concat(GetBatchCollection(_request.MachinesToUpdate, MaxBatchSize, (request) => request.ComputerAddedViaSyncByExtensionId))
                .Concat(GetBatchCollection(removeMachinesWithDescriptors, MaxBatchSize, (request) => request.Remove))
                .Concat(GetBatchCollection(_request.FoldersToRemove, MaxFolderBatchSize, (request) => request.Remove));

            // isFullSuccess is only valid after the list inside this call has been built, because
            // the lambdas that set it run during that enumeration.
            var (isFullSuccess, changeConfigurationResults) = GetChangeConfigurationResults(batchUpdates);

            if (isFullSuccess)
            {
                Logger.LogInfo("Folder tree synchronizaion has been finished successfully.");
            }

            return new Result
            {
                ChangeConfigurationResults = changeConfigurationResults,
                AppliedCounts = GetAppliedCounts(changeConfigurationResults)
            };
        }

        /// <summary>
        /// Folder removals are counted only when their descriptors carry Table "Folders". Failed
        /// batches add nothing.
        /// </summary>
        internal static FolderSyncCounts GetAppliedCounts(IEnumerable<ConfigurationChangeSet> results)
        {
            var counts = new FolderSyncCounts();

            foreach (var batch in results)
            {
                var request = batch.Request;
                var result = batch.Result;
                var computersToRemoveCount = request.Remove.Count(x => x.Table == "Computers");
                var folderToRemoveCount = request.Remove.Count(x => x.Table == "Folders");
                counts.FoldersToAdd += GetIfSuccess(request.AddFolders.Count, result);
                counts.MachinesToAdd += GetIfSuccess(request.AddComputers.Count, result);
                counts.MachinesToMove += GetIfSuccess(request.Move.Count, result);
                counts.MachinesToUpdate += GetIfSuccess(request.ComputerAddedViaSyncByExtensionId.Count, result);
                counts.MachinesToRemove += GetIfSuccess(computersToRemoveCount, result);
                counts.FoldersToRemove += GetIfSuccess(folderToRemoveCount, result);
            }

            return counts;
        }
        
        /// <summary>
        /// Failed items are counted over the whole batch result and subtracted from totalCount. A
        /// batch built here fills one list, so for its other lists 0 - 3 failures gives -3, which
        /// is clamped to 0. A successful batch of 1000 adds with 3 failed items gives 997.
        /// </summary>
        private static int GetIfSuccess(int totalCount, BatchResult result)
        {
            if (!result.IsSuccess)
            {
                return 0;
            }

            var errorCount = result.Items.Count(x => !x.IsSuccess);
            var successCount = totalCount - errorCount;
            return Math.Max(0, successCount);
        }

        private (bool isFullSuccess, List<ConfigurationChangeSet> changeConfigurationResults) GetChangeConfigurationResults(IEnumerable<BatchUpdate> batchUpdates)
        {
            var isFullSuccess = true;
            // Each call to ChangeConfiguration runs once during ToList, in the batch order.
            var results = batchUpdates
                .Select(batchUpdate =>
                {
                    var request = batchUpdate.GetRequest();
                    var result = _configurationService.ChangeConfiguration(request);
                    var errors = result.Items.Where(x => !x.IsSuccess);
                    // One batch with any failed item clears the flag for the whole run, and that
                    // also stops the success log line.
                    isFullSuccess = isFullSuccess && errors.Count() == 0;

                    foreach (var error in errors)
                    {
                        var message = $"Action ({error.ActionName}) on {error.Subject} gave error {error.ErrorDescription} {error.ErrorCode}";
                        Logger.LogError(message);
                    }

                    return new ConfigurationChangeSet
                    {
                        Request = request,
                        Result = result
                    };
                })
                .ToList();
            return (isFullSuccess, results);
        }

        /// <summary>
        /// Batch cuts the data into chunks of at most batchSize, with a smaller last chunk. func
        /// picks which list of the new request receives the chunk. Each request waits for computer
        /// updates and skips domain validation.
        /// </summary>
        private IEnumerable<BatchUpdate> GetBatchCollection<T>(IEnumerable<T> data, int batchSize, Func<ChangeConfigurationRequest, List<T>> func)
        {
            return data.Batch(batchSize)
                .Select(x =>
                {
                    var updateBatch = new BatchUpdate();
                    var request = updateBatch.GetRequest();
                    func(request).AddRange(x);

                    request.WaitForComputerUpdate = true;
                    request.ValidateDomain = false;

                    return updateBatch;
                });
        }

        /// <summary>
        /// Reads the extension name from _request at call time, so the delegate given in the
        /// constructor works even though _request is set after the logger.
        /// </summary>
        private KeyValuePair<string, string> GetLogContext()
        {
            return new KeyValuePair<string, string>(LogConstants.LogKeys.ExternalExtensionName, _request.ExtensionConfig.ExtensionName);
        }
        public class Request
        {
            public List<AddFolderRequest> FoldersToAdd { get; set; }
            public List<ObjectDescriptor> FoldersToRemove { get; set; }
            public List<AddComputerRequest> MachinesToAdd { get; set; }
            public List<MoveRequest> MachinesToMove { get; set; }
            public List<UpdateAddedViaSyncByExtensionIdRequest> MachinesToUpdate { get; set; }
            public List<ComputerDetails> MachinesToRemove { get; set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }

        public class Result
        {
            public List<ConfigurationChangeSet> ChangeConfigurationResults { get; set; }
            public FolderSyncCounts AppliedCounts { get; set; }
        }
    }
}
