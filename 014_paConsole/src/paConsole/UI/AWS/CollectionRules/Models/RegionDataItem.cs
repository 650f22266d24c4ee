namespace paConsole.UI.AWS.CollectionRules.Models
{
    /// <summary>
    /// Represents an AWS region, the name indicates the actual region name, but the DisplayName is what we can show to end user.
    /// </summary>
    public class RegionDataItem
    {
        /// <summary>
        /// A region by its name and the name shown for it.
        /// </summary>
        public RegionDataItem(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        #region Public Properties

        /// <summary>
        /// The region name.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Indicates the display name which we can show to the end user in the UI.
        /// </summary>
        public string DisplayName { get; set; }

        #endregion

        /// <summary>
        /// An empty string stands in for a null display name so list controls never show a null
        /// entry.
        /// </summary>
        public override string ToString()
        {
            return DisplayName ?? "";
        }
    }
}
