/*
 * Groups four per-level settings objects (low, medium, high and critical) into one fixed set for
 * folder alerts. Each level carries its own load value and SMS and mail action ids. The
 * constructor stores the four references without checking them for null or checking the order of
 * their load values.
 */
namespace ZalriVio.ConfigurationModels.Models.Stress
{
    public class FolderAlertSettingsModel
    {
        private readonly FolderStressLevelSettingsModel _low;
        private readonly FolderStressLevelSettingsModel _medium;
        private readonly FolderStressLevelSettingsModel _high;
        private readonly FolderStressLevelSettingsModel _critical;

        public FolderAlertSettingsModel(FolderStressLevelSettingsModel low, FolderStressLevelSettingsModel medium, FolderStressLevelSettingsModel high, FolderStressLevelSettingsModel critical)
        {
            _low = low;
            _medium = medium;
            _high = high;
            _critical = critical;
        }

        public FolderStressLevelSettingsModel Low => _low;

        public FolderStressLevelSettingsModel Medium => _medium;

        public FolderStressLevelSettingsModel High => _high;

        public FolderStressLevelSettingsModel Critical => _critical;
    }
}
