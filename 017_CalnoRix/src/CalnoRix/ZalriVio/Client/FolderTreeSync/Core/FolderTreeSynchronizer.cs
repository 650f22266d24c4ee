/*
 * Turns a folder-tree sync request into batched configuration changes and sends them one at a time
 * through the configuration service. GetResult builds batches for folder adds, computer adds,
 * moves, extension-id updates, computer removals and folder removals, in that order.
 * ApplyBatchUpdates then runs them, logs each failed item as a warning and collects every request
 * with its response. Folder lists are split into batches of at most 100, and the other lists into
 * batches of at most 1000.
 */
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.User.Cmdlets;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using System;
using ConfigurationChangeSet = FolderTreeSync.ConfigurationChangeSet;
using System.Collections.Generic;
using System.Linq;
using static MoreLinq.Extensions.BatchExtension;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Core
{
    class FolderTreeSynchronizer : BaseFolderTreeSynchronizer<FolderTreeSynchronizer.FolderTreeSynchronizerResult>
    {
        private readonly IExtensionLogger _log;
        private int MaxBatchSize = 1000;
        private int MaxFolderBatchSize = 100;
        private IConfigurationService _configurationService;
        public FolderTreeSynchronizer(FolderTreeSynchronizerRequest request, IConfigurationService configurationService)
        {
            _log = new ExtensionLogger(LoggingConstants.FolderTreeSyncLoggerName, LogComponents.FolderTreeSync, new Func<KeyValuePair<string, string>>[] { GetFilterByExtensionIdKey });
            _request = request;
            _configurationService = configurationService;
        }

        private FolderTreeSynchronizerRequest _request { get;set;}
        public override FolderTreeSynchronizerResult GetResult()
        {
            // Machines to remove become descriptors naming a row in the "Computers" table, so they
            // can go through the same Remove list that folder removals use.
            List<ObjectDescriptor> removeFromFoldersForConnector = _request.MachinesToRemove.Select(machineToRemove => new ObjectDescriptor() { 
                Table = "Computers",
                NameOrPath = machineToRemove.Name
            }).ToList();
            // Concat and Batch are lazy, so no request is built until ApplyBatchUpdates enumerates
            // them. For example, 2500 machines to add give batches of 1000, 1000 and 500, which
            // means three requests, and 250 folders give batches of 100, 100 and 50. Every request
            // list must be non-null, and an empty list adds no batches.
            IEnumerable<BatchUpdate> batchedUpdates = Enumerable.Empty<BatchUpdate>()
                .Concat(CreateBatchUpdates(_request.FoldersToAdd, MaxFolderBatchSize, request => request.AddFolders))
                .Concat(CreateBatchUpdates(_request.MachinesToAdd, MaxBatchSize, request => request.AddComputers))
                .Concat(CreateBatchUpdates(_request.MachinesToMove, MaxBatchSize, request => request.Move))
                .Concat(CreateBatchUpdates(_request.MachinesToUpdate, MaxBatchSize, request => request.ComputerAddedViaSyncByExtensionId))
                .Concat(CreateBatchUpdates(removeFromFoldersForConnector, MaxBatchSize, request => request.Remove))
                .Concat(CreateBatchUpdates(_request.FoldersToRemove, MaxFolderBatchSize, request => request.Remove));

            // A failed batch does not stop later ones, and the results are returned whether or not
            // all batches succeeded.
            var (isSuccess, results) = ApplyBatchUpdates(batchedUpdates);

            if (isSuccess)
            {
                _log.Info("Folder tree synchronizaion has been finished successfully.");
            }

            return new FolderTreeSynchronizerResult() {
                ChangeConfigurationResults = results
            };
        }

        private (bool IsSuccess, List<ConfigurationChangeSet> Results) ApplyBatchUpdates(IEnumerable<BatchUpdate> batchUpdates)
        {
            bool isSuccess = true;
            // The lambda updates the captured isSuccess flag. The flag is only complete because
            // ToList forces every batch to run before the return below.
            var results = batchUpdates.Select(batchUpdate =>
            {
                // Generate the request
                var request = batchUpdate.GetRequest();
                var response = _configurationService.ChangeConfiguration(request);
                // Any item that was not successful makes the overall outcome false. The items are
                // still recorded in the change set.
                var errors = response.Items.Where(item => !item.IsSuccess);
                isSuccess = isSuccess && errors.Count() == 0;
                foreach (var error in errors)
                {
                    var log = $"Action ({error.ActionName}) on {error.Subject} gave error {error.ErrorDescription} {error.ErrorCode}";
                    _log.Warn(log);
                }

                var idk = new ConfigurationChangeSet()
                {
                    Request = request,
                    Result = response
                };
                
                return idk;
            }).ToList();

            return (isSuccess, results);
        }

        /// <summary>
        /// Each batch gets a fresh BatchUpdate, and the chosen list on the request from its
        /// GetRequest is filled. ApplyBatchUpdates calls GetRequest again to send that batch.
        /// </summary>
        private IEnumerable<BatchUpdate> CreateBatchUpdates<TRequest>(IEnumerable<TRequest> objectsToInsert, int batchSize,
            Func<ChangeConfigurationRequest, List<TRequest>> GetRequestObjectGroupFromRequest)
        => objectsToInsert.Batch(batchSize).Select(objects =>
        {
            var creator = new BatchUpdate();
            var request = creator.GetRequest();
            GetRequestObjectGroupFromRequest(request).AddRange(objects);
            // Every batch request gets these same two flags, whatever kind of change it carries.
            request.WaitForComputerUpdate = true;
            request.ValidateDomain = false;
            return creator;
        });

        /// <summary>
        /// Supplies the extension name under the ExtensionId filter key for this synchronizer's log
        /// entries.
        /// </summary>
        private KeyValuePair<string, string> GetFilterByExtensionIdKey() => new KeyValuePair<string, string>(LoggingConstants.FilterKeyNames.ExtensionId, _request.ExtensionConfig.ExtensionName);

        public class FolderTreeSynchronizerRequest
        {
            public List<AddFolderRequest> FoldersToAdd { get; set; }
            public List<ObjectDescriptor> FoldersToRemove { get; set; }
            public List<AddComputerRequest> MachinesToAdd { get; set; }
            public List<MoveRequest> MachinesToMove { get; set; }
            public List<UpdateAddedViaSyncByExtensionIdRequest> MachinesToUpdate { get; set; }
            public List<ComputerDetails> MachinesToRemove { get; set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }


        public class FolderTreeSynchronizerResult
        {
            /// <summary>
            /// Holds one entry per batch, in the order the batches were sent.
            /// </summary>
            public List<ConfigurationChangeSet> ChangeConfigurationResults { get; set; }
        }
    }
}
