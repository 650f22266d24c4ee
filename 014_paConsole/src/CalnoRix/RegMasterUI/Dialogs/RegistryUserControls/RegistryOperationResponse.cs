using CalnoRix.RegMasterShared;
using Dashboards.Shared;

namespace CalnoRix.RegMasterUI.Dialogs.RegistryUserControls
{
    /// <summary>
    /// What a registry operation control (rename key or value, change value data, copy or move
    /// key) hands back from GetResponse: the key and value it works on, the new name, data or
    /// target, and the hives it runs on.
    /// </summary>
    public class RegistryOperationResponse
    {
        public string ParentKey { get; set; }
        public string KeyName { get; set; }
        public string ValueName { get; set; }
        public string SourceKey { get; set; }
        public string TargetKey { get; set; }
        public RegMasterRegistryValue NewValue { get; set; }
        public bool IsShowAsHex { get; set; }
        public bool IsMoveOperation { get; set; }
        public bool IsOverwrite { get; set; }
        public ProviderDescriptor[] Hives { get; set; }
    }
}
