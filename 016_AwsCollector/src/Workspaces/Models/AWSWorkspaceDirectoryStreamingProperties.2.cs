/*
 * Two small settings models: a storage connector's type and status, and a user setting's action,
 * permission and length.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryStreamingPropertiesStorageConnector
    {
        public string ConnectionType { get; set; }
        public string Status { get; set; }
    }

    public class AWSWorkspaceDirectoryStreamingPropertiesUserSettings
    {
        public string Action { get; set; }
        /// <summary>
        /// Plain int, so an unset length reads as 0.
        /// </summary>
        public int MaximumLength { get; set; }
        public string Permission { get; set; }
    }
}    
