/*
 * A WinForms user control for viewing and editing one list of process names, either the inclusion
 * list or the exclusion list of process reduction settings. Init receives the caller's keyed rule
 * collection and a variable source, then copies the rules into a DataTable that gridRules shows
 * through the dataSource binding source. Add, edit, remove and import change both the DataTable
 * and that keyed collection, and the add, edit, remove and import handlers then call Deliver on
 * the variable source. Export writes the names in the grid as a JSON string array. Init must run
 * before any handler, because it sets the table, the collection and the variable source that they
 * all use.
 */
using Newtonsoft.Json;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using paConsole.UI.AgentConfigurationControls;
using paConsole.UI.Common;
using System.Collections.Generic;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using System.Dataflow;

namespace paConsole.UI.Dialogs.GalriRa
{
    public partial class ucProcessReductionListGroup : UserControl
    {
        #region Ctor

        public ucProcessReductionListGroup()
        {
            Log.Debug("ucProcessReductionListGroup Ctor");
            InitializeComponent();
        }

        #endregion Ctor

        #region Fields

        /// <summary>
        /// File name templates for export: {0} is the organization name and {1} is today's date
        /// formatted with _dateFormat.
        /// </summary>
        private string _exportFileFormat = "{0}_Process_Inclusion_{1}.json";
        private string _exportFileFormatExclusion = "{0}_Process_Exclusion_{1}.json";
        private string _dateFormat = "ddMMyy";
        /// <summary>
        /// Set by Init. It picks the captions, the link, the export file name, and which list of
        /// the settings counts as the other list.
        /// </summary>
        private bool _isInclusion = true;
        /// <summary>
        /// Backs the grid. Its rule-id column is the primary key, so rows are found and removed by
        /// rule id rather than by position.
        /// </summary>
        private DataTable _dataTable;
        private DataColumn _dataColumnName;
        private DataColumn _dataColumnRuleId;
        /// <summary>
        /// The caller's collection, edited in place. Remove takes a rule id and the indexer is
        /// keyed by RuleId, so the grid's rule-id column must match the collection's keys.
        /// </summary>
        private
            KeyedConfigurationCollection<CalnoRix.ZalriVio.AgentConfiguration.AgentConfigurationRule> _rowsToHandle;

        /// <summary>
        /// Value holds both the inclusion and exclusion lists. Deliver is called after a change to
        /// this control's list.
        /// </summary>
        private VariableSource<CalnoRix.ZalriVio.AgentConfiguration.Models.ProcessReductionSettings> _variableSource;
        private const string _rule = "Process Exclusion List";
        private const string _exclusionRuleDescription = "Processes which will never be collected and will not be monitored, regardless of their resource consumption. Click here for more details";
        private const string _exclusionRuleName = "Processes which will never be collected";
        private const string _ruleName = "Process Inclusion List";
        private const string _inclusionRuleName = "Processes which will be always collected";
        private const string _inclusionRuleDescription = "Processes which will always be monitored and reported, regardless of their resource consumption. Click here for more details";
        private const string _tooltipInclusionText = "Inclusion list processes and manually added processes will always be monitored, regardless of their resource consumption";
        private const string _tooltipExclusionText = "Exclusion list processes and manually added processes will never be monitored, regardless of their resource consumption";
        private const string _deleteMessage = "Are you sure you would like to remove the selected process?";
        private const string _deleteTitle = "Remove Process";
        private const string _inclusionCaption = "Process Inclusion List";
        private const string _exclusionCaption = "Process Exclusion List";
        private const string _selectProcessErrorMessage = "No processes were found or selected";
        private const string _fileNameColumnName = "Process Name";
        /// <summary>
        /// Used as the DataTable column names, as the grid column lookups and inside the RowFilter
        /// expression, so these must stay in step.
        /// </summary>
        private const string _dataColumnNameField = "colName";
        private const string _dataColumnRuleIdField = "colRuleId";
        private const string _selecFileImportDialogTitle = "Select a file to import";
        private const string _jsonFileFormat = "JSON|*.json";
        private const string _exsitingProcessMessage = "The process already exists in the list";
        /// <summary>
        /// Searched for inside each description to place the clickable part of linkLabel1.
        /// </summary>
        private const string _learMoreMessage = "Click here for more details";
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger("ucProcessReductionListGroup");

        #endregion Fields

        #region Methods

        #region Events

        private void txtSearch_ButtonCustomClick(object sender, EventArgs e)
        {
            Log.Debug("ucProcessReductionListGroup event=txtSearch_ButtonCustomClick");
            ApplyFilter();
        }
        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                Log.Debug("ucProcessReductionListGroup event=txtSearch_KeyDown");
                ApplyFilter();
            }
        }
        /// <summary>
        /// Marking Return as an input key lets it reach txtSearch_KeyDown, where it runs the
        /// search, instead of being handled as a dialog key.
        /// </summary>
        private void txtSearch_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                e.IsInputKey = true;
        }

        /// <summary>
        /// Adds a process: the editor dialog supplies the name, then duplicates are rejected and a
        /// name found in the opposite list needs confirmation. Only then is the rule added to both
        /// the table and the collection.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            Log.Debug("ucProcessReductionListGroup event=txtSearch_KeyDown");

            // A new rule has an empty Name, which AddEditRule takes to mean add rather than edit.
            var rule = new CalnoRix.ZalriVio.AgentConfiguration.AgentConfigurationRule();
            if (!AddEditRule(rule))
                return;
            // The duplicate test ignores case, so "App.exe" is rejected when "app.exe" is already
            // listed.
            if (IsRuleExist(rule.Name))
            {
                ShowError(_exsitingProcessMessage);
                return;
            }
            //confirm that item isn't in the other list
            if (IsRuleExistInOtherList(rule.Name) && MessageBox.Show($"Name already exists on the other list, are you sure you want to continue?", "Process Reduction Settings", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return ;
            }
            AddRowToGrid(rule);

            AddRowToList(rule);

            RefreshGrid();
            gridRules.ClearSelection();
            // After adding, the selection moves to the first grid row, not to the new one.
            var firstRow = gridRules.Rows.Cast<DataGridViewRow>().FirstOrDefault();
            if (firstRow != null)
                firstRow.Selected = true;
            _variableSource.Deliver();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            Log.Debug("ucProcessReductionListGroup event=btnEdit_Click");
            // Deliver runs next whether GetSelectedRule changed anything or returned early.
            GetSelectedRule();
            _variableSource.Deliver();
        }

        private void gridRules_DoubleClick(object sender, EventArgs e)
        {
            Log.Debug("ucProcessReductionListGroup event=gridRules_DoubleClick");
            GetSelectedRule();
            _variableSource.Deliver();
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                Log.Debug("ucProcessReductionListGroup event=btnImport_Click");
                var processes = LoadListFromFile();
                // Null means the open dialog was cancelled. Read and JSON errors are caught below
                // and shown as a message.
                if (processes is null)
                {
                    return;
                }

                LoadProcessesToList(processes);

                RefreshGrid();

                _variableSource.Deliver();
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            Log.Debug("ucProcessReductionListGroup event=btnRemove_Click");
            if (!IsAnyItemSelected(true))
            {
                return;
            }

            // Only an explicit Yes proceeds. Closing the box counts as No.
            if (MessageBox.Show(_deleteMessage, _deleteTitle,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }

            DeleteSelectedRow();

            RefreshGrid();

            _variableSource.Deliver();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                Log.Debug("ucProcessReductionListGroup event=btnExport_Click");
                // At least one row must be selected, but the names written are taken from all rows
                // in gridRules.Rows.
                if (!IsAnyItemSelected(true))
                {
                    return;
                }

                string path;
                using (var dialog = new SaveFileDialog { InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) })
                {
                    string orgName = ZalriVioSession.Current.OrganizationContext.Organization.OrganizationName;
                    dialog.FileName = _isInclusion ? string.Format(_exportFileFormat, orgName, DateTime.Now.ToString(_dateFormat)) : string.Format(_exportFileFormatExclusion, orgName, DateTime.Now.ToString(_dateFormat));

                    if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return;

                    path = dialog.FileName;
                }

                // The grid is bound through the filtered binding source, so rows hidden by an
                // active search are not in Rows and are not exported.
                var dataGridViewRowsToExport = this.gridRules.Rows.Cast<DataGridViewRow>();
                // Rows whose rule-id cell is null are dropped. Two rows named a.exe and b.exe
                // produce the array ["a.exe","b.exe"].
                List<string> rulesToExport = dataGridViewRowsToExport
                                                .Select(DataGridViewRowToAgentConfigurationRule)
                                                .Where(x => x != null)
                                                .Select(agentConfigurationRule => agentConfigurationRule.Name)
                                                .ToList();

                using (var fileStreamWriter = libSecureStream.SecureStream.GetStreamWriter(path))
                {
                    var outputString = JsonConvert.SerializeObject(rulesToExport);
                    fileStreamWriter.Write(outputString);
                }

                Log.Debug("ucProcessReductionListGroup event=btnExport_Click status=success path=" + path);
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Log.Debug("ucProcessReductionListGroup event=linkLabel1_LinkClicked");
            // Opens the help link that matches the kind of list this control shows.
            LinksManager.OpenURLByKey(_isInclusion ? LinksManager.ProcessReductionInclusionList : LinksManager.ProcessReductionExclusionList);
        }

        #endregion Events

        private void ApplyFilter()
        {
            string text = txtSearch.Text;
            // An empty search box removes the filter and shows every row again.
            if (text.IsNullOrEmpty())
            {
                dataSource.RemoveFilter();
                return;
            }

            ApplyFilter(text);
        }

        private void ApplyFilter(string text)
        {
            // Matches the name anywhere in the text. For example, "sql" becomes colName LIKE
            // '%sql%'.
            dataSource.Filter = $"{_dataColumnNameField} LIKE '%{EscapeFilterValue(text)}%'";
        }

        /// <summary>
        /// Makes the text literal inside a DataView LIKE pattern: wildcard and bracket characters
        /// are wrapped in brackets and single quotes are doubled. For example, a'b% becomes
        /// a''b[%].
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            var builder = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    builder.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    builder.Append("''");
                else
                    builder.Append(c);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Shows ucRuleEditor in a GenericDialog. It returns false on cancel, and on OK copies only
        /// the edited Name back into rule. An empty starting name marks the call as an add.
        /// </summary>
        private bool AddEditRule(AgentConfigurationRule rule)
        {
            bool isAdd = rule.Name.IsNullOrEmpty();
            var caption = _isInclusion ? _inclusionCaption : _exclusionCaption;
            using (var ucRule = new ucRuleEditor(_fileNameColumnName, rule, !isAdd))
            {
                using (var genericDialog = new GenericDialog(caption, caption, "", ucRule, ucRule.DataValidity))
                {
                    if (genericDialog.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }

                    rule.Name = ucRule.NewRule.Name;
                }
            }

            Log.Debug($"ucProcessReductionListGroup event=OpenAddEditWindow is_inclusion={_isInclusion} rule={rule.Name} is_add={isAdd}");
            return true;
        }

        /// <summary>
        /// Removes only the first selected row. The DataRow is found by its rule-id cell, and the
        /// same id is removed from the collection before the row leaves the table.
        /// </summary>
        private void DeleteSelectedRow()
        {
            var unwantrow = gridRules.SelectedRows[0];

            var dataRow = _dataTable.Rows.Find(unwantrow.Cells[_dataColumnRuleIdField].Value);
            _rowsToHandle.Remove((string)dataRow[_dataColumnRuleId]);
            _dataTable.Rows.Remove(dataRow);

            RefreshGrid();
        }

        /// <summary>
        /// Despite its name, edits the selected rule. It stops when the dialog is cancelled or the
        /// name is unchanged ignoring case, so changing only the case, as in App.exe to app.exe, is
        /// not saved.
        /// </summary>
        private void GetSelectedRule()
        {
            if (!IsAnyItemSelected() || gridRules.SelectedRows.Count == 0 || gridRules.SelectedRows[0] == null)
            {
                ShowError(_selectProcessErrorMessage);
                return;
            }
            // The rule is built fresh from the row's cells, so it carries only Name and RuleId.
            var selectedRule = DataGridViewRowToAgentConfigurationRule(gridRules.SelectedRows[0]);
            var originalName = selectedRule.Name;
            if (!AddEditRule(selectedRule) || originalName.Equals(selectedRule.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            // The edited row itself cannot match here, because its new name already differs from
            // its old one ignoring case.
            if (IsRuleExist(selectedRule.Name))
            {
                ShowError(_exsitingProcessMessage);
                return;
            }
            //confirm that item isn't in the other list
            if (IsRuleExistInOtherList(selectedRule.Name) && MessageBox.Show($"Name already exists on the other list, are you sure you want to continue?", "Process Reduction Settings", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }
            // Both the table row and the collection entry are updated by RuleId. The collection
            // entry is replaced by the object rebuilt from the cells.
            _dataTable.Rows.Find(selectedRule.RuleId)[_dataColumnName] = selectedRule.Name;
            _rowsToHandle[selectedRule.RuleId] = selectedRule;

            RefreshGrid();
        }

        /// <summary>
        /// Returns null when the dialog is cancelled. Otherwise it expects the file to hold a JSON
        /// array of strings, the same shape that export writes.
        /// </summary>
        private List<AgentConfigurationRule> LoadListFromFile()
        {
            string json;
            string path;
            using (var openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Title = _selecFileImportDialogTitle;
                openFileDialog.Filter = _jsonFileFormat;
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return null;
                }

                path = openFileDialog.FileName;
            }

            using (var fileStreamReader = libSecureStream.SecureStream.GetStreamReader(path))
            {
                json = fileStreamReader.ReadToEnd();
            }

            // The HashSet drops exact repeated names. Its comparer is case-sensitive, so App.exe
            // and app.exe both survive.
            var processesToAdd = JsonConvert.DeserializeObject<HashSet<string>>(json);
            return ConvertInputListToRule(processesToAdd);
        }

        /// <summary>
        /// Each name becomes a rule with only Name set. Their order follows the set's enumeration.
        /// </summary>
        private List<AgentConfigurationRule> ConvertInputListToRule(HashSet<string> processesToAdd)
        {
            List<AgentConfigurationRule> agentConfigurationRules = new List<AgentConfigurationRule>();
            processesToAdd.ForEach(x =>
            {
                    agentConfigurationRules.Add(new AgentConfigurationRule
                    {
                        Name = x
                    });
            });
            return agentConfigurationRules;
        }

        /// <summary>
        /// Names already in the grid, ignoring case, are skipped. currentList is read once before
        /// the loop, so rules added during the loop are not in it.
        /// </summary>
        private void LoadProcessesToList(List<AgentConfigurationRule> processesToAdd)
        {
            var currentList = GetAgentConfigurationRules();
            foreach (var process in processesToAdd)
            {
                if (!IsRuleExist(process, currentList))
                {
                    AddRowToGrid(process);
                    _rowsToHandle.Add(process);
                }
            }
        }

        /// <summary>
        /// The first overload checks a given list. The second reads the grid each time it is
        /// called.
        /// </summary>
        private bool IsRuleExist(AgentConfigurationRule processToAdd, List<AgentConfigurationRule> currentList) => currentList.Any(x => x.Name.Equals(processToAdd.Name, StringComparison.InvariantCultureIgnoreCase));
        private bool IsRuleExist(string name) => GetAgentConfigurationRules().Any(x => x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));

        private void ShowError(string msg)
        {
            DevComponents.DotNetBar.MessageBoxEx.Show(msg, "Process Reduction Settings", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Only repaints the grid. The data reaches it through the DataTable binding.
        /// </summary>
        private void RefreshGrid()
        {
            gridRules.Refresh();
        }
        private bool IsAnyItemSelected(bool showMessageIfFalse = false)
        {
            // True only when the grid has rows and at least one is selected. With
            // showMessageIfFalse set, a false result also shows the selection error.
            bool result = gridRules.Rows.Count > 0 && gridRules.SelectedRows.Count > 0;
            if (!result && showMessageIfFalse)
                ShowError(_selectProcessErrorMessage);

            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Rows to handle

        /// <summary>
        /// Returns null when the rule-id cell is null. The local variable name holds that id, not
        /// the process name.
        /// </summary>
        private AgentConfigurationRule DataGridViewRowToAgentConfigurationRule(DataGridViewRow row)
        {
            var name = (string)row.Cells[_dataColumnRuleIdField].Value;
            if (name == null)
            {
                return null;
            }

            return new AgentConfigurationRule
            {
                Name = (string)row.Cells[_dataColumnNameField].Value,
                RuleId = name
            };
        }

        private void AddRowToList(AgentConfigurationRule rule) => _rowsToHandle.Add(rule);

        private void AddRowToGrid(AgentConfigurationRule row)
        {
            // The rule-id column is the primary key, so adding a second row with the same id makes
            // the DataTable throw a ConstraintException.
            var newRow = _dataTable.NewRow();
            newRow[_dataColumnNameField] = row.Name;
            newRow[_dataColumnRuleIdField] = row.RuleId;
            _dataTable.Rows.Add(newRow);
        }

        /// <summary>
        /// Built from gridRules.Rows, so under an active search filter it holds only the rows that
        /// match. Rows with a null rule id are left out.
        /// </summary>
        private List<AgentConfigurationRule> GetAgentConfigurationRules()
        {
            List<AgentConfigurationRule> result = new List<AgentConfigurationRule>();
            foreach (DataGridViewRow row in gridRules.Rows)
            {
                AgentConfigurationRule rule = DataGridViewRowToAgentConfigurationRule(row);
                if (rule != null)
                {
                    result.Add(rule);
                }
            }

            return result;
        }

        private bool IsRuleExistInOtherList(string name)
        {
            // The inclusion control checks ExclusionList and the exclusion control checks
            // InclusionList, both read from the variable source's current Value.
            var otherList = _isInclusion ? _variableSource.Value.ExclusionList.Values : _variableSource.Value.InclusionList.Values;
            return otherList.Any(x => x.Name.Equals(name,StringComparison.InvariantCultureIgnoreCase));
        }
        #endregion

        #region Init

        /// <summary>
        /// Order matters: the fields are stored first, then the texts are set for the list kind,
        /// then SetGridColumns builds a new empty table, and only then are the rules copied into
        /// it.
        /// </summary>
        public void Init(bool isInclusion,
            KeyedConfigurationCollection<CalnoRix.ZalriVio.AgentConfiguration.AgentConfigurationRule> list, VariableSource<CalnoRix.ZalriVio.AgentConfiguration.Models.ProcessReductionSettings> variableSource)
        {
            Log.Info($"message=\"Init ucProcessReductionListGroup\" is_inclusion={isInclusion} rows_count={list?.Count}");
            _isInclusion = isInclusion;
            _variableSource = variableSource;
            _rowsToHandle = list;

            if (_isInclusion)
            {
                GroupProcessList();
            }
            else
            {
                ExcludeProcesslist();
            }
                
            SetGridColumns();

            LoadProcessessToRows(list);
        }

        private void LoadProcessessToRows(KeyedConfigurationCollection<AgentConfigurationRule> list)
        {
            if (list != null)
            {
                // Each entry is a key and value pair, and only the rule value becomes a row.
                list.ForEach(x => AddRowToGrid(x.Value));
            }
        }

        /// <summary>
        /// Creates a new DataTable on each call and binds it to the grid through dataSource. The
        /// grid column lookups are guarded so that a column missing from the grid is skipped rather
        /// than dereferenced.
        /// </summary>
        private void SetGridColumns()
        {
            _dataTable = new DataTable();

            _dataColumnName = _dataTable.Columns.Add(_dataColumnNameField);
            _dataColumnName.Caption = string.Empty;
            _dataColumnName.DataType = typeof(string);

            _dataColumnRuleId = _dataTable.Columns.Add(_dataColumnRuleIdField);
            _dataColumnRuleId.Caption = string.Empty;
            _dataColumnRuleId.DataType = typeof(string);

            // Making the rule id the key lets Rows.Find locate rows in DeleteSelectedRow and
            // GetSelectedRule.
            _dataTable.PrimaryKey = new DataColumn[] { _dataColumnRuleId };

            dataSource.DataSource = _dataTable;
            gridRules.DataSource = dataSource;

            if (gridRules.Columns[_dataColumnRuleIdField] != null)
            {
                // The rule id stays in the row for lookups but is not shown.
                gridRules.Columns[_dataColumnRuleIdField].Visible = false;
            }
            
            if (gridRules.Columns[_dataColumnNameField] != null)
            {
                gridRules.Columns[_dataColumnNameField].HeaderText = _isInclusion ? _inclusionRuleName : _exclusionRuleName;
                gridRules.Columns[_dataColumnNameField].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            _dataTable.Rows.Clear();
        }

        private void GroupProcessList()
        {
            groupPanel1.Text = _inclusionCaption;
            this.linkLabel1.Text = _inclusionRuleDescription;
            // Only the "Click here for more details" phrase is clickable: the link starts where
            // that phrase begins in the description and spans its length.
            this.linkLabel1.LinkArea = new LinkArea(_inclusionRuleDescription.IndexOf(_learMoreMessage, StringComparison.OrdinalIgnoreCase), _learMoreMessage.Length);
            toolTip1.SetToolTip(this.pictureBox2, _tooltipInclusionText);

        }
        private void ExcludeProcesslist()
        {
            groupPanel1.Text = _exclusionCaption;
            this.linkLabel1.Text = _exclusionRuleDescription;
            this.linkLabel1.LinkArea = new LinkArea(_exclusionRuleDescription.IndexOf(_learMoreMessage, StringComparison.OrdinalIgnoreCase), _learMoreMessage.Length);
            toolTip1.SetToolTip(this.pictureBox2, _tooltipExclusionText);
            // The ampersands set access keys, so A&dd makes Alt+D trigger Add. The inclusion
            // variant keeps the button texts it already has.
            this.btnAdd.Text = "A&dd";
            this.btnEdit.Text = "Edi&t";
            this.btnImport.Text = "I&mport";
            this.btnExport.Text = "Ex&port";
            this.btnRemove.Text = "Remo&ve";
        }

        #endregion

        #endregion Methods


    }
}
