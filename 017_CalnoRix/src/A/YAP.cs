/*
 * Reduces a list of machine records to one record per machine name, using a per-extension test to
 * decide which duplicate wins. The test is looked up from the request's extension config. When
 * none is found, a message is logged and the input list is returned as is. Otherwise records are
 * visited in order, and a later duplicate can only replace an earlier one that the test did not
 * match.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    internal class YAP : FVP<YAP.HAP>
    {
        /// <summary>
        /// Maps each extension type to the test that marks a record as preferred: a record whose
        /// parent folder type matches is kept over other records with the same name.
        /// </summary>
        private readonly Dictionary<ExtensionTypes, System.Func<MachineDetails, bool>> _machinesRemoveFilterTable =
            new Dictionary<ExtensionTypes, System.Func<MachineDetails, bool>>()
            {
                { ExtensionTypes.XenDesktop, machine => machine.XDParentFolderType == XDFolderTypes.DeliveryGroup },
                { ExtensionTypes.ObviNex, machine => machine.XDParentFolderType == XDFolderTypes.CloudDeliveryGroup },
                { ExtensionTypes.CitrixDaaS, machine => machine.XDParentFolderType == XDFolderTypes.DeliveryGroup },
            };

        private readonly NVP _logger;

        public YAP(IAP request)
        {
            _logger = new QVP(XVP.P,
                          WVP.S,
                          new System.Func<KeyValuePair<string, string>>[] { ExtensionNameProperty });
            _request = request;
        }

        private IAP _request { get; set; }

        public HAP GetResult()
        {
            // The table is keyed by the config's ConnectionFolderType. A value with no entry skips
            // deduplication, so duplicate names pass through unchanged.
            if (!_machinesRemoveFilterTable.TryGetValue(key: _request.ExtensionConfig.ConnectionFolderType, value: out System.Func<MachineDetails, bool> remove))
            {
                LogPrioritizationMissing(_request.ExtensionConfig.ConnectionType);
                return new HAP() { FilteredMachineDetailsRecords = _request.MachineDetailsRecords };
            }

            var selectedRecords = new Dictionary<string, (MachineDetails Details, bool IsFiltered)>();

            foreach (var item in _request.MachineDetailsRecords)
            {
                // A stored record is overwritten only if it did not match the test. Under
                // XenDesktop, take A (other folder), A (DeliveryGroup), A (other folder): the
                // first is stored as unmatched, the second replaces it as matched, and the third
                // is ignored, so the DeliveryGroup record is kept.
                if (!selectedRecords.TryGetValue(key: item.sName, value: out var existed) || !existed.IsFiltered)
                {
                    var removeItem = remove(item);
                    selectedRecords[item.sName] = (item, removeItem);
                }
            }

            var result = selectedRecords.Values.Select(e => e.Details).ToList();
            return new HAP() { FilteredMachineDetailsRecords = result };
        }

        private void LogPrioritizationMissing(eItemType connectionType)
        {
            var message = $"Connection '{connectionType}' does not define any prioritization. The precedence has not been applied.'";
            _logger.S(message);
        }

        private System.Collections.Generic.KeyValuePair<string, string> ExtensionNameProperty()
        {
            return new KeyValuePair<string, string>(XVP.KVP.J, _request.ExtensionConfig.ExtensionName);
        }

        public class IAP
        {
            public List<MachineDetails> MachineDetailsRecords { get; internal set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; internal set; }
        }

        public class HAP
        {
            public List<MachineDetails> FilteredMachineDetailsRecords { get; set; }
        }
    }
}
