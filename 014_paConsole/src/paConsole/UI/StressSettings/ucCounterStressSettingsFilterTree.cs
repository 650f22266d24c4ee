/*
 * Shows a counter's stress filters as a two-level tree: a root keyed "All" with one child per
 * filter name, where each node's Name holds the filter key and its Text holds the label shown.
 * Node images mark state, index 0 for inherited and 1 for explicit; SetStartingImages sets them
 * from the counter's cached filters and ChangeImage updates them later. Selection changes are
 * passed on through the AfterSelect event, and label editing is always cancelled. Init must build
 * the tree before images are set or nodes selected, because those calls find nothing in an empty
 * tree.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;
using System.Diagnostics;
using CalnoRix.Controls;

namespace paConsole.UI.StressSettings
{
    public class ucCounterStressSettingsFilterTree : UserControl
    {
        #region Class Data
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Two-level tree built by Init; its node images come from imageList1.
        /// </summary>
        private msTreeView treeView;
        private System.Windows.Forms.ImageList imageList1;
        #endregion

        #region Events

        /// <summary>
        /// Backing delegate for AfterSelect; OnAfterSelect invokes it only when a handler is
        /// attached.
        /// </summary>
        private EventHandler<TreeViewEventArgs> AfterSelectEvent;

        public event EventHandler<TreeViewEventArgs> AfterSelect
        {
            add { this.AfterSelectEvent += value; }
            remove { this.AfterSelectEvent -= value; }
        }

        private void OnAfterSelect(TreeViewEventArgs e)
        {
            if (this.AfterSelectEvent != null)
            {
                this.AfterSelectEvent(this, e);
            }
        }
        #endregion

        #region Constructor ...
        /// <summary>
        /// Instantiate the Control.
        /// </summary>
        public ucCounterStressSettingsFilterTree()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Methods ...

        #region Event Handlers ...

        /// <summary>
        /// Prevents label editing.
        /// </summary>
        private void widgetTreeView_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Cancelling every edit keeps node labels fixed, so Text and the Name keys stay as
            // Init set them.
            e.CancelEdit = true;
        }

        // When a Node is selected
        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.OnAfterSelect(e);
        }

        #endregion

        #region Public Methods ...

        /// <summary>
        /// Rebuilds the tree from scratch. Any exception is traced, and the nodes added before it
        /// stay in the tree.
        /// </summary>
        public void Init(string[] filterNames, string tableName)
        {
            try
            {
                treeView.Nodes.Clear();

                // The root's Name is always "All"; only its label changes, to "All Sessions" when
                // tableName is "Sessions".
                string sFilterName = "All";

                if (tableName=="Sessions")
                {
                    sFilterName = "All Sessions";
                }

                TreeNode rootNode = createNode(this.treeView.Nodes, sFilterName, "All");

                

                foreach (string filter in filterNames)
                {
                    string sText = filter;
                    // For example, the filter "Services" becomes a child with Text "System
                    // Sessions" and Name "Services"; every other filter uses its name as both.
                    if (filter == "Services")
                    {
                        sText = "System Sessions";
                    }
                    createNode(rootNode.Nodes, sText, filter);                    
                }

                // Expanding the root shows every filter without an extra click.
                rootNode.ExpandAll();
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during initialize selected folder stress settings filter tree.\r\n" + sxDebug.GetRecursiveException(ex));
            }
        }

        private TreeNode createNode(TreeNodeCollection parentNodes, string text, string name)
        {
            TreeNode treeNode = new TreeNode(text);
            treeNode.Name = name;
            parentNodes.Add(treeNode);
            return treeNode;
        }

        private void setNodeStartingImage(TreeNode treeNode, UICounterInfo oUICounterInfo)
        {
            try
            {
                // Looks the node's Name up in the counter's filters: Explicit gives image 1,
                // otherwise 0. A failure is traced for that node alone, so the remaining nodes
                // still get their images.
                int index = oUICounterInfo.CountersFilterCollection[treeNode.Name].Explicit ? 1 : 0;
                treeNode.SelectedImageIndex = treeNode.ImageIndex = index;
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during initialize selected folder stress settings filter tree images.\r\n" + sxDebug.GetRecursiveException(ex));
            }
        }

        public void SetStartingImages(UICounterInfo oUICounterInfo)
        {
            if (this.treeView.Nodes.Count <= 0)
            {
                return;
            }

            // Only the root and its direct children are visited, which matches the two levels Init
            // creates.
            TreeNode rootNode = this.treeView.Nodes[0];
            
            setNodeStartingImage(rootNode, oUICounterInfo);

            foreach (TreeNode node in rootNode.Nodes)
            {
                setNodeStartingImage(node, oUICounterInfo);
            }
        }

        public void ChangeImage(string name, bool isExplicit)
        {
            // A name not in the tree leaves every image unchanged.
            TreeNode tnNode = this.getTreeNodeFromName(name);
            if (tnNode != null)
                tnNode.SelectedImageIndex = tnNode.ImageIndex = isExplicit ? 1 : 0;
        }


        // Based on the Filter Type, get the Associated TreeNode.
        private TreeNode getTreeNodeFromName(string name)
        {
            // "All" is matched ignoring case and returns the root. Any other name is looked up
            // only among the root's children, and null comes back when the root or the child is
            // missing.
            if (String.Compare("All", name, true) == 0)
                return this.treeView.Nodes["All"];

            if (this.treeView.Nodes.ContainsKey("All") && this.treeView.Nodes["All"].Nodes.ContainsKey(name))
                return this.treeView.Nodes["All"].Nodes[name];

            return null;
        }

        public void SelectRoot()
        {
            try
            {
                // On an empty tree, for example after ClearFilters, nothing is selected.
                if (this.treeView.Nodes.Count <= 0)
                {
                    return;
                }

                this.treeView.SelectedNode = this.treeView.Nodes[0];
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during initialize selected root on filter tree.\r\n" + sxDebug.GetRecursiveException(ex));
            }
        }

        public void SelectFilterNode(string filterName)
        {
            try
            {
                TreeNode filter = this.getTreeNodeFromName(filterName);
                // A name not found in the tree leaves the current selection unchanged.
                if(filter == null)
                {
                    return;
                }
                this.treeView.SelectedNode = filter;

            }
            catch(Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during select filter node.\r\n" + sxDebug.GetRecursiveException(ex));
            }
        }

        public void ClearFilters()
        {
            // Leaves the tree empty; SetStartingImages, SelectRoot and ChangeImage then do nothing
            // until Init runs again.
            this.treeView.Nodes.Clear();
        }

        #endregion

        #endregion

        #region [ Dispose ]

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Whether to dispose or not.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns imageList1, so disposing it also releases the image list.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucCounterStressSettingsFilterTree));
            this.treeView = new msTreeView(false);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.ImageIndex = 0;
            this.treeView.ImageList = this.imageList1;
            this.treeView.Indent = 19;
            this.treeView.ItemHeight = 20;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.MultiSelect = false;
            this.treeView.Name = "treeView1";
            this.treeView.SelectedImageIndex = 0;
            this.treeView.Size = new System.Drawing.Size(150, 150);
            this.treeView.TabIndex = 0;
            this.treeView.BeforeLabelEdit += new NodeLabelEditEventHandler(widgetTreeView_BeforeLabelEdit);
            this.treeView.AfterSelect += new TreeViewEventHandler(this.TreeView_AfterSelect);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "search_filter.png");
            this.imageList1.Images.SetKeyName(1, "filter with exclemation mark 16.png");
            // 
            // ucCounterStressSettingsFilterTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView);
            this.DoubleBuffered = true;
            this.Name = "ucCounterStressSettingsFilterTree";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
