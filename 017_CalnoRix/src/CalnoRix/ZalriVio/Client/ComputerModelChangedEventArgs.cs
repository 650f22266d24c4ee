/*
 * Extends the computer tree model's change event with one list per kind of change, so a handler
 * can react separately to moves and to description, exclude, site and weight edits. Each list is
 * created empty, so a kind of change that did not happen shows up as an empty list rather than
 * null.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ConfigurationModels;

namespace CalnoRix.ZalriVio.Client
{
    public class ComputerModelChangedEventArgs : ModelChangedEventArgs<cuComputerTreeItem>
    {
        private List<cuComputerTreeItem> _moved = new List<cuComputerTreeItem>();
        private List<cuComputerTreeItem> _descriptionChanged = new List<cuComputerTreeItem>();
        private List<cuComputerTreeItem> _excludeChanged = new List<cuComputerTreeItem>();
        private List<cuComputerTreeItem> _siteChanged = new List<cuComputerTreeItem>();
        private List<cuComputerTreeItem> _weightChanged = new List<cuComputerTreeItem>();
        /// <summary>
        /// Unlike the other lists, each entry here pairs a string key with the changed tree item,
        /// and the list allows the same key more than once.
        /// </summary>
        private List<KeyValuePair<string, cuComputerTreeItem>> _extensionGuidChanged = new List<KeyValuePair<string, cuComputerTreeItem>>();

        public List<cuComputerTreeItem> Moved { get => _moved; set => _moved = value; }
        public List<cuComputerTreeItem> DescriptionChanged { get => _descriptionChanged; set => _descriptionChanged = value; }
        public List<cuComputerTreeItem> ExcludeChanged { get => _excludeChanged; set => _excludeChanged = value; }
        public List<cuComputerTreeItem> SiteChanged { get => _siteChanged; set => _siteChanged = value; }
        public List<cuComputerTreeItem> WeightChanged { get => _weightChanged; set=> _weightChanged = value; }
        public List<KeyValuePair<string, cuComputerTreeItem>> ExtensionGuidChanged { get => _extensionGuidChanged; set => _extensionGuidChanged = value; }
    }
}
