/*
 * A modal dialog that shows actions in a tree in the top pane and details of the selected item in
 * the bottom pane. FocusOperation wraps one operation in a new collection; ShowActions takes an
 * array of actions. Both load the tree and then call ShowDialog, which blocks until the dialog
 * closes. The constructor links the tree's FocusedActionChanged event to the detail view, so every
 * selection change is bound into actionTreeItemView. A null argument returns without showing
 * anything.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client;
using DevComponents.DotNetBar.Metro;
using DevComponents.DotNetBar.Controls;

namespace paConsole.UI.Instructions
{
    /// <summary>
    /// Dialog box for displaying operation action progress 
    /// </summary>
    public class OperationProgressDialog : MetroForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ucActionsTree oActionsTree; 
        private System.Windows.Forms.SplitContainer splitContainer1;
        private ActionTreeItemView actionTreeItemView;

        /// <summary>
        /// Default constructor
        /// </summary>
        public OperationProgressDialog()
        {
            this.InitializeComponent();
            // Subscribed after InitializeComponent because the tree control exists only once that
            // has run.
            this.oActionsTree.FocusedActionChanged += this.oActionsTree_FocusedActionChanged;
        }

        public void FocusOperation(Operation operation)
        {
            if (operation == null) return;

            OperationCollection oOperations = new OperationCollection();
            oOperations.Add(operation);
            // The collection overload of Init also starts the tree's refresh timer and selects the
            // first node, so the detail view is filled at once.
            this.oActionsTree.Init(oOperations);
            this.ShowDialog();

        }

        /// <summary>
        /// Display all operations actions in the dialog
        /// </summary>
        /// <param name="arr"></param>
        public void ShowActions(paAction[] arr)
        {
            if (arr == null) return;

            // The array overload neither starts the timer nor selects a node, so the detail view
            // stays empty until the user picks an item.
            this.oActionsTree.Init(arr);
            this.ShowDialog();
        }

        private void oActionsTree_FocusedActionChanged(object sender, ActionFocusChangedEventArgs e)
        {
            // e.oActionItem is null when the tree loses its selection.
            this.actionTreeItemView.Bind(e.oActionItem);
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OperationProgressDialog));
            this.oActionsTree = new paConsole.UI.Instructions.ucActionsTree();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.actionTreeItemView = new paConsole.UI.Instructions.ActionTreeItemView();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // oActionsTree
            // 
            this.oActionsTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.oActionsTree.ForeColor = System.Drawing.Color.Black;
            this.oActionsTree.Location = new System.Drawing.Point(0, 0);
            this.oActionsTree.Name = "ucActionsTree1";
            this.oActionsTree.Size = new System.Drawing.Size(746, 200);
            this.oActionsTree.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.Transparent;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.ForeColor = System.Drawing.Color.Black;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.oActionsTree);
            this.splitContainer1.Panel1.ForeColor = System.Drawing.Color.Black;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.actionTreeItemView);
            this.splitContainer1.Panel2.ForeColor = System.Drawing.Color.Black;
            this.splitContainer1.Size = new System.Drawing.Size(746, 526);
            this.splitContainer1.SplitterDistance = 200;
            this.splitContainer1.TabIndex = 1;
            // 
            // actionTreeItemView
            // 
            this.actionTreeItemView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.actionTreeItemView.ForeColor = System.Drawing.Color.Black;
            this.actionTreeItemView.Location = new System.Drawing.Point(0, 0);
            this.actionTreeItemView.Name = "actionTreeItemView1";
            this.actionTreeItemView.Size = new System.Drawing.Size(746, 322);
            this.actionTreeItemView.TabIndex = 0;
            // 
            // OperationProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(746, 526);
            this.Controls.Add(this.splitContainer1);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OperationProgressDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Operation Progress";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
