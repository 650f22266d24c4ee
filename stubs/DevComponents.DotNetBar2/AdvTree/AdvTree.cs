// Stands in for the AdvTree control of the DotNetBar control library (namespace
// DevComponents.AdvTree), built on TreeView and TreeNode: nodes show their first cell's text, keep
// their cells, styles and tags, and the tree raises its node mouse and expand events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.AdvTree
{
    public enum eSelectionStyle { HighlightCells, FullRowSelect, NodeMarker }
    public enum eExpandButtonType { Rectangle, Ellipse, Triangle, Image }
    public enum eNodeExpandVisibility { Auto, Visible, Hidden }

    public delegate void AdvTreeNodeCancelEventHandler(object sender, AdvTreeNodeCancelEventArgs e);
    public delegate void TreeNodeMouseEventHandler(object sender, TreeNodeMouseEventArgs e);

    public class AdvTreeNodeCancelEventArgs : CancelEventArgs
    {
        public AdvTreeNodeCancelEventArgs(eTreeAction action, Node node) { Action = action; Node = node; }
        public eTreeAction Action { get; }
        public Node Node { get; }
    }

    public enum eTreeAction { Code, Mouse, Keyboard, Expand, Collapse }

    public class TreeNodeMouseEventArgs : MouseEventArgs
    {
        public TreeNodeMouseEventArgs(Node node, MouseButtons button, int clicks, int delta, int x, int y) : base(button, clicks, x, y, delta) { Node = node; }
        public Node Node { get; }
    }

    /// <summary>Settings shared by all trees.</summary>
    public static class AdvTreeSettings
    {
        /// <summary>Whether selecting a node also scrolls the tree sideways to bring it into view.</summary>
        public static bool SelectedScrollIntoViewHorizontal { get; set; } = true;
    }

    /// <summary>A column's width, absolute in pixels.</summary>
    public class ColumnWidth
    {
        public int Absolute { get; set; }
        public int Relative { get; set; }
        public static implicit operator ColumnWidth(int absolute) => new ColumnWidth { Absolute = absolute };
    }

    /// <summary>A column of the tree.</summary>
    public class ColumnHeader : Component
    {
        public ColumnHeader() { }
        public ColumnHeader(string text) { Text = text; }
        public event EventHandler HeaderSizeChanged;
        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public ColumnWidth Width { get; set; } = new ColumnWidth();
        public int MinimumWidth { get; set; }
        public bool DoubleClickAutoSize { get; set; }
        public bool Editable { get; set; } = true;
        public bool SortingEnabled { get; set; } = true;
        public string Tooltip { get; set; } = "";
        public string ToolTip { get { return Tooltip; } set { Tooltip = value; } }
        public Image Image { get; set; }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        internal void RaiseHeaderSizeChanged() => HeaderSizeChanged?.Invoke(this, EventArgs.Empty);
    }

    public class ColumnHeaderCollection : Collection<ColumnHeader>
    {
        public void AddRange(ColumnHeader[] columns) { foreach (ColumnHeader c in columns) Add(c); }
    }

    public class Collection<T> : System.Collections.ObjectModel.Collection<T> { }

    /// <summary>The styles a tree keeps by name.</summary>
    public class ElementStyleCollection : Collection<ElementStyle> { }

    /// <summary>A cell of a node: the text of one column.</summary>
    public class Cell
    {
        public Cell() { }
        public Cell(string text) { Text = text; }
        public Cell(string text, ElementStyle style) { Text = text; StyleNormal = style; }
        public string Text { get; set; } = "";
        public object Tag { get; set; }
        public ElementStyle StyleNormal { get; set; }
        public ElementStyle StyleMouseOver { get; set; }
        public ElementStyle StyleSelected { get; set; }
        public Control HostedControl { get; set; }
        public bool Editable { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public string Tooltip { get; set; } = "";
        public bool ShowToolTips { get; set; }
        public string Name { get; set; } = "";
        public Node Parent { get; internal set; }

        /// <summary>The cell's area in the tree: its node's row across its column; the first cell
        /// starts where the node's text starts, and a tree without columns gives the first cell
        /// the node's own bounds.</summary>
        public Rectangle Bounds
        {
            get
            {
                Node node = Parent;
                if (node == null || node.TreeView == null) return Rectangle.Empty;
                Rectangle row = node.Bounds;
                int index = node.Cells.IndexOf(this);
                AdvTree tree = node.TreeControl;
                if (tree == null || tree.Columns.Count == 0) return index == 0 ? row : Rectangle.Empty;
                if (index < 0 || index >= tree.Columns.Count) return Rectangle.Empty;
                int left = 0;
                for (int i = 0; i < index; i++)
                {
                    if (tree.Columns[i].Visible) left += tree.Columns[i].Width.Absolute;
                }
                int right = left + tree.Columns[index].Width.Absolute;
                if (index == 0) left = row.Left;
                return new Rectangle(left, row.Top, Math.Max(0, right - left), row.Height);
            }
        }

        /// <summary>The area the cell's text is drawn in: the stand-in draws it over the whole cell.</summary>
        public Rectangle TextBounds => Bounds;
    }

    public class CellCollection : Collection<Cell>
    {
        private readonly Node _owner;
        internal CellCollection(Node owner) { _owner = owner; }

        /// <summary>The cell with the given name, or null.</summary>
        public Cell this[string name] => this.FirstOrDefault(c => c.Name == name);

        protected override void InsertItem(int index, Cell item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
            if (index == 0) _owner.Text = item.Text;
        }

        protected override void SetItem(int index, Cell item)
        {
            item.Parent = _owner;
            base.SetItem(index, item);
            if (index == 0) _owner.Text = item.Text;
        }
    }

    /// <summary>The nodes of a tree or of a node, over a TreeNodeCollection.</summary>
    public class NodeCollection : IEnumerable<Node>
    {
        private readonly TreeNodeCollection _nodes;
        internal NodeCollection(TreeNodeCollection nodes) { _nodes = nodes; }

        public int Count => _nodes.Count;
        public Node this[int index] => (Node)_nodes[index];
        public Node this[string key] => (Node)_nodes[key];

        public int Add(Node node) => _nodes.Add(node);
        public void AddRange(Node[] nodes) => _nodes.AddRange(nodes);
        public void Insert(int index, Node node) => _nodes.Insert(index, node);
        public void Remove(Node node) => _nodes.Remove(node);
        public void RemoveAt(int index) => _nodes.RemoveAt(index);
        public void Clear() => _nodes.Clear();
        public bool Contains(Node node) => _nodes.Contains(node);
        public bool ContainsKey(string key) => _nodes.ContainsKey(key);
        public int IndexOf(Node node) => _nodes.IndexOf(node);

        /// <summary>Puts the nodes in the order the comparer gives.</summary>
        public void Sort(IComparer comparer)
        {
            Node[] nodes = this.ToArray();
            Array.Sort(nodes, comparer);
            _nodes.Clear();
            _nodes.AddRange(nodes);
        }

        public IEnumerator<Node> GetEnumerator() => _nodes.Cast<Node>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A node (Node) on TreeNode; its first cell holds its text.</summary>
    public class Node : TreeNode
    {
        public Node() { Cells = new CellCollection(this); Cells.Add(new Cell()); }
        public Node(string text) : this() { Text = text; }

        public CellCollection Cells { get; }
        public new NodeCollection Nodes => new NodeCollection(base.Nodes);
        public new Node Parent => base.Parent as Node;
        public ElementStyle Style { get; set; }
        public ElementStyle StyleSelected { get; set; }
        public ElementStyle StyleMouseOver { get; set; }
        public bool Enabled { get; set; } = true;
        public string Tooltip { get { return ToolTipText; } set { ToolTipText = value; } }
        public Control HostedControl { get; set; }
        public eNodeExpandVisibility ExpandVisibility { get; set; }
        public bool DragDropEnabled { get; set; } = true;
        public string DataKey { get; set; }

        private bool _visible = true;
        private TreeNodeCollection _hiddenFrom;
        private int _hiddenAt;

        /// <summary>Whether the node shows: a hidden node is taken out of its parent's nodes and put back at its place when shown.</summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value) return;
                _visible = value;
                if (!value)
                {
                    _hiddenFrom = base.Parent?.Nodes ?? TreeView?.Nodes;
                    if (_hiddenFrom == null) return;
                    _hiddenAt = Index;
                    Remove();
                }
                else if (_hiddenFrom != null)
                {
                    _hiddenFrom.Insert(Math.Min(_hiddenAt, _hiddenFrom.Count), this);
                    _hiddenFrom = null;
                }
            }
        }

        public new string Text
        {
            get { return base.Text; }
            set { base.Text = value; if (Cells.Count > 0) Cells[0].Text = value; }
        }

        public bool Expanded
        {
            get { return IsExpanded; }
            set { if (value) Expand(); else Collapse(); }
        }

        public AdvTree TreeControl => TreeView as AdvTree;

        /// <summary>Raised when the mouse comes over the node.</summary>
        public event EventHandler NodeMouseHover;
        internal void RaiseNodeMouseHover() => NodeMouseHover?.Invoke(this, EventArgs.Empty);

        /// <summary>The cell at a point of the tree, or null.</summary>
        public Cell GetCellAt(int x, int y) => Cells.FirstOrDefault(c => c.Bounds.Contains(x, y));

        /// <summary>Repaints the node's row.</summary>
        public void Invalidate() => TreeView?.Invalidate(new Rectangle(0, Bounds.Top, TreeView.ClientSize.Width, Bounds.Height));
    }

    /// <summary>A tree with columns (AdvTree) on TreeView.</summary>
    public class AdvTree : TreeView
    {
        private Node _hovered;

        public AdvTree()
        {
            HideSelection = false;
        }

        public event TreeNodeMouseEventHandler NodeMouseDown;
        public event TreeNodeMouseEventHandler NodeMouseUp;
        public event TreeNodeMouseEventHandler NodeMouseLeave;
        public event EventHandler NodeMouseHover;
        public event MouseEventHandler ColumnHeaderMouseDown;
        public new event AdvTreeNodeCancelEventHandler BeforeExpand;

        public new NodeCollection Nodes => new NodeCollection(base.Nodes);
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ColumnHeaderCollection Columns { get; } = new ColumnHeaderCollection();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyleCollection Styles { get; } = new ElementStyleCollection();
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public ElementStyle NodeStyle { get; set; }
        public ElementStyle NodeStyleMouseOver { get; set; }
        public ElementStyle NodeStyleSelected { get; set; }
        public bool SelectionBox { get; set; } = true;
        public eSelectionStyle SelectionBoxStyle { get; set; }
        public eExpandButtonType ExpandButtonType { get; set; }
        public int ExpandWidth { get; set; }
        public bool GridRowLines { get; set; }
        public string LicenseKey { get; set; }
        public bool AllowExternalDrop { get; set; }

        public new Node SelectedNode
        {
            get { return base.SelectedNode as Node; }
            set { base.SelectedNode = value; }
        }

        /// <summary>The selected nodes: the one selected node of the Windows Forms tree.</summary>
        public IList<Node> SelectedNodes => SelectedNode == null ? new List<Node>() : new List<Node> { SelectedNode };

        public Node GetNodeAt(int x, int y) => base.GetNodeAt(x, y) as Node;
        public new Node GetNodeAt(Point p) => base.GetNodeAt(p) as Node;

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            AdvTreeNodeCancelEventArgs args = new AdvTreeNodeCancelEventArgs(eTreeAction.Expand, e.Node as Node);
            BeforeExpand?.Invoke(this, args);
            e.Cancel |= args.Cancel;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Node node = GetNodeAt(e.X, e.Y);
            if (node != null) NodeMouseDown?.Invoke(this, new TreeNodeMouseEventArgs(node, e.Button, e.Clicks, e.Delta, e.X, e.Y));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Node node = GetNodeAt(e.X, e.Y);
            if (node != null) NodeMouseUp?.Invoke(this, new TreeNodeMouseEventArgs(node, e.Button, e.Clicks, e.Delta, e.X, e.Y));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Node node = GetNodeAt(e.X, e.Y);
            if (node == _hovered) return;
            if (_hovered != null) NodeMouseLeave?.Invoke(this, new TreeNodeMouseEventArgs(_hovered, e.Button, e.Clicks, e.Delta, e.X, e.Y));
            _hovered = node;
            if (node == null) return;
            NodeMouseHover?.Invoke(node, EventArgs.Empty);
            node.RaiseNodeMouseHover();
        }

        /// <summary>Raises ColumnHeaderMouseDown for a press on a column header.</summary>
        protected virtual void OnColumnHeaderMouseDown(ColumnHeader column, MouseEventArgs e) => ColumnHeaderMouseDown?.Invoke(column, e);
    }
}
