/*
 * Represents an RDP connection leaf that holds only the eight common item values passed to
 * FolderItemModel. Unlike the folder models, it takes no view presets or override flag.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class RdpConnectionModel : FolderItemModel
    {
        public RdpConnectionModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight)
        {
        }

        public override FolderItemType ItemType => FolderItemType.RdpConnection;
    }
}
