/*
 * Defines which folder paths a sync tracks: the configured sync root plus every folder mapping
 * path. IsTracking reports whether a path belongs under any of them, and GetPathList returns them
 * with or without the root.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    internal class SyncMappingRelatedPaths : PathsClassifier
    {
        private string SyncRootFolder { get; set; }
        private IEnumerable<string> FolderMappingPaths { get; set; }
        private IEnumerable<string> TrackingPaths { get; set; }

        public SyncMappingRelatedPaths(FolderTreeExtensionConfig extensionConfig)
        {
            this.SyncRootFolder = extensionConfig.SyncFolderPath;
            // Select is deferred, so the mapping paths are read from the config each time these
            // sequences are enumerated.
            this.FolderMappingPaths = extensionConfig.FolderMappings.Select(mapping => mapping.Path);
            this.TrackingPaths = (new string[] { SyncRootFolder }).Concat(FolderMappingPaths);
        }

        public bool IsTracking(string path)
        {
            return TrackingPaths.Any(trackingPath => Utils.RecordBelongsToPath(path, trackingPath));
        }

        /// <summary>
        /// Returns array copies. For root "r" and mappings "a" and "b", the result is
        /// ["r","a","b"], or ["a","b"] when the parent folder is excluded.
        /// </summary>
        public IReadOnlyCollection<string> GetPathList(bool includeParentFolder = true)
        {
            if (includeParentFolder)
            {
                return TrackingPaths.ToArray();
            }
            else
            {
                return FolderMappingPaths.ToArray();
            }
        }
    }
}
