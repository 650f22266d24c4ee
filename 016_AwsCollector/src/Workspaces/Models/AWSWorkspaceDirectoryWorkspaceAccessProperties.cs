/*
 * Keeps one string access setting per client device type, eight properties in all, each null until
 * assigned.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectoryWorkspaceAccessProperties
    {
        public string DeviceTypeAndroid { get; set; }
        public string DeviceTypeChromeOs { get; set; }
        public string DeviceTypeIos { get; set; }
        public string DeviceTypeLinux { get; set; }
        public string DeviceTypeOsx { get; set; }
        public string DeviceTypeWeb { get; set; }
        public string DeviceTypeWindows { get; set; }
        public string DeviceTypeZeroClient { get; set; }
    }
}
