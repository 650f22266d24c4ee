/*
 * Links records into a tree in which only cluster and datacenter nodes count as visible, and each
 * node tracks both its real parent and its nearest visible ancestor. AddChild detaches a node from
 * its old parent, stores it under its key and then calls ChangeParent, which recomputes
 * VirtualParent and pushes the change down through invisible nodes. Children are kept in a
 * dictionary keyed by record key.
 */
using System.Collections.Generic;
using System.Linq;

namespace vCenterAccessor
{
    public class vmTreeNode
    {
        public vmTreeNode Parent;
        private vmTreeNode _VirtualParent;
        public vmTreeRecord Record;
        public vmTreeNodeCollection Nodes = new vmTreeNodeCollection();
        private bool _IsVisible;

        #region Ctors
        public vmTreeNode(vmTreeRecord record)
        {
            Record = record;
            // Visibility is fixed at construction from the record's object type; every type other
            // than these two is invisible.
            switch (record.ObjectType)
            {
                case "ClusterComputeResource":
                case "Datacenter":
                    IsVisible = true;
                    break;
                default:
                    IsVisible = false;
                    break;
            }
        }
        #endregion

        public vmTreeNode VirtualParent
        {
            get { return _VirtualParent; }
            set { _VirtualParent = value; }
        }
        public bool IsVisible
        {
            get { return _IsVisible; }
            private set { _IsVisible = value; }
        }
        public string Key
        {
            get { return Record.ObjectKey; }
        }

        /////
        /// Remove Node from it's parent
        /// 
        public void Remove()
        {
            if (Parent != null)
                Parent.RemoveChild(this);
        }

        /////
        /// Add node to this node childs
        /// 
        public void AddChild(vmTreeNode node)
        {
            // Re-adding a current child does nothing, which avoids detaching and reinserting it.
            if (node.Parent == this)
            {
                return;
            }

            // The node is detached first so that its old parent no longer lists it before it is
            // stored here and its ancestry is recomputed.
            node.Remove();
            Nodes[node.Key] = node;
            node.ChangeParent(this);
        }

        /// <summary>
        /// Change the node's parent
        /// </summary>
        private void ChangeParent(vmTreeNode parent)
        {
            Parent = parent;
            if (parent == null)
                VirtualParent = null;
            else if (parent.IsVisible)
            {
                VirtualParent = parent;
            }
            else
            {
                VirtualParent = parent.VirtualParent;
            }

            // A visible node is itself the virtual parent of its children, so they need no update.
            // Below an invisible node, each child recomputes its own virtual parent: with
            // Datacenter, Folder and VM in a chain, moving Folder to another datacenter also moves
            // the VM's VirtualParent.
            if (!IsVisible)
            {
                foreach (var node in Nodes.Values)
                {
                    node.ChangeParent(this);
                }
            }
        }

        /// <summary>
        /// Delete a specific node from the children nodes
        /// </summary>
        public void RemoveChild(vmTreeNode node)
        {
            // Matching is by key, so a different node object with the same key is also removed,
            // and the passed node is then detached.
            if (Nodes.ContainsKey(node.Key))
            {
                Nodes.Remove(node.Key);
                node.ChangeParent(null);
            }
        }

        /// <summary>
        /// Recursively Get all child nodes
        /// </summary>
        public List<vmTreeNode> GetChildrenResourse()
        {

            // Each child appears after all of its own descendants.
            var lstChildren = new List<vmTreeNode>();
            foreach (vmTreeNode nodeChild in Nodes.Values)
            {
                lstChildren.AddRange(nodeChild.GetChildrenResourse());
                lstChildren.Add(nodeChild);
            }

            return lstChildren;
        }
    }

    public class vmTreeNodeCollection : Dictionary<string, vmTreeNode> { }

}
