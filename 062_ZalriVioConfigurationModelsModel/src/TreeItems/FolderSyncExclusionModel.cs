/*
 * Immutable wrapper for one folder path, stored as given with no null or format check.
 */
namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class FolderSyncExclusionModel
    {
        public FolderSyncExclusionModel(string folderPath)
        {
            FolderPath = folderPath;
        }

        public string FolderPath { get; }
    }
}
