using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.RegMasterEngine;
using Dashboards.Shared;

namespace CalnoRix.RegMasterUI.Dialogs
{
    /// <summary>
    /// What the registry dashboard hands a registry operation page when it opens it: the keys
    /// and values already read with the hives that hold them, the tree and list they are shown
    /// in, the selected key path, key and value names, and the hives checked before.
    /// </summary>
    public class InitRegistryOperationRequest
    {
        public string Path { get; set; }
        public string KeyName { get; set; }
        public string ValueName { get; set; }
        public ConcurrentDictionary<string, List<ProviderDescriptor>> Keys { get; set; }
        public ConcurrentDictionary<string, EngineRegistryValue> Values { get; set; }
        public TreeNodeCollection Nodes { get; set; }
        public ListView.ListViewItemCollection Items { get; set; }
        public ProviderDescriptor[] CheckedHives { get; set; }
    }
}
