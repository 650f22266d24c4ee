/*
 * Abstract folder item that adds a collection of view presets and an override-presets flag to the
 * fields FolderItemModel takes; both are set once in the constructor and only read afterwards.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.ConfigurationModels.Models.SharedModels
{
    public abstract class BasicFolderModel : FolderItemModel
    {
        private readonly IReadOnlyCollection<ViewPresetModel> _viewPresets;
        private readonly bool _overridePresets;

        protected BasicFolderModel(
            string parentGuid,
            string name,
            string description,
            string objectGuid,
            int excludeFromMonitor,
            string siteId,
            int weight,
            double preferredWeight,
            IEnumerable<ViewPresetModel> viewPresets,
            bool overridePresets)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight)
        {
            // ToList copies the sequence here, so later changes to the caller's source don't show,
            // and a null argument leaves ViewPresets null rather than empty.
            _viewPresets = viewPresets?.ToList();
            _overridePresets = overridePresets;
        }

        public IReadOnlyCollection<ViewPresetModel> ViewPresets => this._viewPresets;
        public bool OverridePresets => this._overridePresets;
    }
}
