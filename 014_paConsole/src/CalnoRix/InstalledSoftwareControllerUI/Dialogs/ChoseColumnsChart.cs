/*
 * Shows a small fixed dialog with a two-column grid where the user ticks which software attributes
 * take part in a comparison. Init takes the flags from SoftwaresTreeView.CompareObject and fills
 * eight rows in a fixed order. Each checkbox click flips the cell and writes the new flag into the
 * held compare object, setting a change marker. On closing, a changed state is written back to
 * SoftwaresTreeView.CompareObject and the dialog result becomes OK; otherwise it stays Cancel.
 * Init must run before the dialog is shown, because the grid starts empty and the click handler
 * reads the compare object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using CalnoRix.InstalledSoftwareControllerShared;
using CalnoRix.InstalledSoftwareControllerUI.Controls;
using DevComponents.DotNetBar.Metro;
using CalnoRix.General;

namespace CalnoRix.InstalledSoftwareControllerUI.Dialogs
{
    public class ChoseColumnsChart : MetroForm
    {
        #region VARIABLES

        private static readonly log4net.ILog _logger = LogManager.GetLogger("CalnoRix.InstalledSoftwareControllerUI.Dialogs.ChoseColumnsChart");

        /// <summary>
        /// Compare settings being edited: taken from SoftwaresTreeView in Init, updated on each
        /// click, and handed back on close when changed.
        /// </summary>
        private InstalledSoftwareCompareObject CompareObject;
        /// <summary>
        /// Set by any click that changes a flag and never cleared. Ticking a box and then ticking
        /// it back still counts as a change, so closing then saves and reports OK.
        /// </summary>
        private bool _isChanged;

        private IContainer components;
        private DataGridView dgvColumns;
        private DataGridViewCheckBoxColumn Check;
        private DataGridViewTextBoxColumn CheckBoxText;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Exposes the edited compare settings so a caller can read them after the dialog closes.
        /// </summary>
        public InstalledSoftwareCompareObject Params { get { return CompareObject; } }

        #endregion

        #region CONSTRUCTOR & INITIALIZATION

        public ChoseColumnsChart()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the current flags and fills the grid. Call it once before showing the dialog,
        /// because every call adds eight more rows.
        /// </summary>
        public void Init()
        {
            CompareObject = SoftwaresTreeView.CompareObject;

            // Cancel is the default outcome. Only the closing handler raises it to OK when
            // something changed, so closing with no edits reports Cancel.
            DialogResult = DialogResult.Cancel;

            // This row order is the contract with the click handler's switch: row 0 is Version and
            // row 7 is Publisher. Reordering or inserting a row here without matching the switch
            // would update the wrong flag.
            this.dgvColumns.Rows.Add(CompareObject.IsVersionCompare, "Version");
            this.dgvColumns.Rows.Add(CompareObject.IsSizeCompare, "Size");
            this.dgvColumns.Rows.Add(CompareObject.IsInstalledOnCompare, "Installed Date");
            this.dgvColumns.Rows.Add(CompareObject.IsSourceCompare, "Source");
            this.dgvColumns.Rows.Add(CompareObject.IsLocationCompare, "Location");
            this.dgvColumns.Rows.Add(CompareObject.IsUninstallStringCompare, "Uninstall String");
            this.dgvColumns.Rows.Add(CompareObject.IsModifyStringCompare, "Modify String");
            this.dgvColumns.Rows.Add(CompareObject.IsPublisherCompare, "Publisher");
        }

        /// <summary>
        /// Publishes the edited settings back to the tree view's CompareObject.
        /// </summary>
        private void SaveColumns(InstalledSoftwareCompareObject compareObject)
        {
            SoftwaresTreeView.CompareObject = compareObject;
        }

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ChoseColumnsChart));
            this.dgvColumns = new DataGridView();
            this.Check = new DataGridViewCheckBoxColumn();
            this.CheckBoxText = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.dgvColumns)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvColumns
            // 
            this.dgvColumns.AllowUserToAddRows = false;
            this.dgvColumns.AllowUserToDeleteRows = false;
            this.dgvColumns.AllowUserToResizeColumns = false;
            this.dgvColumns.AllowUserToResizeRows = false;
            this.dgvColumns.BackgroundColor = Color.White;
            this.dgvColumns.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvColumns.ColumnHeadersVisible = false;
            this.dgvColumns.Columns.AddRange(new DataGridViewColumn[] {
            this.Check,
            this.CheckBoxText});
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Window;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            this.dgvColumns.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvColumns.Dock = DockStyle.Fill;
            this.dgvColumns.GridColor = Color.FromArgb(208, 215, 229);
            this.dgvColumns.Location = new Point(0, 0);
            this.dgvColumns.Name = "dgvColumns";
            this.dgvColumns.RowHeadersVisible = false;
            this.dgvColumns.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvColumns.Size = new Size(247, 207);
            this.dgvColumns.TabIndex = 0;
            this.dgvColumns.CellContentClick += new DataGridViewCellEventHandler(this.dgvColumns_CellContentClick);
            // 
            // Check
            // 
            this.Check.FalseValue = "false";
            this.Check.HeaderText = "";
            this.Check.Name = "Check";
            this.Check.Resizable = DataGridViewTriState.True;
            this.Check.TrueValue = "true";
            this.Check.Width = 22;
            // 
            // CheckBoxText
            // 
            this.CheckBoxText.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.CheckBoxText.HeaderText = "";
            this.CheckBoxText.Name = "CheckBoxText";
            this.CheckBoxText.ReadOnly = true;
            this.CheckBoxText.Resizable = DataGridViewTriState.True;
            this.CheckBoxText.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // ChoseColumnsChart
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(247, 207);
            this.Controls.Add(this.dgvColumns);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChoseColumnsChart";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Columns";
            this.FormClosing += new FormClosingEventHandler(this.ChoseColumnsChart_FormClosing);
            ((ISupportInitialize)(this.dgvColumns)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// Runs on every close path, including the title-bar close button, so edits are kept
        /// however the dialog is dismissed.
        /// </summary>
        private void ChoseColumnsChart_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_isChanged)
            {
                SaveColumns(CompareObject);
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Toggles the clicked checkbox itself and copies its new state into the matching compare
        /// flag. Only column 0 is handled, so clicks on the read-only label column do nothing.
        /// </summary>
        private void dgvColumns_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0)
                {
                    var curCell = dgvColumns[e.ColumnIndex, e.RowIndex] as DataGridViewCheckBoxCell;
                    // The cell may hold a bool, set by Init or an earlier click, or the column's
                    // "true"/"false" strings, so both forms are accepted. For example, a row
                    // loaded with true becomes false, and the switch below then reads false. Any
                    // other value raises an exception, which the catch below logs, and the flag
                    // stays unchanged.
                    if (curCell.Value is bool && ((bool)curCell.Value) || (curCell.Value is string && (curCell.Value as string) == "true"))
                        curCell.Value = false;
                    else if (curCell.Value is bool && !((bool)curCell.Value) || (curCell.Value is string && (curCell.Value as string) == "false"))
                        curCell.Value = true;
                    else
                        throw new Exception(string.Format("Failed to cast {0} with the value {1} to bool.", "curCell.Value", curCell.Value.ToString()));

                    // After the toggle the cell always holds a bool, so the unboxing cast
                    // succeeds. In each case the flag is written and the change marker set only
                    // when the new value differs from the stored one.
                    switch (e.RowIndex)
                    {
                        case 0:
                            bool isVersionCompare = (bool)dgvColumns.Rows[0].Cells[0].Value;
                            if (CompareObject.IsVersionCompare != isVersionCompare)
                            {
                                _isChanged = true;
                                CompareObject.IsVersionCompare = isVersionCompare;
                            }
                            break;
                        case 1:
                            bool isSizeCompare = (bool)dgvColumns.Rows[1].Cells[0].Value;
                            if (CompareObject.IsSizeCompare != isSizeCompare)
                            {
                                _isChanged = true;
                                CompareObject.IsSizeCompare = isSizeCompare;
                            }
                            break;
                        case 2:
                            bool isInstalledOnCompare = (bool)dgvColumns.Rows[2].Cells[0].Value;
                            if (CompareObject.IsInstalledOnCompare != isInstalledOnCompare)
                            {
                                _isChanged = true;
                                CompareObject.IsInstalledOnCompare = isInstalledOnCompare;
                            }
                            break;
                        case 3:
                            bool isSourceCompare = (bool)dgvColumns.Rows[3].Cells[0].Value;
                            if (CompareObject.IsSourceCompare != isSourceCompare)
                            {
                                _isChanged = true;
                                CompareObject.IsSourceCompare = isSourceCompare;
                            }
                            break;
                        case 4:
                            bool isLocationCompare = (bool)dgvColumns.Rows[4].Cells[0].Value;
                            if (CompareObject.IsLocationCompare != isLocationCompare)
                            {
                                _isChanged = true;
                                CompareObject.IsLocationCompare = isLocationCompare;
                            }
                            break;
                        case 5:
                            bool isUninstallStringCompare = (bool)dgvColumns.Rows[5].Cells[0].Value;
                            if (CompareObject.IsUninstallStringCompare != isUninstallStringCompare)
                            {
                                _isChanged = true;
                                CompareObject.IsUninstallStringCompare = isUninstallStringCompare;
                            }
                            break;
                        case 6:
                            bool isModifyStringCompare = (bool)dgvColumns.Rows[6].Cells[0].Value;
                            if (CompareObject.IsModifyStringCompare != isModifyStringCompare)
                            {
                                _isChanged = true;
                                CompareObject.IsModifyStringCompare = isModifyStringCompare;
                            }
                            break;
                        case 7:
                            bool isPublisherCompare = (bool)dgvColumns.Rows[7].Cells[0].Value;
                            if (CompareObject.IsPublisherCompare != isPublisherCompare)
                            {
                                _isChanged = true;
                                CompareObject.IsPublisherCompare = isPublisherCompare;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not shown, so a failed click leaves the dialog open and the
                // flag as it was.
                _logger.Error("Unexpected error occurred.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion


    }
}
