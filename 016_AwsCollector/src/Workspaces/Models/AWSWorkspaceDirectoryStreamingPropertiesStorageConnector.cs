/*
 * One storage connector; ConnectionType is filled from the SDK's ConnectorType.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryStreamingPropertiesStorageConnector
    {
        public string ConnectionType { get; set; }
        public string Status { get; set; }
    }
}
