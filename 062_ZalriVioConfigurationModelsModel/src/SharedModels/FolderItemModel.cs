using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using System;
using Newtonsoft.Json.Converters;

namespace ZalriVio.ConfigurationModels.Models.SharedModels
{

    /// <summary>
    /// Represents generic model for a folder-like tree item: Site, Organizational Unit, Hypervisor, and Data Collector
    /// </summary>
    public abstract class FolderItemModel : BasicTreeItemModel
    {
        /// <summary>
        /// Currently used version
        /// </summary>
        public static int ConfigurationVersion => 10;

        /// <summary>
        /// Type of the Tree Item
        /// </summary>
        public abstract FolderItemType ItemType { get;}

        /// <summary>
        /// Passes every argument straight to BasicTreeItemModel; this class adds no state of its
        /// own, only the abstract item type each subclass supplies.
        /// </summary>
        protected FolderItemModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight) : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight) { }
    }
}
