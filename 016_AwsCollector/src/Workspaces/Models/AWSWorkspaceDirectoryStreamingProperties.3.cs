/*
 * Streaming settings of a directory; unlike the subnet collections, both lists here stay null when
 * the source lists are null.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryStreamingProperties
    {
        public ICollection<AWSWorkspaceDirectoryStreamingPropertiesStorageConnector> StorageConnectors { get; set; }
        public string StreamingExperiencePreferredProtocol { get; set; }
        public ICollection<AWSWorkspaceDirectoryStreamingPropertiesUserSettings> UserSettings { get; set; }
    }
}
