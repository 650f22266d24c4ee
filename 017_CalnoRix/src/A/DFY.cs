/*
 * Decides which record folders the sync tracks: the sync root folder plus every folder mapping
 * path from the extension config. Z reports whether a record folder lies under any tracked path,
 * using Utils.RecordBelongsToPath. P returns those paths as an array, with or without the root.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;

namespace A
{
    internal class DFY : FGY
    {
        public DFY(FolderTreeExtensionConfig fileConfigObject)
        {
            SyncRootFolder = fileConfigObject.SyncFolderPath;
            // This is a deferred LINQ query, so FolderMappings is read again each time Z or P
            // enumerates it; P's ToArray gives the caller a snapshot.
            FolderMappingPaths = fileConfigObject.FolderMappings.Select(c => c.Path);
            TrackingPaths = new[] { SyncRootFolder }.Concat(FolderMappingPaths);
        }

        private string SyncRootFolder { get; set; }
        private IEnumerable<string> FolderMappingPaths { get; set; }
        private IEnumerable<string> TrackingPaths { get; set; }

        public bool Z(string recordFolderPath) => TrackingPaths.Any(path => Utils.RecordBelongsToPath(recordFolderPath, path));

        public IReadOnlyCollection<string> P(bool includeSyncRootFolder = true)
        {
            if (includeSyncRootFolder)
            {
                return TrackingPaths.ToArray();
            }

            return FolderMappingPaths.ToArray();
        }
    }
}
