/*
 * Holds one tag as a key/value string pair, both null until set.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSTag
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
