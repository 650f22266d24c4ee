/*
 * Lists the checklist assignments of one repository record in a grid and lets the user add or
 * remove them, or open the behaviors dialog for one. Add and remove act only on the best-practice
 * repository. The grid is refilled solely by BuildAssignmnets, which Instance_RepositoryChanged
 * calls for Repository or ChecklistAssociation updates. That rebuild reads the record's
 * associations and clones each one. Each clone goes both into the bound row list and into a
 * dictionary keyed by association Id. The Status column opens frmBehaviorsSettings for a row's
 * association, and the Remove column runs the same confirmed removal as the button. Errors are
 * logged and then shown in a message box.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;


using CalnoRix.Controls.Transparent;
using CalnoRix.General;

using DevComponents.DotNetBar;

using log4net;

using CalnoRix.ZalriVio.Client.BestPractices;
using CalnoRix.ZalriVio.Client.BestPractices.Repository;
using CalnoRix.ZalriVio.Client.Records;


using paConsole.UI.BestPractices.Checklist;
using paConsole.UI.ActionsUIComponents;

namespace paConsole.UI.BestPractices.Resource
{
    /// <summary>
    /// Checklist to resource assignment
    /// </summary>
    public class ucAssignCheckListToResource : UserControl
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// This is the grid's DataSource, so clearing it or adding to it updates the rows on
        /// screen.
        /// </summary>
        private BindingList<CLItem> _CurrentCollection;
        /// <summary>
        /// Keyed by association Id, and holds the same cloned objects the grid rows reference in
        /// CLA.
        /// </summary>
        private Dictionary<string, ChecklistAssociationItem> _CLAsscoitionCollection;
        private IBestPracticeRepository _IBPR;
        private paRepositoryRecord _RepoRecord;
        private CalnoRix.ZalriVio.Client.paConsoleEngine _Engine;

        private System.ComponentModel.IContainer components;
        private TransparentTableLayoutPanel transparentTableLayoutPanel1;
        private ButtonX btnAddAssignment;
        private ButtonX btnRemoveAssignment;
        private ButtonX btnEditCheckList;
        private DataGridView dgvCheckLists;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewDisableButtonColumn dataGridViewDisableButtonColumn1;
        private DataGridViewTextBoxColumn ChecklistName;
        private DataGridViewTextBoxColumn InheritsFrom;
        private DataGridViewDisableButtonColumn Status;
        private DataGridViewDisableButtonColumn Remove;

        /// <summary>
        /// Guards the clear-and-refill of both collections in BuildAssignmnets so they stay in
        /// step.
        /// </summary>
        object _LockMutox = new object();

        /// <summary>
        /// Counter of existing resource checklist
        /// </summary>
        private int CheckListResourceAssociationItemCounter
        {
            // Total checklists in the repository, or 0 while no repository is set. Add compares
            // the row count against it: for example, 5 checklists and 5 rows means none are left
            // to add.
            get
            {
                if (null == this._IBPR) return 0;
                return (this._IBPR.GetChecklistCollection().Count);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ucAssignCheckListToResource()
        {
            this.InitializeComponent();

            // Only the designer columns appear, each filled from CLItem through its
            // DataPropertyName.
            this.dgvCheckLists.AutoGenerateColumns = false;

            this._CurrentCollection = new BindingList<CLItem>();
            this._CLAsscoitionCollection = new Dictionary<string, ChecklistAssociationItem>();

            this.dgvCheckLists.DataSource = this._CurrentCollection;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Any exception during disposal is swallowed. Detaching the handler stops the
            // repository's event from holding a reference to this control after disposal.
            try
            {
                if (disposing && (components != null))
                    components.Dispose();

                if (null != this._IBPR)
                    this._IBPR.RepositoryChanged -= new EventHandler<BPConfigurationUpdateEventArgs>(Instance_RepositoryChanged);
                
                base.Dispose(disposing);
            }
            catch { }
        }

        public void Init(paRepositoryRecord record, CalnoRix.ZalriVio.Client.paConsoleEngine engine)
        {
        }

        void Instance_RepositoryChanged(object sender, BPConfigurationUpdateEventArgs e)
        {
            // Other update sources are ignored and leave the grid as it is.
            if (e.Source == BPConfigurationUpdateSource.Repository || 
                e.Source == BPConfigurationUpdateSource.ChecklistAssociation)
                BuildAssignmnets();
        }

        private void BuildAssignmnets()
        {
            try
            {
                // A true result from QueueSafeInvoke ends this call here, so the lookup below runs
                // only when it returns false.
                if (this.QueueSafeInvoke())
                    return;

                Dictionary<string, ChecklistAssociationItem> CLCollection = null;

                // Associations are looked up by the record GUID as a string. When the lookup
                // fails, the existing rows are kept rather than cleared.
                if (this._IBPR.TryGetRecordChecklistAssociations(this._RepoRecord.RecordId.RecordGuid.ToString(),
                        out CLCollection))
                {
                    this.BuildAssignmnets(CLCollection);
                }
            }
            catch (Exception exc)
            {
                Logger.Error("Error during build assignments.", exc);
                MessageBox.Show(String.Format("Error during build assignments.\r\n{0}", CalnoRix.General.sxDebug.GetRecursiveException(exc)), "Checklist Assignment Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void BuildAssignmnets(Dictionary<string, ChecklistAssociationItem> CLCollection)
        {
            // As in the parameterless overload, a true result ends the call before the collections
            // are touched.
            if (this.QueueSafeInvoke(CLCollection))
                return;

            lock (this._LockMutox)
            {
                this._CurrentCollection.Clear();
                this._CLAsscoitionCollection.Clear();

                //load checklist associaed with resource
                if (null != CLCollection)
                {
                    foreach (KeyValuePair<string, ChecklistAssociationItem> pair in CLCollection)
                    {
                        // The grid row and the dictionary both hold this one Clone() result, and
                        // it is the object later passed to the behaviors dialog.
                        ChecklistAssociationItem checkListAssociation = pair.Value.Clone();
                        // Id is the source dictionary's key, and it is the value
                        // RemoveCheckListAssociation receives later. InheritsFrom is not set here,
                        // so that column stays empty.
                        CLItem Item = new CLItem()
                        {
                            ChecklistName = pair.Value.Name,
                            Id = pair.Key,
                            CLA = checkListAssociation
                        };

                        this._CurrentCollection.Add(Item);
                        // If two associations share an Id, the later one replaces the earlier
                        // dictionary entry, but both still get grid rows.
                        this._CLAsscoitionCollection[checkListAssociation.Id] = checkListAssociation;
                    }
                }
            }
        }

        private void btnAddAssignment_Click(object sender, EventArgs e)
        {
            try
            {
                if (this._CurrentCollection.Count == this.CheckListResourceAssociationItemCounter)
                {
                    MessageBox.Show("No more Checklists to add for this resource", "Checklist Items", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                //build list of pecial checklist IDs to exclude
                List<string> IDs = new List<string>();
                // Checklist Ids, not association Ids, are collected and passed with the repository
                // to ChecklistPool.Init.
                foreach (ChecklistAssociationItem item in this._CLAsscoitionCollection.Values)
                {
                    IDs.Add(item.ChecklistId);
                }

                using (ChecklistPool CPool = new ChecklistPool())
                {
                    CPool.Init(this._IBPR, IDs);
                    // Each selected checklist becomes a new association for this record in the
                    // repository. The grid is not changed here; it changes only if the repository
                    // then raises RepositoryChanged with an accepted source.
                    if (DialogResult.OK == CPool.ShowDialog())
                    {
                        foreach (ChecklistItem CHitem in CPool.SelectedItems)
                        {
                            ChecklistAssociation item = new ChecklistAssociation()
                            {
                                RecordId = this._RepoRecord.RecordId.RecordGuid.ToString(),
                                ChecklistId = CHitem.Id
                            };
                            this._IBPR.AddCheckListAssociation(item);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("Error during add assignment.", exc);
                MessageBox.Show(String.Format("Error during add assignment.\r\n{0}", CalnoRix.General.sxDebug.GetRecursiveException(exc)), "Checklist Assignment Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            
        }

        private bool GetCheckListAssociation(ChecklistItem CheckList)
        {
            ChecklistAssociationItem Assocc = null;
            // Looks up the checklist's Id in a dictionary keyed by association Id and returns only
            // whether a key was found; the value is discarded.
            return this._CLAsscoitionCollection.TryGetValue(CheckList.Id, out Assocc);
        }

        private void btnEditCheckList_Click(object sender, EventArgs e)
        {
        }

        private void btnRemoveAssignment_Click(object sender, EventArgs e)
        {
            this.RemoveAssignment();
        }

        private void RemoveAssignment()
        {
            try
            {
                if (MessageBox.Show("Are you sure you want to remove\r\nthis checklisk/s assignment?", "Remove Checklist Assignment", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Every selected row is removed by its CLItem.Id, one repository call each. If
                    // a call throws, earlier removals stay and the remaining rows are skipped. The
                    // grid refreshes only through the repository event.
                    foreach (DataGridViewRow SelectedRow in this.dgvCheckLists.SelectedRows)
                    {
                        CLItem Item = (SelectedRow.DataBoundItem as CLItem);
                        this._IBPR.RemoveCheckListAssociation(Item.Id);
                    }

                }
            }
            catch (Exception exc)
            {
                Logger.Error("Error during remove assignment.", exc);
                MessageBox.Show(String.Format("Error during remove assignment.\r\n{0}", CalnoRix.General.sxDebug.GetRecursiveException(exc)), "Checklist Assignment Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dgvCheckLists_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on a header report an index of -1 and are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            if (this.dgvCheckLists.Columns[e.ColumnIndex] == this.Status)
            {
                // The item is taken from the first selected row rather than from e.RowIndex; the
                // grid uses full-row selection.
                CLItem Item = (this.dgvCheckLists.SelectedRows[0].DataBoundItem as CLItem);
                this.EditBehaviorsWithToolTip(Item);
            }
            else if (this.dgvCheckLists.Columns[e.ColumnIndex] == this.Remove)
            {
                // This removes every selected row, not just the one clicked, after the same
                // confirmation.
                this.RemoveAssignment();
            }            
        }

        /// <summary>
        /// Edit Behaviors
        /// </summary>
        /// <param name="Item"></param>
        private void EditBehaviorsWithToolTip(CLItem Item)
        {
            try
            {
                // The form is disposed when the modal dialog returns. Changes reach the
                // association only if the user pressed OK there.
                using (frmBehaviorsSettings frm = new frmBehaviorsSettings())
                {
                    frm.Init(Item.CLA, this._Engine, this._IBPR);
                    frm.ShowDialog();
                }
            }
            catch (Exception exc)
            {
                Logger.Error("Error during edit checklist behaviors.", exc);
                MessageBox.Show(String.Format("Error during edit checklist behaviors.\r\n{0}", CalnoRix.General.sxDebug.GetRecursiveException(exc)), "Edit Checklist Behaviors Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds the layout. The grid shows the ChecklistName, InheritsFrom, Status and Remove
        /// columns, and its rows come from CLItem through each column's DataPropertyName.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAssignCheckListToResource));
            this.dgvCheckLists = new DataGridView();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewDisableButtonColumn1 = new DataGridViewDisableButtonColumn();
            this.transparentTableLayoutPanel1 = new TransparentTableLayoutPanel(this.components);
            this.btnAddAssignment = new ButtonX();
            this.btnRemoveAssignment = new ButtonX();
            this.btnEditCheckList = new ButtonX();
            this.ChecklistName = new DataGridViewTextBoxColumn();
            this.InheritsFrom = new DataGridViewTextBoxColumn();
            this.Status = new DataGridViewDisableButtonColumn();
            this.Remove = new DataGridViewDisableButtonColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCheckLists)).BeginInit();
            this.transparentTableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvCheckLists
            // 
            this.dgvCheckLists.AllowUserToAddRows = false;
            this.dgvCheckLists.AllowUserToDeleteRows = false;
            this.dgvCheckLists.AllowUserToResizeRows = false;
            this.dgvCheckLists.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dgvCheckLists.BackgroundColor = System.Drawing.Color.White;
            this.dgvCheckLists.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvCheckLists.Columns.AddRange(new DataGridViewColumn[] {
                this.ChecklistName,
                this.InheritsFrom,
                this.Status,
                this.Remove});
            this.dgvCheckLists.GridColor = System.Drawing.Color.White;
            this.dgvCheckLists.Location = new System.Drawing.Point(7, 45);
            this.dgvCheckLists.Name = "dgvCheckLists";
            this.dgvCheckLists.ReadOnly = true;
            this.dgvCheckLists.RowHeadersVisible = false;
            this.dgvCheckLists.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvCheckLists.Size = new System.Drawing.Size(768, 260);
            this.dgvCheckLists.TabIndex = 3;
            this.dgvCheckLists.CellClick += new DataGridViewCellEventHandler(this.dgvCheckLists_CellClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.DataPropertyName = "ChecklistName";
            this.dataGridViewTextBoxColumn1.HeaderText = "Checklist Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "InheritsFrom";
            this.dataGridViewTextBoxColumn2.HeaderText = "Inherits From";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Resizable = DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn2.Width = 200;
            // 
            // dataGridViewDisableButtonColumn1
            // 
            this.dataGridViewDisableButtonColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewDisableButtonColumn1.ColorTable = eButtonColor.Flat;
            this.dataGridViewDisableButtonColumn1.DataPropertyName = "Status";
            this.dataGridViewDisableButtonColumn1.HeaderText = "Status";
            this.dataGridViewDisableButtonColumn1.Image = ((System.Drawing.Image)(resources.GetObject("dataGridViewDisableButtonColumn1.Image")));
            this.dataGridViewDisableButtonColumn1.Name = "dataGridViewDisableButtonColumn1";
            this.dataGridViewDisableButtonColumn1.Text = null;
            this.dataGridViewDisableButtonColumn1.Width = 200;
            // 
            // transparentTableLayoutPanel1
            // 
            this.transparentTableLayoutPanel1.ColumnCount = 4;
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.transparentTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.transparentTableLayoutPanel1.Controls.Add(this.btnAddAssignment, 0, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnRemoveAssignment, 2, 0);
            this.transparentTableLayoutPanel1.Controls.Add(this.btnEditCheckList, 1, 0);
            this.transparentTableLayoutPanel1.Location = new System.Drawing.Point(1, 6);
            this.transparentTableLayoutPanel1.Name = "transparentTableLayoutPanel1";
            this.transparentTableLayoutPanel1.Padding = new Padding(3);
            this.transparentTableLayoutPanel1.RowCount = 1;
            this.transparentTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.transparentTableLayoutPanel1.Size = new System.Drawing.Size(727, 30);
            this.transparentTableLayoutPanel1.TabIndex = 2;
            // 
            // btnAddAssignment
            // 
            this.btnAddAssignment.AccessibleRole = AccessibleRole.CheckButton;
            this.btnAddAssignment.ColorTable = eButtonColor.Flat;
            this.btnAddAssignment.Dock = DockStyle.Fill;
            this.btnAddAssignment.Image = global::paConsole.UI.Properties.Resources.New_Report;
            this.btnAddAssignment.Location = new System.Drawing.Point(6, 6);
            this.btnAddAssignment.Name = "btnAddAssignment";
            this.btnAddAssignment.Size = new System.Drawing.Size(174, 18);
            this.btnAddAssignment.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnAddAssignment.TabIndex = 0;
            this.btnAddAssignment.Text = "&Add Assignment";
            this.btnAddAssignment.TextAlignment = eButtonTextAlignment.Left;
            this.btnAddAssignment.TextColor = System.Drawing.Color.Black;
            this.btnAddAssignment.Click += new EventHandler(this.btnAddAssignment_Click);
            // 
            // btnRemoveAssignment
            // 
            this.btnRemoveAssignment.AccessibleRole = AccessibleRole.PushButton;
            this.btnRemoveAssignment.ColorTable = eButtonColor.Flat;
            this.btnRemoveAssignment.Dock = DockStyle.Fill;
            this.btnRemoveAssignment.Image = global::paConsole.UI.Properties.Resources.Delete;
            this.btnRemoveAssignment.Location = new System.Drawing.Point(366, 6);
            this.btnRemoveAssignment.Name = "btnRemoveAssignment";
            this.btnRemoveAssignment.Size = new System.Drawing.Size(174, 18);
            this.btnRemoveAssignment.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnRemoveAssignment.TabIndex = 2;
            this.btnRemoveAssignment.Text = "&Remove Assignment";
            this.btnRemoveAssignment.TextAlignment = eButtonTextAlignment.Left;
            this.btnRemoveAssignment.TextColor = System.Drawing.Color.Black;
            this.btnRemoveAssignment.Tooltip = "Remove selected rule.";
            this.btnRemoveAssignment.Click += new EventHandler(this.btnRemoveAssignment_Click);
            // 
            // btnEditCheckList
            // 
            this.btnEditCheckList.AccessibleRole = AccessibleRole.PushButton;
            this.btnEditCheckList.ColorTable = eButtonColor.Flat;
            this.btnEditCheckList.Dock = DockStyle.Fill;
            this.btnEditCheckList.Image = global::paConsole.UI.Properties.Resources.Rename_16;
            this.btnEditCheckList.Location = new System.Drawing.Point(186, 6);
            this.btnEditCheckList.Name = "btnEditCheckList";
            this.btnEditCheckList.Size = new System.Drawing.Size(174, 18);
            this.btnEditCheckList.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnEditCheckList.TabIndex = 1;
            this.btnEditCheckList.Text = "&Edit Checklist";
            this.btnEditCheckList.TextAlignment = eButtonTextAlignment.Left;
            this.btnEditCheckList.TextColor = System.Drawing.Color.Black;
            this.btnEditCheckList.Click += new EventHandler(this.btnEditCheckList_Click);
            // 
            // ChecklistName
            // 
            this.ChecklistName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ChecklistName.DataPropertyName = "ChecklistName";
            this.ChecklistName.HeaderText = "Checklist Name";
            this.ChecklistName.Name = "ChecklistName";
            this.ChecklistName.ReadOnly = true;
            // 
            // InheritsFrom
            // 
            this.InheritsFrom.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.InheritsFrom.DataPropertyName = "InheritsFrom";
            this.InheritsFrom.HeaderText = "Inherits From";
            this.InheritsFrom.Name = "InheritsFrom";
            this.InheritsFrom.ReadOnly = true;
            this.InheritsFrom.Resizable = DataGridViewTriState.True;
            this.InheritsFrom.Width = 200;
            // 
            // Status
            // 
            this.Status.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.Status.ColorTable = eButtonColor.Flat;
            this.Status.DataPropertyName = "Status";
            this.Status.HeaderText = "";
            this.Status.Image = ((System.Drawing.Image)(resources.GetObject("Status.Image")));
            this.Status.MinimumWidth = 30;
            this.Status.Name = "Status";
            this.Status.ReadOnly = true;
            this.Status.Text = null;
            this.Status.Width = 30;
            // 
            // Remove
            // 
            this.Remove.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.Remove.ColorTable = eButtonColor.Flat;
            this.Remove.HeaderText = "";
            this.Remove.Image = ((System.Drawing.Image)(resources.GetObject("Remove.Image")));
            this.Remove.MinimumWidth = 30;
            this.Remove.Name = "Remove";
            this.Remove.ReadOnly = true;
            this.Remove.Resizable = DataGridViewTriState.True;
            this.Remove.Text = null;
            this.Remove.Width = 30;
            // 
            // ucAssignCheckListToResource
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.transparentTableLayoutPanel1);
            this.Controls.Add(this.dgvCheckLists);
            this.Name = "ucAssignCheckListToResource";
            this.Size = new System.Drawing.Size(786, 322);
            ((System.ComponentModel.ISupportInitialize)(this.dgvCheckLists)).EndInit();
            this.transparentTableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
    }

    /// <summary>
    /// One grid row. ChecklistName and InheritsFrom fill the text columns, Id is the key used for
    /// removal, and CLA is the association handed to the behaviors form.
    /// </summary>
    public class CLItem
    {
        private string _checklistName;

        public string ChecklistName
        {
            get { return _checklistName; }
            set { _checklistName = value; }
        }

        private string _InheritsFrom;

        public string InheritsFrom
        {
            get { return _InheritsFrom; }
            set { _InheritsFrom = value; }
        }

        private string _ID;

        public string Id
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private ChecklistAssociationItem _CLA;

        public ChecklistAssociationItem CLA
        {
            get { return _CLA; }
            set { _CLA = value; }
        }
    }
}
