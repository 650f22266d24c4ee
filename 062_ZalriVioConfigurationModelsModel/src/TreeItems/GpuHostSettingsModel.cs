/*
 * Mutable per-host GPU settings. With no constructor, each property starts at null, false or zero
 * until set.
 */
namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class GpuHostSettingsModel
    {
        public string HostName { get; set; }
        public string IP { get; set; }
        public bool Enable { get; set; }
        public string SshCredentials { get; set; }
        public int SshPort { get; set; }
        public bool TestConnectionSuccess { get; set; }
    }
}
