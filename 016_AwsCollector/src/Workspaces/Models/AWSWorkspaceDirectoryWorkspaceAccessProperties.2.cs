/*
 * Access settings of a directory, one string per client device type, filled from the SDK's
 * WorkspaceAccessProperties; the whole object is null when the source has none.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryWorkspaceAccessProperties
    {
        public string DeviceTypeWindows { get; set; }
        public string DeviceTypeOsx { get; set; }
        public string DeviceTypeWeb { get; set; }
        public string DeviceTypeIos { get; set; }
        public string DeviceTypeAndroid { get; set; }
        public string DeviceTypeChromeOs { get; set; }
        public string DeviceTypeZeroClient { get; set; }
        public string DeviceTypeLinux { get; set; }
    }
}
