using System;
using System.Collections.Generic;
using Dashboards.Shared;

namespace CalnoRix.FileMasterEngine
{
    /// <summary>
    /// The folder sizes of the machines of the files dashboard: one tree of folders per machine
    /// (by its descriptor), each folder with the state of its size. A folder whose subfolders are
    /// already calculated is calculated without them, and their sizes are added when the machine
    /// reports it.
    /// </summary>
    public class FolderSizeManager
    {
        private static readonly char[] Separators = { '\\', '/' };
        private readonly Dictionary<ProviderDescriptor, FolderSizeNode> roots = new Dictionary<ProviderDescriptor, FolderSizeNode>();

        /// <summary>
        /// Forgets the sizes of the given machines: each starts again with an empty tree.
        /// </summary>
        public void Initialize(IEnumerable<ProviderDescriptor> instances)
        {
            lock (roots)
            {
                foreach (ProviderDescriptor descriptor in instances)
                { roots[descriptor] = new FolderSizeNode(null, ""); }
            }
        }

        /// <summary>
        /// The node of the folder at the relative path on the machine, added with the folders
        /// above it when it is not in the tree yet.
        /// </summary>
        public FolderSizeNode GetNode(ProviderDescriptor descriptor, string path)
        {
            FolderSizeNode node;
            lock (roots)
            {
                if (!roots.TryGetValue(descriptor, out node))
                {
                    node = new FolderSizeNode(null, "");
                    roots[descriptor] = node;
                }
            }

            string relativePath = "";
            foreach (string name in (path ?? "").Split(Separators, StringSplitOptions.RemoveEmptyEntries))
            {
                relativePath = relativePath.Length == 0 ? name : relativePath + "\\" + name;
                node = node.GetChild(name, relativePath);
            }
            return node;
        }

        public bool IsSizeAlreadyCalulated(ProviderDescriptor descriptor, string path)
        {
            return GetNode(descriptor, path).State == FolderSizeNodeState.Calculated;
        }

        public bool IsAborted(ProviderDescriptor descriptor, string path)
        {
            return GetNode(descriptor, path).State == FolderSizeNodeState.Aborted;
        }

        /// <summary>
        /// True while the folder, or a folder above it whose calculation covers it, is being
        /// calculated on the machine (by this request or an earlier one).
        /// </summary>
        public bool IsOperationInProgress(ProviderDescriptor descriptor, object request, string path)
        {
            for (FolderSizeNode node = GetNode(descriptor, path); node != null; node = node.Parent)
            {
                if (node.State == FolderSizeNodeState.Calculating)
                { return true; }
            }
            return false;
        }

        /// <summary>
        /// Adds to the list the paths of the calculated folders below the folder (the topmost
        /// ones), which the machine need not count again, and keeps them for SetFolderSize.
        /// </summary>
        public void GetExcludeList(ProviderDescriptor descriptor, string path, List<string> excludeList)
        {
            FolderSizeNode node = GetNode(descriptor, path);
            List<FolderSizeNode> excluded = new List<FolderSizeNode>();
            Stack<FolderSizeNode> pending = new Stack<FolderSizeNode>(node.Children);
            while (pending.Count > 0)
            {
                FolderSizeNode child = pending.Pop();
                if (child.State == FolderSizeNodeState.Calculated)
                {
                    excluded.Add(child);
                    excludeList.Add(child.RelativePath);
                }
                else
                {
                    foreach (FolderSizeNode grandChild in child.Children)
                    { pending.Push(grandChild); }
                }
            }
            node.Excluded = excluded;
        }

        /// <summary>
        /// Sets the size that the machine reported for the folder, with the sizes of the
        /// subfolders that its calculation left out, and marks it calculated.
        /// </summary>
        public void SetFolderSize(ProviderDescriptor descriptor, string path, long size)
        {
            FolderSizeNode node = GetNode(descriptor, path);
            if (node.Excluded != null)
            {
                foreach (FolderSizeNode excluded in node.Excluded)
                { size += excluded.Size; }
                node.Excluded = null;
            }
            node.Size = size;
            node.State = FolderSizeNodeState.Calculated;
        }
    }
}
