/*
 * Shows log events in a grid. Log can be called on any thread and only queues each event under a
 * lock on the DataTable. A one-second UI timer moves the queued events into that table, which
 * feeds the grid through a DataView, and each row is colored by its Type cell when painted. The
 * toolbar sets the log4net threshold and keeps a single level button checked, Save writes a
 * snapshot of the rows to a CSV or text file, and Clear empties the table. bHasError turns true
 * when an Error event is added and raises HasErrorChanged whenever its value changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using libSecureStream;

using CalnoRix.General;
using CalnoRix.Services;

namespace paConsole.UI
{
    /// <summary>
    /// A user control to monitor all trace information from the application
    /// </summary>
    public class ucTraceMonitor : UserControl, ILog4NetListener, ITraceWriter
    {
        /// <summary>
        /// The table that holds the displayed rows. It is also the lock object that guards the
        /// pending queue, the timer drain, clearing and the row snapshots taken for saving.
        /// </summary>
        DataTable oDataTable;
        DataView oDataView;

        /// <summary>
        /// These names serve as the DataTable column names and as keys for finding the grid columns
        /// and row cells.
        /// </summary>
        private const string Type = "Type";
        private const string Source = "Source";
        private const string Time = "Time";
        private const string Message = "Message";

        private bool bError;
        /// <summary>
        /// The delegate behind HasErrorChanged. Its add and remove accessors change it only through
        /// compare-and-swap loops.
        /// </summary>
        private EventHandler oHasErrorChanged;

        /// <summary>
        /// Events that Log has received but the timer has not yet added as rows. It is touched only
        /// inside lock(oDataTable).
        /// </summary>
        Queue<Log4NetEventArgs> colarr = new Queue<Log4NetEventArgs>();
        public ucTraceMonitor()
        {
            InitializeComponent();
            SetGrid();
            SetActions();
            // SetGrid must run before this control is registered as a listener, because Log locks
            // oDataTable and would fail on a null table if an event arrived first.
            Log4NetHelper.EnableInCodeAppender();
            Log4NetHelper.AddListener(this);
            ServiceDirector.SetService<ITraceWriter>(this);
        }

        /// <summary>
        /// The grid columns are looked up by name after DataSource is set, so this relies on the
        /// grid building its columns from the DataView. The timer is enabled only once the table
        /// exists.
        /// </summary>
        private void SetGrid()
        {
            oDataTable = new DataTable("TraceEvents");
            oDataTable.Columns.Add(Type);
            oDataTable.Columns.Add(Source);
            oDataTable.Columns.Add(Time);
            oDataTable.Columns.Add(Message);

            oDataTable.AcceptChanges();

            oDataView = new DataView(oDataTable);
            oGrid.DataSource = oDataView;

            DataGridViewColumn oMessageColumn = oGrid.Columns[Message];
            oMessageColumn.FillWeight = 100.0F;
            oMessageColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            // The Time column is sized to its cell contents, and Message fills the remaining
            // width.
            oGrid.Columns[Time].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            
            timerQueue.Enabled = true;
        }

        /// <summary>
        /// Shows the current sxTrace.eLevel on the toolbar. Any level not listed, for example
        /// Critical, checks the Warning button, but the threshold is still set to eLevel itself.
        /// </summary>
        private void SetActions()
        {
            switch (sxTrace.eLevel)
            {
                case SourceLevels.Error:
                    btnError.Checked = true;
                    break;
                case SourceLevels.Information:
                    btnInformation.Checked = true;
                    break;
                case SourceLevels.Verbose:
                    btnVerbose.Checked = true;
                    break;
                case SourceLevels.Warning:
                    btnWarning.Checked = true;
                    break;
                default:
                    btnWarning.Checked = true;
                    break;
            }
            Log4NetHelper.SetLevelThreshold(sxTrace.eLevel);
        }

        /// <summary>
        /// The five color properties are read by oGrid_RowPrePaint each time a row is painted, so a
        /// change shows on the next repaint.
        /// </summary>
        Color m_oErrorColor;
        /// <summary>
        /// Get or set the color used for Error trace event
        /// </summary>
        public Color oErrorColor
        {
            get
            {
                return m_oErrorColor;
            }
            set
            {
                m_oErrorColor = value;
            }
        }

        Color m_oWarningColor;
        /// <summary>
        /// Get or set the color used for Warning trace event
        /// </summary>
        public Color oWarningColor
        {
            get
            {
                return m_oWarningColor;
            }
            set
            {
                m_oWarningColor = value;
            }
        }

        Color m_oInfoColor;
        /// <summary>
        /// Get or set the color used for Information trace event
        /// </summary>
        public Color oInfoColor
        {
            get
            {
                return m_oInfoColor;
            }
            set
            {
                m_oInfoColor = value;
            }
        }

        Color m_oVerboseColor;
        /// <summary>
        /// Get or set the color used for Verbose trace event
        /// </summary>
        public Color oVerboseColor
        {
            get
            {
                return m_oVerboseColor;
            }
            set
            {
                m_oVerboseColor = value;
            }
        }

        Color m_oCriticalColor;
        /// <summary>
        /// Get or set the color used for Critical trace event
        /// </summary>
        public Color oCriticalColor
        {
            get
            {
                return m_oCriticalColor;
            }
            set
            {
                m_oCriticalColor = value;
            }
        }

        /// <summary>
        /// Sets each row's text color from its Type cell just before the row is painted. A negative
        /// index, such as the header row's, is skipped.
        /// </summary>
        private void oGrid_RowPrePaint(object oSender, DataGridViewRowPrePaintEventArgs e)
        {
            int iRecord = e.RowIndex;
            if (iRecord < 0 || iRecord > oGrid.Rows.Count)
                return;

            DataGridViewRow oRow = oGrid.Rows[iRecord];
            string strType = Convert.ToString(oRow.Cells[Type].Value);

            Color oColor = oGrid.ForeColor;

            // The Type cell text is compared with these exact names. A row whose type matches none
            // of them keeps the grid's ForeColor.
            switch (strType)
            {
                case "Critical":
                    oColor = oCriticalColor;
                    break;
                case "Error":
                    oColor = oErrorColor;
                    break;
                case "Information":
                    oColor = oInfoColor;
                    break;
                case "Verbose":
                    oColor = oVerboseColor;
                    break;
                case "Warning":
                    oColor = oWarningColor;
                    break;
            }

            // Both colors are set on every paint, so the row background always matches the grid
            // background.
            oRow.DefaultCellStyle.ForeColor = oColor;
            oRow.DefaultCellStyle.BackColor = oGrid.BackgroundColor;
        }

        private void btnError_Click(object oSender, EventArgs e)
        {
            SetLevel(SourceLevels.Error);
            btnError.Checked = true;
        }

        private void btnWarning_Click(object oSender, EventArgs e)
        {
            SetLevel(SourceLevels.Warning);
            btnWarning.Checked = true;
        }

        private void btnInformation_Click(object oSender, EventArgs e)
        {
            SetLevel(SourceLevels.Information);
            btnInformation.Checked = true;
        }

        private void btnVerbose_Click(object oSender, EventArgs e)
        {
            SetLevel(SourceLevels.Verbose);
            btnVerbose.Checked = true;
        }

        /// <summary>
        /// Unchecks all four level buttons. The click handler then checks its own button, so
        /// exactly one stays checked.
        /// </summary>
        private void SetLevel(SourceLevels eLevel)
        {
            btnError.Checked = btnWarning.Checked = btnInformation.Checked = btnVerbose.Checked = false;

            Log4NetHelper.SetLevelThreshold(eLevel);
        }

        private void btnSave_Click(object oSender, EventArgs e)
        {
            oSaveFile.Filter = "CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt";
            if (oSaveFile.ShowDialog() == DialogResult.OK)
            {
                // The extension check ignores case, so "log.CSV" is saved as CSV, while any other
                // extension gets the text format.
                if (oSaveFile.FileName.ToLower().EndsWith(".csv"))
                    SaveEventsToCSV(oSaveFile.FileName);
                else
                    SaveEvents(oSaveFile.FileName);
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            ClearEvents();
        }

        /// <summary>
        /// Copies the rows while holding the lock, so a timer tick cannot add rows during the copy,
        /// then writes outside the lock. Each row becomes one line, for example "&lt;time&gt;:
        /// [Net,Error] - failed". A failure is shown in a message box and also written through
        /// sxTrace, and the writer is closed in every case.
        /// </summary>
        private void SaveEvents(string strFilePath)
        {
            StreamWriter oStreamWriter = null;
            try
            {
                oStreamWriter = SecureStream.GetStreamWriter(strFilePath);
                string text;

                DataRow[] oRows;
                lock (oDataTable)
                {
                    oRows = new DataRow[oDataTable.Rows.Count];
                    oDataTable.Rows.CopyTo(oRows, 0);
                }
                foreach (DataRow row in oRows)
                {
                    text = string.Format("{0}: [{1},{2}] - {3}", row[Time], row[Source], row[Type], row[Message]);
                    oStreamWriter.WriteLine(text);
                }
                oStreamWriter.Flush();
            }
            catch (Exception ex)
            {
                string error = string.Format("Error ocuured while writing events to file '{0}'.\r\n{1}", strFilePath, sxDebug.GetRecursiveException(ex));
                MessageBoxEx.Show(error, this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                sxTrace.WriteEvent(TraceEventType.Error, error);
            }
            finally
            {
                if (oStreamWriter != null)
                {
                    oStreamWriter.Close();
                }
            }
        }

        /// <summary>
        /// Same snapshot pattern as SaveEvents, but it writes a header line first and then each row
        /// as four comma-joined values in the order Time, Source, Type, Message.
        /// </summary>
        private void SaveEventsToCSV(string strFilePath)
        {
            StreamWriter oStreamWriter = null;
            try
            {
                DataRow[] oRows;
                lock (oDataTable)
                {
                    oRows = new DataRow[oDataTable.Rows.Count];
                    oDataTable.Rows.CopyTo(oRows, 0);
                }
                oStreamWriter = SecureStream.GetStreamWriter(strFilePath);
                oStreamWriter.WriteLine("Time,Source,Type,Message");
                string text;
                foreach (DataRow oRow in oRows)
                {
                    text = string.Format("{0},{1},{2},{3}", oRow[Time], oRow[Source], oRow[Type], oRow[Message]);
                    oStreamWriter.WriteLine(text);
                }
                oStreamWriter.Flush();
            }
            catch (Exception ex)
            {
                string error = string.Format("Error ocuured while writing events to file '{0}'.\r\n{1}", strFilePath, sxDebug.GetRecursiveException(ex));
                MessageBoxEx.Show(error, this.FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                sxTrace.WriteEvent(TraceEventType.Error, error);
            }
            finally
            {
                if (oStreamWriter != null)
                {
                    oStreamWriter.Close();
                }
            }
        }

        /// <summary>
        /// Produces the same line format that SaveEvents writes for one row.
        /// </summary>
        private string TraceEventToString(DataRow oDataRow)
        {
            return string.Format("{0}: [{1},{2}] - {3}", oDataRow[Time], oDataRow[Source], oDataRow[Type], oDataRow[Message]);
        }

        /// <summary>
        /// Runs under the lock so a timer tick cannot add rows partway through the clear. Events
        /// still waiting in colarr are kept and appear on the next tick. Resetting bHasError raises
        /// HasErrorChanged only if it was true.
        /// </summary>
        private void ClearEvents()
        {
            lock (oDataTable)
            {
                oDataTable.BeginLoadData();
                oDataTable.Rows.Clear();
                oDataTable.AcceptChanges();
                oDataTable.EndLoadData();
                bHasError = false;
            }
        }

        /// <summary>
        /// Disposing components also disposes the timer and image list created on that container.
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
        /// The event is raised only on an actual change, so setting true twice raises it once.
        /// </summary>
        public bool bHasError
        {
            get
            {
                return bError;
            }
            set
            {
                if (bError != value)
                {
                    bError = value;
                    OnHasErrorChanged();
                }
            }
        }

        /// <summary>
        /// Combines the handler and tries to swap it in atomically. If another thread replaced the
        /// delegate after it was read, CompareExchange returns a different value and the loop
        /// retries with that value.
        /// </summary>
        public event EventHandler HasErrorChanged
        {
            add
            {
                EventHandler oPreviousHandler;
                EventHandler oExpectedHandler;

                oPreviousHandler = this.oHasErrorChanged;
                do
                {
                    oExpectedHandler = oPreviousHandler;
                    EventHandler oNewHandler = (EventHandler)Delegate.Combine(oExpectedHandler, value);
                    oPreviousHandler = Interlocked.CompareExchange<EventHandler>(ref this.oHasErrorChanged, oNewHandler, oExpectedHandler);
                }
                while (oPreviousHandler != oExpectedHandler);
            }

            remove
            {
                EventHandler oPreviousHandler;
                EventHandler oExpectedHandler;

                oPreviousHandler = this.oHasErrorChanged;
                do
                {
                    oExpectedHandler = oPreviousHandler;
                    EventHandler oNewHandler = (EventHandler)Delegate.Remove(oExpectedHandler, value);
                    oPreviousHandler = Interlocked.CompareExchange<EventHandler>(ref this.oHasErrorChanged, oNewHandler, oExpectedHandler);
                }
                while (oPreviousHandler != oExpectedHandler);
            }
        }

        /// <summary>
        /// Handlers run synchronously on the thread that changed bHasError. That is the UI thread
        /// when the change comes from the timer drain or from Clear.
        /// </summary>
        private void OnHasErrorChanged()
        {
            if (oHasErrorChanged != null)
            {
                oHasErrorChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs on the UI thread every 1000 ms. It drains the whole queue in arrival order while
        /// holding the lock, so any Log calls made in the meantime wait until the drain finishes.
        /// </summary>
        private void timerQueue_Tick(object sender, EventArgs e)
        {
            lock (oDataTable)
            {
                while (colarr.Count > 0)
                {
                    AddEvent(colarr.Dequeue());
                }
            }
        }

        /// <summary>
        /// May be called on any thread. It only enqueues and never touches the grid, because
        /// WinForms controls must be updated on the UI thread.
        /// </summary>
        public void Log(Log4NetEventArgs e)
        {
            lock (oDataTable)
            {
                colarr.Enqueue(e);
            }
        }

        /// <summary>
        /// Called only from the timer drain, which already holds the lock. Time is converted to
        /// local time. Only a level string equal to "Error", ignoring case, sets bHasError.
        /// </summary>
        private void AddEvent(Log4NetEventArgs e)
        {
            DataRow oRow = oDataTable.NewRow();

            oRow[Type] = Log4NetHelper.LevelDisplayNameToSourceLevels(e.Level);
            oRow[Source] = e.Source;
            oRow[Time] = e.Time.ToLocalTime();
            oRow[Message] = e.Message;

            oDataTable.Rows.Add(oRow);
            if (string.Compare(e.Level, TraceEventType.Error.ToString(), true) == 0)
            {
                this.bHasError = true;
            }
            this.oGrid.PerformLayout();
        }

        /// <summary>
        /// Writes a file only when the table has rows, so an empty table produces no file.
        /// </summary>
        internal void Send(string strFilePath)
        {
            if (oDataTable.Rows.Count > 0)
                SaveEvents(strFilePath);
        }

        /// <summary>
        /// Unlike Send, this writes even when the table is empty, which gives an empty file.
        /// </summary>
        public void SaveTraceFile(string path)
        {
            SaveEvents(path);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.Controls.DataGridViewX oGrid;
        private DevComponents.DotNetBar.Bar barControl;
        private DevComponents.DotNetBar.ButtonItem btnError;
        private DevComponents.DotNetBar.ButtonItem btnWarning;
        private DevComponents.DotNetBar.ButtonItem btnInformation;
        private DevComponents.DotNetBar.ButtonItem btnVerbose;
        private DevComponents.DotNetBar.ButtonItem btnSave;
        private DevComponents.DotNetBar.ButtonItem btnClear;
        private System.Windows.Forms.SaveFileDialog oSaveFile;
        private System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// Its 1000 ms interval is set in InitializeComponent, and SetGrid enables it.
        /// </summary>
        private System.Windows.Forms.Timer timerQueue;

        /// <summary>
        /// btnVerbose is created hidden, so the Verbose button is checked only through SetActions
        /// when sxTrace.eLevel is Verbose.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucTraceMonitor));
            this.oGrid = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.barControl = new DevComponents.DotNetBar.Bar();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnError = new DevComponents.DotNetBar.ButtonItem();
            this.btnWarning = new DevComponents.DotNetBar.ButtonItem();
            this.btnInformation = new DevComponents.DotNetBar.ButtonItem();
            this.btnVerbose = new DevComponents.DotNetBar.ButtonItem();
            this.btnSave = new DevComponents.DotNetBar.ButtonItem();
            this.btnClear = new DevComponents.DotNetBar.ButtonItem();
            this.oSaveFile = new System.Windows.Forms.SaveFileDialog();
            this.timerQueue = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.oGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barControl)).BeginInit();
            this.SuspendLayout();
            // 
            // oGrid
            // 
            this.oGrid.AllowUserToAddRows = false;
            this.oGrid.AllowUserToDeleteRows = false;
            this.oGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.oGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.oGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.oGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.oGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.oGrid.ColumnHeadersVisible = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.oGrid.DefaultCellStyle = dataGridViewCellStyle1;
            this.oGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.oGrid.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(156)))), ((int)(((byte)(158)))));
            this.oGrid.Location = new System.Drawing.Point(0, 25);
            this.oGrid.Name = "oGrid";
            this.oGrid.ReadOnly = true;
            this.oGrid.RowHeadersVisible = false;
            this.oGrid.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.oGrid.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.oGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.oGrid.Size = new System.Drawing.Size(683, 462);
            this.oGrid.TabIndex = 0;
            this.oGrid.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.oGrid_RowPrePaint);
            // 
            // barControl
            // 
            this.barControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.barControl.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.barControl.Images = this.imageList1;
            this.barControl.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnError,
            this.btnWarning,
            this.btnInformation,
            this.btnVerbose,
            this.btnSave,
            this.btnClear});
            this.barControl.Location = new System.Drawing.Point(0, 0);
            this.barControl.Name = "barControl";
            this.barControl.Size = new System.Drawing.Size(683, 25);
            this.barControl.Stretch = true;
            this.barControl.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.barControl.TabIndex = 2;
            this.barControl.TabStop = false;
            this.barControl.Text = "bar1";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Events-error-16.png");
            this.imageList1.Images.SetKeyName(1, "events-warnings-16.png");
            this.imageList1.Images.SetKeyName(2, "comctl32_1_20481.ico");
            this.imageList1.Images.SetKeyName(3, "Verbose.ico");
            this.imageList1.Images.SetKeyName(4, "Computers-actions-unistall remote agent 16.png");
            // 
            // btnError
            // 
            this.btnError.BeginGroup = true;
            this.btnError.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnError.Image = Properties.Resources.Deny2_16;
            this.btnError.Name = "btnError";
            this.btnError.Text = "Error";
            this.btnError.Click += new System.EventHandler(this.btnError_Click);
            // 
            // btnWarning
            // 
            this.btnWarning.BeginGroup = true;
            this.btnWarning.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnWarning.Image = Properties.Resources.events_warnings_16;
            this.btnWarning.Name = "btnWarning";
            this.btnWarning.Text = "Warning";
            this.btnWarning.Click += new System.EventHandler(this.btnWarning_Click);
            // 
            // btnInformation
            // 
            this.btnInformation.BeginGroup = true;
            this.btnInformation.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnInformation.ImageIndex = 2;
            this.btnInformation.Name = "btnInformation";
            this.btnInformation.Text = "Information";
            this.btnInformation.Click += new System.EventHandler(this.btnInformation_Click);
            // 
            // btnVerbose
            // 
            this.btnVerbose.BeginGroup = true;
            this.btnVerbose.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnVerbose.ImageIndex = 3;
            this.btnVerbose.Name = "btnVerbose";
            this.btnVerbose.Text = "Verbose";
            this.btnVerbose.Visible = false;
            this.btnVerbose.Click += new System.EventHandler(this.btnVerbose_Click);
            // 
            // btnSave
            // 
            this.btnSave.BeginGroup = true;
            this.btnSave.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnSave.Image = Properties.Resources.save_for_events_monitor;
            this.btnSave.Name = "btnSave";
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClear
            // 
            this.btnClear.BeginGroup = true;
            this.btnClear.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnClear.Image = Properties.Resources.Delete;
            this.btnClear.Name = "btnClear";
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // timerQueue
            // 
            this.timerQueue.Interval = 1000;
            this.timerQueue.Tick += new System.EventHandler(this.timerQueue_Tick);
            // 
            // ucTraceMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.oGrid);
            this.Controls.Add(this.barControl);
            this.Name = "ucTraceMonitor";
            this.Size = new System.Drawing.Size(683, 487);
            ((System.ComponentModel.ISupportInitialize)(this.oGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barControl)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
