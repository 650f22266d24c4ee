/*
 * Deduplicates machine detail records by machine name. For each name it keeps the record that a
 * predicate, chosen by extension type, prefers based on its parent folder type. GetResult looks up
 * the predicate by the config's connection folder type. When no predicate exists, it logs a debug
 * message and returns the input list unchanged. The logger built in the constructor adds the
 * extension name through a callback that reads the stored request.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal class PrecedenceFilter : IResultSource<PrecedenceFilter.FilterResult>
    {
        private readonly IComponentLogger _tracer;

        /// <summary>
        /// Keys are matched against ConnectionFolderType. XenDesktop7 and MCSXenDesktop prefer
        /// records whose parent folder is Unknown, and MsRds prefers ApplicationGroup.
        /// </summary>
        private readonly Dictionary<ExtensionTypes, Func<MachineDetails, bool>> _filteringFunctionToConnectionTypes = new Dictionary<ExtensionTypes, Func<MachineDetails, bool>>
        {
            [ExtensionTypes.XenDesktop7] = details => details.XDParentFolderType == XDFolderTypes.Unknown,
            [ExtensionTypes.MsRds] = details => details.XDParentFolderType == XDFolderTypes.ApplicationGroup,
            [ExtensionTypes.MCSXenDesktop] = details=> details.XDParentFolderType== XDFolderTypes.Unknown
        };

        private FilterRequest _request;

        public PrecedenceFilter(FilterRequest request)
        {
            _tracer = new CommandLogger(
                ExtensionInfo.Namespace,
                SyncOperations.ApplyPrecedenceFilterOperation,
                new Func<KeyValuePair<string, string>>[] { PrecedenceHandlerPropertiesBuilder });
            _request = request;
        }

        public FilterResult GetResult()
        {
            if (!_filteringFunctionToConnectionTypes.TryGetValue(_request.ExtensionConfig.ConnectionFolderType, out var computationMethod))
            {
                LogPrecedenceNotAppliedForExtension(_request.ExtensionConfig.ConnectionType);
                // This path returns the caller's own list with any duplicate names left in place.
                return new FilterResult() { FilteredMachineDetailsRecords = _request.MachineDetailsRecords };
            }

            var distinctMachines = new Dictionary<string, (MachineDetails Details, bool isMatching)>();

            foreach (var nextMachineDetails in _request.MachineDetailsRecords)
            {
                // A record replaces the stored one for its name unless the stored one already
                // matches, so the first matching record wins and otherwise the last one seen wins.
                // For example, A(no), A(yes), A(yes) keeps the second record, and A(no), A(no)
                // also keeps the second.
                if (!distinctMachines.TryGetValue(nextMachineDetails.sName, out var tuple) || !tuple.isMatching)
                {
                    var isMatchingXdTypeFilter = computationMethod(nextMachineDetails);
                    distinctMachines[nextMachineDetails.sName] = (nextMachineDetails, isMatchingXdTypeFilter);
                }
            }

            // The result holds exactly one record per distinct sName.
            var filteredMachines = distinctMachines.Values.Select(p => p.Details).ToList();
            return new FilterResult() { FilteredMachineDetailsRecords = filteredMachines };
        }

        private void LogPrecedenceNotAppliedForExtension(eItemType connectionType)
        {
            var messageAboutPrecedenceNotDefinedForOrchestrationConnection = $"Connection '{connectionType}' does not define any prioritization. The precedence has not been applied.'";
            _tracer.LogDebug(messageAboutPrecedenceNotDefinedForOrchestrationConnection);
        }

        private KeyValuePair<string, string> PrecedenceHandlerPropertiesBuilder()
        {
            // Gives the logger its extension-name property, read from _request, which the
            // constructor assigns after creating the logger.
            return new KeyValuePair<string, string>(ExtensionInfo.ExtensionMetadata.ExtensionNameKey, _request.ExtensionConfig.ExtensionName);
        }

        /// <summary>
        /// The setters are internal, so only code in this assembly can fill a request.
        /// </summary>
        public class FilterRequest
        {
            public List<MachineDetails> MachineDetailsRecords { get; internal set; }

            public FolderTreeExtensionConfig ExtensionConfig { get; internal set; }
        }

        public class FilterResult
        {
            public List<MachineDetails> FilteredMachineDetailsRecords { get; set; }
        }
    }
}
