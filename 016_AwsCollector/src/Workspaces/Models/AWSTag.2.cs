/*
 * Key and value pair used for both EC2 subnet tags and WorkSpaces tags.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSTag
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
