/*
 * Compares one registry key or value across a set of machines or user sessions, using two grids
 * stacked in a split container. The upper grid marks each hive Yes or No for having the key, and
 * the lower grid shows each hive's data for one value. Init must run first: it records the
 * provider type, creates the name map and sets up both grids. ShowValues or ShowHives then refill
 * the bound lists and choose the visible panel through ComparisonView. Column widths are kept per
 * view in two dictionaries, selections are read back as ProviderDescriptor arrays, and Export
 * writes the shown grid to an Excel file.
 */
#region Using Directives
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Diagnostics;

using CalnoRix.RegMasterShared;
using CalnoRix.Collections;
using CalnoRix.General;

using Microsoft.Win32;

using Syncfusion.Grouping;

using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.GridExcelConverter;
using Syncfusion.XlsIO;
using Syncfusion.GroupingGridExcelConverter;

using DevComponents.DotNetBar;

using paConsole.UI;
using paConsole.UI.Dialogs;
using Dashboards.Shared;
using libSecureProcessRunner;

#endregion

namespace CalnoRix.RegMasterUI.Controls
{
    /// <summary>
    /// Both grids are bound to the sortable lists _keys and _values, so filling or clearing those
    /// lists is what changes the display. DataSource is assigned only in InitKeysGrid and
    /// InitValuesGrid.
    /// </summary>
    public class ComparisonChart : UserControl
    {
        #region Members
        /// <summary>
        /// Set by Init. For Machines it hides the User and Domain columns, for Session it changes
        /// how SelectedHive builds its lookup key, and it gives the Machines or Users word in
        /// export names.
        /// </summary>
        private ProviderType _typeDescriptor;
        /// <summary>
        /// Maps a hive's lookup name to its descriptor and is rebuilt by each ShowValues. It is
        /// created only in Init, so Init must come before ShowValues and SelectedHive.
        /// </summary>
        private Dictionary<string, ProviderDescriptor> _nameByUniqueNameMap;
        /// <summary>
        /// The values passed to the last ShowValues. They supply the copy source in
        /// GetValueCopyData and the matches for selected value rows.
        /// </summary>
        private Dictionary<ProviderDescriptor, RegMasterRegistryValue> _valueByDescriptorMap;
        /// <summary>
        /// Hives passed to the last ShowHives, which are the Yes rows.
        /// GetCurrentlySelectedKeysInstances matches selections only against this list.
        /// </summary>
        private List<ProviderDescriptor> _hives;
        /// <summary>
        /// Every hive in the comparison, as given to the last ShowValues. GetValueCopyData chooses
        /// copy targets from it.
        /// </summary>
        private List<ProviderDescriptor> _allHives;
        private ComparisonView view;
        /// <summary>
        /// Parent and key name together form the path returned by
        /// GetCurrentlySelectedValuesKeyName, and KeyName also fills rows and captions in both
        /// grids.
        /// </summary>
        private String _parentKeyName;
        private String _keyName;
        #endregion

        #region Initialization
        /// <summary>
        /// Only builds the designer controls. The grids get their data sources, columns and
        /// handlers later, in Init.
        /// </summary>
        public ComparisonChart()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Most methods choose their grid, and the width dictionary they use, from this value, so
        /// it must be set before they run.
        /// </summary>
        public ComparisonView ComparisonView
        {
            get { return view; }
            set
            {
                view = value;
                // Values collapses Panel1, which holds the keys grid, and Keys collapses Panel2,
                // which holds the values grid, so exactly one grid shows for either view.
                SplitControl.Panel1Collapsed = value == ComparisonView.Values;
                SplitControl.Panel2Collapsed = value == ComparisonView.Keys;
            }
        }

        public string ParentKeyName
        {
            get { return _parentKeyName; }
            set { _parentKeyName = value; }
        }

        public string KeyName
        {
            get { return _keyName; }
            set { _keyName = value; }
        }
        
        /// <summary>
        /// A bool view of ComparisonView: true means Values and false selects Keys.
        /// </summary>
        public bool IsValuesGrid
        {
            get
            {
                return (this.ComparisonView == ComparisonView.Values);
            }
            set
            {
                this.ComparisonView = value ? ComparisonView.Values : ComparisonView.Keys;
            }
        }

        public ProviderDescriptor SelectedHive
        {
            get
            {
                //From current row attempt to relate the data to one of the descriptors
                if (this.ComparisonView != ComparisonView.Values)
                    return null;

                ValueEntry entry = GetCurrentEntry(LGrouping);
                if (entry == null)
                    return null;

                //Search for the descriptor of this value
                string computerDomainUser = _typeDescriptor == ProviderType.Session ? entry.Computer + ":" + entry.Domain + "\\" + entry.User : entry.Computer;
                // A row whose key isn't in the map, such as a hive missing from the last
                // ShowValues, gives null rather than throwing.
                if (!_nameByUniqueNameMap.ContainsKey(computerDomainUser))
                    return null;

                return _nameByUniqueNameMap[computerDomainUser];
            }
        }

        /// <summary>
        /// Returns the data of the first selected record, or null when nothing is selected or that
        /// record isn't a ValueEntry.
        /// </summary>
        private ValueEntry GetCurrentEntry(GridGroupingControl grouping)
        {
            if (grouping.Table.SelectedRecords == null || grouping.Table.SelectedRecords.Count == 0)
                return null;

            ValueEntry entry = grouping.Table.SelectedRecords[0].Record.GetData() as ValueEntry;
            return entry;
        }

        /// <summary>
        /// Must run before ShowValues, ShowHives and Export, because it fixes the provider type
        /// used to hide columns and creates the lookup map. Each call subscribes the InitGridStyle
        /// handlers again.
        /// </summary>
        public void Init(ProviderType type)
        {
            _typeDescriptor = type;
            _nameByUniqueNameMap = new Dictionary<string, ProviderDescriptor>();

            this.InitializeControl();
        }

        private void InitializeControl()
        {
            this.InitKeysGrid();

            this.InitValuesGrid();
        }

        /// <summary>
        /// Binds the values grid to _values and sorts it by machine. It sets starting widths, with
        /// Kind kept narrow for its icon, renames headers, and hides the key and value path
        /// columns. For Machines it also hides User and Domain.
        /// </summary>
        private void InitValuesGrid()
        {
            this.LGrouping.DataSource = _values;
            this.LGrouping.TableDescriptor.Name = "Instances";

            InitGridStyle(this.LGrouping);

            //Sort the grid on Computer
            this.LGrouping.Engine.TableDescriptor.SortedColumns.Add("Computer");

            // GosColumn records these widths in the dictionary chosen by the current
            // ComparisonView, not by the grid the column belongs to.
            this.GosColumn(this.LGrouping.TableDescriptor.Columns["Kind"], 18);
            this.GosColumn(this.LGrouping.TableDescriptor.Columns["Computer"], 270);
            this.GosColumn(this.LGrouping.TableDescriptor.Columns["User"], 270);

            //Configure columns
            this.LGrouping.Table.TableDescriptor.Columns["Computer"].HeaderText = "Machine";
            this.LGrouping.TableDescriptor.Columns["ValueType"].HeaderText = "Value Type";
            this.LGrouping.TableDescriptor.Columns["RegistryKey"].HeaderText = "Registry Key";
            this.LGrouping.TableDescriptor.Columns["RegistryValue"].HeaderText = "Registry Value";

            this.LGrouping.TableDescriptor.VisibleColumns.Remove("RegistryKey");
            this.LGrouping.TableDescriptor.VisibleColumns.Remove("RegistryValue");

            if (_typeDescriptor == ProviderType.Machines)
            {
                this.LGrouping.TableDescriptor.VisibleColumns.Remove("User");
                this.LGrouping.TableDescriptor.VisibleColumns.Remove("Domain");
            }
        }

        /// <summary>
        /// Same setup for the keys grid bound to _keys. This grid has no Kind icon column, and only
        /// RegistryKey is hidden by default.
        /// </summary>
        private void InitKeysGrid()
        {
            this.OGrouping.DataSource = _keys;
            this.OGrouping.TableDescriptor.Name = "Instances";

            InitGridStyle(this.OGrouping);

            //Sort the grid on Computer
            this.OGrouping.Engine.TableDescriptor.SortedColumns.Add("Computer");

            this.GosColumn(this.OGrouping.TableDescriptor.Columns["Computer"], 270);
            this.GosColumn(this.OGrouping.TableDescriptor.Columns["User"], 270);

            //Configs columns
            this.OGrouping.Table.TableDescriptor.Columns["Computer"].HeaderText = "Machine";
            this.OGrouping.Table.TableDescriptor.Columns["Exist"].HeaderText = "Exists";
            this.OGrouping.TableDescriptor.Columns["RegistryKey"].HeaderText = "Registry Key";

            this.OGrouping.TableDescriptor.VisibleColumns.Remove("RegistryKey");

            if (_typeDescriptor == ProviderType.Machines)
            {
                this.OGrouping.TableDescriptor.VisibleColumns.Remove("User");
                this.OGrouping.TableDescriptor.VisibleColumns.Remove("Domain");
            }
        }

        /// <summary>
        /// Applies the shared grid style and adds two handlers. One cancels every edit, and the
        /// other takes over column resizing so new widths are stored in the width dictionaries.
        /// </summary>
        private void InitGridStyle(GridGroupingControl grouping)
        {
            //Change grid style
            ZalriVioStyleProvider.InitGridStyle(grouping, false);

            //handle TableControlCurrentCellStartEditing! Must Cancel!
            grouping.TableControlCurrentCellStartEditing += new GridTableControlCancelEventHandler(valuesGrid_TableControlCurrentCellStartEditing);

            //Catch the message triggered after the user has resized a column
            grouping.TableControl.ResizingColumns += new GridResizingColumnsEventHandler(valuesGrid_ResizingColumns);
        }
        #endregion

        #region Columns settings handling
        /// <summary>
        /// Retrieves the width of the given column
        /// </summary>
        /// <param name="column">Column descriptor</param>
        /// <returns>The width of the column</returns>
        private int GetColumnWidth(GridColumnDescriptor column)
        {
            // The dictionary follows the current view. A column not yet known is recorded with 80,
            // so later calls return that same default until GosColumn changes it.
            Dictionary<string, int> widths = this.ComparisonView == ComparisonView.Values ? _valuesWidths : _keysWidths;

            //Make sure the column name is properly initialized
            if (!widths.ContainsKey(column.MappingName))
                widths.Add(column.MappingName, 80);

            //Get exiting width or default width if not exists
            return widths[column.MappingName];
        }

        /// <summary>
        /// Adjust the width of the given column
        /// </summary>
        /// <param name="column">Column descriptor</param>
        /// <param name="width">Width to set</param>
        private void GosColumn(GridColumnDescriptor column, int width)
        {
            //Set the configured list of all columns
            Dictionary<string, int> widths = this.ComparisonView == ComparisonView.Values ? _valuesWidths : _keysWidths;
            // The width is stored before it is applied, so GetColumnWidth and AutoFitColumn later
            // read the width that is actually on screen.
            if (widths.ContainsKey(column.MappingName))
                widths[column.MappingName] = width;
            else
                widths.Add(column.MappingName, width);

            //Set width to the given column
            column.Width = width;
        }

        /// <summary>
        /// Turns a raw grid column index into an index in VisibleColumns. It subtracts 1 for a
        /// shown row header and 1 for each grouped column, so with the row header and one group,
        /// index 4 gives 2. An index outside VisibleColumns sets -1 and returns false.
        /// </summary>
        private bool IsGridVisibleColumn(int index, out int visibleColumnIndex)
        {
            // index is within the range of visible columns
            GridGroupingControl grouping = this.ComparisonView == ComparisonView.Keys ? OGrouping : LGrouping;

            visibleColumnIndex = 0;
            int gridVisibleColumnsOffset = (grouping.TableOptions.ShowRowHeader != false ? 1 : 0) + grouping.TableDescriptor.GroupedColumns.Count;
            visibleColumnIndex = index - gridVisibleColumnsOffset;

            if (visibleColumnIndex < 0 || visibleColumnIndex >= grouping.TableDescriptor.VisibleColumns.Count)
            {
                visibleColumnIndex = -1;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Acts only at the end of a drag (MouseUp) and on a double-click of a column edge. Other
        /// resize reasons reach the grid unchanged.
        /// </summary>
        void valuesGrid_ResizingColumns(object sender, GridResizingColumnsEventArgs e)
        {
            GridGroupingControl grouping = this.ComparisonView == ComparisonView.Keys ? OGrouping : LGrouping;
            int visibleColumnIndex;
            if (e.Reason == GridResizeCellsReason.MouseUp)
            {
                // Every column from Left to Right gets the same new width. Indexes that land on
                // the row header or group indent columns are skipped by IsGridVisibleColumn.
                for (int indx = e.Columns.Left; indx <= e.Columns.Right; indx++)
                {
                    if (IsGridVisibleColumn(indx, out visibleColumnIndex))
                    {
                        {
                            // The visible column's name leads back to its full column descriptor,
                            // and GosColumn sets the Width on that descriptor.
                            GridVisibleColumnDescriptor invc = grouping.TableDescriptor.VisibleColumns[visibleColumnIndex];
                            GridColumnDescriptor cd = grouping.TableDescriptor.Columns[invc.Name];
                            this.GosColumn(cd, e.Width); //Width of the visible column in the default Grid coordinates.. which includes hidden columns and other cells
                        }
                    }
                }
                // Cancelling stops the grid's own resize, so the width now on the descriptor is
                // what remains and what is remembered.
                e.Cancel = true;
            }
            else if (e.Reason == GridResizeCellsReason.DoubleClick) //will do an autofresize
            {
                // A double-click sizes each column in the range to its content instead of using a
                // dragged width.
                for (int indx = e.Columns.Left; indx <= e.Columns.Right; indx++)
                {
                    //Testing if this is an legitimate column index
                    if (IsGridVisibleColumn(indx, out visibleColumnIndex))
                    {
                        {
                            GridVisibleColumnDescriptor invc = grouping.TableDescriptor.VisibleColumns[visibleColumnIndex];
                            GridColumnDescriptor cd = grouping.TableDescriptor.Columns[invc.Name];
                            this.AutoFitColumn(cd);
                        }
                    }
                }
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The width is the largest of 60, the header text and the text of the first 100 records.
        /// Each is measured by GetCellDimensions against the column's stored width, and the result
        /// is stored through GosColumn.
        /// </summary>
        private void AutoFitColumn(GridColumnDescriptor column)
        {
            GridGroupingControl grouping = this.ComparisonView == ComparisonView.Keys ? OGrouping : LGrouping;
            int MIN_WIDTH = 60;
            int width = MIN_WIDTH;
            // The stored width (80 if none yet) lets long text wrap onto several lines in
            // GetCellDimensions instead of widening the column without limit.
            int dataWidth = GetColumnWidth(column);
            string text = column.HeaderText;

            // Initializing with header width
            int height = grouping.TableDescriptor.TableOptions.ColumnHeaderRowHeight;
            SizeF rect = this.GetCellDimensions(text, height, dataWidth);
            if (rect.Width > width)
                width = (int)rect.Width;

            // analyzing data
            for (int i = 0; i < grouping.Table.Records.Count && i < 100; i++)
            {
                // Null values are skipped. Only the first 100 records are measured, which bounds
                // the cost on large tables.
                object val = grouping.Table.Records[i].GetValue(column.Name);
                if (val == null)
                    continue;
                double rowHeight = grouping.TableDescriptor.TableOptions.RecordRowHeight;
                string strVal = Convert.ToString(val);
                SizeF valRect = this.GetCellDimensions(strVal, (float)rowHeight, dataWidth);
                if (valRect.Width > width)
                    width = (int)valRect.Width;
            }

            this.GosColumn(column, width);
        }

        /// <summary>
        /// Measures how wide a cell must be for the text with the grid font. Null or empty text
        /// gives Empty, which never beats the 60 minimum. For example, width 400, height 40, column
        /// 300 and a line height of 13 give 35/(13+2.5), which is 2 lines, then 400/2 is 200, and
        /// adding the clipped remainder 0 plus padding 5 returns 205.
        /// </summary>
        private SizeF GetCellDimensions(string text, float height, float column)
        {
            GridGroupingControl grouping = this.ComparisonView == ComparisonView.Keys ? OGrouping : LGrouping;

            if (string.IsNullOrEmpty(text))
                return SizeF.Empty;

            SizeF textSize = new Size();
            int PADDING = 5;
            SizeF reqSize = new SizeF(column - PADDING, height - PADDING);

            // A Graphics created on this control measures with the grid's font, and the using
            // block disposes it.
            using (Graphics graphics = this.CreateGraphics())
            {
                //Measure width
                textSize = graphics.MeasureString(text, grouping.Font);
            }

            // adding a little for no clipping?
            if (textSize.Width < reqSize.Width || textSize.Width < 150)
                return new SizeF(textSize.Width + PADDING, height);

            // The number of text lines that fit the height less padding. It is never below 1, so
            // the division below can't be by zero.
            int rowsNum = Math.Max((int)(reqSize.Height / (textSize.Height + 0.5 * PADDING)), 1);
            float newColWidth = textSize.Width / rowsNum;

            // Taking account of clipped 
            int widthClippedPix = (int)(textSize.Width - rowsNum * (int)newColWidth) + PADDING;

            return new SizeF(newColWidth + widthClippedPix, height);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Added to both grids by InitGridStyle, next to the designer-wired edit handlers, so any
        /// attempt to edit a cell is cancelled.
        /// </summary>
        private void valuesGrid_TableControlCurrentCellStartEditing(object sender, GridTableControlCancelEventArgs e)
        {
            //Cancel all edit actions in the grid
            e.Inner.Cancel = true;
        }

        /// <summary>
        /// Switches on the enum name to give the REG_* type name, for example DWord gives
        /// REG_DWORD. Unknown, None or any other kind shows its enum name unchanged.
        /// </summary>
        private string GetDataTypeDescription(RegistryValueKind kind)
        {
            switch (kind.ToString())
            {
                case "String":
                    return "REG_SZ";
                case "ExpandString":
                    return "REG_EXPAND_SZ";
                case "Binary":
                    return "REG_BINARY";
                case "DWord":
                    return "REG_DWORD";
                case "MultiString":
                    return "REG_MULTI_SZ";
                case "QWord":
                    return "REG_QWORD";
                default:
                    return kind.ToString();
            }
        }
        #endregion

        #region External events handlers
        /// <summary>
        /// One subscription covers both grids, so the handler fires whichever view is shown, and
        /// remove detaches it from both.
        /// </summary>
        public event GridTableControlKeyEventHandler TableControlCurrentCellKeyUp
        {
            add
            {
                this.LGrouping.TableControlCurrentCellKeyUp += value;
                this.OGrouping.TableControlCurrentCellKeyUp += value;
            }
            remove
            {
                this.LGrouping.TableControlCurrentCellKeyUp -= value;
                this.OGrouping.TableControlCurrentCellKeyUp -= value;
            }
        }

        /// <summary>
        /// GroupDropPanel and Table always return the values grid's members, whatever view is
        /// currently shown.
        /// </summary>
        public Panel GroupDropPanel
        {
            get
            {
                return this.LGrouping.GroupDropPanel;
            }
        }
        public GridTable Table
        {
            get
            {
                return this.LGrouping.Table;
            }
        }
        /// <summary>
        /// Mouse-down and cell-click are raised only from the values grid and are never raised from
        /// the keys grid.
        /// </summary>
        public event GridTableControlMouseEventHandler ValuesGridTableControlMouseDown
        {
            add
            {
                this.LGrouping.TableControlMouseDown += value;
            }
            remove
            {
                this.LGrouping.TableControlMouseDown -= value;
            }
        }
        public event GridTableControlCellClickEventHandler ValuesGridCellClick
        {
            add
            {
                this.LGrouping.TableControlCellClick += value;
            }
            remove
            {
                this.LGrouping.TableControlCellClick -= value;
            }
        }
        /// <summary>
        /// Counts only records selected in the values grid.
        /// </summary>
        public bool IsMultipleSelection()
        {
            return this.LGrouping.TableModel.Table.SelectedRecords.Count > 1;
        }
        #endregion

        #region Show Values
        /// <summary>
        /// Rebuilds the values grid for one value. It adds a row for each descriptor that has the
        /// value, then an N/A row for each entry of allHives that lacks it. Any exception is logged
        /// and swallowed, so the grid may show only the rows added before the failure.
        /// </summary>
        public void ShowValues(string parentKeyName, string keyName, string valueName, Dictionary<ProviderDescriptor, RegMasterRegistryValue> values, List<ProviderDescriptor> allHives, bool isShowDwordValueAsHex, bool isShowBinaryValueAsString)
        {
            try
            {
                this._allHives = allHives;
                ParentKeyName = parentKeyName;
                KeyName = keyName;
                this._valueByDescriptorMap = values;
                // Setting IsValuesGrid collapses the keys panel. It also makes GosColumn,
                // AutoFitColumn and the width dictionaries work on the values grid.
                this.IsValuesGrid = true;

                // Both the rows and the lookup map are cleared, so nothing from an earlier value
                // remains.
                this._values.Clear();
                this._nameByUniqueNameMap.Clear();

                string valuePureName = RegUtils.GetKeyNameFromPath(valueName);
                // The short name from RegUtils.GetKeyNameFromPath titles the grid and fills each
                // row. In the loop, session descriptors are keyed by their UniqueName up to the
                // first ';' and others by the full UniqueName, and SelectedHive reads this map.
                this.LGrouping.TopLevelGroupOptions.CaptionText = this.LGrouping.TableDescriptor.Appearance.GroupCaptionCell.CellTipText = "Comparing value: " + valuePureName;
                //A block of values should be created
                foreach (ProviderDescriptor descriptor in values.Keys)
                {
                    //Hash the descriptors
                    if (descriptor.Type == ProviderType.Session)
                        _nameByUniqueNameMap[descriptor.UniqueName.Substring(0, descriptor.UniqueName.IndexOf(';'))] = descriptor;
                    else
                        _nameByUniqueNameMap[descriptor.UniqueName] = descriptor;

                    //Grid registry value
                    ValueEntry row = new ValueEntry(KeyName, valuePureName, descriptor.Name, descriptor.UserName, descriptor.UserAuthority,
                        GetRegistryTypeIconIndex(values[descriptor].Kind), GetDataTypeDescription(values[descriptor].Kind), null);
                    // RegUtils.ObjectToString renders the value as text, with the two flags
                    // choosing hex for DWORDs and string form for binary data.
                    string value = RegUtils.ObjectToString(values[descriptor].Value, isShowDwordValueAsHex, isShowBinaryValueAsString);
                    // Text longer than 498 characters is cut to 498 and given "..", so a
                    // 600-character value is stored as 500 characters.
                    if (value.Length > 498) // db key size 510. (498 for \r + \n)
                        value = value.Substring(0, 498) + "..";
                    row.Data = value;
                    this._values.Add(row);
                }

                //Create the rest with N/A
                ProviderDescriptor[] notContainedDescriptors = GetDescriptorsThatAreNotInGivenList(allHives, values);
                foreach (ProviderDescriptor descriptor in notContainedDescriptors)
                {
                    ValueEntry row = new ValueEntry(KeyName, valuePureName, descriptor.Name, descriptor.UserName, descriptor.UserAuthority,
                        GetRegistryTypeIconIndex(RegistryValueKind.Unknown), "N/A", "N/A");
                    this._values.Add(row);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during show values operation.\r\nError: " +
                    sxEventLog.GetExceptionDescription(ex, true), new object[0]);
            }
        }

        /// <summary>
        /// Returns an imageList1 index as a string: 0 for the string kinds, 1 for Binary, DWord and
        /// QWord, and 2 for anything else. LGrouping_QueryCellStyleInfo converts it back to an int.
        /// </summary>
        private string GetRegistryTypeIconIndex(RegistryValueKind regType)
        {
            switch (regType)
            {
                case RegistryValueKind.Binary: return "1";
                case RegistryValueKind.DWord: return "1";
                case RegistryValueKind.ExpandString: return "0";
                case RegistryValueKind.MultiString: return "0";
                case RegistryValueKind.QWord: return "1";
                case RegistryValueKind.String: return "0";
                default: return "2";
            }
        }

        /// <summary>
        /// Keeps the order of allHives and returns the entries that aren't keys of hivesWithValues,
        /// using the dictionary's key comparison. An empty allHives gives an empty array.
        /// </summary>
        private ProviderDescriptor[] GetDescriptorsThatAreNotInGivenList(List<ProviderDescriptor> allHives, Dictionary<ProviderDescriptor, RegMasterRegistryValue> hivesWithValues)
        {
            List<ProviderDescriptor> toReturn = new List<ProviderDescriptor>();

            foreach (ProviderDescriptor descriptor in allHives)
            {
                if (!hivesWithValues.ContainsKey(descriptor))
                    toReturn.Add(descriptor);
            }

            return toReturn.ToArray();
        }

        #endregion

        #region Show Hives
        /// <summary>
        /// Switches to the Keys view and rebuilds the keys grid: a Yes row for each of hives, then
        /// a No row for each entry of allHives not in hives. The caption and rows use KeyName as
        /// last set, either by ShowValues or by the setter. Exceptions are logged and swallowed.
        /// </summary>
        public void ShowHives(List<ProviderDescriptor> hives, List<ProviderDescriptor> allHives)
        {
            try
            {
                this.IsValuesGrid = false;

                // Stored for GetCurrentlySelectedKeysInstances, which can therefore match only Yes
                // rows.
                this._hives = hives;
                this.OGrouping.TopLevelGroupOptions.CaptionText = this.OGrouping.TableDescriptor.Appearance.GroupCaptionCell.CellTipText = "Comparing key: " + KeyName;
                this._keys.Clear();

                //A block of hives that containes the given value
                foreach (ProviderDescriptor descriptor in hives)
                    this._keys.Add(new KeyEntry(KeyName, descriptor.Name, descriptor.UserName, descriptor.UserAuthority, "Yes"));

                //Create the rest with N/A
                ProviderDescriptor[] notContainesDescriptors = GetDescriptorsThatNotInList(hives, allHives);
                foreach (ProviderDescriptor descriptor in notContainesDescriptors)
                    this._keys.Add(new KeyEntry(KeyName, descriptor.Name, descriptor.UserName, descriptor.UserAuthority, "No"));
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during show hives operation.\r\nError: " +
                    sxEventLog.GetExceptionDescription(ex, true), new object[0]);
            }
        }


        /// <summary>
        /// Keeps the order of allHives. Each entry is checked with List.Contains, which uses the
        /// descriptor's Equals and scans hives once per entry.
        /// </summary>
        private ProviderDescriptor[] GetDescriptorsThatNotInList(List<ProviderDescriptor> hives, List<ProviderDescriptor> allHives)
        {
            List<ProviderDescriptor> toReturn = new List<ProviderDescriptor>();

            foreach (ProviderDescriptor descriptor in allHives)
            {
                if (!hives.Contains(descriptor))
                    toReturn.Add(descriptor);
            }

            return toReturn.ToArray();
        }
        #endregion

        #region Misc Methods
        /// <summary>
        /// Empties both bound lists, which clears both grids. The stored hives, maps, key names and
        /// widths are kept.
        /// </summary>
        public void ClearValues()
        {
            _keys.Clear();
            _values.Clear();
        }

        /// <summary>
        /// Retrieves the value and other machines in which the value is stored
        /// </summary>
        /// <param name="val">The value to copy</param>
        /// <returns>List of machine names in which the value is stored</returns>
        public ProviderDescriptor[] GetValueCopyData(ref RegMasterRegistryValue val)
        {
            // Returns every hive from the last ShowValues except the selected one, and sets val to
            // the selected hive's value, comparing hives by UniqueName. With no selection, or
            // outside the Values view, it returns an empty array and leaves val unchanged.
            List<ProviderDescriptor> copyDestDescriptors = new List<ProviderDescriptor>();
            ProviderDescriptor selectedDescriptor = this.SelectedHive;

            if (selectedDescriptor != null)
            {
                foreach (ProviderDescriptor descriptor in _allHives)
                {
                    //Ignore the source for copy
                    if (descriptor.UniqueName != selectedDescriptor.UniqueName)
                        copyDestDescriptors.Add(descriptor);
                    else
                        val = _valueByDescriptorMap[descriptor];
                }
            }
            return copyDestDescriptors.ToArray();
        }

        /// <summary>
        /// Returns the current record's data as a DataRow, unwrapping a DataRowView. It returns
        /// null when there is no current record or the data is neither type.
        /// </summary>
        private DataRow GetCurrentDataRow(GridGroupingControl grouping)
        {
            if (grouping.Table.CurrentRecord == null)
                return null;

            object data = grouping.Table.CurrentRecord.GetData();
            DataRow dataRow = data as DataRow;
            if (dataRow == null)
            {
                DataRowView rowView = data as DataRowView;
                if (rowView == null || (dataRow = rowView.Row) == null)
                    return null;
            }

            return dataRow;
        }            
        #endregion

        #region Draw
        /// <summary>
        /// Wired to the keys grid by the designer. It acts only on record cells that have a column,
        /// making them read-only and using the cell text as the tooltip so clipped text can be read
        /// on hover.
        /// </summary>
        private void valuesGrid_QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            if (e.TableCellIdentity.TableCellType != GridTableCellType.RecordFieldCell && e.TableCellIdentity.TableCellType != GridTableCellType.AlternateRecordFieldCell)
                return;

            if (e.TableCellIdentity.Column == null)
                return;

            e.Style.ReadOnly = true;
            e.Style.CellTipText = e.Style.Text;
        }

        /// <summary>
        /// The values-grid version. Every record cell becomes read-only, and all cells except Kind
        /// get their text as a tooltip. A Kind cell shows the imageList1 icon at the index held in
        /// the entry's Kind and blanks the Kind header. A Kind that fails to convert leaves the
        /// cell without an icon, because the exception is swallowed.
        /// </summary>
        private void LGrouping_QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            if (e.TableCellIdentity.TableCellType != GridTableCellType.RecordFieldCell && e.TableCellIdentity.TableCellType != GridTableCellType.AlternateRecordFieldCell)
                return;

            if (e.TableCellIdentity.Column == null)
                return;
            e.Style.ReadOnly = true;
            if (e.TableCellIdentity.Column.MappingName != "Kind")
                e.Style.CellTipText = e.Style.Text;
            if (e.TableCellIdentity.Column.Name != "Kind")
                return;

            ValueEntry entity = e.TableCellIdentity.DisplayElement.GetData() as ValueEntry;

            if (entity == null)
                return;

            try
            {
                int index = Convert.ToInt32(entity.Kind);
                e.Style.ImageList = imageList1;
                e.Style.ImageIndex = index;
                e.TableCellIdentity.Column.HeaderText = " ";
            }
            catch
            { }
        }

        /// <summary>
        /// Designer-wired. It cancels edits in the keys grid alongside the handler that
        /// InitGridStyle adds.
        /// </summary>
        private void OGrouping_TableControlCurrentCellStartEditing(object sender, GridTableControlCancelEventArgs e)
        {
            //Cancel all edit actions in the grid
            e.Inner.Cancel = true;
        }

        /// <summary>
        /// Same cancel for the values grid, so both grids stay read-only through both the designer
        /// handler and the style handler.
        /// </summary>
        private void LGrouping_TableControlCurrentCellStartEditing(object sender, GridTableControlCancelEventArgs e)
        {
            //Cancel all edit actions in the grid
            e.Inner.Cancel = true;
        }

        private void OGrouping_TableControlDrawCellDisplayText(object sender, GridTableControlDrawCellDisplayTextEventArgs e)
        {
        }

        private void LGrouping_TableControlDrawCellDisplayText(object sender, GridTableControlDrawCellDisplayTextEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// For each selected values row, finds the descriptor from the last ShowValues whose
        /// UniqueName equals the row's unique name, ignoring case. Results are keyed by that name,
        /// so duplicate matches collapse into one. Rows whose name matches none of those
        /// descriptors, such as N/A rows, add nothing. Returns null rather than an empty array when
        /// nothing matched.
        /// </summary>
        public ProviderDescriptor[] GetCurrentlySelectedValuesInstances(ProviderType HivesTypesToShow)
        {
            Dictionary<string, ProviderDescriptor> returnList = new Dictionary<string, ProviderDescriptor>();

            foreach (SelectedRecord selectedRecord in LGrouping.GetTable("Instances").SelectedRecords)
            {
                ValueEntry entries = selectedRecord.Record.GetData() as ValueEntry;
                if (entries == null)
                    continue;
                if (entries != null)
                {
                    foreach (ProviderDescriptor desc in _valueByDescriptorMap.Keys)
                    {
                        if( string.Compare(desc.UniqueName, entries.GetUniqueName(), true) == 0 )
                        {
                            returnList[entries.GetUniqueName()] = desc;
                            break;
                        }
                    }
                }
            }

            if (returnList.Count > 0)
                return returnList.Values.ToArray();

            return null;
        }

        /// <summary>
        /// Uses the same matching as GetCurrentlySelectedValuesInstances but returns the registry
        /// value's Name. When several rows match, the last one wins, and the result is empty when
        /// none match.
        /// </summary>
        public string GetCurrentlySelectedValuesValueName()
        {
            string valueName = String.Empty;
            foreach (SelectedRecord selectedRecord in LGrouping.GetTable("Instances").SelectedRecords)
            {
                ValueEntry entries = selectedRecord.Record.GetData() as ValueEntry;
                if (entries == null)
                    continue;
                if (entries != null)
                {
                    foreach (ProviderDescriptor desc in _valueByDescriptorMap.Keys)
                    {
                        if (string.Compare(desc.UniqueName, entries.GetUniqueName(), true) == 0)
                        {
                            RegMasterRegistryValue regVal = _valueByDescriptorMap[desc];
                            valueName = regVal.Name;
                            break;
                        }
                    }
                }
            }
            return valueName;
        }

        /// <summary>
        /// Joins the stored names with a backslash, so "SOFTWARE" and "Run" give "SOFTWARE\Run". It
        /// doesn't look at the selection.
        /// </summary>
        public string GetCurrentlySelectedValuesKeyName()
        {
            return _parentKeyName + @"\" + _keyName;
        }
        
        /// <summary>
        /// Uses the keys-grid selection and matches it, ignoring case, against _hives from the last
        /// ShowHives, so only Yes rows can be returned. Returns null when none match.
        /// </summary>
        internal ProviderDescriptor[] GetCurrentlySelectedKeysInstances(ProviderType type)
        {
            Dictionary<string, ProviderDescriptor> returnList = new Dictionary<string, ProviderDescriptor>();

            foreach (SelectedRecord selectedRecord in OGrouping.GetTable("Instances").SelectedRecords)
            {
                KeyEntry entries = selectedRecord.Record.GetData() as KeyEntry;

                if (entries == null)
                    continue;

                if (entries != null)
                {
                    foreach (ProviderDescriptor desc in _hives)
                    {
                        if (string.Compare(desc.UniqueName, entries.GetUniqueName(), true) == 0)
                        {
                            returnList[entries.GetUniqueName()] = desc;
                            break;
                        }
                    }
                }
            }

            if (returnList.Count > 0)
                return returnList.Values.ToArray();

            return null;
        }

        /// <summary>
        /// Moves any activated cell to column 0 of its row.
        /// </summary>
        private void LGrouping_TableControlCurrentCellActivating(object sender, GridTableControlCurrentCellActivatingEventArgs e)
        {
            e.Inner.ColIndex = 0;
        }

        /// <summary>
        /// Same column-0 rule for the keys grid.
        /// </summary>
        private void OGrouping_TableControlCurrentCellActivating(object sender, GridTableControlCurrentCellActivatingEventArgs e)
        {
            e.Inner.ColIndex = 0;
        }

        #region Export
        /// <summary>
        /// Suggests a file name such as Machines_Registry_Key_Comparison plus the extension of the
        /// default filter. Any provider type other than Machines is named Users. The export runs
        /// only when the dialog returns OK.
        /// </summary>
        public void Export()
        {
            String typeAsString = _typeDescriptor == ProviderType.Machines ? "Machines" : "Users";
            String viewAsString = this.ComparisonView == ComparisonView.Keys ? "Key" : "Value";
            string defaultFileName = String.Format("{0}_{1}_{2}_Comparison", typeAsString, "Registry", viewAsString);
            //The file needs to be selected by the user
            using (SaveFileDialog sfDialog = new SaveFileDialog())
            {
                sfDialog.Filter = ExcelExtensionsVersions.All;
                sfDialog.FilterIndex = ExcelExtensionsVersions.GetDefaultFilterIndex();
                sfDialog.FileName = string.Format("{0}{1}", defaultFileName, ExcelExtensionsVersions.GetExtensionByFilterIndex(sfDialog.FilterIndex));
                sfDialog.AddExtension = true;
                sfDialog.DefaultExt = ".xls";
                if (sfDialog.ShowDialog() == DialogResult.OK && sfDialog.CheckPathExists)
                {
                    ExportToExcell(sfDialog.FileName, sfDialog.FilterIndex);
                }
            }
        }

        /// <summary>
        /// Builds a one-sheet workbook in the Excel version tied to the chosen filter, names the
        /// sheet, for example Users_Registry_Value, fills it from the current view's grid, saves it
        /// and offers to open it. An IOException shows its message, and any other exception shows a
        /// full description.
        /// </summary>
        protected void ExportToExcell(string fileName, int filterIndex)
        {
            try
            {
                bool isKeys = this.ComparisonView == ComparisonView.Keys;
                GridGroupingControl grouping = isKeys ? OGrouping : LGrouping;

                String typeAsString = _typeDescriptor == ProviderType.Machines ? "Machines" : "Users";
                String viewAsString = this.ComparisonView == ComparisonView.Keys ? "Key" : "Value";

                String title = String.Format("{0}_{1}_{2}", typeAsString, "Registry", viewAsString);

                // The filter index chosen in the dialog decides the workbook format, so a file's
                // extension and content match.
                ExcelVersion version = ExcelExtensionsVersions.GetExcelVersionIndex(filterIndex);
                GroupingGridExcelConverterControl converter = new GroupingGridExcelConverterControl();

                ExcelEngine excelEngine = new ExcelEngine();
                excelEngine.Excel.DefaultVersion = version;
                IWorkbook workbook = ExcelUtils.CreateWorkbook(1);
                workbook.Version = version;

                IWorksheet worksheet = workbook.Worksheets[0];
                worksheet.Name = title;

                //Make all column appear in the excel
                AddAllColumnsToGrid(isKeys, grouping);

                // All columns are made visible around this conversion so the sheet also receives
                // normally hidden data. The visible set is rebuilt right after.
                converter.GroupingGridToExcel(grouping, worksheet, ConverterOptions.Default);

                //Restore the visible columns of the grid
                RemoveAllHiddenColumnsFromGrid(isKeys, grouping);

                //Save the file in the given path
                workbook.SaveAs(fileName);

                // The file is saved before the user is asked to open it, so opening always finds a
                // complete file.
                ExportJump(fileName);
                converter.Dispose();
            }
            catch (IOException exc)
            {
                MessageBoxEx.Show("An error occurred during export:\r\n" + exc.Message, "Error On Export to Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception exc)
            {
                MessageBoxEx.Show("An error occurred during export to excel.\r\n" + sxEventLog.GetExceptionDescription(exc, true), "Error On Export to Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Rebuilds the visible set as Init left it: all columns minus RegistryKey, minus
        /// RegistryValue in the values grid, and minus User and Domain for Machines. Columns return
        /// in the order of the Columns collection.
        /// </summary>
        private void RemoveAllHiddenColumnsFromGrid(bool isKeys, GridGroupingControl grouping)
        {
            grouping.TableDescriptor.VisibleColumns.Clear();

            foreach (GridColumnDescriptor column in grouping.TableDescriptor.Columns)
                grouping.TableDescriptor.VisibleColumns.Add(column.Name);

            grouping.TableDescriptor.VisibleColumns.Remove("RegistryKey");

            //These are the columns used in Values grid
            if (!isKeys)
                grouping.TableDescriptor.VisibleColumns.Remove("RegistryValue");

            if (_typeDescriptor == ProviderType.Machines)
            {
                grouping.TableDescriptor.VisibleColumns.Remove("User");
                grouping.TableDescriptor.VisibleColumns.Remove("Domain");
            }
        }

        /// <summary>
        /// Shows every column for export except RegistryValue in the keys grid and the icon-only
        /// Kind column in the values grid. For Machines it also leaves out User and Domain.
        /// </summary>
        private void AddAllColumnsToGrid(bool isKeys, GridGroupingControl grouping)
        {
            grouping.TableDescriptor.VisibleColumns.Clear();

            foreach (GridColumnDescriptor column in grouping.TableDescriptor.Columns)
            {
                grouping.TableDescriptor.VisibleColumns.Add(column.Name);
            }

            //These are the columns used in Keys grid
            if (isKeys)
            {
                grouping.TableDescriptor.VisibleColumns.Remove("RegistryValue");
            }
            //These are the columns used in Values grid
            else
            {
                grouping.TableDescriptor.VisibleColumns.Remove("Kind");
            }

            if (_typeDescriptor == ProviderType.Machines)
            {
                grouping.TableDescriptor.VisibleColumns.Remove("User");
                grouping.TableDescriptor.VisibleColumns.Remove("Domain");
            }
        }

        /// <summary>
        /// Asks whether to open the file through MessageBoxWithState, passing a registry location,
        /// a "Don't ask me again" checkbox and RememberOnlyOnThisResult set to No. On Yes the file
        /// is started through SecureProcessRunner, and any error is shown in a message box rather
        /// than thrown.
        /// </summary>
        private void ExportJump(string fileName)
        {
            try
            {
                string message = "Would you like to open the exported file?";
                MessageBoxProperties properties = new MessageBoxProperties()
                {
                    Caption = "Open File",
                    Message = message,
                    FontSize = 9.75f,
                    MessageBoxButtons = System.Windows.Forms.MessageBoxButtons.YesNo,
                    MessageBoxIcons = System.Windows.Forms.MessageBoxIcon.Question,
                    RegistrySubKey = "SOFTWARE\\CalnoRix\\ZalriVio\\Console",
                    RegistryValue = "DontOpenExportedFile",
                    PrefferedDialogWidth = 375,
                    RememberOnlyOnThisResult = System.Windows.Forms.DialogResult.No,
                    CheckBoxText = "Don't ask me again"
                };
                DialogResult result = MessageBoxWithState.Show(properties);

                // Only a Yes starts the file. No, or a closed dialog, leaves it unopened.
                if (result == System.Windows.Forms.DialogResult.Yes)
                    SecureProcessRunner.InvokeStaticStartProcess(fileName);
            }
            catch (Exception e)
            {
                MessageBoxEx.Show(string.Format("Error during open exported file.\n{0}", sxDebug.GetRecursiveException(e))
                    , "Error during open exported file", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Designer
        /// <summary>
        /// Disposes the designer components, which own imageList1. Child controls such as the grids
        /// are disposed by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl OGrouping;
        private Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl LGrouping;
        private System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// The grids' data sources. Adding to or clearing these lists is what changes the rows
        /// shown.
        /// </summary>
        private CalnoRix.Collections.sxSortableBindingList<KeyEntry> _keys = new CalnoRix.Collections.sxSortableBindingList<KeyEntry>();
        private CalnoRix.Collections.sxSortableBindingList<ValueEntry> _values = new CalnoRix.Collections.sxSortableBindingList<ValueEntry>();
        private System.Windows.Forms.SplitContainer SplitControl;
        //Widths associated with columns
        private Dictionary<string, int> _valuesWidths = new Dictionary<string, int>();
        /// <summary>
        /// Both width dictionaries are keyed by column MappingName. GosColumn and GetColumnWidth
        /// choose between them by the current ComparisonView.
        /// </summary>
        private Dictionary<string, int> _keysWidths = new Dictionary<string, int>();

        /// <summary>
        /// Designer layout: the keys grid OGrouping is in Panel1 and the values grid LGrouping is
        /// in Panel2, each wired to its own style, edit, draw and activation handlers. The three
        /// images of imageList1 match indexes 0 to 2 from GetRegistryTypeIconIndex.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComparisonChart));
            this.SplitControl = new System.Windows.Forms.SplitContainer();
            this.OGrouping = new Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl();
            this.LGrouping = new Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SplitControl.Panel1.SuspendLayout();
            this.SplitControl.Panel2.SuspendLayout();
            this.SplitControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OGrouping)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LGrouping)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.SplitControl.BackColor = System.Drawing.Color.Transparent;
            this.SplitControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitControl.Location = new System.Drawing.Point(0, 0);
            this.SplitControl.Name = "splitContainer1";
            this.SplitControl.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.SplitControl.Panel1.Controls.Add(this.OGrouping);
            // 
            // splitContainer1.Panel2
            // 
            this.SplitControl.Panel2.Controls.Add(this.LGrouping);
            this.SplitControl.Size = new System.Drawing.Size(1092, 520);
            this.SplitControl.SplitterDistance = 267;
            this.SplitControl.TabIndex = 0;
            // 
            // gridKeys
            // 
            this.OGrouping.AllowResetTableDescriptorWhenDataSourceSetNull = false;
            this.OGrouping.Appearance.ColumnHeaderCell.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Gainsboro);
            this.OGrouping.Appearance.GroupCaptionCell.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Gainsboro);
            this.OGrouping.BackColor = System.Drawing.Color.White;
            this.OGrouping.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.OGrouping.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OGrouping.HorizontalThumbTrack = false;
            this.OGrouping.Location = new System.Drawing.Point(3, 3);
            this.OGrouping.Name = "gridKeys";
            this.OGrouping.ShowGroupDropArea = true;
            this.OGrouping.Size = new System.Drawing.Size(1092, 267);
            this.OGrouping.TabIndex = 0;
            this.OGrouping.TableOptions.AllowSelection = Syncfusion.Windows.Forms.Grid.GridSelectionFlags.None;
            this.OGrouping.TableOptions.ListBoxSelectionMode = System.Windows.Forms.SelectionMode.One;
            this.OGrouping.TopLevelGroupOptions.CaptionText = "";
            this.OGrouping.VersionInfo = "9.303.0.61";
            this.OGrouping.VerticalThumbTrack = false;
            this.OGrouping.WantTabKey = false;
            this.OGrouping.QueryCellStyleInfo += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableCellStyleInfoEventHandler(this.valuesGrid_QueryCellStyleInfo);
            this.OGrouping.TableControlCurrentCellStartEditing += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCancelEventHandler(this.OGrouping_TableControlCurrentCellStartEditing);
            this.OGrouping.TableControlDrawCellDisplayText += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlDrawCellDisplayTextEventHandler(this.OGrouping_TableControlDrawCellDisplayText);
            this.OGrouping.TableControlCurrentCellActivating += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCurrentCellActivatingEventHandler(this.OGrouping_TableControlCurrentCellActivating);
            // 
            // gridValues
            // 
            this.LGrouping.AllowResetTableDescriptorWhenDataSourceSetNull = false;
            this.LGrouping.Appearance.ColumnHeaderCell.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Gainsboro);
            this.LGrouping.Appearance.GroupCaptionCell.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Gainsboro);
            this.LGrouping.BackColor = System.Drawing.Color.White;
            this.LGrouping.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.LGrouping.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LGrouping.HorizontalThumbTrack = false;
            this.LGrouping.Location = new System.Drawing.Point(3, 3);
            this.LGrouping.Name = "gridValues";
            this.LGrouping.ShowGroupDropArea = true;
            this.LGrouping.Size = new System.Drawing.Size(1092, 267);
            this.LGrouping.TabIndex = 0;
            this.LGrouping.TableOptions.AllowSelection = Syncfusion.Windows.Forms.Grid.GridSelectionFlags.None;
            this.LGrouping.TableOptions.ListBoxSelectionMode = System.Windows.Forms.SelectionMode.One;
            this.LGrouping.TopLevelGroupOptions.CaptionText = "";
            this.LGrouping.VersionInfo = "9.303.0.61";
            this.LGrouping.VerticalThumbTrack = false;
            this.LGrouping.WantTabKey = false;
            this.LGrouping.QueryCellStyleInfo += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableCellStyleInfoEventHandler(this.LGrouping_QueryCellStyleInfo);
            this.LGrouping.TableControlCurrentCellStartEditing += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCancelEventHandler(this.LGrouping_TableControlCurrentCellStartEditing);
            this.LGrouping.TableControlDrawCellDisplayText += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlDrawCellDisplayTextEventHandler(this.LGrouping_TableControlDrawCellDisplayText);
            this.LGrouping.TableControlCurrentCellActivating += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableControlCurrentCellActivatingEventHandler(this.LGrouping_TableControlCurrentCellActivating);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "string_yellow_identical.png");
            this.imageList1.Images.SetKeyName(1, "dword_yellow_identical.png");
            this.imageList1.Images.SetKeyName(2, "notype_yellow_identical.png");
            // 
            // ComparisonChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.SplitControl);
            this.DoubleBuffered = true;
            this.Name = "ComparisonChart";
            this.Size = new System.Drawing.Size(1092, 520);
            this.SplitControl.Panel1.ResumeLayout(false);
            this.SplitControl.Panel2.ResumeLayout(false);
            this.SplitControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.OGrouping)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LGrouping)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
