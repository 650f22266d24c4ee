/*
 * Turns a sync plan of folder and machine changes into batched configuration change requests,
 * sends them one after another through the configuration service, and collects each request with
 * its result. Batches are built in a fixed order: folders added, machines added, moved and
 * updated, then machines removed, then folders removed. Processing keeps a shared success flag and
 * logs every failed item. A completion message is logged only if no item failed.
 */
using ZalriVio.PowerShell.Configuration;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using static MoreLinq.Extensions.BatchExtension;
using ZalriVio.PowerShell.User.Cmdlets;


namespace A
{
    internal class ZAP : FVP<ZAP.CAP>
    {
        /// <summary>
        /// Machine lists are split into chunks of at most this size. Folder lists use the smaller
        /// limit below.
        /// </summary>
        private int MaxBatchSize { get; set; } = 1000;
        private int MaxFolderBatchSize { get; set; } = 100;

        private readonly NVP _logger;
        private IConfigurationService _configurationService { get; set; }

        private MAP _request { get; set; }

        public ZAP(MAP request, IConfigurationService configurationService)
        {
            _logger = new QVP(XVP.P,
                          WVP.Q,
                          new Func<KeyValuePair<string, string>>[] { ExtensionNameProperty });
            _request = request;
            _configurationService = configurationService;
        }

        public CAP GetResult()
        {
            // Machines to remove become descriptors for the Computers table by name, so they can
            // use the same Remove list as folders while still going out in their own batches.
            var machinesToRemove = _request.MachinesToRemove.Select(x => new ObjectDescriptor() { Table = "Computers", NameOrPath = x.Name }).ToList();

            // Nothing is sent here: the sequence is lazy, and each batch is created only when
            // ProcessBatches enumerates it. Each list is chunked separately, so 2500 machines to
            // add give batches of 1000, 1000 and 500, and an empty list gives none.
            var batches = Enumerable.Empty<BatchUpdate>()
                .Concat(AddItems(_request.FoldersToAdd, MaxFolderBatchSize, request => request.AddFolders))
                .Concat(AddItems(_request.MachinesToAdd, MaxBatchSize, request => request.AddComputers))
                .Concat(AddItems(_request.MachinesToMove, MaxBatchSize, request => request.Move))
                .Concat(AddItems(_request.MachinesToUpdate, MaxBatchSize, request => request.ComputerAddedViaSyncByExtensionId))
                .Concat(AddItems(machinesToRemove, MaxBatchSize, request => request.Remove))
                .Concat(AddItems(_request.FoldersToRemove, MaxFolderBatchSize, request => request.Remove));

            var (AllItemsSucceeded, changeConfigurationResults) = ProcessBatches(batches);

            if (AllItemsSucceeded)
                _logger.S("Folder tree synchronizaion has been finished successfully.");

            var result = new CAP() { ChangeConfigurationResults = changeConfigurationResults };
            return result;
        }

        private (bool AllItemsSucceeded, List<UAP> changeConfigurationResults) ProcessBatches(IEnumerable<BatchUpdate> batches)
        {
            var allItemsSucceeded = true;
            // The lambda updates allItemsSucceeded as a captured local. ToList forces every batch
            // to be sent before the flag is returned, so the flag covers all batches.
            var changeConfigurationResults = batches.Select(batchesItem =>
            {
                var request = batchesItem.GetRequest();
                var changeConfigurationResult = _configurationService.ChangeConfiguration(request);

                // errors is a lazy filter, evaluated once by Count and again by the loop below.
                var errors = changeConfigurationResult.Items.Where(item => !item.IsSuccess);
                allItemsSucceeded = allItemsSucceeded && errors.Count() == 0;
                foreach (var item in errors)
                {
                    var message = $"Action ({item.ActionName}) on {item.Subject} gave error {item.ErrorDescription} {item.ErrorCode}";
                    _logger.U(message);
                }
                var result = new UAP() { Request = request, Result = changeConfigurationResult };
                return result;
            }).ToList();

            return (allItemsSucceeded, changeConfigurationResults);
        }

        private IEnumerable<BatchUpdate> AddItems<T>(IEnumerable<T> items, int batchSize, Func<ChangeConfigurationRequest, List<T>> getList)
        {
            var batches = items.Batch(batchSize).Select(batch =>
            {
                var batchUpdate = new BatchUpdate();
                // Items are appended to the list chosen by getList on this batch's request, and
                // every batch gets the same two flags. ProcessBatches later calls GetRequest again
                // and sends what it returns.
                var request = batchUpdate.GetRequest();
                getList(request).AddRange(batch);
                request.WaitForComputerUpdate = true;
                request.ValidateDomain = false;
                return batchUpdate;
            });
            return batches;
        }

        private KeyValuePair<string, string> ExtensionNameProperty()
        {
            return new KeyValuePair<string, string>(XVP.KVP.J, _request.ExtensionConfig.ExtensionName);
        }

        public class MAP
        {
            public List<AddFolderRequest> FoldersToAdd { get; set; }
            public List<ObjectDescriptor> FoldersToRemove { get; set; }

            public List<AddComputerRequest> MachinesToAdd { get; set; }
            public List<MoveRequest> MachinesToMove { get; set; }
            public List<UpdateAddedViaSyncByExtensionIdRequest> MachinesToUpdate { get; set; }
            public List<ComputerDetails> MachinesToRemove { get; set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }

        public class CAP
        {
            public List<UAP> ChangeConfigurationResults { get; set; }
        }
    }
}
