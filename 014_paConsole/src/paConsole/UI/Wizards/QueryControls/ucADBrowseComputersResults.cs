/*
 * Shows the computers returned by a directory query in a read-only grid and lets the user filter
 * them by name, select them or double-click one. Init builds a DataTable with a DataView over it
 * as the grid's source, then subscribes to the query helper's two events. The search-start event
 * clears the rows, shows the progress panel and starts a hint timer. The finished event passes the
 * results to SetResult, which hides the progress UI and reloads the table. Each row keeps its
 * ResultMachineInfo in a hidden Machine column, so selection, filtering and double-click all map
 * rows back to the original objects.
 */
using CalnoRix.ZalriVio.Client.Query;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Client.Helpers;

namespace paConsole.UI.Wizards.QueryControls
{
    using ResultMachineInfo = CalnoRix.ZalriVio.Client.Query.ResultMachineInfo;
    using ResultMachineInfoCollection = CalnoRix.ZalriVio.Client.Query.ResultMachineInfoCollection;
    using MachineDoubleClickEventArgs = CalnoRix.ZalriVio.Client.Query.MachineDoubleClickEventArgs;
    /// <summary>
    /// Contains the results of the browse computer
    /// </summary>
    public class ucADBrowseComputersResults : UserControl
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("System.Windows");

        private ADQueryHelper _adQueryHelper;
        /// <summary>
        /// Holds the collection from the last SetResult; Machines creates an empty one on first
        /// read if no result has arrived yet.
        /// </summary>
        private ResultMachineInfoCollection _oMachines;
        /// <summary>
        /// Backing table with Image, Name, DnsName and Machine columns, built in
        /// InitializeGridView.
        /// </summary>
        private DataTable _dt;
        /// <summary>
        /// Filtered view over _dt that the grid is bound to; SetFilter changes its RowFilter, so
        /// Init must run before SetFilter or FilteredMachines.
        /// </summary>
        private DataView _dv;
        private AddComputerWizardServicesDirector _servicesDirector;

        #region Public properties

        /// <summary>
        /// Takes each selected row's bound DataRowView and reads the object from its hidden Machine
        /// column, so the result follows what the grid shows even under a filter; with nothing
        /// selected it returns an empty collection.
        /// </summary>
        public ResultMachineInfoCollection SelectedMachines
        {
            get
            {
                var res = new ResultMachineInfoCollection();

                if (this.oGrid.SelectedRows != null)
                {
                    foreach (DataGridViewRow row in this.oGrid.SelectedRows)
                    {
                        var machine = (row.DataBoundItem as DataRowView).Row["Machine"] as ResultMachineInfo;
                        res.Add(machine);
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Returns the same instance last passed to SetResult, not a copy.
        /// </summary>
        public ResultMachineInfoCollection Machines
        {
            get
            {
                if (_oMachines == null)
                    _oMachines = new ResultMachineInfoCollection();

                return _oMachines;
            }
        }

        /// <summary>
        /// With no filter this is simply Machines; otherwise it walks the view's visible rows and
        /// skips any whose Machine cell is not a ResultMachineInfo. Example: if 5 machines are
        /// loaded and the filter matches 2 names, it returns a new collection holding those 2.
        /// </summary>
        public ResultMachineInfoCollection FilteredMachines
        {
            get
            {
                if (String.IsNullOrEmpty(_dv.RowFilter))
                    return Machines;

                var res = new ResultMachineInfoCollection();

                foreach (DataRowView row in _dv)
                {
                    var machine = row.Row["Machine"] as ResultMachineInfo;
                    if (machine != null)
                        res.Add(machine);
                }

                return res;
            }
        }
        #endregion

        /// <summary>
        /// Raised when a user double click a machine from the list
        /// </summary>
        public event EventHandler<MachineDoubleClickEventArgs> MachineDoubleClick;

        /// <summary>
        /// Raises the event only when there is a subscriber and a machine was found for the row.
        /// </summary>
        private void OnMachineDoubleClick(ResultMachineInfo machine)
        {
            if (MachineDoubleClick != null && machine != null)
            {
                MachineDoubleClick(this, new MachineDoubleClickEventArgs() { Machine = machine });
            }
        }

        public ucADBrowseComputersResults()
        {
            InitializeComponent();
        }

        #region Public methods

        /// <summary>
        /// Builds the table and view first, then stores the helpers and subscribes to both query
        /// events. Exceptions are shown in a message box and written to the trace rather than
        /// thrown, so a failure can leave the control only partly set up.
        /// </summary>
        public void Init(ADQueryHelper adQueryHelpr, AddComputerWizardServicesDirector servicesDirector)
        {
            try
            {
                InitializeGridView();

                this._servicesDirector = servicesDirector;

                _adQueryHelper = adQueryHelpr;
                _adQueryHelper.QueryDomainFinished += QueryHelper_QueryDomainFinished;
                _adQueryHelper.SearchingActiveDirectory += QueryHelper_SearchingActiveDirectory;
            }
            catch (Exception exc)
            {
                string sMessage = string.Format("An error occurred while initializing machines browser control.{0}" +
                    @"Error description: {1}",
                    Environment.NewLine, sxDebug.GetRecursiveException(exc));

                DevComponents.DotNetBar.MessageBoxEx.Show(sMessage, "Fleetview", MessageBoxButtons.OK, MessageBoxIcon.Error);
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Add Machines Wizard", 0, sMessage);
            }
        }

        /// <summary>
        /// If QueueSafeInvoke returns true this call stops; the clearing and UI changes below run
        /// only on the call where it returns false.
        /// </summary>
        private void QueryHelper_SearchingActiveDirectory(object sender, EventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { sender, e }))
                return;

            this._dt.Rows.Clear();
            StartSearchingState(true);
            // Starts the 10-second wait before the hint label appears.
            this.tmrTimeHint.Enabled = true;

        }

        /// <summary>
        /// AutoGenerateColumns is off, so only the designer columns show, each tied to a table
        /// column by its DataPropertyName.
        /// </summary>
        private void InitializeGridView()
        {
            oGrid.AutoGenerateColumns = false;

            _dt = new DataTable("Machines");
            _dt.Columns.Add("Image", typeof(Image));
            _dt.Columns.Add("Name");
            _dt.Columns.Add("DnsName");
            _dt.Columns.Add("Machine", typeof(ResultMachineInfo));

            _dv = new DataView(_dt);

            oGrid.DataSource = _dv;
        }

        /// <summary>
        /// A null result set becomes an empty collection, so SetResult still clears the grid and
        /// ends the searching state.
        /// </summary>
        private void QueryHelper_QueryDomainFinished(object sender, QueryDomainFinishedEventArgs e)
        {
            var machines = e.Results ?? new ResultMachineInfoCollection();
            SetResult(machines);
        }

        private void oGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Index -1 is the column header row, which has no bound item.
                if (e.RowIndex == -1)
                    return;

                var row = this.oGrid.Rows[e.RowIndex].DataBoundItem as DataRowView;
                if (row == null)
                    return;

                var machine = row.Row["Machine"] as ResultMachineInfo;
                OnMachineDoubleClick(machine);
            }
            catch (Exception exc)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during Cell Double Click on browse machine grid.\r\n" + sxEventLog.GetExceptionDescription(exc, true));
            }
        }

        /// <summary>
        /// Does nothing before Init, while _dt is still null.
        /// </summary>
        public void ClearTable()
        {
            if (_dt != null && _dt.Rows != null && _dt.Rows.Count > 0)
            {
                _dt.Rows.Clear();
            }
        }

        /// <summary>
        /// Null or empty text clears the filter. Any other text is escaped by the helper and then
        /// becomes a LIKE match on Name with wildcards on both sides, and the bound grid updates at
        /// once.
        /// </summary>
        public void SetFilter(string sFilter)
        {
            _dv.RowFilter = string.IsNullOrEmpty(sFilter) ? string.Empty : "Name LIKE '%" + DataViewHelper.EscapeLikeClauseFilterExpression(sFilter) + "%'";
        }

        private void SetResult(ResultMachineInfoCollection results)
        {
            // As in the search-start handler, the work below runs only on the call where
            // QueueSafeInvoke returns false.
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { results }))
                return;

            try
            {
                // Hides the progress UI and hint and stops the timer first, so a hint still
                // pending from the search cannot appear after the results arrive.
                StartSearchingState(false);
                SetTimeHintState(false);
                tmrTimeHint.Stop();

                this._oMachines = results;

                _dt.Rows.Clear();
                // BeginLoadData and EndLoadData bracket the loop, so the table suspends
                // notifications and constraint checks while the sorted rows are added.
                _dt.BeginLoadData();

                foreach (ResultMachineInfo machine in results.GetItemsSorted())
                {
                    var row = _dt.NewRow();

                    row["Image"] = machine.Image;
                    row["Name"] = machine.Name;
                    row["DnsName"] = machine.FQDN;
                    row["Machine"] = machine;

                    _dt.Rows.Add(row);
                }

                _dt.EndLoadData();
            }
            catch (Exception exc)
            {
                // Errors are traced and not rethrown; rows added before the failure stay in the
                // table.
                string sMessage = string.Format("Error while displaying the retrieved machine accounts.\r\n{0}",
                                                sxEventLog.GetExceptionDescription(exc));
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "AddMachineWizard", 0, sMessage);
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Runs at most once per search because it disables itself. With the 10000 ms interval, a
        /// search lasting 12 seconds shows the hint from the 10-second mark until SetResult hides
        /// it.
        /// </summary>
        private void tmrTimeHint_Tick(object sender, EventArgs e)
        {
            SetTimeHintState(true);
            tmrTimeHint.Enabled = false;
        }
        /// <summary>
        /// Shows or hides the whole progress panel and starts or stops the spinner animation.
        /// </summary>
        private void StartSearchingState(bool bWhenStartSearching)
        {
            lblLoadingData.Visible = bWhenStartSearching;
            loadingProgress.Visible = bWhenStartSearching;
            loadingProgress.IsRunning = bWhenStartSearching;
            tableLayoutPrograss.Visible = bWhenStartSearching;
        }

        private void SetTimeHintState(bool bWhenTimeExceeded)
        {
            labelX1.Visible = bWhenTimeExceeded;
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.Controls.DataGridViewX oGrid;
        private System.Windows.Forms.DataGridViewImageColumn colImage;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFQDN;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMachine;
        private DevComponents.DotNetBar.Controls.CircularProgress loadingProgress;
        private System.Windows.Forms.Label lblLoadingData;
        private System.Windows.Forms.Timer tmrTimeHint;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPrograss;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The progress panel is added to Controls before the grid, so while it is visible it sits
        /// above the grid, which fills the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.oGrid = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.colImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFQDN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMachine = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.loadingProgress = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.lblLoadingData = new System.Windows.Forms.Label();
            this.tmrTimeHint = new System.Windows.Forms.Timer(this.components);
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.tableLayoutPrograss = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.oGrid)).BeginInit();
            this.tableLayoutPrograss.SuspendLayout();
            this.SuspendLayout();
            // 
            // oGrid
            // 
            this.oGrid.AllowUserToAddRows = false;
            this.oGrid.AllowUserToDeleteRows = false;
            this.oGrid.AllowUserToResizeRows = false;
            this.oGrid.BackgroundColor = System.Drawing.Color.White;
            this.oGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.oGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.oGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.oGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colImage,
            this.colName,
            this.colFQDN,
            this.colMachine});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.oGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.oGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.oGrid.EnableHeadersVisualStyles = false;
            this.oGrid.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.oGrid.Location = new System.Drawing.Point(0, 0);
            this.oGrid.Name = "oGrid";
            this.oGrid.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.oGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.oGrid.RowHeadersVisible = false;
            this.oGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.oGrid.Size = new System.Drawing.Size(377, 345);
            this.oGrid.TabIndex = 1;
            this.oGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.oGrid_CellDoubleClick);
            // 
            // colImage
            // 
            this.colImage.DataPropertyName = "Image";
            this.colImage.HeaderText = "";
            this.colImage.Name = "colImage";
            this.colImage.ReadOnly = true;
            this.colImage.Width = 25;
            // 
            // colName
            // 
            this.colName.DataPropertyName = "Name";
            this.colName.FillWeight = 120F;
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colFQDN
            // 
            this.colFQDN.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFQDN.DataPropertyName = "dnsName";
            this.colFQDN.HeaderText = "DNS name";
            this.colFQDN.Name = "colFQDN";
            this.colFQDN.ReadOnly = true;
            // 
            // colMachine
            // 
            this.colMachine.DataPropertyName = "Machine";
            this.colMachine.HeaderText = "colMachine";
            this.colMachine.Name = "colMachine";
            this.colMachine.ReadOnly = true;
            this.colMachine.Visible = false;
            // 
            // loadingProgress
            // 
            this.loadingProgress.BackColor = System.Drawing.Color.White;
            this.loadingProgress.BackgroundStyle.BackColor = System.Drawing.Color.Transparent;
            this.loadingProgress.BackgroundStyle.BackColor2 = System.Drawing.Color.Transparent;
            this.loadingProgress.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.loadingProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.loadingProgress.FocusCuesEnabled = false;
            this.loadingProgress.Location = new System.Drawing.Point(67, 57);
            this.loadingProgress.Name = "circularProgress1";
            this.loadingProgress.PieBorderDark = System.Drawing.Color.Gray;
            this.loadingProgress.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Pie;
            this.loadingProgress.Size = new System.Drawing.Size(194, 61);
            this.loadingProgress.SpokeBorderDark = System.Drawing.Color.Gray;
            this.loadingProgress.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.loadingProgress.TabIndex = 6;
            this.loadingProgress.Value = 100;
            this.loadingProgress.Visible = false;
            // 
            // lblLoadingData
            // 
            this.lblLoadingData.BackColor = System.Drawing.Color.White;
            this.lblLoadingData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLoadingData.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLoadingData.Location = new System.Drawing.Point(67, 121);
            this.lblLoadingData.Name = "lblLoadingData";
            this.lblLoadingData.Size = new System.Drawing.Size(194, 45);
            this.lblLoadingData.TabIndex = 10;
            this.lblLoadingData.Text = "Loading data...";
            this.lblLoadingData.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblLoadingData.Visible = false;
            // 
            // tmrTimeHint
            // 
            this.tmrTimeHint.Interval = 10000;
            this.tmrTimeHint.Tick += new System.EventHandler(this.tmrTimeHint_Tick);
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.labelX1.BackgroundStyle.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.labelX1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.labelX1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.labelX1.Location = new System.Drawing.Point(67, 169);
            this.labelX1.Name = "lblSomeTimeHint";
            this.labelX1.PaddingLeft = 6;
            this.labelX1.Size = new System.Drawing.Size(184, 91);
            this.labelX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.labelX1.TabIndex = 1;
            this.labelX1.Text = "This is taking some time.<br>Try selecting a specific </br>OU using the <b>Search Root </b>selector above.";
            this.labelX1.TextAlignment = System.Drawing.StringAlignment.Center;
            this.labelX1.Visible = false;
            // 
            // tableLayoutPrograss
            // 
            this.tableLayoutPrograss.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPrograss.AutoSize = true;
            this.tableLayoutPrograss.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPrograss.ColumnCount = 3;
            this.tableLayoutPrograss.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPrograss.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPrograss.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPrograss.Controls.Add(this.labelX1, 1, 3);
            this.tableLayoutPrograss.Controls.Add(this.lblLoadingData, 1, 2);
            this.tableLayoutPrograss.Controls.Add(this.loadingProgress, 1, 1);
            this.tableLayoutPrograss.Location = new System.Drawing.Point(22, 42);
            this.tableLayoutPrograss.Margin = new System.Windows.Forms.Padding(10);
            this.tableLayoutPrograss.Name = "tableLayoutPrograss";
            this.tableLayoutPrograss.Padding = new System.Windows.Forms.Padding(5);
            this.tableLayoutPrograss.RowCount = 4;
            this.tableLayoutPrograss.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tableLayoutPrograss.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 73F));
            this.tableLayoutPrograss.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tableLayoutPrograss.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPrograss.Size = new System.Drawing.Size(328, 282);
            this.tableLayoutPrograss.TabIndex = 11;
            // 
            // ucADBrowseComputersResults
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPrograss);
            this.Controls.Add(this.oGrid);
            this.Name = "ucADBrowseComputersResults";
            this.Size = new System.Drawing.Size(377, 345);
            ((System.ComponentModel.ISupportInitialize)(this.oGrid)).EndInit();
            this.tableLayoutPrograss.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
