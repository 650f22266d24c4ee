/*
 * Shows a grid comparing one or more services across machines, with one row per machine and
 * service plus placeholder rows for machines that lack a service. Init must run once after
 * construction to hook the handlers and bind the grid to the internal list. ShowServices then
 * refills that list and keeps the service info for the selection lookup in
 * GetCurrentlySelectedService. Column widths live in a map keyed by column name, which the width
 * query, resize and auto-fit code all read and write, so the grid's own sizing is replaced. Export
 * writes the grid to an Excel workbook, with the icon column hidden during conversion.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using Dashboards.Shared;
using DevComponents.DotNetBar;
using libSecureProcessRunner;
using log4net;
using paConsole.UI;
using paConsole.UI.Dialogs;
using CalnoRix.Collections;
using CalnoRix.General;
using CalnoRix.ServicesDashboardEngine;
using CalnoRix.ServicesDashboardShared;
using Syncfusion.GridExcelConverter;
using Syncfusion.GroupingGridExcelConverter;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.XlsIO;
using System.Windows.Forms;
#endregion

namespace CalnoRix.ServicesDashboardUI.Controls
{
    public class RightGrid : GridGroupingControl
    {
        /// <summary>
        /// Used by ExportToExcell to log export failures.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(RightGrid));
        /// <summary>
        /// The last array passed to ShowServices; GetCurrentlySelectedService searches it, so
        /// before ShowServices has run it is null and that lookup logs the failure and returns
        /// null.
        /// </summary>
        private EngineServiceInfo[] _serviceInfo;
        #region Members

        /// <summary>
        /// Order matters: running, stopped and paused are added at indexes 0, 1 and 2, which the
        /// QueryCellStyleInfo handler uses as image indexes.
        /// </summary>
        private ImageList _imageList;
        /// <summary>
        /// Bound as DataSource in Init; ShowServices and ClearAll change its contents in place
        /// rather than rebinding.
        /// </summary>
        private readonly sxSortableBindingList<ServiceEntry> _ds;
        /// <summary>
        /// Width per column MappingName, the one source of widths handed to the grid through
        /// QueryColWidth.
        /// </summary>
        private readonly Dictionary<string, int> _columnWidthsMap;
        private IContainer components;
        #endregion

        #region Constructors

        public RightGrid()
        {
            _imageList = new ImageList { ImageSize = new Size(16, 16) };

            #region Components
            _ds = new sxSortableBindingList<ServiceEntry>();
            _columnWidthsMap = new Dictionary<string, int>();
            #endregion
            InitializeComponent();

            _imageList.Images.Add("running", paConsole.UI.Properties.Resources.Service_Running_16);
            _imageList.Images.Add("stopped", paConsole.UI.Properties.Resources.Service_Stopped_16);
            _imageList.Images.Add("paused", paConsole.UI.Properties.Resources.Service_Paused_16);
        }
        #endregion
        #region Public Methods

        /// <summary>Clears all items</summary>
        public void ClearAll()
        {
            // The caption is blanked along with the rows so no earlier service name stays on
            // screen.
            this.TopLevelGroupOptions.CaptionText = "";
            _ds.Clear();
            Refresh();
        }

        /// <summary>
        /// Get currently selected service
        /// </summary>
        /// <param name="serviceData"></param>
        /// <returns></returns>
        public ProviderDescriptor[] GetCurrentlySelectedService(out ServiceData serviceData)
        {
            // Preset so every failure path, including the caught exception, leaves serviceData
            // null. The result is null when nothing is found, when the matching instance's Name is
            // "N/A", or when an error is logged.
            serviceData = null;
            try
            {
                // Only the first selected record is used; its row index selects the cell text at
                // grid column 1, which is matched against descriptor names below. With nothing
                // selected the indexing throws and the catch returns null.
                int i = ((SelectedRecord)((Table)this.TableModel.Table).SelectedRecords[0]).Record
                   .GetRowIndex();
                string parentServiceName = ((GridStyleInfo)TableModel[i, 1]).Text;
                foreach (EngineServiceInfo info in _serviceInfo)
                {
                    // Every descriptor of this service info except the one whose name equals the
                    // selected text; this array becomes the result once a match is found.
                    var machines =
                        info.Instances.Keys.Where(p => p.Name != parentServiceName).ToArray();

                    foreach (ProviderDescriptor descriptor in info.Instances.Keys)
                    {
                        if (descriptor.Name == parentServiceName)
                        {
                            serviceData = info.Instances[descriptor];

                            if (serviceData.Name == "N/A")
                            {
                                //Make sure to return null in case it's a computer without a such service
                                return null;
                            }

                            return machines;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during get current selected services operation.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                
            }
            return null;
        }

        public bool IsMultipleSelection()
        {
            return this.TableModel.Table.SelectedRecords.Count > 1;
        }

        /// <summary>
        /// Get currently selected services
        /// </summary>
        /// <returns></returns>
        public ServiceData[] GetCurrentlySelectedServices()
        {
            // Builds a ServiceData for each selected ServiceEntry row and leaves out rows whose
            // ServiceName is "N/A".
            var services = new List<ServiceData>();
            try
            {
                foreach (SelectedRecord record in this.TableModel.Table.SelectedRecords)
                {
                    
                    // Records bound to anything other than ServiceEntry are skipped by the
                    // as-cast.
                    var item = record.Record.GetData() as ServiceEntry;
                    if (item != null)
                    {
                        // Only these six properties are filled from the row.
                        var serviceData = new ServiceData
                        {
                            DisplayName = item.Name,
                            MachineUniqueName = item.MachineUniqueName,
                            StartupType = item.StartupType,
                            LogonAs = item.LogonAs,
                            Name = item.ServiceName,
                            Status = item.Status
                        };
                        if (item.ServiceName != "N/A")
                        {
                            //Don't add machines that haven't a such service.
                            services.Add(serviceData);
                        }
                    }
                }
                return services.ToArray();
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during get current selected services operation.\r\n" + sxEventLog.GetExceptionDescription(ex, true));

            }
            // Null, not an empty array, signals that an exception was logged; an empty array means
            // no usable row was selected.
            return null;
        }

        /// <summary>Initialize grid control.</summary>
        public void Init()
        {
            // Meant to run once after construction; calling it again would subscribe these
            // handlers a second time.
            QueryCellStyleInfo += OnGridGroupingControl_QueryCellStyleInfo;
            TableControl.Model.QueryColWidth += GridControl_Model_QueryColWidth;
            TableControl.ResizingColumns += GridControl_ResizingColumns;

            ZalriVioStyleProvider.InitGridStyle(this, false);
            // The column lookups below expect columns named Empty and Machine on the descriptor
            // produced by this binding.
            DataSource = _ds;

            TableOptions.AllowMultiColumnSort = false;
            TableOptions.AllowSortColumns = true;
            // The Empty column shows the status icon chosen in
            // OnGridGroupingControl_QueryCellStyleInfo, so it gets the image list and a narrow
            // 18-pixel width.
            TableDescriptor.Columns["Empty"].Appearance.AnyRecordFieldCell.ImageList = _imageList;
            SetColumnWidth(TableDescriptor.Columns["Empty"], 18);

            SetColumnWidth(TableDescriptor.Columns["Machine"], 270);

            TableDescriptor.Columns["Empty"].HeaderText = " ";
            // Replaces any earlier sort with a single sort on Machine.
            Engine.TableDescriptor.SortedColumns.Clear();
            Engine.TableDescriptor.SortedColumns.Add("Machine");
        }

        /// <summary>Shows grid control.</summary>
        public void ShowServices(EngineServiceInfo[] serviceInfo, ProviderDescriptor[] allMachines)
        {
            try
            {
                // The list is rebuilt from scratch on every call, and _serviceInfo is replaced so
                // later selection lookups see the same data as the rows.
                _ds.Clear();
                _serviceInfo = serviceInfo;
                string parentServiceName = string.Empty;
                // Set once two instances visited one after another have different display names;
                // parentServiceName carries over between service infos, so infos for two different
                // services also set it.
                bool pssMultiSelected = false;
                foreach (EngineServiceInfo info in serviceInfo)
                {
                    foreach (ProviderDescriptor descriptor in info.Instances.Keys)
                    {
                        ServiceData data = info.Instances[descriptor];

                        string startupType = data.StartupType;
                        // Only the Auto startup type gets the delayed label; e.g. DelayedAutoStart
                        // true with StartupType "Manual" stays "Manual".
                        if (data.DelayedAutoStart && data.StartupType == "Auto")
                        {
                            startupType = "Auto (Delayed Start)";
                        }

                        // Real instance rows carry "Yes" as the fifth argument, while the
                        // placeholder rows below use "No".
                        _ds.Add(new ServiceEntry(descriptor.Name,
                            data.OsName,
                            data.DisplayName,
                            data.Name,
                            "Yes",
                            data.Status,
                            startupType,
                            data.ExePath,
                            data.LogonAs,
                            data.Description,
                            descriptor.UniqueName));

                        if (parentServiceName != string.Empty &&
                                data.DisplayName != parentServiceName)
                        {
                            pssMultiSelected = true;
                        }

                        parentServiceName = data.DisplayName;
                    }
                    // Machines in allMachines with no instance of this service get a placeholder
                    // row full of "N/A", shown under the last display name seen, which comes from
                    // this or an earlier info, or is empty if none had instances yet.
                    var newMachines = GetNewMachines(allMachines, info);
                    foreach (ProviderDescriptor machine in newMachines)
                    {
                            _ds.Add(new ServiceEntry(machine.Name,
                            "N/A",
                            parentServiceName,
                            "N/A",
                            "No",
                            "N/A",
                            "N/A",
                            "N/A",
                            "N/A",
                            "N/A",
                            "N/A"));    
                    }
                }

                // E.g. infos for services A and B give "Comparing Service: Multiple Services"; one
                // service on three machines gives "Comparing Service: " followed by its display
                // name.
                this.TopLevelGroupOptions.CaptionText = "Comparing Service: " +
                    (pssMultiSelected ? "Multiple Services" : parentServiceName);

                ((GridStyleInfo)(this.TableDescriptor.Appearance.GroupCaptionCell)).CellTipText =
                    TopLevelGroupOptions.CaptionText;

                Refresh();

            }
            catch (Exception ex)
            {
                // A failure is only logged; entries already added stay in the list and Refresh is
                // not called.
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during show services operation.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs for each cell the grid styles; only record cells with a column are changed, so
        /// header and caption cells pass through.
        /// </summary>
        private void OnGridGroupingControl_QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            if (e.TableCellIdentity.Column == null)
            {
                return;
            }

            if (e.TableCellIdentity.TableCellType == GridTableCellType.AlternateRecordFieldCell ||
                e.TableCellIdentity.TableCellType == GridTableCellType.RecordFieldCell)
            {
                // Ordinary columns use the cell's full text as its tooltip.
                if (e.TableCellIdentity.Column.MappingName != "Empty")
                {
                    e.Style.CellTipText = e.Style.Text;
                }
                else
                {

                    var deList = e.TableCellIdentity.DisplayElement.GetData() as ServiceEntry;
                    if (deList != null)
                    {
                        // Status is lower-cased first, so "Running" and "RUNNING" both map to
                        // index 0; any other status, such as a placeholder row's "N/A", sets no
                        // image.
                        switch (deList.Status.ToLower())
                        {
                            case "running":
                                {
                                    e.Style.ImageIndex = 0;
                                    break;
                                }
                            case "stopped":
                                {
                                    e.Style.ImageIndex = 1;
                                    break;
                                }
                            case "paused":
                                {
                                    e.Style.ImageIndex = 2;
                                    break;
                                }
                        }
                        // The text is blanked so only the icon shows in this column.
                        e.Style.Text = " ";
                        e.TableCellIdentity.Column.HeaderText = " ";
                        e.TableCellIdentity.Column.SortByDisplayMember = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the machines of allMachines that are not keys of si.Instances, in allMachines
        /// order; an empty allMachines gives an empty array.
        /// </summary>
        private ProviderDescriptor[] GetNewMachines(ProviderDescriptor[] allMachines, EngineServiceInfo si)
        {
            var newMachines = new List<ProviderDescriptor>();
            foreach (ProviderDescriptor machine in allMachines)
            {
                if(!si.Instances.ContainsKey(machine))
                {
                    newMachines.Add(machine);
                }
            }
            return newMachines.ToArray();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Hooked in InitializeComponent to the start of cell editing; cancelling it keeps any cell
        /// from entering edit mode.
        /// </summary>
        private void OnGridGroupingControl_TableControlCancelEditing(object sender,
            GridTableControlCancelEventArgs e)
        {
            e.Inner.Cancel = true;
        }

        /// <summary>
        /// Gets the width of the column.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        private int GetColumnWidth(GridColumnDescriptor column)
        {
            // An unknown column gets 80 pixels, and that default is stored so later lookups and
            // resizes start from it.
            if (!_columnWidthsMap.ContainsKey(column.MappingName))
            {
                _columnWidthsMap.Add(column.MappingName, 80);
            }

            return _columnWidthsMap[column.MappingName];
        }

        /// <summary>
        /// Sets the width of the column.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="width">The width.</param>
        private void SetColumnWidth(GridColumnDescriptor column, int width)
        {
            // Updates the map and the descriptor together, so QueryColWidth and the column report
            // the same width.
            if (_columnWidthsMap.ContainsKey(column.MappingName))
            {
                _columnWidthsMap[column.MappingName] = width;
            }
            else
            {
                _columnWidthsMap.Add(column.MappingName, width);
            }

            column.Width = width;
        }

        /// <summary>
        /// Gets the visible index of the column.
        /// </summary>
        /// <param name="columnIndex">Index of the column.</param>
        /// <param name="visibleIndex">Index of the visible.</param>
        /// <returns></returns>
        private bool GetVisibleColumnIndex(int columnIndex, out int visibleIndex)
        {
            // Subtracts one for the row header when it is shown and one per grouped column; e.g.
            // row header on and one grouped column turn grid column 4 into visible index 2.
            // Results below 0 or past the last visible column give -1 and false.
            visibleIndex = 0;
            int rows = this.TableOptions.ShowRowHeader ? 1 : 0;
            rows += this.TableDescriptor.GroupedColumns.Count;

            visibleIndex = columnIndex - rows;

            if (visibleIndex < 0 || visibleIndex >= this.TableDescriptor.VisibleColumns.Count)
            {
                //column doesn't exist
                visibleIndex = -1;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles the QueryColWidth event of the GridControl_Model control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridRowColSizeEventArgs"/> instance containing the event data.</param>
        private void GridControl_Model_QueryColWidth(object sender, GridRowColSizeEventArgs e)
        {
            // Setting Handled makes the grid take the width from the map; indexes that map to no
            // visible column, or a name with no column descriptor, are left to the grid.
            int visibleIndex;

            if (GetVisibleColumnIndex(e.Index, out visibleIndex) == false)
            {
                return;
            }

            GridVisibleColumnDescriptor i = this.TableDescriptor.VisibleColumns[visibleIndex];

            GridColumnDescriptor column = this.TableDescriptor.Columns[i.Name];

            if (column == null)
            {
                return;
            }

            e.Size = GetColumnWidth(column);
            e.Handled = true;
        }

        /// <summary>
        /// Handles the ResizingColumns event of the GridControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridResizingColumnsEventArgs"/> instance containing the event data.</param>
        private void GridControl_ResizingColumns(object sender, GridResizingColumnsEventArgs e)
        {
            int visibleIndex;

            // A mouse drag stores e.Width for each column in the range and a double click
            // auto-fits each one; both cancel the grid's own resize, so the new width reaches the
            // grid only through the map and QueryColWidth. Any other resize reason is left to the
            // grid.
            if (e.Reason == GridResizeCellsReason.MovingMouse)
            {
                for (int columnIndex = e.Columns.Left; columnIndex <= e.Columns.Right; columnIndex++)
                {
                    if (GetVisibleColumnIndex(columnIndex, out visibleIndex) == false)
                    {
                        continue;
                    }

                    GridVisibleColumnDescriptor i = this.TableDescriptor.VisibleColumns[visibleIndex];

                    GridColumnDescriptor column = this.TableDescriptor.Columns[i.Name];

                    SetColumnWidth(column, e.Width);
                }

                e.Cancel = true;
                return;
            }
            if (e.Reason == GridResizeCellsReason.DoubleClick)
            {
                for (int columnIndex = e.Columns.Left; columnIndex <= e.Columns.Right; columnIndex++)
                {
                    if (GetVisibleColumnIndex(columnIndex, out visibleIndex) == false)
                    {
                        continue;
                    }

                    GridVisibleColumnDescriptor i = this.TableDescriptor.VisibleColumns[visibleIndex];

                    GridColumnDescriptor column = this.TableDescriptor.Columns[i.Name];
                    AutoFitColumnWidth(column);
                }

                e.Cancel = true;
            }
        }


        /// <summary>
        /// Takes the widest of 60 pixels, the measured header and the measured values of at most
        /// the first 100 records; e.g. a 45-pixel header and a widest value of 130 give 130. The
        /// stored width is passed to CalculateCellSize as the space available.
        /// </summary>
        private void AutoFitColumnWidth(GridColumnDescriptor column)
        {
            int newWidth = 60;
            int width = GetColumnWidth(column);

            string header = column.HeaderText;
            int height = this.TableDescriptor.TableOptions.ColumnHeaderRowHeight;

            SizeF size = CalculateCellSize(header, height, width);

            if (size.Width > newWidth)
            {
                newWidth = (int)size.Width;
            }

            // get width of the longest string in column
            for (int i = 0; i < this.Table.Records.Count && i < 100; i++)
            {
                var cellValue = this.Table.Records[i].GetValue(column.Name);

                if (cellValue != null)
                {
                    double height1 = this.TableDescriptor.TableOptions.RecordRowHeight;
                    string s = Convert.ToString(cellValue);
                    SizeF mysize = CalculateCellSize(s, (float)height1, width);

                    if (mysize.Width > newWidth)
                    {
                        newWidth = (int)mysize.Width;
                    }
                }
            }

            SetColumnWidth(column, newWidth);
        }


        /// <summary>
        /// Calculates the size,which is used to get the required text cell size
        /// </summary>
        /// <param name="txt">text to measure</param>
        /// <returns>the size needed to fit the string</returns>
        private SizeF CalculateCellSize(string txt, float height, float width)
        {
            // Null or empty text gives SizeF.Empty, so it never widens a column. Text narrower
            // than the available width minus the 5-pixel margin, or narrower than 150, gets its
            // measured width plus 5. Longer text is spread over as many lines as fit the height,
            // at least one; e.g. text 300 wide and 13 high with height 40 gives 35 / 15.5, so 2
            // lines of 150, plus (300 - 300) + 5, for 155. The returned height is always the
            // height passed in.
            if (string.IsNullOrEmpty(txt)) return SizeF.Empty;

            SizeF result = Size.Empty;
            SizeF strSize = SizeF.Empty;

            int margin = 5;
            //calculated rectangle bounds
            SizeF rectSize = new SizeF(width - margin,
                height - margin);

            //measure the width of the string
            using (Graphics graph = this.CreateGraphics())
            {
                strSize = graph.MeasureString(txt, this.Font);
            }

            if (strSize.Width < rectSize.Width || strSize.Width < 150)  //if the string is short enough to fit in one line
            {
                return new SizeF(strSize.Width + margin, height); //just apply it, slightly increasing
            }

            int numOfLines = Math.Max((int)(rectSize.Height / (strSize.Height + 0.5 * margin)), 1);//count the number of lines to use

            float tempWidth = strSize.Width / numOfLines;   //to how many pieces to divide the string
            int extraHorizMargin = (int)(strSize.Width - (numOfLines * (int)tempWidth)) + margin; //get extra margins for the result

            return new SizeF(tempWidth + extraHorizMargin, height); //return the size
        }

        /// <summary>
        /// Exports the grid to Excel
        /// </summary>
        public void Export()
        {
            // The suggested file name takes its extension from the default filter index; nothing
            // is written unless the dialog returns OK.
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = ExcelExtensionsVersions.All;
                sfd.FilterIndex = ExcelExtensionsVersions.GetExcelIndex();
                sfd.FileName = "Machines_Services_Comparison" + ExcelExtensionsVersions.GetExtensionByFilterIndex(sfd.FilterIndex);
                sfd.AddExtension = true;
                sfd.DefaultExt = ".xls";
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK && sfd.CheckPathExists)
                {
                    ExportToExcell(sfd.FileName, sfd.FilterIndex);
                }
            }
        }

        /// <summary>
        /// Exports to excell
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filterIndex"></param>
        protected void ExportToExcell(string fileName, int filterIndex)
        {
            // The Excel version chosen from the filter index is set on both the engine and the
            // workbook, and the workbook's only worksheet is filled from the grid. IO errors and
            // other errors get separate messages, and both are logged.
            try
            {
                ExcelVersion version = ExcelExtensionsVersions.GetExcelVersionIndex(filterIndex);

                GroupingGridExcelConverterControl groupingGridConverter = new GroupingGridExcelConverterControl();
                ExcelEngine excelEngine = new ExcelEngine();
                excelEngine.Excel.DefaultVersion = version;
                IWorkbook workbook = ExcelUtils.CreateWorkbook(1);
                workbook.Version = version;
                //Accessing first worksheet in the workbook initially
                IWorksheet sheet = workbook.Worksheets[0];
                sheet.Name = "Computers_Services";
                //Converts the control grid to the excel workbook.
                Export_HideEmptyColumn();

                // The icon column is hidden just for this conversion and re-added right after, so
                // the sheet leaves it out.
                groupingGridConverter.GroupingGridToExcel(this, sheet, ConverterOptions.Default);
                Export_ShowEmptyColumn();

                // The file is saved before the user is asked whether to open it.
                workbook.SaveAs(fileName);
                AskAndOpenExportedReport(fileName);
                groupingGridConverter.Dispose();
            }
            catch (IOException ioEx)
            {
                MessageBoxEx.Show("An error occurred during export:\r\n" + ioEx.Message, "Error On Export to Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log.Error("Error exporting to excel", ioEx);
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("An error occurred during export to excel.\r\n" + sxEventLog.GetExceptionDescription(ex, true), "Error On Export to Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Log.Error("Error exporting to excel", ex);
            }
        }

        /// <summary>
        /// Rebuilds the visible column list from a copy and then appends Empty, so after an export
        /// the icon column sits at the end of the visible columns, wherever it was before.
        /// </summary>
        private void Export_ShowEmptyColumn()
        {
            var temp = new GridVisibleColumnDescriptor[TableDescriptor.VisibleColumns.Count];
            TableDescriptor.VisibleColumns.CopyTo(temp, 0);
            TableDescriptor.VisibleColumns.Clear();
            foreach (GridVisibleColumnDescriptor item in temp)
            {
                TableDescriptor.VisibleColumns.Add(item);
            }
            TableDescriptor.VisibleColumns.Add("Empty");
        }

        /// <summary>
        /// Rebuilds the visible column list from a copy in the same order, then removes Empty by
        /// name.
        /// </summary>
        private void Export_HideEmptyColumn()
        {
            var temp = new GridVisibleColumnDescriptor[TableDescriptor.VisibleColumns.Count];
            TableDescriptor.VisibleColumns.CopyTo(temp, 0);
            TableDescriptor.VisibleColumns.Clear();
            foreach (GridVisibleColumnDescriptor item in temp)
            {
                TableDescriptor.VisibleColumns.Add(item);
            }
            TableDescriptor.VisibleColumns.Remove("Empty");
        }

        /// <summary>
        /// Opens the saved file through SecureProcessRunner only when the prompt returns Yes. The
        /// prompt gets a registry subkey and value, a "Don't ask me again" box and
        /// RememberOnlyOnThisResult set to No. Any failure, including one while opening, is shown
        /// in a message box instead of being thrown.
        /// </summary>
        private void AskAndOpenExportedReport(string file)
        {
            try
            {
                string message = "Would you like to open the exported file?";
                if (MessageBoxWithState.Show(new MessageBoxProperties
                { 
                    Caption = "Open File",
                    Message = message,
                    FontSize = 9.75f,
                    MessageBoxButtons = MessageBoxButtons.YesNo,
                    MessageBoxIcons = MessageBoxIcon.Question,
                    RegistrySubKey = "SOFTWARE\\CalnoRix\\ZalriVio\\Console",
                    RegistryValue = "DontOpenExportedFile",
                    PrefferedDialogWidth = 375,
                    RememberOnlyOnThisResult = System.Windows.Forms.DialogResult.No,
                    CheckBoxText = "Don't ask me again"
                }) == System.Windows.Forms.DialogResult.Yes)
                {
                    SecureProcessRunner.InvokeStaticStartProcess(file);
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show($"Error during open exported file.\n{sxDebug.GetRecursiveException(ex)}", "Error during open exported file", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Turns off editing, adding and removing, sets the list box selection mode to One and
        /// cancels any edit that starts; BeginInit and EndInit bracket these settings.
        /// </summary>
        private void InitializeComponent()
        {
            ((ISupportInitialize)this).BeginInit();
            this.SuspendLayout();
            this.AllowResetTableDescriptorWhenDataSourceSetNull = false;
            this.TableDescriptor.AllowEdit = false;
            this.TableDescriptor.AllowNew = false;
            this.TableDescriptor.AllowRemove = false;
            this.TableOptions.ListBoxSelectionMode = System.Windows.Forms.SelectionMode.One;
            this.TableControlCurrentCellStartEditing += OnGridGroupingControl_TableControlCancelEditing;
            ((ISupportInitialize)this).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
