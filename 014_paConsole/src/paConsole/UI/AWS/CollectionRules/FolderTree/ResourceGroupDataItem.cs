using paConsole.UI.AWS.CollectionRules.Models;

namespace paConsole.UI.AWS.CollectionRules.FolderTree
{
    /// <summary>
    /// Resource group name with its location as a region item; both may be null.
    /// </summary>
    public class ResourceGroupDataItem
    {
        #region Public Properties

        /// <summary>
        /// Indicates the resource group name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Indicates the location of the resource group.
        /// </summary>
        public RegionDataItem Location { get; set; }

        #endregion
    }
}
