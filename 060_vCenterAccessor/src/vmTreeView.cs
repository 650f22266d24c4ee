/*
 * Builds and maintains a tree of records, keeping an index of every node by key and a separate
 * dictionary of top-level nodes. Parent links come from each record's Parent key, and nodes whose
 * parent is not known are placed at the top level. The methods return the nodes they created or
 * removed, so callers can update their own views.
 */
using System.Collections.Generic;
using System.Linq;

namespace vCenterAccessor
{
    public class vmTreeView
    {
        /// <summary>
        /// Top-level nodes whose parent key was absent or not yet known when they were added.
        /// </summary>
        public vmTreeNodeCollection Nodes = new vmTreeNodeCollection();
        
        /// <summary>
        /// Index of every node in the tree by key, used for parent lookup and duplicate checks.
        /// </summary>
        vmTreeNodeCollection nodes = new vmTreeNodeCollection();

        public vmTreeView()
        {
        }

        public List<vmTreeNode> AddRange(IEnumerable<vmTreeRecord> records)
        {
            if (records == null)
                return new List<vmTreeNode>();

            var result = new List<vmTreeNode>();
            // The first pass creates all new nodes before any are linked, so parent lookups
            // succeed whatever order the batch arrives in.
            foreach (var record in records)
            {
                vmTreeNode node;
                if (!nodes.TryGetValue(record.ObjectKey, out node))
                {
                    var newNode = new vmTreeNode(record);
                    result.Add(newNode);
                    nodes[record.ObjectKey] = newNode;
                }
            }

            foreach (var record in records)
            {
                vmTreeNode actualParent = null;
                // Records whose key already existed are also relinked here, so a changed Parent
                // moves the existing node.
                if (record.Parent != null && nodes.TryGetValue(record.Parent.Value, out actualParent))
                {
                    actualParent.AddChild(nodes[record.ObjectKey]);
                }
                else
                {
                    Nodes[record.ObjectKey] = nodes[record.ObjectKey];
                }
            }

            // Holds only the nodes created by this call, not the existing ones that were relinked.
            return result;
        }

        /////
        /// Remove a record from the tree, and all of our data about its children
        /// 
        public List<vmTreeNode> Remove(vmTreeRecord record)
        {
            if (record == null)
                return null;

            vmTreeNode node;
            if (!nodes.TryGetValue(record.ObjectKey, out node))
                return new List<vmTreeNode>();

            // The descendants come before the node itself, and every one of them is dropped from
            // the index, although only the top node is detached from its parent.
            var result = node.GetChildrenResourse();
            result.Add(node);
            foreach (var removedNode in result)
            {
                nodes.Remove(removedNode.Key);
            }
            //remove Node from it's parent.
            node.Remove();
            return result;
        }

        /// <summary>
        /// Returns the record of the closet visible ancestor node, where the node is identified by its key
        /// </summary>
        public vmTreeRecord GetVirtualParent(string actualParentKey)
        {
            if (string.IsNullOrEmpty(actualParentKey))
                return null;

            vmTreeNode actualNode;
            if (!nodes.TryGetValue(actualParentKey, out actualNode))
                return null;

            // A visible node is its own answer; otherwise the stored nearest visible ancestor is
            // used, and null means none exists.
            if (actualNode.IsVisible)
                return actualNode.Record;

            if (actualNode.VirtualParent == null)
                return null;

            return actualNode.VirtualParent.Record;

        }

        public bool Add(vmRecord record)
        {
            var newRecord = record as vmTreeRecord;
            // Only tree records whose key is not yet in the index are added; the method returns
            // false in every other case.
            if (record is vmTreeRecord)
            {
                if (!nodes.ContainsKey(record.ObjectKey))
                {
                    var newNode = new vmTreeNode(newRecord);
                    nodes[newRecord.ObjectKey] = newNode;
                    vmTreeNode actualParent = null;
                    if (newRecord.Parent != null && nodes.TryGetValue(newRecord.Parent.Value, out actualParent))
                        actualParent.AddChild(newNode);
                    else
                        Nodes[newRecord.ObjectKey] = newNode;
                    return true;
                }
            }

            return false;
        }

        public void Clear()
        {
            Nodes.Clear();
            nodes.Clear();
        }
    }
}
