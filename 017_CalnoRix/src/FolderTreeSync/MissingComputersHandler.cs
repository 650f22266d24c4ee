/*
 * Decides which machines that the caller reports as absent should really be removed, based on a
 * per-computer timestamp recording when each was first seen missing. GetResult walks the request's
 * candidates: one with no timestamp gets stamped with the current UTC time and is held back, and
 * one stamped longer ago than the configured threshold is returned for removal. It then clears the
 * timestamp on registered computers that are no longer candidates. All stamped and cleared items
 * go to the computers component in one submit. A dry-run request skips all of this and returns the
 * candidates unchanged.
 */
using ZalriVio.PowerShell.Configuration;
using CalnoRix.ZalriVio.Client;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;
using System.Linq;
using Utils = CalnoRix.ZalriVio.Client.FolderTreeSync.Utils;

namespace FolderTreeSync
{
    internal class MissingComputersHandler : IResultSource<MissingComputersHandler.SyncResult>
    {
        #region Fields (5)

        /// <summary>
        /// The extra key-value pair is produced by a lambda that reads the extension name from the
        /// request only when a message is logged, so it works even though the request is assigned
        /// after the logger in the constructor.
        /// </summary>
        private readonly IComponentLogger _loggerInInstructions;
        private SyncRequest _requestValue;
        private IComputersComponent _computersComponentValue;
        private readonly IRepositoryTree _foldersComponent;
        private readonly IStringListProvider _shouldMachineBeRemoved;
        #endregion Fields

        #region Constructors (1)

        public MissingComputersHandler(SyncRequest request, IComputersComponent computersComponent, IRepositoryTree foldersComponent, IStringListProvider shouldMachineBeRemoved)
        {
            _loggerInInstructions = new CommandLogger(ExtensionInfo.Namespace, SyncOperations.UpdateRemoveComputersListOperation, new Func<KeyValuePair<string, string>>[]
            {
                () => new KeyValuePair<string, string>(ExtensionInfo.ExtensionMetadata.ExtensionNameKey, _request.ExtensionConfig.ExtensionName)
            });
            _request = request;
            _computersComponent = computersComponent;
            _foldersComponent = foldersComponent;
            _shouldMachineBeRemoved = shouldMachineBeRemoved;
        }

        private SyncRequest _request
        {
            set
            {
                _requestValue = value;
            }
            get
            {
                return _requestValue;
            }
        }

        private IComputersComponent _computersComponent
        {
            set
            {
                _computersComponentValue = value;
            }
            get
            {
                return _computersComponentValue;
            }
        }
        #endregion Constructors

        #region Methods (6)

        /// <summary>
        /// Returns only candidates whose missing timestamp is already past the threshold, and
        /// persists every timestamp it sets or clears before returning.
        /// </summary>
        public SyncResult GetResult()
        {
            #region Dry run
            // In a dry run no timestamps are set or cleared and nothing is submitted, so the
            // candidate list is passed back as is.
            if (_request.TriggeredBy == ConnectionState2.DryRun)
            {
                return new SyncResult
                {
                    MachinesToRemove = _request.MachinesToRemove
                };
            }
            #endregion
            var machinesToRemove = new List<ComputerDetails>();
            var computerItemsToReset = new List<cuComputerTreeItem>();
            
            #region Remove stale machines
            foreach (var machineToRemove in _request.MachinesToRemove)
            {
                // Candidates are matched to stored computer items by comparing each item's name
                // with the candidate's FQDN.
                var computerInCu = _computersComponent.ComputerItems.FirstOrDefault(ce => Utils.RecordNameEqualsToName(ce.sName,machineToRemove.FQDN));

                // A machine missing for the first time is only stamped and never returned, so
                // removing a machine takes at least two non-dry runs.
                if (computerInCu.MissedInEucSinceDateTimeUtc == null)
                {//First time missing in EUC
                    computerInCu.MissedInEucSinceDateTimeUtc = DateTime.UtcNow;
                    computerItemsToReset.Add(computerInCu);
                    LogJobFingTimeMissingMachine(machineToRemove);
                    continue;
                }

                // A machine stamped earlier but still within the threshold gets no change and is
                // not returned.
                if (DoesExceedDeleteMachineThreshold(computerInCu.MissedInEucSinceDateTimeUtc.Value))
                {//Missing in EUC for longer than the threshold
                    machinesToRemove.Add(machineToRemove);
                    LogJobMachineToRemove(machineToRemove);
                    continue;
                }
            }
            #endregion

            #region Mark machines that are NOT missing anymore as "ok"
            // Only items whose folder-plus-name location is registered with the provider and that
            // carry a timestamp are checked; ToList takes a snapshot before the loop clears
            // timestamps on those items.
            foreach (var missingComputer in _computersComponent.ComputerItems.Where(c => _shouldMachineBeRemoved.IsRegistered(GetPakeLocation(c))).Where(i => i.MissedInEucSinceDateTimeUtc.HasValue).ToList())
            {
                if (!_request.MachinesToRemove.Any(c => Utils.RecordNameEqualsToName(c.FQDN, missingComputer.sName)))
                {
                    missingComputer.MissedInEucSinceDateTimeUtc = null;
                    computerItemsToReset.Add(missingComputer);
                    LogJobResetDeleteMachine(missingComputer);
                }
            }
            #endregion

            // Blocks until the asynchronous submit finishes; the stamped and cleared items go in
            // the second collection, with the other two collections empty and both flags false.
            _computersComponent.SubmitChanges(Enumerable.Empty<cuComputerTreeItem>(), computerItemsToReset, Enumerable.Empty<cuComputerTreeItem>(), false, false).GetAwaiter().GetResult();

            return new SyncResult
            {
                MachinesToRemove = machinesToRemove
            };
        }

        /// <summary>
        /// Looks up the parent folder by its GUID and appends the name after a backslash, so folder
        /// path A\B and name PC1 give A\B\PC1.
        /// </summary>
        private string GetPakeLocation(cuComputerTreeItem input)
        {
            return _foldersComponent.FindRecordByGuid(input.ParentGuid).Path + "\\" + input.sName;
        }

        private bool DoesExceedDeleteMachineThreshold(DateTime timeMachineIsMissing)
        {
            var timeMachineIsMissingSpan = DateTime.UtcNow - timeMachineIsMissing;
            var maxTimeMachineIsMissing = _request.ExtensionConfig.DeleteWhenNotAvailableMoreThan;

            // With no threshold configured, machines are never treated as expired, so GetResult
            // returns an empty list outside dry runs.
            if (maxTimeMachineIsMissing == null)
            {
                return false;
            }
            // The threshold itself counts as exceeded: with a seven-day threshold, a machine
            // stamped exactly seven days ago is returned for removal.
            return timeMachineIsMissingSpan >= maxTimeMachineIsMissing;
        }

        private void LogJobFingTimeMissingMachine(ComputerDetails missingComputer)
        {
            var message = "First time missing computer: Machine: " + missingComputer.Name +
                          ", Path: " + missingComputer.Path + ".";
            _loggerInInstructions.LogTrace(message);
        }

        private void LogJobMachineToRemove(ComputerDetails machineToRemove)
        {
            var message = "Computer to remove (absent): Machine: " + machineToRemove.Name +
                          ", Path: " + machineToRemove.Path + ".";
            _loggerInInstructions.LogTrace(message);
        }

        private void LogJobResetDeleteMachine(cuComputerTreeItem computerToReset)
        {
            var message = "Computer to reset (DeleteWhenNotAvailableMoreThan): Machine: " + computerToReset.sName +
                          ", Path: " + computerToReset.Path + ".";
            _loggerInInstructions.LogTrace(message);
        }
        #endregion Methods

        /// <summary>
        /// Input to the handler: the candidate machines, the extension settings that supply the
        /// threshold and name, and the trigger that selects dry-run behaviour.
        /// </summary>
        public class SyncRequest
        {
            #region Properties (4)

            public List<ComputerDetails> MachinesToRemove { get; set; }

            public FolderTreeExtensionConfig ExtensionConfig { get; set; }

            public string OrgName { get; set; }

            public ConnectionState2 TriggeredBy { get; set; }
            #endregion Properties
        }

        /// <summary>
        /// Holds the machines chosen for removal, or the unchanged candidates in a dry run.
        /// </summary>
        public class SyncResult
        {
            #region Properties (1)

            public List<ComputerDetails> MachinesToRemove { get; set; }

            #endregion Properties
        }
    }
}
