/*
 * Removes duplicate machine records that share a name, keeping the record the current extension
 * type marks as preferred. The constructor builds one predicate per supported extension type, and
 * GetResult picks a predicate using the request's ConnectionFolderType. Records are then folded
 * into a dictionary keyed by sName. If no predicate matches, a warning is logged and the input
 * list is returned untouched.
 */
using ZalriVio.Common.Enums;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using System.Collections.Generic;
using System.Linq;

namespace A.FolderTreeSync.Application.Interactors.Prioritization
{
    internal class MachineDetailsPrioritizationInteractor : IPAInteractor<MachineDetailsPrioritizationInteractor.InteractorResult>
    {
        /// <summary>
        /// Predicates that decide whether a record takes precedence over others with the same name.
        /// CitrixOnPrem and CitrixDaaS prefer a parent folder type of 0, and CitrixVAD prefers
        /// XDFolderTypes.Machines.
        /// </summary>
        private readonly Dictionary<ExtensionTypes, System.Func<MachineDetails, bool>> _filterStrategiesByExtensionType;
        private readonly PALogContext _logContext;

        public MachineDetailsPrioritizationInteractor(InteractorRequest request)
        {
            _filterStrategiesByExtensionType = new Dictionary<ExtensionTypes, System.Func<MachineDetails, bool>>
            {
                { ExtensionTypes.CitrixOnPrem, machineDetails => machineDetails.XDParentFolderType == 0 },
                { ExtensionTypes.CitrixVAD, machineDetails => machineDetails.XDParentFolderType == XDFolderTypes.Machines },
                { ExtensionTypes.CitrixDaaS, machineDetails => machineDetails.XDParentFolderType == 0 },
            };
            // The lambda reads _request only when a log entry is written, so assigning _request on
            // the next line still gives it the extension name.
            _logContext = new PALogContext(FolderTreeSyncLogConstants.Products.OnPremConnector, FolderTreeSyncLogConstants.Scenarios.FilterMachinesOnXDConsole, () => new KeyValuePair<string, string>(FolderTreeSyncLogConstants.Common.ExtensionType, _request.ExtensionConfig.ExtensionName));
            _request = request;
        }

        private InteractorRequest _request { get; set; }

        public InteractorResult GetResult()
        {
            System.Func<MachineDetails, bool> filterStrategy;

            // The predicate is looked up by ConnectionFolderType, but the warning reports
            // ConnectionType; on a miss, duplicates pass through unfiltered.
            if (!_filterStrategiesByExtensionType
                .TryGetValue(_request.ExtensionConfig.ConnectionFolderType, out filterStrategy))
            {
                LogLackOfPropertyInConnectionType(_request.ExtensionConfig.ConnectionType);
                return new InteractorResult
                {
                    FilteredMachineDetailsRecords = _request.MachineDetailsRecords,
                };
            }

            // Uses the default string comparer, so names that differ only in case stay separate
            // entries, and a null sName would throw.
            var uniqueMachineDetails = new Dictionary<string, (MachineDetails MachineDetails, bool HasPrioritized)>();

            foreach (var item in _request.MachineDetailsRecords)
            {
                // A stored record is replaced only while it lacks priority, so the first preferred
                // record wins. For A(not), A(preferred), A(not), the second replaces the first and
                // the third is ignored. If no record is preferred, the last one is kept.
                if (!uniqueMachineDetails.TryGetValue(item.sName, out var existingItem) || !existingItem.HasPrioritized)
                {
                    var hasPriority = filterStrategy(item);
                    uniqueMachineDetails[item.sName] = (item, hasPriority);
                }
            }

            // The priority flag is dropped, and one record per name remains.
            var result = uniqueMachineDetails.Values.Select(m => m.MachineDetails).ToList();

            return new InteractorResult
            {
                FilteredMachineDetailsRecords = result
            };
        }

        private void LogLackOfPropertyInConnectionType(CalnoRix.ZalriVio.Client.eItemType foldersType)
        {
            var message = $"Connection '{foldersType}' does not define any prioritization. The precedence has not been applied.'";
            _logContext.Warn(message);
        }

        /// <summary>
        /// The setters are internal, so only code in this assembly can fill the request.
        /// </summary>
        public class InteractorRequest
        {
            public List<MachineDetails> MachineDetailsRecords { get; internal set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; internal set; }
        }

        public class InteractorResult
        {
            public InteractorResult()
            {
            }

            public List<MachineDetails> FilteredMachineDetailsRecords { get; set; }
        }
    }
}
