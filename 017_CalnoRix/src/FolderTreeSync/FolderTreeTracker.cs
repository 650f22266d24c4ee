/*
 * Tracks the sync root folder and the configured folder mapping paths taken from the extension
 * config. It answers whether a path lies under any of them and returns their list. The tracking
 * list puts the sync root first, followed by the mapping paths.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;

namespace FolderTreeSync
{
    class FolderTreeTracker : IStringListProvider
    {

        private string syncRootFolder;
        private IEnumerable<string> folderMappingPaths;
        private IEnumerable<string> trackingPaths;

        public FolderTreeTracker(FolderTreeExtensionConfig config)
        {
            SyncRootFolder = config.SyncFolderPath;
            // Select is deferred, so the mapping paths are read from config.FolderMappings again
            // each time they are enumerated.
            FolderMappingPaths = config.FolderMappings.Select(mapping => mapping.Path);
            TrackingPaths = new[] { SyncRootFolder }.Concat(FolderMappingPaths);
        }

        private string SyncRootFolder
        {
            get => syncRootFolder;
            set => syncRootFolder = value;
        }

        private IEnumerable<string> FolderMappingPaths
        {
            get => folderMappingPaths;
            set => folderMappingPaths = value;
        }

        private IEnumerable<string> TrackingPaths
        {
            get => trackingPaths;
            set => trackingPaths = value;
        }

        public bool IsRegistered(string path)
        {
            // Returns true as soon as Utils.RecordBelongsToPath accepts any tracked path, root or
            // mapping.
            return TrackingPaths.Any(trackingPath => Utils.RecordBelongsToPath(path, trackingPath));
        }

        public IReadOnlyCollection<string> GetFilteredNames(bool includeSyncRoot = true)
        {
            // ToArray returns a snapshot, so callers never enumerate the deferred sequences
            // directly.
            return includeSyncRoot ? TrackingPaths.ToArray() : FolderMappingPaths.ToArray();
        }
    }
}
