/*
 * A modal dialog lists a grid's columns with checkboxes and, beside them, a counter-configuration
 * panel for the selected column. Init reads the grid's table descriptor and the counters
 * configuration, skips hidden columns, and builds one ColumnSettingsItem per remaining column into
 * a binding list that feeds the checkbox list. Selecting a row loads that item into
 * ucCounterConfig1, and Reset Defaults replaces each item's pending counter config with the
 * entity's default. OK pushes the checked state back into the grid's visible-column list and the
 * private table-view settings, then calls ApplyChanges on each item. Cancel just closes. Init must
 * run before the dialog is shown, because the apply, reset and selection paths use the grid and
 * engine it stores.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Syncfusion.Windows.Forms.Grid.Grouping;
using paConsole.UI.CountersConfig;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config.CountersSettings;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.General;
using Utils = CalnoRix.ZalriVio.Utils;

namespace paConsole.UI
{
    public class frmFieldChooser : Form
    {
        private bool _bChanged;
        private GridGroupingControl _grid;
        /// <summary>
        /// Filled by BindOutputList with the grid's visible column names, in the grid's final
        /// order.
        /// </summary>
        private List<string> _lResultGridVisibleColumns;
        private eEntityType EntityType;
        private paConsoleEngine _Engine;
        private CountersCalcSettings CountersCalcSettings;
        private string TableName;
        /// <summary>
        /// Fetched on the first Reset Defaults click and reused for later clicks.
        /// </summary>
        private TableCountersCalcSettings defaultSettingsForTable;

        private IContainer components;
        private DataGridView dataGridView1;
        private ModalWindowEnabler modalWindowEnabler1;
        private DataGridViewCheckBoxColumn colSelected;
        private DataGridViewTextBoxColumn ColumnText;
        private PanelEx panelEx1;
        private SplitContainer splitContainer1;
        private Panel panel1;
        private ButtonX btnOK;
        private ButtonX btnCancel;
        private ucCounterConfig ucCounterConfig1;
        private ButtonX btnResetDefaults;
        private LabelX lblMoreInfo;

        /// <summary>
        /// One item per non-hidden grid column, in descriptor order; each item's Index is its
        /// position in this list, not in the grid.
        /// </summary>
        private BindingList<ColumnSettingsItem> columns = new BindingList<ColumnSettingsItem>();

        public frmFieldChooser()
        {
            InitializeComponent();
            // Only the two designer columns, bound to Visible and Title, are shown; the other item
            // properties stay off screen.
            dataGridView1.AutoGenerateColumns = false;
        }

        public void Init(GridGroupingControl grid, List<string> lHiddenColumns, paConsoleEngine engine)
        {
            _grid = grid;
            _Engine = engine;
            CountersCalcSettings = _Engine.ConfigurationManager.GetCountersConfiguration().CountersCalcSettings;
            GridTableDescriptor taggedTableDescriptor = grid.TableDescriptor;

            // StringDictionary keys are case-insensitive, so a hidden name matches a column
            // whatever its casing.
            var hideColumns = new StringDictionary();
            if (lHiddenColumns != null)
            {
                foreach (string sHideColumn in lHiddenColumns)
                {
                    hideColumns[sHideColumn] = sHideColumn;
                }
            }

            string name = taggedTableDescriptor.Name;
            TableName = name;
            EntityType = ZalriVioSchema.TableNameToEntityType(name);
            // Defaults are looked up per entity type, so with no matching entity the reset button
            // and help link are hidden.
            if (EntityType == eEntityType.None)
            {
                btnResetDefaults.Visible = false;
                lblMoreInfo.Visible = false;
            }
            ucCounterConfig1.InitDemeRecord(EntityType);
            int countAdded = 0;
            foreach (GridColumnDescriptor column in taggedTableDescriptor.Columns)
            {
                if (!hideColumns.ContainsKey(column.Name))
                {
                    // Visible reflects the grid's current state. CounterConfig and
                    // NewCounterConfig both come from the counters settings for this table and
                    // column; reset later treats a null CounterConfig as "no counter here".
                    ColumnSettingsItem ColumnSettingsItem = new ColumnSettingsItem
                    {
                        Index = countAdded,
                        TableName = name,
                        ColumnName = column.Name,
                        Title = column.HeaderText,
                        Visible = taggedTableDescriptor.VisibleColumns.IndexOf(column.Name) >= 0,
                        CounterConfig = CountersCalcSettings.TryGetConfigForCounter(name, column.Name),
                        NewCounterConfig = CountersCalcSettings.TryGetCloneConfigForCounter(name, column.Name)
                    };
                    countAdded++;
                    columns.Add(ColumnSettingsItem);
                }
            }
            // Bound only after the list is complete.
            dataGridView1.DataSource = columns;
        }

        public void HideColumnProperties()
        {
            // Sets the form width to Panel2's current width plus horizontal padding, then
            // collapses Panel2 so only the column list remains.
            Width = splitContainer1.Panel2.Width + Padding.Left + Padding.Right;
            splitContainer1.Panel2Collapsed = true;
        }

        private void ApplyVisiblityChanges()
        {
            //build a new list of visible columns
            bool message = false;
            bool bIsSessions = false;
            TablesColumnsSettings tcs = _Engine.ConfigurationManager.PrivateConfig.TablesView;
            // Table-view settings are looked up by the grid's table name, and their columns by
            // each item's ColumnName below.
            TableColumnsSettings table = tcs[_grid.TableDescriptor.Name];
            var allColumns = table.GetColumns();

            try
            {
                bIsSessions = String.Compare(_grid.TableDescriptor.Name, "sessions", true) == 0;
                _bChanged = true;
                // Counts the checked items seen so far, so a newly checked column is inserted at
                // its rank among checked items. Example: A checked and present raises the count to
                // 1; B newly checked is inserted at 1 and raises it to 2; C unchecked is removed
                // if present.
                int insertNewColumnCount = 0;
                
                foreach (ColumnSettingsItem currentColumn in columns)
                {
                    #region handle visiblity
                    if (currentColumn.Visible)
                    {                       
                        if (!_grid.TableDescriptor.VisibleColumns.Contains(currentColumn.ColumnName))
                        {
                            _grid.TableDescriptor.VisibleColumns.Insert(insertNewColumnCount, currentColumn.ColumnName);
                            // Does the user want to add the sApplication column?
                            if (bIsSessions && String.Compare(currentColumn.ColumnName, "sApplication", true) == 0)
                            {
                                // Only sets a flag; the warning is shown once, after the loop.
                                message = true;
                            }
                        }
                        insertNewColumnCount++;
                    }
                    else if (_grid.TableDescriptor.VisibleColumns.Contains(currentColumn.ColumnName))
                    {
                        _grid.TableDescriptor.VisibleColumns.Remove(currentColumn.ColumnName);
                    }
                    #endregion
                    // Persists the checked state into the private table-view configuration as well
                    // as the grid.
                    allColumns[currentColumn.ColumnName].GridProperties.Visible = currentColumn.Visible;
                    // Each item applies its own pending changes after its visibility is handled.
                    currentColumn.ApplyChanges();
                }

                if (message)
                {
                    ApplicationNameColumnWarningDialog.ShowMessageToUser();
                }                
            }
            catch (Exception ex)
            {
                // Wrapped so ApplyChanges can show the whole inner chain.
                throw new Exception("Error during apply changes.", ex);
            }                        
        }

        private void BindOutputList()
        {
            bool message = false;
            bool bIsSessions = false;
            try
            {
                bIsSessions = String.Compare(_grid.TableDescriptor.Name, "sessions", true) == 0;
                _bChanged = true;

                int rowIndex = 0;
                int index = 0;
                while (rowIndex < dataGridView1.Rows.Count)
                {
                    DataGridViewRow row = dataGridView1.Rows[rowIndex];
                    // Reads the name from cell 2 and the checkbox from cell 0 of each row.
                    string colName = Convert.ToString(row.Cells[2].Value);
                    bool bSelected = Convert.ToBoolean(row.Cells[0].Value);
                    if (bSelected)
                    {
                        if (!_grid.TableDescriptor.VisibleColumns.Contains(colName))
                        {
                            _grid.TableDescriptor.VisibleColumns.Insert(index, colName);
                            // Does the user want to add the sApplication column?
                            if (bIsSessions && String.Compare(colName, "sApplication", true) == 0)
                            {
                                message = true;
                            }
                        }
                        index++;
                    }
                    else if (_grid.TableDescriptor.VisibleColumns.Contains(colName))
                    {
                        _grid.TableDescriptor.VisibleColumns.Remove(colName);
                    }
                    rowIndex++;
                }

                // Rebuilt from the grid after all inserts and removals, so it follows the grid's
                // order rather than the row order.
                _lResultGridVisibleColumns = new List<string>();
                foreach (GridVisibleColumnDescriptor gridVisibleColumnDescriptor in _grid.TableDescriptor.VisibleColumns)
                {
                    _lResultGridVisibleColumns.Add(gridVisibleColumnDescriptor.Name);
                }
                if (message)
                {
                    ApplicationNameColumnWarningDialog.ShowMessageToUser();
                }              
            }
            catch (Exception)
            {               
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // ApplyChanges reports errors itself, so the dialog still closes with OK after a
            // failed apply.
            ApplyChanges();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ApplyChanges()
        {
            try
            {
                ApplyVisiblityChanges();
            }
            catch (Exception ex)
            {
                // GetRecursiveException adds the nested exception details, including the wrapper
                // thrown by ApplyVisiblityChanges.
                MessageBoxEx.Show("An error occured while saving changes.\r\n" + sxDebug.GetRecursiveException(ex), "Error during saving changes", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            RefreshCounterConfigWithSelected();
        }

        private void RefreshCounterConfigWithSelected()
        {
            ColumnSettingsItem ColumnSettingsItem = null;
            // With no row or several rows selected, null is passed so the panel shows no column.
            if (dataGridView1.SelectedRows.Count == 1)
            {
                ColumnSettingsItem = dataGridView1.SelectedRows[0].DataBoundItem as ColumnSettingsItem;
            }
            ucCounterConfig1.Init(ColumnSettingsItem, _Engine);
            // Init of the panel may move focus, so it is returned to the list for keyboard
            // navigation.
            dataGridView1.Focus();
        }

        private void btnResetDefaults_Click(object sender, EventArgs e)
        {
            try
            {
                if (defaultSettingsForTable == null)
                {
                    defaultSettingsForTable = CountersCalcSettings.GetDefaultCountersForEntity(this.EntityType);
                }
                var settings = _Engine.ConfigurationManager.GetCountersConfiguration();
                var settingsForTable = settings.CountersCalcSettings.TablesCountersSettings[this.TableName];
                foreach (ColumnSettingsItem cur in this.columns)
                {
                    if (cur.CounterConfig != null)
                    {
                        // Only columns that already have a counter config are reset. The stress
                        // flag is copied from the current config, so reset leaves it unchanged.
                        cur.NewCounterConfig = defaultSettingsForTable.CountersSettings[cur.ColumnName];
                        cur.NewCounterConfig.IsInStress = cur.CounterConfig.IsInStress;
                    }

                }
                // Reloads the panel so the selected column shows its reset values.
                RefreshCounterConfigWithSelected();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during reset to defaults." + sxDebug.GetRecursiveException(ex), "Error during reset to defaults", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }

        private void lblMoreInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // Builds the help link from a format string and a key, then hands it to the shell
                // to open.
                System.Diagnostics.Process.Start(String.Format(Utils.LinkRedirectorUrl, Utils.HelpAboutProductDocumentationKey));
            }
            catch (Exception ex)
            {
                string message = string.Format("Error during open URL.\n{0}", sxDebug.GetRecursiveException(ex));
                // Failures to start the shell are shown rather than thrown out of the click
                // handler.
                MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Disposes the designer container, which holds modalWindowEnabler1.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the list and the counter panel share a split container above a bottom
        /// button bar. The checkbox column is bound to Visible and the read-only text column to
        /// Title. OK is the accept button, so Enter runs btnOK_Click; Cancel is the cancel button,
        /// so Escape closes with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.dataGridView1 = new DataGridView();
            this.colSelected = new DataGridViewCheckBoxColumn();
            this.ColumnText = new DataGridViewTextBoxColumn();
            this.panelEx1 = new PanelEx();
            this.splitContainer1 = new SplitContainer();
            this.ucCounterConfig1 = new ucCounterConfig();
            this.panel1 = new Panel();
            this.lblMoreInfo = new LabelX();
            this.btnResetDefaults = new ButtonX();
            this.btnCancel = new ButtonX();
            this.btnOK = new ButtonX();
            this.modalWindowEnabler1 = new ModalWindowEnabler(this.components);
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panelEx1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = Color.FromArgb(224, 224, 224);
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ColumnHeadersVisible = false;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.colSelected,
            this.ColumnText});
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.ScrollBars = ScrollBars.Vertical;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(251, 423);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.SelectionChanged += new EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // colSelected
            // 
            this.colSelected.DataPropertyName = "Visible";
            this.colSelected.Frozen = true;
            this.colSelected.HeaderText = "";
            this.colSelected.MinimumWidth = 30;
            this.colSelected.Name = "colSelected";
            this.colSelected.SortMode = DataGridViewColumnSortMode.Automatic;
            this.colSelected.Width = 30;
            // 
            // ColumnText
            // 
            this.ColumnText.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnText.DataPropertyName = "Title";
            this.ColumnText.HeaderText = "Column";
            this.ColumnText.MinimumWidth = 190;
            this.ColumnText.Name = "ColumnText";
            this.ColumnText.ReadOnly = true;
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.splitContainer1);
            this.panelEx1.Controls.Add(this.panel1);
            this.panelEx1.Dock = DockStyle.Fill;
            this.panelEx1.Location = new Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new Size(602, 458);
            this.panelEx1.Style.Alignment = StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
            this.panelEx1.Style.Border = eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 1;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.ucCounterConfig1);
            this.splitContainer1.Size = new Size(602, 423);
            this.splitContainer1.SplitterDistance = 251;
            this.splitContainer1.TabIndex = 2;
            // 
            // ucCounterConfig1
            // 
            this.ucCounterConfig1.ColumnSettingsItem = null;
            this.ucCounterConfig1.Dock = DockStyle.Fill;
            this.ucCounterConfig1.eEntityType = default(eEntityType);
            this.ucCounterConfig1.Location = new Point(0, 0);
            this.ucCounterConfig1.Name = "ucCounterConfig1";
            this.ucCounterConfig1.Size = new Size(347, 423);
            this.ucCounterConfig1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblMoreInfo);
            this.panel1.Controls.Add(this.btnResetDefaults);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 423);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(602, 35);
            this.panel1.TabIndex = 1;
            // 
            // lblMoreInfo
            // 
            this.lblMoreInfo.BackColor = Color.Transparent;
            this.lblMoreInfo.BackgroundStyle.Class = "";
            this.lblMoreInfo.BackgroundStyle.CornerType = eCornerType.Square;
            this.lblMoreInfo.Cursor = Cursors.Hand;
            this.lblMoreInfo.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
            this.lblMoreInfo.ForeColor = SystemColors.HotTrack;
            this.lblMoreInfo.Location = new Point(12, 7);
            this.lblMoreInfo.Name = "lblMoreInfo";
            this.lblMoreInfo.Size = new Size(146, 23);
            this.lblMoreInfo.TabIndex = 6;
            this.lblMoreInfo.Text = "Click here to read more";
            this.lblMoreInfo.Click += new EventHandler(this.lblMoreInfo_Click);
            // 
            // btnResetDefaults
            // 
            this.btnResetDefaults.AccessibleRole = AccessibleRole.PushButton;
            this.btnResetDefaults.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnResetDefaults.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnResetDefaults.Location = new Point(341, 7);
            this.btnResetDefaults.Name = "btnResetDefaults";
            this.btnResetDefaults.Size = new Size(91, 23);
            this.btnResetDefaults.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnResetDefaults.TabIndex = 0;
            this.btnResetDefaults.Text = "&Reset Defaults";
            this.btnResetDefaults.Click += new EventHandler(this.btnResetDefaults_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(519, 7);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = AccessibleRole.PushButton;
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.ColorTable = eButtonColor.OrangeWithBackground;
            this.btnOK.Location = new Point(438, 7);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Style = eDotNetBarStyle.StyleManagerControlled;
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // modalWindowEnabler1
            // 
            this.modalWindowEnabler1.ContainerControl = this;
            // 
            // frmFieldChooser
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(602, 458);
            this.Controls.Add(this.panelEx1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFieldChooser";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Column Chooser";
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panelEx1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
