/*
 * One streaming user setting: its action, its permission and an optional maximum length.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryStreamingPropertiesUserSettings
    {
        public string Action { get; set; }
        public string Permission { get; set; }
        public int? MaximumLength { get; set; }
    }
}
