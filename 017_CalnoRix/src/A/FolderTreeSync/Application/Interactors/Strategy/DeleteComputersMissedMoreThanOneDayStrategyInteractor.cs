/*
 * Decides which machines reported as missing should really be deleted, using a per-machine
 * "missing since" UTC timestamp held on the stored computer items. A console-triggered run returns
 * the requested list unchanged. Other runs stamp machines on their first absence and remove them
 * only after the configured DeleteWhenNotAvailableMoreThan span has elapsed. They also clear
 * stamps on machines that are present again. All timestamp changes are written back in a single
 * SubmitChanges call before the result is returned.
 */
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A.FolderTreeSync.Application.Interactors.Strategy
{
    internal class DeleteComputersMissedMoreThanOneDayStrategyInteractor : IPAInteractor<DeleteComputersMissedMoreThanOneDayStrategyInteractor.InteractorResult>
    {
        private readonly PALogContext _logContext;
        private InteractorRequest _request { get; set; }
        private IComputersComponent _computersComponent { get; set; }
        private readonly IRepositoryTree _repositoryTree;
        private readonly ISecondaryQueryFactory _XDSecondaryQueryFactory;

        public DeleteComputersMissedMoreThanOneDayStrategyInteractor(InteractorRequest request
            , IComputersComponent computersComponent
            , IRepositoryTree repositoryTree
            , ISecondaryQueryFactory XDSecondaryQueryFactory)
        {
            _logContext = new PALogContext(FolderTreeSyncLogConstants.Products.OnPremConnector, FolderTreeSyncLogConstants.Scenarios.DeleteComputersMissedMoreThanOneDayStrategy, () => new KeyValuePair<string, string>(FolderTreeSyncLogConstants.Common.ExtensionType, _request.ExtensionConfig.ExtensionName));
            _request = request;
            _computersComponent = computersComponent;
            _repositoryTree = repositoryTree;
            _XDSecondaryQueryFactory = XDSecondaryQueryFactory;
        }

        public InteractorResult GetResult()
        {
            // A console-triggered run skips the grace period and writes nothing to the store.
            if (_request.TriggeredBy == TriggeredByEnum.Console)
            {
                return new InteractorResult
                {
                    MachinesToRemove = _request.MachinesToRemove
                };
            }

            var machinesToRemove = new List<ComputerDetails>();
            var machinesChanged = new List<cuComputerTreeItem>();

            foreach (var machine in _request.MachinesToRemove)
            {
                // Matches the stored item to the reported machine by comparing its record name
                // with the FQDN.
                var machineInDb = _computersComponent.ComputerItems.FirstOrDefault(it => Utils.RecordNameEqualsToName(it.sName, machine.FQDN));

                // First time machine absent
                if (machineInDb.MissedInEucSinceDateTimeUtc == null)
                {
                    machineInDb.MissedInEucSinceDateTimeUtc = DateTime.UtcNow;
                    machinesChanged.Add(machineInDb);
                    LogFirstTimeMachineMissing(machine);
                    continue;
                }

                // The configured absence period has elapsed and the machine is absent - needs to be removed
                if (CheckIfShouldRemoveMachine(machineInDb.MissedInEucSinceDateTimeUtc.Value))
                {
                    machinesToRemove.Add(machine);
                    LogMachineToRemove(machine);
                }
            }

            // Computers exists and available again, should reset its counter
            var machinesToReset = _computersComponent.ComputerItems
                .Where(it => _XDSecondaryQueryFactory.CanCreate(GetPath(it)))
                .Where(it => it.MissedInEucSinceDateTimeUtc.HasValue)
                .ToList();

            foreach (var machine in machinesToReset)
            {
                // A machine still listed as missing keeps its stamp; otherwise it is present again
                // and its absence clock restarts.
                if (!_request.MachinesToRemove.Any(it => Utils.RecordNameEqualsToName(it.FQDN, machine.sName)))
                {
                    machine.MissedInEucSinceDateTimeUtc = null;
                    machinesChanged.Add(machine);
                    LogMachineToReset(machine);
                }
            }

            // Changed items go in the second collection, with empty first and third collections
            // and two false flags. The call is awaited synchronously, so the stamps are written
            // before the result is returned.
            _computersComponent.SubmitChanges(Enumerable.Empty<cuComputerTreeItem>(), machinesChanged, Enumerable.Empty<cuComputerTreeItem>(), false, false).GetAwaiter().GetResult();

            return new InteractorResult
            {
                MachinesToRemove = machinesToRemove
            };
        }

        /// <summary>
        /// Joins the parent record's path and the machine name with a backslash, for example
        /// "Root\Folder" and "PC1" give "Root\Folder\PC1".
        /// </summary>
        private string GetPath(cuComputerTreeItem machine)
        {
            return _repositoryTree
                .FindRecordByGuid(machine.ParentGuid)
                .Path + "\\" + machine.sName;
        }

        /// <summary>
        /// Returns false when no span is configured, so stamped machines are then never removed.
        /// </summary>
        private bool CheckIfShouldRemoveMachine(DateTime dateTime)
        {
            var absenceLocalTime = DateTime.UtcNow - dateTime;

            if (!_request.ExtensionConfig.DeleteWhenNotAvailableMoreThan.HasValue)
            {
                return false;
            }

            // The comparison is inclusive: an absence exactly equal to the configured span already
            // triggers deletion.
            var shouldDelete = absenceLocalTime >= _request.ExtensionConfig.DeleteWhenNotAvailableMoreThan.Value;

            return shouldDelete;
        }

        private void LogFirstTimeMachineMissing(ComputerDetails detail)
        {
            var message = "First time missing computer: Machine: " + detail.Name + ", Path: " + detail.Path + ".";
            _logContext.Info(message);
        }

        private void LogMachineToRemove(ComputerDetails detail)
        {
            var message = "Computer to remove (absent): Machine: " + detail.Name + ", Path: " + detail.Path + ".";
            _logContext.Info(message);
        }

        private void LogMachineToReset(cuComputerTreeItem detail)
        {
            var message = "Computer to reset (DeleteWhenNotAvailableMoreThan): Machine: " + detail.sName + ", Path: " + detail.Path + ".";
            _logContext.Info(message);
        }

        public class InteractorRequest
        {
            /// <summary>
            /// Holds the machines reported as absent. The result's list of the same name holds only
            /// those whose grace period has run out.
            /// </summary>
            public List<ComputerDetails> MachinesToRemove { get; set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
            public string OrgName { get; set; }
            public TriggeredByEnum TriggeredBy { get; set; }
        }

        public class InteractorResult
        {
            public InteractorResult()
            {
            }

            public List<ComputerDetails> MachinesToRemove { get; set; }
        }
    }
}
