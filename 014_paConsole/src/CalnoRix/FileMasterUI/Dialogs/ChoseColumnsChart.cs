/*
 * Lets the user switch five file-comparison flags on or off through a two-column grid of
 * checkboxes and labels, starting from parameters read from the application configuration. Init
 * loads the parameters and adds one row per flag in a fixed order. The click handler flips a
 * checkbox, copies its new value into the flag that matches the row index and marks the
 * configuration as changed. On closing, changed parameters are saved and the dialog result becomes
 * OK; otherwise it stays Cancel. Init has to run before the dialog is used, because both handlers
 * read the parameters it loads.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

using CalnoRix.FileMasterUI.Utils;
using CalnoRix.FileMasterShared;
using CalnoRix.General;

using DevComponents.DotNetBar.Metro;

namespace CalnoRix.FileMasterUI.Dialogs
{
    /// <summary>
    /// Dialog to chose which columns will be shown in the Chart or Table (in specific tabs)
    /// </summary>
    public class ChoseColumnsChart : MetroForm
    {
        /// <summary>
        /// Keeps track of which columns are supposed to appear in the Chart.
        /// </summary>
        private CompareFilesParameters _params;

        /// <summary>
        /// Flag that indicates whether or not the user made changes that need to be saved in the configuration file of the program
        /// </summary>
        private bool _isConfigChanged = false;

        private IContainer components = null;
        private DataGridView dgvColumns;
        private DataGridViewCheckBoxColumn Check;
        private DataGridViewTextBoxColumn CheckBoxText;

        /// <summary>
        /// Initializes the dialog with the default columns as empty
        /// </summary>
        public ChoseColumnsChart()
        {
            InitializeComponent();
        }

        #region Properties
        /// <summary>
        /// The columns chosen for the chart
        /// </summary>
        public CompareFilesParameters Params => _params;
        #endregion

        #region Public Methods
        /// <summary>
        /// Call this once before showing the dialog: each call appends five more rows, and rows
        /// past index 4 match no case in the click handler.
        /// </summary>
        public void Init()
        {
            // assigning a new param:
            _params = ConfigUtils.GetParamsFromAppConfig();
            // Preset so that closing without a change reports Cancel; the closing handler switches
            // it to OK only after saving.
            this.DialogResult = DialogResult.Cancel;
            
            // Row order matters: rows 0 to 4 must line up with the switch cases in
            // dgvColumns_CellContentClick.
            dgvColumns.Rows.Add(_params.CompareByAttributes, "Attribute");
            dgvColumns.Rows.Add(_params.CompareByCreationTime, "Creation Time");
            dgvColumns.Rows.Add(_params.CompareByModificationTime, "Modification Time");
            dgvColumns.Rows.Add(_params.CompareBySecurity, "Security Attributes");
            dgvColumns.Rows.Add(_params.CompareByVersion, "Version");
        }
        #endregion

        #region Private Methods
        private void SaveParams(CompareFilesParameters parameters)
        {
            parameters.Save();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// The changed flag is never reset, so toggling a box and toggling it back still saves and
        /// still returns OK.
        /// </summary>
        private void ChoseColumnsChart_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(_isConfigChanged)
            {
                SaveParams(_params);
                this.DialogResult = DialogResult.OK;
            }
        }

        private void dgvColumns_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Any failure here, including the exception thrown below, is only written to the trace
            // and does not reach the user.
            try
            {
                // We are only interested in checkbox click events, hence:
                if (e.ColumnIndex == 0)
                {
                    // A cell has been clicked
                    DataGridViewCheckBoxCell curCell = (DataGridViewCheckBoxCell)dgvColumns[e.ColumnIndex, e.RowIndex];

                    // Changing the checkbox's state both visually and its inner value:
                    if ((curCell.Value is bool && (bool)curCell.Value) || (curCell.Value is string && curCell.Value as string == "true"))
                        curCell.Value = false;
                    else if ((curCell.Value is bool && !(bool)curCell.Value) || (curCell.Value is string && curCell.Value as string == "false"))
                        curCell.Value = true;
                    else throw new Exception($"Failed to cast {"curCell.Value"} with the value {curCell.Value.ToString()} to bool.");
                             
                    // After the flip the cell always holds a bool, so the casts in each case
                    // succeed.
                    bool cellChecked;

                    // The row index chooses the flag. For example, clicking a checked Version box
                    // on row 4 sets the cell to false, and CompareByVersion, loaded as true,
                    // differs, so it becomes false and the change is recorded.
                    switch (e.RowIndex)
                    {
                        case 0: // Attribute
                            cellChecked = (bool)dgvColumns.Rows[0].Cells[0].Value;
                            if (_params.CompareByAttributes != cellChecked)
                            {
                                _isConfigChanged = true;
                                _params.CompareByAttributes = cellChecked;
                            }

                            break;

                        case 1: // Creation Time
                            cellChecked = (bool)dgvColumns.Rows[1].Cells[0].Value;
                            if (_params.CompareByCreationTime != cellChecked)
                            {
                                _isConfigChanged = true;
                                _params.CompareByCreationTime = cellChecked;
                            }

                            break;

                        case 2: // Modification time
                            cellChecked = (bool)dgvColumns.Rows[2].Cells[0].Value;
                            if (_params.CompareByModificationTime != cellChecked)
                            {
                                _isConfigChanged = true;
                                _params.CompareByModificationTime = cellChecked;
                            }

                            break;

                        case 3: // Security attribute
                            cellChecked = (bool)dgvColumns.Rows[3].Cells[0].Value;
                            if (_params.CompareBySecurity != cellChecked)
                            {
                                _isConfigChanged = true;
                                _params.CompareBySecurity = cellChecked;
                            }

                            break;

                        case 4: // Version
                            cellChecked = (bool)dgvColumns.Rows[4].Cells[0].Value;
                            if (_params.CompareByVersion != cellChecked)
                            {
                                _isConfigChanged = true;
                                _params.CompareByVersion = cellChecked;
                            }
                            break;

                    }
                }
            }
            catch(Exception Ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, $"Unexpected error occurred during FileSystem operation.\r\nError: {sxDebug.GetRecursiveException(Ex)}");
            }
        }
        #endregion

        #region Designer
        /// <summary>
        /// Standard designer cleanup: the container is disposed before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed-size dialog: a borderless-header grid with a 22-pixel checkbox column
        /// and a read-only label column that fills the remaining width. It also wires the click and
        /// closing handlers.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ChoseColumnsChart));
            this.dgvColumns = new DataGridView();
            this.Check = new DataGridViewCheckBoxColumn();
            this.CheckBoxText = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)this.dgvColumns).BeginInit();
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
            this.dgvColumns.Columns.AddRange(new DataGridViewColumn[] { this.Check, this.CheckBoxText });
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = SystemColors.Window;
            cellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cellStyle.ForeColor = Color.Black;
            cellStyle.SelectionBackColor = SystemColors.Highlight;
            cellStyle.SelectionForeColor = SystemColors.ControlText;
            cellStyle.WrapMode = DataGridViewTriState.False;
            this.dgvColumns.DefaultCellStyle = cellStyle;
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
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChoseColumnsChart";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Columns";
            this.FormClosing += new FormClosingEventHandler(this.ChoseColumnsChart_FormClosing);
            ((ISupportInitialize)this.dgvColumns).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
