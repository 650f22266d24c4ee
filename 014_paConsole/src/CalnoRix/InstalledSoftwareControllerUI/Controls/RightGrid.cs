/*
 * Shows a read-only grid that compares one or more software entries across machines or users, with
 * one row per provider. Each provider row says whether the software is installed there ("Yes",
 * "No", or blank when the provider is unavailable). Init must run once after construction: it
 * binds the list, sets sorting, snapshots the visible columns and seeds widths. ShowSoftwares then
 * refills the list from engine results and hides the columns not being compared. Column widths
 * live in colWidths and reach the grid through QueryColWidth, so user resizing and auto-fit both
 * go through SetColWidth. The selection getters read machine and software names back from the
 * grid, and Export writes the grid to an Excel file.
 */
using DevComponents.DotNetBar;
using CalnoRix.Collections;
using CalnoRix.General;
using CalnoRix.InstalledSoftwareControllerEngine;
using CalnoRix.InstalledSoftwareControllerShared;
using paConsole.UI;
using paConsole.UI.Dialogs;
using libSecureProcessRunner;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Grouping;
using Syncfusion.GridExcelConverter;
using Syncfusion.GroupingGridExcelConverter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dashboards.Shared;

namespace CalnoRix.InstalledSoftwareControllerUI.Controls
{
    public class RightGrid : GridGroupingControl
    {
        /// <summary>
        /// Logger used only by the two error paths of ExportToExcell.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("paConsole.UI.Dialogs.frmLicensing");

        private bool isUnderPrograms = false;
        /// <summary>
        /// Bound to the grid as its DataSource in Init, so clearing or adding here changes the rows
        /// shown.
        /// </summary>
        private sxSortableBindingList<InstalledSoftwareEntry> infoList = new sxSortableBindingList<InstalledSoftwareEntry>();
        /// <summary>
        /// Engine results from the last ShowSoftwares call, kept so GetCurrentlySelectedSoftware
        /// can map a selected machine back to its InstalledSoftwareInfo.
        /// </summary>
        EngineSoftwareInfo[] captureSoftwareInfo;
        /// <summary>
        /// Widths keyed by column MappingName; QueryColWidth answers every data-column width query
        /// from here.
        /// </summary>
        Dictionary<string, int> colWidths = new Dictionary<string, int>();
        /// <summary>
        /// Snapshot of the visible columns taken in Init; ShowSoftwares restores it before hiding
        /// columns, so a column hidden by one call can reappear in the next.
        /// </summary>
        GridVisibleColumnDescriptor[] originalColumns = null;
        private IContainer components;

        public RightGrid()
            : base()
        {
           InitializeComponent();
            // Only the left button selects cells.
            TableControl.Model.Options.SelectCellsMouseButtonsMask = MouseButtons.Left;
            this.QueryCellStyleInfo += new GridTableCellStyleInfoEventHandler(RightGrid_QueryCellStyleInfo);
            // The handler is attached to the model's width query, so data-column widths come from
            // colWidths rather than from the descriptors.
            this.TableControl.Model.QueryColWidth += new Syncfusion.Windows.Forms.Grid.GridRowColSizeEventHandler(TableModel_QueryColWidth);
            this.TableControl.ResizingColumns += new Syncfusion.Windows.Forms.Grid.GridResizingColumnsEventHandler(TableControl_ResizingColumns);
        }

        public bool IsUnderPrograms
        {
            get { return isUnderPrograms; }
            set { isUnderPrograms = value; }
        }

        public ProviderType Provider { get; set; }

        public void Init()
        {
            // Must run before ShowSoftwares, which iterates originalColumns and would throw
            // (caught and logged) while it is still null.
            this.DataSource = infoList;
            this.TableOptions.AllowMultiColumnSort = false;
            this.TableOptions.AllowSortColumns = true;
            this.Engine.TableDescriptor.SortedColumns.Clear();
            this.Engine.TableDescriptor.SortedColumns.Add("Machine");
            // Cell selection is off, but MultiExtended list-box mode lets whole records be
            // selected with Ctrl and Shift; this replaces the One mode set in InitializeComponent.
            this.TableOptions.AllowSelection = GridSelectionFlags.None;
            this.TableOptions.ListBoxSelectionMode = SelectionMode.MultiExtended;

            originalColumns = new GridVisibleColumnDescriptor[this.Table.TableDescriptor.VisibleColumns.Count];
            this.Table.TableDescriptor.VisibleColumns.CopyTo(originalColumns, 0);

            // Machine and UserName start at 270; any other column gets the default of 80 the first
            // time its width is queried.
            SetColWidth(TableDescriptor.Columns["Machine"], 270);
            SetColWidth(TableDescriptor.Columns["UserName"], 270);

            ZalriVioStyleProvider.InitGridStyle(this, false);
        }



        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // RightGrid
            // 
            this.AllowResetTableDescriptorWhenDataSourceSetNull = false;
            this.TableOptions.ListBoxSelectionMode = System.Windows.Forms.SelectionMode.One;
            this.TableControlCurrentCellStartEditing += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCancelEventHandler(this.RightGrid_TableControlCurrentCellStartEditing);
            this.TableControlDrawCellDisplayText += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlDrawCellDisplayTextEventHandler(this.RightGrid_TableControlDrawCellDisplayText);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }


        // ensure column is visible with minimum width
        private int GetColWidth(GridColumnDescriptor column)
        {
            // Unknown columns get 80 stored, not just returned, so later queries and auto-fit
            // start from the same value.
            if (!colWidths.ContainsKey(column.MappingName))
                colWidths.Add(column.MappingName, 80);
            return colWidths[column.MappingName];
        }

        /// <summary>
        /// Records the width for QueryColWidth and also sets it on the descriptor.
        /// </summary>
        private void SetColWidth(GridColumnDescriptor column, int width)
        {
            if (colWidths.ContainsKey(column.MappingName))
                colWidths[column.MappingName] = width;
            else
                colWidths.Add(column.MappingName, width);
            column.Width = width;
        }
        private System.Drawing.SizeF MeasureString(string str, float pHeight, float pWidth)
        {
            // Null or empty text measures as zero, so it never widens a column in
            // ResizeCellsToFit.
            if (string.IsNullOrEmpty(str))
                return System.Drawing.SizeF.Empty;

            System.Drawing.SizeF size = System.Drawing.Size.Empty;
            System.Drawing.SizeF textSize = System.Drawing.SizeF.Empty;

            const int ADD = 5;  // additional size for margin, borders.

            // let the system calculate the size without restricting the text size.
            var textMeasurement = new { Str = str, StringFont = Font };
            using (var g = CreateGraphics())
            {
                textSize = g.MeasureString(textMeasurement.Str, textMeasurement.StringFont);
            }

            // return the calculated Size if fits
            if (textSize.Width < pWidth - ADD || textSize.Width < 150)
                return new System.Drawing.SizeF(textSize.Width + ADD, pHeight);

            // going deeper
            int numberOfLines = Math.Max((int)((pHeight - ADD) / (textSize.Height + (0.5 * ADD))), 1);
            // Despite its name this holds a width in pixels per line, not a character count.
            float maxCharactersPerLine = textSize.Width / numberOfLines;
            int padding = (int)(textSize.Width - (numberOfLines * (int)maxCharactersPerLine)) + ADD;
            // Continuing the example with a text width of 401: 401/2 = 200.5 per line, padding
            // (int)(401-2*200)+5 = 6, returned width 206.5; the height is always pHeight.
            return new System.Drawing.SizeF(maxCharactersPerLine + padding, pHeight);
        }
        /// <summary>
        /// Converts a grid column index to an index into VisibleColumns, passed out through
        /// colIndex; the return value is only a flag, 1 on success and -1 when the column is the
        /// row header, a group indent or past the last data column.
        /// </summary>
        private int ToDataColIndex(int index, out int colIndex)
        {
            colIndex = 0;
            /* the row-containers count indicator for possible grouping indents above the header area*/
            var containerCount = (this.TableOptions.ShowRowHeader ? 1 : 0) + this.TableDescriptor.GroupedColumns.Count;
            // Example: with the row header shown and one grouped column, containerCount is 2, so
            // grid column 5 becomes visible column 3 and grid column 1 gives -1.
            colIndex = index - containerCount;
            if (colIndex < 0 || colIndex >= this.TableDescriptor.VisibleColumns.Count)
            {
                colIndex = -1;
                return colIndex;
            }
            return 1;
        }

        private void TableModel_QueryColWidth(object sender, GridRowColSizeEventArgs e)
        {


            int index;

            // Row header and group-indent columns keep the grid's own widths.
            if (ToDataColIndex(e.Index, out index) <= 0)
                return;

            GridVisibleColumnDescriptor descriptor = this.TableDescriptor.VisibleColumns[index];
            GridColumnDescriptor column = this.TableDescriptor.Columns[descriptor.Name];
            if (column == null)
                return;
            e.Size = GetColWidth(column);
            // Handled tells the grid to use the size supplied here instead of its own.
            e.Handled = true;
        }

        private void TableControl_ResizingColumns(object sender, GridResizingColumnsEventArgs e)
        {
            int index;
            if (e.Reason == GridResizeCellsReason.MouseUp)
            {
                // The new width is set on the passed column range
                for (int i = e.Columns.Left; i <= e.Columns.Right; i++)
                {
                    if (ToDataColIndex(i, out index) <= 0)
                        continue;

                    GridVisibleColumnDescriptor descriptor = this.TableDescriptor.VisibleColumns[index];
                    GridColumnDescriptor column = this.TableDescriptor.Columns[descriptor.Name];
                    SetColWidth(column, e.Width);
                }
                // Cancelling drops the grid's own resize; the stored width is then reported
                // through QueryColWidth.
                e.Cancel = true;

            }
            else if (e.Reason == GridResizeCellsReason.DoubleClick)
            {
                // size the columns according to the content
                for (int i = e.Columns.Left; i <= e.Columns.Right; i++)
                {
                    if (ToDataColIndex(i, out index) <= 0)
                        continue;

                    GridVisibleColumnDescriptor descriptor = this.TableDescriptor.VisibleColumns[index];
                    GridColumnDescriptor column = this.TableDescriptor.Columns[descriptor.Name];

                    // A double-click on a column edge auto-fits each column in the range from its
                    // content.
                    ResizeCellsToFit(column);
                }
                e.Cancel = true;
            }
        }
        // cell text measurement metrics
        void ResizeCellsToFit(GridColumnDescriptor column)
        {
            // The fitted width never drops below 60.
            int minWidth = 60;
            // The column's current width, used by MeasureString to decide whether text already
            // fits on one line.
            int oldColWidth = GetColWidth(column);

            string cap = column.HeaderText;
            int height = TableDescriptor.TableOptions.ColumnHeaderRowHeight;
            /* MeasureString() gives more optimal results than calculating size at once*/
            var capSize = MeasureString(cap, height, oldColWidth);
            if (capSize.Width > minWidth)
                minWidth = (int)capSize.Width;

            const int maxRows = 100;
            // Only the first 100 records are measured to bound the cost on large lists; null
            // values are skipped.
            for (int i = 0; i < Table.Records.Count && i < maxRows; i++)
            {
                var value = Table.Records[i].GetValue(column.Name);
                if (value == null)
                    continue;

                double pHeight = TableDescriptor.TableOptions.RecordRowHeight;
                string str = Convert.ToString(value);
                var size = MeasureString(str, (float)pHeight, oldColWidth);
                if (size.Width > minWidth)
                    minWidth = (int)size.Width;
            }
            // The widest of the floor, the header caption and the measured values becomes the
            // stored width.
            SetColWidth(column, minWidth);
        }

        public void ClearAll()
        {
            this.infoList.Clear();
            // The caption set by ShowSoftwares is reset along with the rows.
            this.TopLevelGroupOptions.CaptionText = string.Empty;
            this.Refresh();
        }

        /// <summary>
        /// Uses only the first selected record; it returns the other providers holding the same
        /// software and puts the selected one's info in the out parameter.
        /// </summary>
        public ProviderDescriptor[] GetCurrentlySelectedSoftware(out InstalledSoftwareInfo softwareInfo)
        {
            softwareInfo = null;
            try
            {
                // With no selection, or before ShowSoftwares has run, this or the loop below
                // throws, and the catch below logs it and returns null.
                int rowIndex = this.TableModel.Table.SelectedRecords[0].Record.GetRowIndex();
                // Grid column 1 of the record's row is read as the machine name.
                string selectedMachine = ((GridStyleInfo)this.TableModel[rowIndex, 1]).Text;
                foreach (var item in captureSoftwareInfo)
                {
                    // Computed for each engine entry before the match is known; only the entry
                    // containing the selected machine returns it.
                    var otherMachines = item.Instances.Keys.Where(key => key.Name != selectedMachine).ToArray();

                    foreach (ProviderDescriptor machine in item.Instances.Keys)
                    {
                        if (machine.Name == selectedMachine)
                        {
                            softwareInfo = item.Instances[machine];
                            // A placeholder row yields null, though softwareInfo has already been
                            // set.
                            if (softwareInfo.Name == "N/A") return null;
                            return otherMachines;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during get current selected softwares operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
            }
            return null;
        }

        public bool IsMultipleSelection()
        {
            return this.TableModel.Table.SelectedRecords.Count > 1;
        }

        /// <summary>
        /// Builds one lightweight InstalledSoftwareInfo per selected record that carries only the
        /// machine name (grid column 1) and software name (grid column 3).
        /// </summary>
        public InstalledSoftwareInfo[] GetCurrentlySelectedSoftwares()
        {
            List<InstalledSoftwareInfo> softwares = new List<InstalledSoftwareInfo>();
            try
            {
                foreach (SelectedRecord selectedRecord in this.TableModel.Table.SelectedRecords)
                {
                    var index = selectedRecord.Record.GetRowIndex();
                    string machineName = ((GridStyleInfo)this.TableModel[index, 1]).Text;
                    string softwareName = ((GridStyleInfo)this.TableModel[index, 3]).Text;
                    InstalledSoftwareInfo software = new InstalledSoftwareInfo() { Machine = new ProviderDescriptor() { Name = machineName }, Name = softwareName };
                    // Rows whose software name is "N/A" are left out, so the result can be empty
                    // while records are selected.
                    if (softwareName != "N/A")
                    {
                        softwares.Add(software);
                    }
                }
                // Returns an empty array when nothing is selected and null only when reading the
                // grid throws.
                return softwares.ToArray();
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during get current selected softwares operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
            }
            return null;
        }

        public void ShowSoftwares(EngineSoftwareInfo[] softwareInfo, ProviderState[] allMachines)
        {
            try
            {
                // Restoring the Init snapshot first undoes the column hiding done by the previous
                // call.
                this.Table.TableDescriptor.VisibleColumns.Clear();
                foreach (GridVisibleColumnDescriptor column in this.originalColumns)
                {
                    this.Table.TableDescriptor.VisibleColumns.Add(column);
                }
                this.infoList.Clear();
                // Kept for GetCurrentlySelectedSoftware, which must match the rows built here.
                captureSoftwareInfo = softwareInfo;
                string lastSoftwareName = string.Empty;
                bool isMultipleSoftware = false;
                foreach (var softwareStat in softwareInfo)
                {
                    string softwareName = string.Empty;
                    try
                    {
                        // The first instance names the placeholder rows added below; with no
                        // instances First throws and the name stays empty.
                        softwareName = softwareStat.Instances.First().Value.Name;
                    }
                    catch { }
                    foreach (ProviderDescriptor machine in softwareStat.Instances.Keys)
                    {
                        InstalledSoftwareInfo info = softwareStat.Instances[machine];
                        InstalledSoftwareEntry entry;
                        // Machine providers leave the user-name and authority fields null; other
                        // providers fill them from the descriptor.
                        if (machine.Type == ProviderType.Machine)
                        {
                            entry = new InstalledSoftwareEntry(machine.Name, null, null, info.Name, "Yes", info.Version, info.Size, info.InstalledOn, info.Source, info.Location, info.UninstallString, info.ModifyString, info.Publisher);

                        }
                        else
                        {
                            entry = new InstalledSoftwareEntry(machine.Name, machine.UserName, machine.UserAuthority, info.Name, "Yes", info.Version, info.Size, info.InstalledOn, info.Source, info.Location, info.UninstallString, info.ModifyString, info.Publisher);
                        }
                        infoList.Add(entry);
                        // isMultipleSoftware becomes true once any instance name differs from the
                        // one before it, across all entries; for names A, A, B it turns true at B.
                        if (lastSoftwareName != string.Empty)
                        {
                            if (info.Name != lastSoftwareName)
                            {
                                isMultipleSoftware = true;
                            }
                        }
                        lastSoftwareName = info.Name;
                    }
                    //compare with all machines
                    var providerTypeAll = allMachines.Select(x => x.Provider).ToArray();
                    // Providers from allMachines that have no instance of this software get
                    // placeholder rows filled with "N/A".
                    ProviderDescriptor[] difference = getProviderDifference(providerTypeAll, softwareStat);
                    var unavailableProviders = allMachines.Where(x => x.IsAvailable == false).Select(x => x.Provider).ToHashSet();
                    foreach (ProviderDescriptor machine in difference)
                    {
                        // Unavailable providers get a blank installed status and no user fields,
                        // whatever their type; available ones get "No".
                        if (unavailableProviders.Contains(machine)) //not available
                        {
                            infoList.Add(new InstalledSoftwareEntry(machine.Name, null, null, softwareName, "", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A"));
                        }
                        else if (machine.Type == ProviderType.Machine)
                        {
                             infoList.Add(new InstalledSoftwareEntry(machine.Name, null, null, softwareName, "No", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A"));
                        }
                        else
                        {
                              infoList.Add(new InstalledSoftwareEntry(machine.Name, machine.UserName, machine.UserAuthority, softwareName, "No", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A", "N/A"));
                        }
                    }

                }
                // Shows the single software name, or "Multiple Software" when the names differed;
                // with no instances at all lastSoftwareName stays empty.
                this.TopLevelGroupOptions.CaptionText = "Comparing Software: " + (isMultipleSoftware ? "Multiple Software" : lastSoftwareName);
                this.TableDescriptor.Appearance.GroupCaptionCell.CellTipText = TopLevelGroupOptions.CaptionText;

                // Columns are hidden by name from the static compare flags of
                // SoftwaresTreeView.CompareObject, so the grid shows only the fields being
                // compared.
                if (!SoftwaresTreeView.CompareObject.IsInstalledOnCompare)
                {
                    this.Table.TableDescriptor.VisibleColumns.Remove("InstalledOn");
                }
                if (!SoftwaresTreeView.CompareObject.IsLocationCompare)
                {
                    this.Table.TableDescriptor.VisibleColumns.Remove("Location");
                }
                if (!SoftwaresTreeView.CompareObject.IsModifyStringCompare)
                {
                    this.Table.TableDescriptor.VisibleColumns.Remove("ModifyString");
                }
                if (!SoftwaresTreeView.CompareObject.IsPublisherCompare)
                {
                    this.Table.TableDescriptor.VisibleColumns.Remove("Publisher");
                }
                if (!SoftwaresTreeView.CompareObject.IsSizeCompare)
                {
                    this.Table.TableDescriptor.VisibleColumns.Remove("Size");
                }
                if (!SoftwaresTreeView.CompareObject.IsSourceCompare)
                {
                    this.Table.TableDescriptor.VisibleColumns.Remove("Source");
                }
                if (!SoftwaresTreeView.CompareObject.IsUninstallStringCompare)
                {
                    this.Table.TableDescriptor.VisibleColumns.Remove("UninstallString");
                }
                if (!SoftwaresTreeView.CompareObject.IsVersionCompare)
                {
                    this.Table.TableDescriptor.VisibleColumns.Remove("Version");
                }
                // A machine comparison has no user data, so both user columns are hidden.
                if (Provider == ProviderType.Machine)
                {
                    Table.TableDescriptor.VisibleColumns.Remove("UserName");
                    Table.TableDescriptor.VisibleColumns.Remove("Domain");
                }
                this.Refresh();
            }
            catch (Exception ex)
            {
                // An exception part way leaves the rows and columns as far as they were built, and
                // the error is only traced.
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during show softwares operation.\r\nError: " + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        private void RightGrid_QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            // Record cells are read-only, and their tooltip repeats the full text so values cut
            // off by the column width stay readable.
            if ((e.TableCellIdentity.TableCellType == GridTableCellType.RecordFieldCell ||
                e.TableCellIdentity.TableCellType == GridTableCellType.AlternateRecordFieldCell) &&
                e.TableCellIdentity.Column != null)
            {
                e.Style.ReadOnly = true;
                e.Style.CellTipText = e.Style.Text;
            }
        }

        /// <summary>
        /// Returns, in the order of allMachines, the providers that are not keys of
        /// softwareInfo.Instances.
        /// </summary>
        private ProviderDescriptor[] getProviderDifference(ProviderDescriptor[] allMachines, EngineSoftwareInfo softwareInfo)
        {
            List<ProviderDescriptor> difference = new List<ProviderDescriptor>();
            foreach (ProviderDescriptor machine in allMachines)
            {
                if (!softwareInfo.Instances.ContainsKey(machine))
                {
                    difference.Add(machine);
                }
            }
            return difference.ToArray();
        }

        private void RightGrid_TableControlCurrentCellStartEditing(object sender, GridTableControlCancelEventArgs e)
        {
            // Cancels every edit start, along with the ReadOnly style set in QueryCellStyleInfo.
            e.Inner.Cancel = true;
        }

        private void RightGrid_TableControlDrawCellDisplayText(object sender, GridTableControlDrawCellDisplayTextEventArgs e)
        {
        }
        #region PrivateFunctions

        public void Export()
        {
            // Example: a Machine provider with IsUnderPrograms true suggests
            // "Machines_Program_Comparison" plus the extension of the default filter.
            var typeOfList = Provider == ProviderType.Machine ? "Machines" : "Users";
            var sheetName = string.Format("{0}_{1}_Comparison", typeOfList, IsUnderPrograms ? "Program" : "Update");
            using (SaveFileDialog saveDialog = new SaveFileDialog())
            {
                saveDialog.Filter = ExcelExtensionsVersions.All;
                saveDialog.FilterIndex = ExcelExtensionsVersions.GetDefaultExcelFilterIndex();
                saveDialog.FileName = string.Format("{0}{1}", sheetName, ExcelExtensionsVersions.GetExtensionByFilterIndex(saveDialog.FilterIndex));
                saveDialog.AddExtension = true;
                saveDialog.DefaultExt = ".xls";
                DialogResult result = saveDialog.ShowDialog();
                // The export runs only when the dialog returns OK, and the chosen filter index
                // picks the Excel format.
                if (result == DialogResult.OK && saveDialog.CheckPathExists)
                    ExportToExcell(saveDialog.FileName, saveDialog.FilterIndex);
            }
        }

        protected void ExportToExcell(string fileName, int filterIndex)
        {
            try
            {
                var typeOfList = Provider == ProviderType.Machine ? "Machines" : "Users";
                // The worksheet name is the file's base name without "_Comparison", e.g.
                // "Machines_Update".
                var sheetName = string.Format("{0}_{1}", typeOfList, IsUnderPrograms ? "Program" : "Update");
                // The version from the filter index is set on both the engine default and the
                // workbook, so the saved format matches the chosen extension.
                Syncfusion.XlsIO.ExcelVersion excelVersion = ExcelExtensionsVersions.GetExcelVersionIndex(filterIndex);
                GroupingGridExcelConverterControl converter = new GroupingGridExcelConverterControl();
                var excelEngine = new Syncfusion.XlsIO.ExcelEngine();
                excelEngine.Excel.DefaultVersion = excelVersion;
                Syncfusion.XlsIO.IWorkbook workbook = Syncfusion.XlsIO.ExcelUtils.CreateWorkbook(1);
                workbook.Version = excelVersion;
                Syncfusion.XlsIO.IWorksheet worksheet = workbook.Worksheets[0];
                worksheet.Name = sheetName;
                // Copies the grid as displayed into the single worksheet, so hidden columns are
                // not exported.
                converter.GroupingGridToExcel(this, worksheet, ConverterOptions.Default);
                workbook.SaveAs(fileName);
                // The offer to open the file is made only after SaveAs succeeds.
                ShowOpenExportedNotification(fileName);
                converter.Dispose();
            }

            catch (IOException x)
            {
                // I/O errors show only their message, while any other error shows the full
                // exception description; both are logged.
                MessageBoxEx.Show("An error occurred during export:\r\n" + x.Message, @"Error On Export to Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                log.Error("Error exporting to excel", x);
            }
            catch (Exception x)
            {
                MessageBoxEx.Show("An error occurred during export to excel.\r\n" + sxEventLog.GetExceptionDescription(x, true), "Error On Export to Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                log.Error("Error exporting to excel", x);
            }
        }

        private void ShowOpenExportedNotification(string filePath)
        {
            try
            {
                string caption = "Open File";
                string message = "Would you like to open the exported file?";

                // The dialog receives a registry key, a value name, a "Don't ask me again"
                // checkbox and RememberOnlyOnThisResult = No; only a Yes answer opens the file.
                if (MessageBoxWithState.Show(new MessageBoxProperties()
                {
                    Caption = caption,
                    Message = message,
                    FontSize = 9.75f,
                    MessageBoxButtons = MessageBoxButtons.YesNo,
                    MessageBoxIcons = MessageBoxIcon.Question,
                    RegistrySubKey = "SOFTWARE\\CalnoRix\\ZalriVio\\Console",
                    RegistryValue = "DontOpenExportedFile",
                    PrefferedDialogWidth = 375,
                    RememberOnlyOnThisResult = DialogResult.No,
                    CheckBoxText = "Don't ask me again"


                }) == DialogResult.Yes)
                {
                    // The exported file is opened through SecureProcessRunner rather than a direct
                    // Process.Start.
                    SecureProcessRunner.InvokeStaticStartProcess(filePath);
                }
            }
            catch (Exception x)
            {
                // A failure to open is reported with the recursive exception text and does not
                // affect the saved file.
                MessageBoxEx.Show(String.Format("Error during open exported file.\n{0}", sxDebug.GetRecursiveException(x)), "Error during open exported file", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

     
    }
}
