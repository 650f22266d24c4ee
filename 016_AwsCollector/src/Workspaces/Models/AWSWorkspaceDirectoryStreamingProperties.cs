/*
 * Combines storage connectors, a preferred protocol string and user settings lists; both
 * collections are null until assigned, so check before iterating.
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
