/*
 * Edits a list of gateway entries in a grid and shows connection test results for them. A
 * BindingList is the grid's data source, so entries added by Init, Fetch or the Add dialog, and
 * entries removed by the Remove button or the per-row remove column, appear in the grid at once.
 * Each list change also re-evaluates the Test button. Fetch and Test clicks are only raised as
 * events, and the control never changes statuses on its own. Statuses change only through
 * UpdateStatusesToWaiting, UpdateStatusesToFailed, UpdateStatuses and ResetTestStatuses.
 * GetAllItems turns the rows back into settings objects and leaves out the test status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using paConsole.UI.ActionsUIComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Horizon;
using CalnoRix.ZalriVio.HorizonView;
using CalnoRix.Controls.Transparent;
using CalnoRix.General;
using paConsole.UI.Properties;

namespace paConsole.UI.XenDesktop.UAG
{
    public class UagGatewayListControl : UserControl
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds every row shown in the grid, and every change goes through it so ListChanged
        /// fires. Entries are HorizonGatewayData objects created by this control and kept apart
        /// from the settings objects passed to Init.
        /// </summary>
        private readonly BindingList<HorizonGatewayData> _gatewayList = new BindingList<HorizonGatewayData>();

        public UagGatewayListControl()
        {
            // Must run first, because it creates colStatus, grid and the buttons that the next
            // lines use.
            InitializeComponent();

            // The image column's default NullValue is a placeholder picture. Setting it to null
            // leaves cells with no StatusImage blank.
            colStatus.DefaultCellStyle.NullValue = null;
            // Columns come from InitializeComponent and bind through DataPropertyName. Auto
            // generation would add a column for each public property of the bound type.
            grid.AutoGenerateColumns = false;
            grid.DataSource = _gatewayList;
            // Subscribe to gateway list updates, to update test button state
            _gatewayList.ListChanged += OnGatewayListChanged;
            // This handler toggles Enabled. The CellClick handler wired in InitializeComponent
            // deals with the remove column.
            grid.CellContentClick += OnGridCellContentClick1;

            // At construction the list is empty, so both Remove and Test start disabled.
            UpdateRemoveItemButton();
            UpdateTestButtonState();

            // Disable fetch for SOAP-only mode
            btnFetch.Enabled = !HorizonRecordSource.SoapOnly();

        }

        // Raised when fetch button is clicked
        public event EventHandler FetchUagsButtonClicked;

        // Raised when the test button is clicked
        public event EventHandler TestButtonClicked;


        // Initialize grid data using settings
        public void Init(HorizonUagSettings uagSettings)
        {
            // Clearing first makes a repeated Init replace the rows rather than append to them. A
            // null settings object or a null Gateways map leaves the list empty. Each entry is
            // copied into a new object, so grid edits don't reach the settings until GetAllItems
            // converts them back.
            _gatewayList.Clear();

            if (uagSettings?.Gateways != null)
            {
                _gatewayList.AddMany(uagSettings.Gateways.Values.Select(item => new HorizonGatewayData
                {
                    Id = item.Id,
                    Name = item.Name,
                    Address = item.Address,
                    Enabled = item.Enabled,
                }));
            }
        }

        // Reset grid data
        public void Reset()
        {
            _gatewayList.Clear();
        }

        // Process "fetch.." button click
        private void OnFetchUagsButtonClick(object sender, EventArgs e)
        {
            FetchUagsButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        // Get UAG list from connection server and put results in gateway list control
        public async Task Fetch(string url, string domain, string userName, string password)
        {
            // When the helper returns true, this call ends here without logging in or changing the
            // list. The arguments are handed to the helper together with the control.
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { url, domain, userName, password }))
            {
                return;
            }

            url = $"https://{url}";

            // The password is not written to the log.
            Log.Debug($"Fetch UAGs - start: url={url} domain={domain} username={userName}");

            var httpClient = HorizonUagConnectionTestHelper.GetHttpClient();
            httpClient.BaseAddress = new Uri(url);
            var client = new HorizonRestProvider.RestHorizonClient(httpClient);

            // A failed login shows an error box and returns, leaving the list unchanged.
            if (!await client.Login(domain, userName, password))
            {
                Log.Error("Fetch UAGs - login failed");

                MessageBoxEx.Show(
                    "Failed to login to Horizon connection server.\nPlease check your credentials and connection settings.",
                    "Login Failed",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return;
            }

            var resultGetGateways = await client.GetGateways();

            // A failed gateway request also returns with the list unchanged. The box shows the
            // provider's error text.
            if (!resultGetGateways.IsSuccess)
            {
                Log.Error($"Fetch UAGs - failed to get UAGs: error_message={resultGetGateways.ErrorMessage}");

                MessageBoxEx.Show(
                    $"Failed to fetch UAGs from Horizon connection server.\n{resultGetGateways.ErrorMessage}",
                    "Fetch UAGs Failed",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return;
            }

            if (resultGetGateways.Data != null)
            {
                // Only entries whose Type is exactly "UAG" are kept, compared case-sensitively.
                // Entries whose Address matches an address already listed, ignoring case, are
                // skipped; for example, with "Gw1.corp" listed, a fetched "gw1.corp" is dropped.
                // Fetched entries come in disabled, so they don't enable Test until ticked. ToList
                // finishes the filtering before AddMany changes the list it compares against.
                var uags = resultGetGateways.Data
                    .Where(x => x.Type == "UAG")
                    .Where(x => _gatewayList.All(item => !string.Equals(x.Address, item.Address,
                        StringComparison.OrdinalIgnoreCase)))
                    .Select(x => new HorizonGatewayData
                    {
                        Id = x.Id,
                        Name = x.Name,
                        Address = x.Address,
                        Enabled = false
                    })
                    .ToList();

                _gatewayList.AddMany(uags);
            }

            Log.Debug("Fetch UAGs - finished");
        }

        // Handle "Add" button click
        private void OnBtnAddClick(object sender, EventArgs e)
        {
            // Prepare add server dialog, with other gateways on the list passed
            // to make sure the new address is unique

            using (var addServerDialog =
                new AddUagServerDialog(_gatewayList.Select(gw => gw).ToList()) { Icon = Resources.Zalrivio })
            {
                // Show dialog
                if (addServerDialog.ShowDialog() == DialogResult.OK)
                {
                    // A row is added only on an OK result. Its id is a fresh GUID string, which
                    // gives the row its own key for UpdateStatuses to match.
                    _gatewayList.Add(new HorizonGatewayData
                    {
                        Id = Guid.NewGuid().ToString(),
                        Name = addServerDialog.GatewayName,
                        Address = addServerDialog.Address,
                        Enabled = addServerDialog.GatewayEnabled
                    });
                }
            }
        }

        // Handle "Remove" button click
        private void OnBtnRemoveClick(object sender, EventArgs e)
        {
            try
            {
                // The selected rows are copied into a separate list first. Removing an item
                // deletes its grid row and changes SelectedRows, so looping over SelectedRows
                // directly would change the collection being walked. Any exception is logged and
                // not rethrown.
                var selectedGateway = GetSelectedGateways();

                foreach (var item in selectedGateway)
                {
                    _gatewayList.Remove(item);
                }
            }
            catch (Exception exception)
            {
                Log.Error("Error during removing UAG item.", exception);
            }
        }

        // Handle "Test" button click
        private void OnBtnTestClick(object sender, EventArgs e)
        {
            var enabledGateways = GetEnabledGateways();
            var ids = enabledGateways.Select(item => item.Id).ToList();
            RunTests(ids);
        }

        // Run the connection tests async and update statuses
        private void RunTests(List<string> ids)
        {
            // With no subscriber, the null-conditional call does nothing.
            TestButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        // Grid load cell event handler
        private void OnGridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Only the Status column of data rows is handled, and header cells have RowIndex
                // -1. FormattingApplied stops the grid from converting the image value any
                // further.
                if (e.ColumnIndex == colStatus.Index && e.RowIndex >= 0)
                {
                    // Get row's data source object
                    var data = grid.Rows[e.RowIndex].DataBoundItem as HorizonGatewayData;
                    if (data != null)
                    {
                        e.Value = data.StatusImage;
                        e.FormattingApplied = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error while formatting grid cell", ex);
            }
        }

        // Get selected gateway list
        private List<HorizonGatewayData> GetSelectedGateways()
        {
            var result = new List<HorizonGatewayData>();

            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                HorizonGatewayData data = row.DataBoundItem as HorizonGatewayData;
                result.Add(data);
            }

            return result;
        }

        // Get gateway list for grid
        public List<HorizonGatewaySettings> GetAllItems()
        {
            // Rebuilds settings objects from the rows in list order, without TestStatus or
            // ErrorDescription. An empty list gives an empty result, not null.
            return _gatewayList.Select(item => new HorizonGatewaySettings
            {
                Id = item.Id,
                Name = item.Name,
                Address = item.Address,
                Enabled = item.Enabled,
            }).ToList();
        }

        // Get a list of enabled gateways
        public List<HorizonGatewayData> GetEnabledGateways()
        {
            // Returns a new list, so the caller can iterate it while the BindingList changes.
            return _gatewayList.Where(item => item.Enabled).ToList();
        }

        // Set gateways statuses to waiting
        public void UpdateStatusesToWaiting()
        {
            // Walks the grid rows and changes only enabled entries. Their old error text is
            // cleared, so the tooltip shows the waiting text rather than a previous failure.
            foreach (DataGridViewRow row in grid.Rows)
            {
                var gateway = row.DataBoundItem as HorizonGatewayData;

                if (gateway.Enabled)
                {
                    gateway.TestStatus = eTestState.Waiting;
                    gateway.ErrorDescription = null;
                }
            }
        }

        // Set gateways statuses to failed
        public void UpdateStatusesToFailed(string error)
        {
            // Every enabled row gets the same error text, while disabled rows keep their current
            // status.
            foreach (DataGridViewRow row in grid.Rows)
            {
                var gateway = row.DataBoundItem as HorizonGatewayData;

                if (gateway.Enabled)
                {
                    gateway.TestStatus = eTestState.Failed;
                    gateway.ErrorDescription = error;
                }
            }
        }

        // Update gateway connection test statuses based on results
        public void UpdateStatuses(IEnumerable<HorizonUagConnectionTestResult> testResults)
        {
            if (testResults == null)
            {
                return;
            }

            // Results are keyed by Id ignoring case, so a result with "ABC" matches a row whose id
            // is "abc". Two results whose ids are equal under that comparison make ToDictionary
            // throw ArgumentException. Rows with no matching result keep their current status.
            var testResultsById = testResults.ToDictionary(
                keySelector: x => x.Id,
                elementSelector: x => x,
                comparer: StringComparer.OrdinalIgnoreCase);

            foreach (DataGridViewRow row in grid.Rows)
            {
                var gateway = row.DataBoundItem as HorizonGatewayData;

                if (gateway != null && !string.IsNullOrEmpty(gateway.Id) &&
                    testResultsById.TryGetValue(gateway.Id, out var testResult))
                {
                    if (testResult.IsSuccess)
                    {
                        gateway.TestStatus = eTestState.Success;
                        gateway.ErrorDescription = null;
                    }
                    else
                    {
                        gateway.TestStatus = eTestState.Failed;
                        gateway.ErrorDescription = testResult.ErrorDescription;
                    }
                }
            }
        }

        // Supress cell data errors
        private void OnGridDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Stops the grid from throwing for a failed cell format or parse. The error is dropped
            // without being logged.
            e.ThrowException = false;
        }

        // Handle grid cell enter
        private void OnGridCellEnter(object sender, DataGridViewCellEventArgs e)
        {
        }

        // Handle "Remove" button click
        private void OnGridCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // This handler is wired to CellClick, so a click anywhere in a remove-column cell
                // counts, not only a click on its button. Header clicks are ignored. Removing the
                // item from the BindingList also removes its grid row.
                if (e.RowIndex >= 0 && e.ColumnIndex == colRemove.Index)
                {
                    HorizonGatewayData data = grid.Rows[e.RowIndex].DataBoundItem as HorizonGatewayData;

                    if (data != null)
                    {
                        _gatewayList.Remove(data);
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error("Error while handling cell click event.", exception);
            }
        }

        // Grid selection event handler
        private void OnGridSelectionChanged(object sender, EventArgs e)
        {
            UpdateRemoveItemButton();
        }


        // Control state change event handler
        private void OnEnabledChanged(object sender, EventArgs e)
        {
            // Mirrors the control's Enabled value onto the grid and onto the remove column's
            // buttons.
            grid.Enabled = colRemove.Enabled = Enabled;
        }

        // Set "remove server" button state
        private void UpdateRemoveItemButton()
        {
            // Remove is enabled only while at least one row is selected.
            btnRemove.Enabled = GetSelectedGateways().Count > 0;
        }

        // Set test button state based on enabled gateways
        private void UpdateTestButtonState()
        {
            // Test needs at least one enabled entry, so an empty list disables it.
            btnTest.Enabled = _gatewayList.Any(item => item.Enabled);
        }

        // Update test button state when gateway list changes
        private void OnGatewayListChanged(object sender, ListChangedEventArgs e)
        {
            // Adds, removes and clears on the list all reach this handler, so no caller has to
            // refresh the Test button itself.
            UpdateTestButtonState();
        }

        // Grid cell mouse enter
        private void OnGridCellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == colStatus.Index && e.RowIndex != -1)
            {
                var cell = grid[e.ColumnIndex, e.RowIndex];
                var gateway = grid.Rows[e.RowIndex].DataBoundItem as HorizonGatewayData;

                if (cell != null && gateway != null)
                {
                    // A Failed row with a blank ErrorDescription falls through to the last branch
                    // and gets no tooltip. Any other state, such as Skip, also clears the tooltip.
                    if (gateway.TestStatus == eTestState.Failed && !string.IsNullOrWhiteSpace(gateway.ErrorDescription))
                    {
                        // Show error description
                        cell.ToolTipText = $"Connection test failed: {gateway.ErrorDescription}";
                    }
                    else if (gateway.TestStatus == eTestState.Success)
                    {
                        cell.ToolTipText = "Connection test successful";
                    }
                    else if (gateway.TestStatus == eTestState.Waiting)
                    {
                        cell.ToolTipText = "Testing connection...";
                    }
                    else
                    {
                        cell.ToolTipText = null;
                    }
                }
            }
        }

        // Handle grid checkbox click
        private void OnGridCellContentClick1(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == colEnabled.Index && e.RowIndex >= 0)
            {
                // The checkbox on the edited cell
                if (grid[e.ColumnIndex, e.RowIndex] is DataGridViewCheckBoxCell currentCell)
                {
                    // CellContentClick fires before the checkbox's new value is committed, so the
                    // cell still holds the old value, which is then negated. For example, an
                    // unchecked cell (false) or an empty cell (null) both give true.
                    var newValue = !Convert.ToBoolean(currentCell.Value ?? false);

                    // Get row data object
                    var data = grid.Rows[e.RowIndex].DataBoundItem as HorizonGatewayData;
                    if (data != null)
                    {
                        data.Enabled = newValue;
                    }

                    // The bound object is already updated, so the Test button reflects the new
                    // state before CommitEdit writes the edited cell to the same property.
                    UpdateTestButtonState();
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        // Reset gateway test statuses to default, clear error descriptions
        public void ResetTestStatuses()
        {
            // Unlike the Waiting and Failed methods, this walks the list itself and resets
            // disabled entries as well.
            foreach (var gateway in _gatewayList)
            {
                gateway.TestStatus = eTestState.Skip;
                gateway.ErrorDescription = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container and the components created with it, such as the
            // ImageList, the style manager and the command table. Child controls are disposed by
            // base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private DataGridViewX grid;
        private TransparentTableLayoutPanel commandsTable;
        private ButtonX btnFetch;
        private ButtonX btnAdd;
        private ButtonX btnRemove;
        private ButtonX btnTest;
        private ImageList imageList;
        private SplitContainer splitContainer1;
        private FlowLayoutPanel flowLayoutPanel1;
        private LabelX lblError;
        private StyleManagerAmbient styleManagerAmbient;
        private DataGridViewCheckBoxColumn colEnabled;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colAddress;
        /// <summary>
        /// Bound to StatusImage, and its displayed value is also set in OnGridCellFormatting.
        /// </summary>
        private DataGridViewImageColumn colStatus;
        /// <summary>
        /// An unbound button column, where a click removes that row through OnGridCellContentClick.
        /// </summary>
        private DataGridViewDisableButtonColumn colRemove;

        /// <summary>
        /// Builds the command row docked at the top and a split container. The container's upper
        /// panel holds the grid, and its collapsed lower panel holds the error label. It also hooks
        /// the grid's cell, selection and data-error events, the buttons' Click handlers and
        /// EnabledChanged, so no handler runs before this method finishes.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var columnHeadersStyle = new DataGridViewCellStyle();
            var defaultCellStyle = new DataGridViewCellStyle();
            var rowHeadersStyle = new DataGridViewCellStyle();
            var resources = new ComponentResourceManager(typeof(UagGatewayListControl));
            grid = new DataGridViewX();
            commandsTable = new TransparentTableLayoutPanel(components);
            btnFetch = new ButtonX();
            btnAdd = new ButtonX();
            btnRemove = new ButtonX();
            btnTest = new ButtonX();
            imageList = new ImageList(components);
            splitContainer1 = new SplitContainer();
            flowLayoutPanel1 = new FlowLayoutPanel();
            lblError = new LabelX();
            styleManagerAmbient = new StyleManagerAmbient(components);
            colEnabled = new DataGridViewCheckBoxColumn();
            colName = new DataGridViewTextBoxColumn();
            colAddress = new DataGridViewTextBoxColumn();
            colStatus = new DataGridViewImageColumn();
            colRemove = new DataGridViewDisableButtonColumn();
            ((ISupportInitialize)grid).BeginInit();
            commandsTable.SuspendLayout();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // grid
            // 
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.Fixed3D;
            columnHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersStyle.BackColor = SystemColors.Control;
            columnHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 177);
            columnHeadersStyle.ForeColor = Color.Black;
            columnHeadersStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeadersStyle.SelectionForeColor = Color.Black;
            columnHeadersStyle.WrapMode = DataGridViewTriState.True;
            grid.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grid.Columns.AddRange(new DataGridViewColumn[] { colEnabled, colName, colAddress, colStatus, colRemove });
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = Color.White;
            defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 177);
            defaultCellStyle.ForeColor = Color.Black;
            defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = Color.Black;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            grid.DefaultCellStyle = defaultCellStyle;
            grid.Dock = DockStyle.Fill;
            styleManagerAmbient.SetEnableAmbientSettings(grid, eAmbientSettings.None);
            grid.EnableHeadersVisualStyles = false;
            grid.GridColor = Color.FromArgb(208, 215, 229);
            grid.Location = new Point(0, 0);
            grid.Name = "grid";
            rowHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeadersStyle.BackColor = SystemColors.Control;
            rowHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 177);
            rowHeadersStyle.ForeColor = Color.Black;
            rowHeadersStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeadersStyle.SelectionForeColor = Color.Black;
            rowHeadersStyle.WrapMode = DataGridViewTriState.True;
            grid.RowHeadersDefaultCellStyle = rowHeadersStyle;
            grid.RowHeadersVisible = false;
            grid.RowTemplate.DefaultCellStyle.BackColor = Color.White;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.Size = new Size(452, 286);
            grid.TabIndex = 0;
            grid.CellClick += OnGridCellContentClick;
            grid.CellEnter += OnGridCellEnter;
            grid.CellFormatting += OnGridCellFormatting;
            grid.CellMouseEnter += OnGridCellMouseEnter;
            grid.DataError += OnGridDataError;
            grid.SelectionChanged += OnGridSelectionChanged;
            // 
            // commandsTable
            // 
            commandsTable.ColumnCount = 4;
            commandsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            commandsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            commandsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            commandsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            commandsTable.Controls.Add(btnFetch, 0, 0);
            commandsTable.Controls.Add(btnAdd, 1, 0);
            commandsTable.Controls.Add(btnRemove, 2, 0);
            commandsTable.Controls.Add(btnTest, 3, 0);
            commandsTable.Dock = DockStyle.Top;
            commandsTable.Location = new Point(0, 0);
            commandsTable.Name = "commandsTable";
            commandsTable.Padding = new System.Windows.Forms.Padding(3);
            commandsTable.RowCount = 1;
            commandsTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            commandsTable.Size = new Size(484, 30);
            commandsTable.TabIndex = 2;
            // 
            // btnFetch
            // 
            btnFetch.AccessibleRole = AccessibleRole.PushButton;
            btnFetch.ColorTable = eButtonColor.OrangeWithBackground;
            btnFetch.DisabledImage = Resources.btnDownGray;
            btnFetch.Dock = DockStyle.Fill;
            btnFetch.FocusCuesEnabled = false;
            btnFetch.Image = Resources.btnDoewn;
            btnFetch.Location = new Point(6, 6);
            btnFetch.Name = "btnFetch";
            btnFetch.Size = new Size(109, 18);
            btnFetch.Style = eDotNetBarStyle.StyleManagerControlled;
            btnFetch.TabIndex = 0;
            btnFetch.Text = "&Fetch UAGs";
            btnFetch.TextAlignment = eButtonTextAlignment.Left;
            btnFetch.TextColor = Color.Black;
            btnFetch.Click += OnFetchUagsButtonClick;
            // 
            // btnAdd
            // 
            btnAdd.AccessibleRole = AccessibleRole.CheckButton;
            btnAdd.ColorTable = eButtonColor.OrangeWithBackground;
            btnAdd.DisabledImage = Resources.New_Report_disabled;
            btnAdd.Dock = DockStyle.Fill;
            btnAdd.FocusCuesEnabled = false;
            btnAdd.Image = Resources.New_Report;
            btnAdd.Location = new Point(121, 6);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(109, 18);
            btnAdd.Style = eDotNetBarStyle.StyleManagerControlled;
            btnAdd.TabIndex = 1;
            btnAdd.Text = "&Add...";
            btnAdd.TextAlignment = eButtonTextAlignment.Left;
            btnAdd.TextColor = Color.Black;
            btnAdd.Click += OnBtnAddClick;
            // 
            // btnRemove
            // 
            btnRemove.AccessibleRole = AccessibleRole.PushButton;
            btnRemove.ColorTable = eButtonColor.OrangeWithBackground;
            btnRemove.DisabledImage = Resources.Delete_Disable;
            btnRemove.Dock = DockStyle.Fill;
            btnRemove.FocusCuesEnabled = false;
            btnRemove.Image = Resources.Delete;
            btnRemove.Location = new Point(236, 6);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(109, 18);
            btnRemove.Style = eDotNetBarStyle.StyleManagerControlled;
            btnRemove.TabIndex = 2;
            btnRemove.Text = "&Remove";
            btnRemove.TextAlignment = eButtonTextAlignment.Left;
            btnRemove.TextColor = Color.Black;
            btnRemove.Click += OnBtnRemoveClick;
            // 
            // btnTest
            // 
            btnTest.AccessibleRole = AccessibleRole.PushButton;
            btnTest.ColorTable = eButtonColor.OrangeWithBackground;
            btnTest.DisabledImage = Resources.ok_16_disabled;
            btnTest.Dock = DockStyle.Fill;
            btnTest.FocusCuesEnabled = false;
            btnTest.Image = Resources.ok_16;
            btnTest.Location = new Point(351, 6);
            btnTest.Name = "btnTest";
            btnTest.Size = new Size(109, 18);
            btnTest.Style = eDotNetBarStyle.StyleManagerControlled;
            btnTest.TabIndex = 3;
            btnTest.Text = "&Test";
            btnTest.TextAlignment = eButtonTextAlignment.Left;
            btnTest.TextColor = Color.Black;
            btnTest.Click += OnBtnTestClick;
            // 
            // imageList
            // 
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = new Size(16, 16);
            imageList.TransparentColor = Color.Transparent;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.FixedPanel = FixedPanel.Panel1;
            splitContainer1.Location = new Point(0, 30);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            splitContainer1.Panel1.Controls.Add(grid);
            splitContainer1.Panel2.Controls.Add(flowLayoutPanel1);
            splitContainer1.Panel2Collapsed = true;
            splitContainer1.Panel2MinSize = 20;
            splitContainer1.Size = new Size(484, 286);
            splitContainer1.SplitterDistance = 25;
            splitContainer1.TabIndex = 4;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(lblError);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.Location = new Point(0, 0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(150, 46);
            flowLayoutPanel1.TabIndex = 7;
            // 
            // lblError
            // 
            lblError.AutoSize = true;
            lblError.BackgroundStyle.CornerType = eCornerType.Square;
            lblError.Image = Resources.error;
            lblError.ImageTextSpacing = 9;
            lblError.Location = new Point(0, 0);
            lblError.Margin = new System.Windows.Forms.Padding(0, 0, 3, 10);
            lblError.Name = "lblError";
            lblError.PaddingBottom = 16;
            lblError.Size = new Size(0, 0);
            lblError.TabIndex = 3;
            lblError.WordWrap = true;
            // 
            // colEnabled
            // 
            colEnabled.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            colEnabled.DataPropertyName = "Enabled";
            colEnabled.HeaderText = "Enabled";
            colEnabled.Name = "colEnabled";
            colEnabled.Width = 60;
            // 
            // colName
            // 
            colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colName.DataPropertyName = "Name";
            colName.HeaderText = "UAG Name";
            colName.Name = "colName";
            colName.ReadOnly = true;
            // 
            // colAddress
            // 
            colAddress.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colAddress.DataPropertyName = "Address";
            colAddress.HeaderText = "Address / FQDN";
            colAddress.Name = "colAddress";
            colAddress.ReadOnly = true;
            // 
            // colStatus
            // 
            colStatus.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            colStatus.DataPropertyName = "StatusImage";
            colStatus.HeaderText = "Status";
            colStatus.Name = "colStatus";
            colStatus.ReadOnly = true;
            // 
            // colRemove
            // 
            colRemove.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            colRemove.ColorTable = eButtonColor.OrangeWithBackground;
            colRemove.DisabledImage = (Image)resources.GetObject("colRemove.DisabledImage");
            colRemove.HeaderText = "";
            colRemove.Image = (Image)resources.GetObject("colRemove.Image");
            colRemove.Name = "colRemove";
            colRemove.ReadOnly = true;
            colRemove.Text = null;
            colRemove.Width = 25;
            // 
            // UagGatewayListControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(splitContainer1);
            Controls.Add(commandsTable);
            styleManagerAmbient.SetEnableAmbientSettings(this, eAmbientSettings.None);
            Name = "UagGatewayListControl";
            Size = new Size(484, 316);
            EnabledChanged += OnEnabledChanged;
            ((ISupportInitialize)grid).EndInit();
            commandsTable.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
