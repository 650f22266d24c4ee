/*
 * Shows registry data in a grouping grid, one row per configured registry provider. ShowHives
 * marks each provider Yes or No for whether it holds the current key. ShowValues lists each
 * provider's value kind icon, type name and formatted data, and adds "N/A" rows for configured
 * providers that have no value. Both build a DataTable named " ", bind it, sort it by RootKey and
 * set up columns. SelectedHive and GetValueCopyData read the RootKey text of the current row and
 * match it to a provider by rebuilding the same display name, so ShowValues must run before they
 * are used.
 */
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using CalnoRix.RegMasterShared;
using CalnoRix.RegMasterRunAgent;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dashboards.Shared;
using System.Data;
using System.IO;
using System.Linq;

namespace CalnoRix.RegMasterUI.Controls
{
    public class RightGrid : GridGroupingControl
    {
        #region Members

        private IContainer components;
        /// <summary>
        /// Per-provider values from the last ShowValues call; grid rows are matched back to these
        /// keys by display name, not by row position.
        /// </summary>
        private Dictionary<ProviderDescriptor, RegMasterRegistryValue> _values;
        /// <summary>
        /// Every configured provider passed to the last ShowValues call, including those with no
        /// value.
        /// </summary>
        private List<ProviderDescriptor> _allHives;

        /// <summary>
        /// Icon bitmaps encoded once in the constructor, so every ShowValues row reuses the same
        /// byte array for the ImgValueType column.
        /// </summary>
        private byte[] _imgDataType_STRING;
        private byte[] _imgDataType_DWORD;
        private byte[] _imgDataType_NOTYPE;

        #endregion

        #region UI

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires two handlers: one cancels every cell edit, the other draws image-cell text itself.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // RightGrid
            // 
            this.TableControlCurrentCellStartEditing += new GridTableControlCancelEventHandler(this.RightGrid_TableControlCurrentCellStartEditing);
            this.TableControlDrawCellDisplayText += new GridTableControlDrawCellDisplayTextEventHandler(this.RightGrid_TableControlDrawCellDisplayText);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Properties

        public bool IsValuesGrid { get; private set; }
        public string ParentKeyName { get; private set; }
        public string KeyName { get; private set; }
        /// <summary>
        /// Finds the provider in _values whose display name equals the current row's RootKey text,
        /// or returns null if none matches, such as on an "N/A" row for a provider missing from
        /// _values.
        /// </summary>
        public ProviderDescriptor SelectedHive
        {
            get
            {
                // " " is the name given to the DataTable in ShowValues and ShowHives, so this
                // reaches the bound table's control.
                int rowIndex = this.GetTableControl(" ").CurrentCell.RowIndex;
                string hiveName = (this.TableModel[rowIndex, 1] as GridStyleInfo).Text;
                // Uses the row naming rule: a User provider shows as Name\UserName, any other as
                // Name alone.
                return _values.Keys
                    .Select(hive => new { hive = hive, hiveGridName = ((hive.Type == ProviderType.User) ? hive.Name + "\\" + hive.UserName : hive.Name) })
                    .Where(b => b.hiveGridName == hiveName)
                    .Select(b => b.hive)
                    .FirstOrDefault();
            }
        }

        #endregion

        #region Ctor

        public RightGrid()
        {
            InitializeComponent();

            // Starts as a non-values grid with no values until ShowValues supplies them.
            this.IsValuesGrid = false;
            _values = null;

            _imgDataType_STRING = imageToByteArray(paConsole.UI.Properties.Resources.string_yellow_identical);
            _imgDataType_DWORD = imageToByteArray(paConsole.UI.Properties.Resources.dword_yellow_identical);
            _imgDataType_NOTYPE = imageToByteArray(paConsole.UI.Properties.Resources.notype_yellow_identical);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only unbinds the data; IsValuesGrid and the stored values and providers remain from the
        /// last call.
        /// </summary>
        public void ClearValues()
        {
            this.DataSource = null;
            this.Refresh();
        }

        /// <summary>
        /// Returns every provider in _allHives except the one on the current row, and sets val to
        /// that row's value. For providers A, B and C with row B selected, it returns [A, C] and
        /// val becomes _values[B]. If no provider name matches, val stays unchanged.
        /// </summary>
        public ProviderDescriptor[] GetValueCopyData(ref RegMasterRegistryValue val)
        {
            int rowIndex = this.GetTableControl(" ").CurrentCell.RowIndex;
            string hiveName = (this.TableModel[rowIndex, 1] as GridStyleInfo).Text;
            List<ProviderDescriptor> hives = new List<ProviderDescriptor>();

            string gridHiveName;
            foreach (ProviderDescriptor hive in _allHives)
            {
                gridHiveName = ((hive.Type == ProviderType.User) ? hive.Name + "\\" + hive.UserName : hive.Name);

                if (gridHiveName != hiveName)
                {
                    hives.Add(hive);
                }
                else
                {
                    val = _values[hive];
                }
            }

            return hives.ToArray();
        }

        /// <summary>
        /// Keeps allHives order and returns the providers that are not keys of values; ShowValues
        /// gives each of them an "N/A" row.
        /// </summary>
        private ProviderDescriptor[] GetHivesWithNoValues(List<ProviderDescriptor> allHives, Dictionary<ProviderDescriptor, RegMasterRegistryValue> values)
        {
            List<ProviderDescriptor> hives = new List<ProviderDescriptor>();

            foreach (ProviderDescriptor hive in allHives)
            {
                if (!values.ContainsKey(hive))
                {
                    hives.Add(hive);
                }
            }

            return hives.ToArray();
        }

        /// <summary>
        /// Membership uses List.Contains, so it relies on ProviderDescriptor equality; each
        /// returned provider gets a "No" row in ShowHives.
        /// </summary>
        private ProviderDescriptor[] GetHivesWithNoKeys(List<ProviderDescriptor> hives, List<ProviderDescriptor> allHives)
        {
            List<ProviderDescriptor> noKeys = new List<ProviderDescriptor>();

            foreach (ProviderDescriptor hive in allHives)
            {
                if (!hives.Contains(hive))
                {
                    noKeys.Add(hive);
                }
            }

            return noKeys.ToArray();
        }

        /// <summary>
        /// Encodes the image as BMP bytes, the form the byte[] ImgValueType column holds.
        /// </summary>
        public byte[] imageToByteArray(Image imageIn)
        {
            MemoryStream ms = new MemoryStream();
            imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            return ms.ToArray();
        }

        /// <summary>
        /// Matches on the enum name: String, ExpandString and MultiString get the string icon;
        /// Binary, DWord and QWord get the dword icon; Unknown, None and any other kind get the
        /// no-type icon.
        /// </summary>
        private byte[] ValueKindToImage(Microsoft.Win32.RegistryValueKind kind)
        {
            switch (kind.ToString())
            {
                case "String":
                    return _imgDataType_STRING;
                case "ExpandString":
                    return _imgDataType_STRING;
                case "Binary":
                    return _imgDataType_DWORD;
                case "DWord":
                    return _imgDataType_DWORD;
                case "MultiString":
                    return _imgDataType_STRING;
                case "QWord":
                    return _imgDataType_DWORD;
                default:
                    //UNKNOWN\NONE
                    return _imgDataType_NOTYPE;
            }
        }

        /// <summary>
        /// Maps kinds to native registry type names; other kinds fall back to the enum name, so
        /// Unknown shows as "Unknown".
        /// </summary>
        private string ValueKindToString(Microsoft.Win32.RegistryValueKind kind)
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
                    //UNKNOWN\NONE
                    return kind.ToString();
            }
        }

        public void MarkValue(ProviderDescriptor hive)
        {

        }

        /// <summary>
        /// Stores the key names, values and providers before building rows, so SelectedHive and
        /// GetValueCopyData see this call's data. The two booleans only control how
        /// RegUtils.ObjectToString formats each value.
        /// </summary>
        public void ShowValues(string parentKeyName, string keyName, string valueName, Dictionary<ProviderDescriptor, RegMasterRegistryValue> values, List<ProviderDescriptor> allHives, bool isShowDwordValueAsHex, bool isShowBinaryValueAsString)
        {
            try
            {
                _allHives = allHives;
                this.ParentKeyName = parentKeyName;
                this.KeyName = keyName;
                _values = values;
                this.IsValuesGrid = true;

                DataSet dataSet = new DataSet();
                // This table name must match the GetTableControl(" ") lookups.
                DataTable table = dataSet.Tables.Add(" ");

                table.Columns.Add("RootKey", typeof(string));
                table.Columns.Add("ImgValueType", typeof(byte[]));
                table.Columns.Add("ValueType", typeof(string));
                table.Columns.Add("Data", typeof(string));

                foreach (ProviderDescriptor rootKeyInfo in values.Keys)
                {
                    if (rootKeyInfo.Type == ProviderType.User)
                    {
                        // The RootKey text built here must match the name rule in SelectedHive and
                        // GetValueCopyData.
                        table.Rows.Add(rootKeyInfo.Name + "\\" + rootKeyInfo.UserName, ValueKindToImage(values[rootKeyInfo].Kind), ValueKindToString(values[rootKeyInfo].Kind), RegUtils.ObjectToString(values[rootKeyInfo].Value, isShowDwordValueAsHex, isShowBinaryValueAsString));
                    }
                    else
                    {
                        table.Rows.Add(rootKeyInfo.Name, ValueKindToImage(values[rootKeyInfo].Kind), ValueKindToString(values[rootKeyInfo].Kind), RegUtils.ObjectToString(values[rootKeyInfo].Value, isShowDwordValueAsHex, isShowBinaryValueAsString));
                    }
                }
                // take care of keys that are available in registry providers configuration but do not exist in the OS
                ProviderDescriptor[] hivesWatNoExitstValues = GetHivesWithNoValues(allHives, values);
                // Unknown kind gives these rows the no-type icon.
                foreach (ProviderDescriptor hiveWatNoExitstValues in hivesWatNoExitstValues)
                {
                    if (hiveWatNoExitstValues.Type == ProviderType.User)
                    {
                        table.Rows.Add(hiveWatNoExitstValues.Name + "\\" + hiveWatNoExitstValues.UserName, ValueKindToImage(Microsoft.Win32.RegistryValueKind.Unknown), "N/A", "N/A");
                    }
                    else
                    {
                        table.Rows.Add(hiveWatNoExitstValues.Name, ValueKindToImage(Microsoft.Win32.RegistryValueKind.Unknown), "N/A", "N/A");
                    }
                }

                // Layout is suspended while the table is rebound and columns are set, and resumed
                // once both are done.
                this.SuspendLayout();
                this.ShowGroupDropArea = true;

                this.DataSource = null;
                this.DataSource = table;

                this.Refresh();

                // Errors while setting up columns are swallowed, so the bound data still shows and
                // ResumeLayout still runs.
                try
                {
                    this.TableOptions.AllowSortColumns = true;
                    // Sorting by RootKey orders rows by name, not by the order they were added, so
                    // "N/A" rows mix with the others.
                    this.Engine.TableDescriptor.SortedColumns.Add("RootKey");
                    // set first column width to 120 so it will fit "Exist" column when showing changesets
                    this.TableDescriptor.Columns["RootKey"].Width = 120;
                    this.TableDescriptor.Columns["RootKey"].HeaderText = "Root Key";
                    this.TableDescriptor.Columns["ImgValueType"].Width = 30;
                    this.TableDescriptor.Columns["ImgValueType"].HeaderText = " "; //no header text
                    this.TableDescriptor.Columns["ValueType"].Width = 120;
                    this.TableDescriptor.Columns["ValueType"].HeaderText = "Value Type";
                    this.TableDescriptor.Columns["Data"].Width = 350;
                    this.TableDescriptor.Columns["Data"].HeaderText = "Data";
                    // Table-level editing is also blocked by the StartEditing handler, which
                    // cancels every edit.
                    this.TableDescriptor.AllowEdit = false;
                    this.TableDescriptor.AllowNew = false;
                    this.TableDescriptor.AllowRemove = false;
                }

                catch
                {
                }

                this.ResumeLayout();
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so the caller gets no signal that the grid was
                // not updated.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error has occurred during show values operation.\r\n" + sxEventLog.GetExceptionDescription(ex));
            }
        }

        /// <summary>
        /// Switches to hive mode but keeps _values and _allHives from the last ShowValues call. For
        /// all providers A, B and C where only B holds the key, B gets "Yes" and A and C get "No",
        /// and sorting then orders them by name.
        /// </summary>
        public void ShowHives(List<ProviderDescriptor> hives, List<ProviderDescriptor> allHives)
        {
            try
            {
                this.IsValuesGrid = false;

                DataSet dataSet = new DataSet();
                DataTable table = dataSet.Tables.Add(" ");

                table.Columns.Add("RootKey", typeof(string));
                table.Columns.Add("Exist", typeof(string));

                foreach (ProviderDescriptor hive in hives)
                {
                    if (hive.Type == ProviderType.User)
                    {
                        table.Rows.Add(hive.Name + "\\" + hive.UserName, "Yes");
                    }
                    else
                    {
                        table.Rows.Add(hive.Name, "Yes");
                    }
                }
                // These are the providers in allHives that are not in hives, so every configured
                // provider appears exactly once if hives is a subset of allHives.
                ProviderDescriptor[] hivesWatNoKeys = GetHivesWithNoKeys(hives, allHives);
                foreach (ProviderDescriptor hiveWatNoKey in hivesWatNoKeys)
                {
                    if (hiveWatNoKey.Type == ProviderType.User)
                    {
                        table.Rows.Add(hiveWatNoKey.Name + "\\" + hiveWatNoKey.UserName, "No");
                    }
                    else
                    {
                        table.Rows.Add(hiveWatNoKey.Name, "No");
                    }
                }

                this.ShowGroupDropArea = true;

                this.SuspendLayout();
                
                this.DataSource = null;
                this.DataSource = table;

                this.Refresh();

                try
                {
                    this.TableOptions.AllowSortColumns = true;
                    this.Engine.TableDescriptor.SortedColumns.Add("RootKey");
                    this.TableDescriptor.Columns["RootKey"].Width = 150;
                    this.TableDescriptor.Columns["RootKey"].HeaderText = "Root Key";
                    this.TableDescriptor.AllowEdit = false;
                    this.TableDescriptor.AllowNew = false;
                    this.TableDescriptor.AllowRemove = false;
                }

                catch
                {
                }

                this.ResumeLayout();
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error has occurred during show hives operation.\r\n" + sxEventLog.GetExceptionDescription(ex));
            }
        }
        #endregion

        #region Events
        
        /// <summary>
        /// Cancelling at edit start keeps every cell read-only even if the table edit options
        /// change.
        /// </summary>
        private void RightGrid_TableControlCurrentCellStartEditing(object sender, GridTableControlCancelEventArgs e)
        {
            e.Inner.Cancel = true;
        }

        /// <summary>
        /// Only image cells are handled; others keep default drawing. Here the default text is
        /// cleared and the style's text is drawn manually.
        /// </summary>
        private void RightGrid_TableControlDrawCellDisplayText(object sender, GridTableControlDrawCellDisplayTextEventArgs e)
        {
            GridTableCellStyleInfoIdentity identity = e.Inner.Style.Identity as GridTableCellStyleInfoIdentity;
            if (identity == null || identity.TableCellType != GridTableCellType.ImageCell)
            {
                return;
            }
            e.Inner.DisplayText = string.Empty;

            // The x position is shifted right by the row header width added to the text
            // rectangle's left edge.
            int l = this.TableOptions.RowHeaderWidth;
            Point p;
            p = new Point(l + e.Inner.TextRectangle.X, e.Inner.TextRectangle.Y); 
            e.Inner.Graphics.DrawString(e.Inner.Style.Text, e.Inner.Style.GdipFont, new SolidBrush(e.Inner.Style.TextColor), p);
        }

        #endregion
    }
}
