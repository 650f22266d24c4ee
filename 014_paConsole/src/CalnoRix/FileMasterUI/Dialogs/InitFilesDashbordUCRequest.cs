using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.FileMasterEngine;
using Dashboards.Shared;

namespace CalnoRix.FileMasterUI.Dialogs
{
    /// <summary>
    /// What the instance view hands a files dashboard page when the wizard opens it: the folders and
    /// files already fetched, the tree and list it shows them in, the selected path and the instances
    /// checked before (null lets the page choose its own).
    /// </summary>
    public class InitFilesDashbordUCRequest
    {
        public String Path { get; set; }
        public String FolderPath { get; set; }
        public String FilesNames { get; set; }
        public Dictionary<String, EngineFolderInfo> Folders { get; set; }
        public Dictionary<String, EngineFileInfo> Files { get; set; }
        public TreeNodeCollection Nodes { get; set; }
        public ListView.ListViewItemCollection Items { get; set; }
        public ImageList FileIconsImageList { get; set; }
        public ProviderDescriptor[] CheckedInstances { get; set; }
        public ProviderDescriptor[] AllInstances { get; set; }
        public Object Tag { get; set; }
    }
}
