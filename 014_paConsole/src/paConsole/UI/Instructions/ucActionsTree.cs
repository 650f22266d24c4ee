/*
 * A user control that shows actions in a four-column tree: title with type image, status icon,
 * description and progress. Its ActionsTreeModel is created with a reference back to this control
 * and set as the tree's model. The Init overloads load that model from an engine's operations,
 * from an operation collection, or from an array of actions. The first two also start a one-second
 * timer whose ticks call ClearBuffers on the model. Selection changes raise FocusedActionChanged
 * with the selected ActionTreeItem, or null. GetStatusImage maps an action's state and result to
 * an entry in the embedded image list.
 */
using System;
using System.Drawing;
using CalnoRix.ZalriVio.Instructions;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Common;
using CalnoRix.General;
using System.Collections.Generic;
using System.Management;
using ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Analytic;
using ZalriVio.Controls.Tree;
using System.ComponentModel;
using System.Drawing.Imaging;

namespace paConsole.UI.Instructions
{
    public class ucActionsTree : System.Windows.Forms.UserControl
    {
        private ActionsTreeModel _oActionsTreeModel;
        private System.Windows.Forms.ImageList imageList1;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Backing delegate for the FocusedActionChanged event, whose custom accessors combine
        /// handlers into it and remove them from it.
        /// </summary>
        private EventHandler<ActionFocusChangedEventArgs> _oFocusedActionChanged;
        private ZalriVio.Controls.Tree.TreeViewAdv oTree;
        private ZalriVio.Controls.Tree.NodeControls.NodeIcon node16_imageColumn;
        private ZalriVio.Controls.Tree.NodeControls.NodeTextBox node16_TitleColumn;
        private ZalriVio.Controls.Tree.NodeControls.NodeTextBox node16_Desc;
        private System.Windows.Forms.Timer timerActionProgress;
        private NodeIcon node16_icon;
        private NodeProgressBar nodeProgressBar16;
        
        public ucActionsTree() : base()
        {
            this.InitializeComponent();
            // The model is given this control, and the tree is bound to it only after
            // InitializeComponent has created the tree.
            _oActionsTreeModel = new ActionsTreeModel(this);
            this.oTree.Model = _oActionsTreeModel;
        }


        #region Public Properties
        public ActionsTreeModel Model
        {
            get { return this._oActionsTreeModel; }
        }
        #endregion


        #region Public Methods

        public void Init(paConsoleEngine oEngine)
        {
            // The timer starts before the model is filled and keeps ticking each second from then
            // on.
            this.timerActionProgress.Start();

            _oActionsTreeModel.Init(oEngine.ActionManager.Operations);
        }

        internal void Init(OperationCollection oOperations)
        {
            this.timerActionProgress.Start();

            _oActionsTreeModel.Init(oOperations);

            // An empty collection would leave no first child to select, so selection and expansion
            // happen only when there is at least one operation.
            if (oOperations.Count > 0)
            {
                (this.oTree.Root.Children[0] as TreeNodeAdv).IsSelected = true;
                this.oTree.ExpandAll();
            }
        }

        internal void Init(paAction[] arrActions)
        {
            // Unlike the other overloads, this one does not start the timer or select a node.
            _oActionsTreeModel.Init(arrActions);
            this.oTree.ExpandAll();
        }
        #endregion

        #region Local methods

        private void timerActionProgress_Tick(object sender, EventArgs e)
        {
            // Runs every 1000 ms once an Init overload has started the timer.
            this._oActionsTreeModel.ClearBuffers();
        }

        /// <summary>
        /// Return the image to display 
        /// </summary>
        /// <param name="oAction"></param>
        /// <returns></returns>
        public Image GetStatusImage(paAction oAction)
        {
            // InProgress gives image 0, and Done gives 1 for Success, 3 for Warning and 2 for
            // Error. Waiting, Done with None or any other result, and any other state all return
            // null.
            switch (oAction.eExecutionStatus)
            {
                case eActionState.Waiting:
                    return null;
                case eActionState.InProgress:
                    return this.imageList1.Images[0];
                case eActionState.Done:
                    switch (oAction.eResult)
                    {
                        case eActionResult.None:
                            return null;
                        case eActionResult.Success:
                            return this.imageList1.Images[1];
                        case eActionResult.Warning:
                            return this.imageList1.Images[3];
                        case eActionResult.Error:
                            return this.imageList1.Images[2];
                    }
                    break;
            }

            return null;
        }

        #endregion

        private void oTree_SelectionChanged(object sender, EventArgs e)
        {
            // A selected node whose Tag is not an ActionTreeItem is reported the same way as no
            // selection, as null.
            ActionTreeItem selectedActionItem = (oTree.SelectedNode == null) ?
                null : oTree.SelectedNode.Tag as ActionTreeItem;

            if (_oFocusedActionChanged != null)
                _oFocusedActionChanged(this, new ActionFocusChangedEventArgs() { oActionItem = selectedActionItem });
        }

        /// <summary>
        /// Raise when the focused action changed
        /// </summary>
        public event EventHandler<ActionFocusChangedEventArgs> FocusedActionChanged
        {
            // Delegate.Combine with a null current value just returns the new handler, so the
            // first subscription needs no special case.
            add { _oFocusedActionChanged = (EventHandler<ActionFocusChangedEventArgs>)
                    Delegate.Combine(_oFocusedActionChanged, value); }
            remove { _oFocusedActionChanged = (EventHandler<ActionFocusChangedEventArgs>)
                Delegate.Remove(_oFocusedActionChanged, value); }
        }

        /// <summary>
        /// Returns null when nothing is selected or the selected node holds no ActionTreeItem.
        /// </summary>
        public paAction GetSelectedAction()
        {
            ActionTreeItem item = (oTree.SelectedNode == null) ? null : oTree.SelectedNode.Tag as ActionTreeItem;
            if (item == null)
                return null;
            else
                return item.Action;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();

            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucActionsTree));
            ZalriVio.Controls.Tree.TreeColumn treeColumn1 = new ZalriVio.Controls.Tree.TreeColumn();
            ZalriVio.Controls.Tree.TreeColumn treeColumn2 = new ZalriVio.Controls.Tree.TreeColumn();
            ZalriVio.Controls.Tree.TreeColumn treeColumn3 = new ZalriVio.Controls.Tree.TreeColumn();
            ZalriVio.Controls.Tree.TreeColumn treeColumn4 = new ZalriVio.Controls.Tree.TreeColumn();
            this.timerActionProgress = new System.Windows.Forms.Timer(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.oTree = new ZalriVio.Controls.Tree.TreeViewAdv();
            this.node16_imageColumn = new ZalriVio.Controls.Tree.NodeControls.NodeIcon();
            this.node16_TitleColumn = new ZalriVio.Controls.Tree.NodeControls.NodeTextBox();
            this.node16_icon = new ZalriVio.Controls.Tree.NodeControls.NodeIcon();
            this.node16_Desc = new ZalriVio.Controls.Tree.NodeControls.NodeTextBox();
            this.nodeProgressBar16 = new ZalriVio.Controls.Tree.NodeControls.NodeProgressBar();
            this.SuspendLayout();
            // 
            // timerActionProgress
            // 
            this.timerActionProgress.Interval = 1000;
            this.timerActionProgress.Tick += new System.EventHandler(this.timerActionProgress_Tick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Waiting_16.png");
            this.imageList1.Images.SetKeyName(1, "Vi.png");
            this.imageList1.Images.SetKeyName(2, "Events-error-16.png");
            this.imageList1.Images.SetKeyName(3, "events-warnings-16.png");
            // 
            // oTree
            // 
            this.oTree.BackColor = System.Drawing.SystemColors.Window;
            this.oTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.oTree.ColumnHeaderColor = System.Drawing.Color.Silver;
            treeColumn1.Header = "Tiltle";
            treeColumn1.Width = 300;
            treeColumn2.Header = "Status";
            treeColumn2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            treeColumn3.Header = "Description";
            treeColumn3.Width = 300;
            treeColumn4.Header = "Progress";
            treeColumn4.Width = 250;
            this.oTree.Columns.Add(treeColumn1);
            this.oTree.Columns.Add(treeColumn2);
            this.oTree.Columns.Add(treeColumn3);
            this.oTree.Columns.Add(treeColumn4);
            this.oTree.Cursor = System.Windows.Forms.Cursors.Default;
            this.oTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.oTree.DragDropMarkColor = System.Drawing.Color.Black;
            this.oTree.DrawGridLines = true;
            this.oTree.FullRowSelect = true;
            this.oTree.LineColor = System.Drawing.SystemColors.ControlDark;
            this.oTree.Location = new System.Drawing.Point(0, 0);
            this.oTree.Model = null;
            this.oTree.Name = "oTree";
            this.oTree.NodeControls.Add(this.node16_imageColumn);
            this.oTree.NodeControls.Add(this.node16_TitleColumn);
            this.oTree.NodeControls.Add(this.node16_icon);
            this.oTree.NodeControls.Add(this.node16_Desc);
            this.oTree.NodeControls.Add(this.nodeProgressBar16);
            this.oTree.RowHeight = 25;
            this.oTree.ScrollToNewNodes = true;
            this.oTree.SelectedNode = null;
            this.oTree.ShowLines = false;
            this.oTree.Size = new System.Drawing.Size(1142, 752);
            this.oTree.TabIndex = 0;
            this.oTree.UseColumns = true;
            this.oTree.SelectionChanged += new System.EventHandler(this.oTree_SelectionChanged);
            // 
            // node16_imageColumn
            // 
            this.node16_imageColumn.DataPropertyName = "TypeImage";
            // 
            // node16_TitleColumn
            // 
            this.node16_TitleColumn.DataPropertyName = "Title";
            this.node16_TitleColumn.WrapText = true;
            // 
            // node16_icon
            // 
            this.node16_icon.Column = 1;
            this.node16_icon.DataPropertyName = "Status";
            // 
            // node16_Desc
            // 
            this.node16_Desc.Column = 2;
            this.node16_Desc.DataPropertyName = "Description";
            this.node16_Desc.WrapText = true;
            // 
            // nodeProgressBar16
            // 
            this.nodeProgressBar16.Column = 3;
            this.nodeProgressBar16.DataPropertyName = "ProgressInfo";
            // 
            // ucActionsTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.oTree);
            this.Name = "ucActionsTree";
            this.Size = new System.Drawing.Size(1142, 752);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
