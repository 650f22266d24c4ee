/*
 * Edits the GPU data collection settings for one hypervisor connection: a default SSH credential
 * and port, plus one grid row per host found in the records database whose connection id matches
 * the hypervisor's ObjectGuid. The constructor wires the events, and Init then fills the
 * credentials combo and the grid, either from the saved GpuSettings or from an earlier
 * GpuSettingsResult. Each row stores its credential key in its Tag and shows only the friendly
 * name. Rows can be edited, and their connections tested through NvidiaGpuDataCollectorApi, with
 * results kept per host name. On OK every enabled row is tested and Result is built from the
 * enabled rows; any shared credentials created during the session are then synced through the
 * optional ICredentialsWriter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using DevComponents.DotNetBar.Metro;
using DevComponents.DotNetBar.Validator;
using paConsole.UI.Dialogs;
using paCommon;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.CredentialsSync;
using CalnoRix.ZalriVio.Client.Folders.Gpu;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.Controls.Credentials;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Configuration;
using System.Linq;
using System.Threading.Tasks;
using paConsole.UI.ElvaVelMonitor.ConfigurationWizard;
using NvidiaGPUDataCollector;
using NvidiaGPUTester.ConnectionProvider;

namespace paConsole.UI.Hypervisors
{
    public class GpuSettingsDialog : MetroForm
    {
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger("GpuSettingsDialog");

        /// <summary>
        /// Assigned only in the OK handler, just before closing with DialogResult.OK; it stays
        /// unset when the user cancels or when OK processing stops early.
        /// </summary>
        public GpuSettingsResult Result { get; private set; }

        // New shared SSH credentials created while the dialog is open
        private readonly List<KeyChainItem> _newCredentialsItems = new List<KeyChainItem>();

        /// <summary>
        /// Accumulates unique shared SSH credentials added through the credentials combo.
        /// They are synced to the monitor when OK is pressed.
        /// </summary>
        private void OnGpuDialogSharedCredentialAdded(object sender, KeyChainItem item)
        {
            // Deduplicates by Key, so adding the same credential twice leaves one entry; a null
            // item is ignored.
            if (item != null && !_newCredentialsItems.Any(existing => existing.Key == item.Key))
            {
                _newCredentialsItems.Add(item);
            }
        }

        /// <summary>
        /// Handles selected key chain change events for SSH credentials combo box.
        /// </summary>
        private void DoSelectedKeyChainChanged(object sender, SelectedKeyChainChangedEventArgs e)
        {
            // Runs before the warning check, so rows that are not enabled take the new default
            // even when the selection gets a warning.
            ApplySSHCreds(); // Update the rows that are not enabled with the new default credentials

            string error = null;

            // The cast holds because this handler is subscribed only on
            // ucSharedKeyChainCombo_SshCredentials, in the constructor.
            ucSharedKeyChainCombo pwdCombo = (ucSharedKeyChainCombo)sender;

            // HasWarning may fill error with a message; whatever it leaves there is attached to
            // the combo, and a null or empty message clears the provider's mark.
            bool invalid = ConnectionSettingsUIHelper.HasWarning(this.config, pwdCombo.GetSelectedKeyChainItem(), ref error);
            this._ErrorProvider.SetError(pwdCombo, error);

            if (invalid)
            {
                SetError(null);
            }
        }

        /// <summary>
        /// Fills the default SSH credentials into all rows that are not enabled.
        /// </summary>
        private void ApplySSHCreds()
        {
            // Both values come from the same selected item; with no selection or no friendly name
            // the method returns and every row stays as it is.
            string selectedKeyName = this.ucSharedKeyChainCombo_SshCredentials.GetSelectedKeyChainItem()?.FriendlyName;
            string selectedKey = this.ucSharedKeyChainCombo_SshCredentials.GetSelectedKeyChainItem()?.Key;

            if (string.IsNullOrEmpty(selectedKeyName))
            {
                return;
            }

            // Update all rows in the grid
            foreach (DataGridViewRow row in this.dataGridView_Hosts.Rows)
            {

                // A row counts as not enabled when its check cell is still null or is false;
                // enabled rows keep their own credential, so only the default flows into rows the
                // user has not switched on.
                if (row.Cells["colEnable"].Value == null || !Convert.ToBoolean(row.Cells["colEnable"].Value))
                {

                    if (selectedKeyName != null) row.Cells["colSshCreds"].Value = selectedKeyName;

                    // Tag carries the key chain key that the OK handler saves and the connection
                    // test uses; the cell only shows the friendly name.
                    row.Tag = selectedKey;
                }
            }
        }

        // Apply the default port to nonselected rows
        private void UpdateSSHPortForRows(object sender, EventArgs e)
        {
            // Wired to the port control's ValueChanged in InitializeComponent, so it also runs
            // when code sets a different value, not only when the user edits it.
            foreach (DataGridViewRow row in this.dataGridView_Hosts.Rows)
            {
                if (row.Cells["colEnable"].Value == null || !Convert.ToBoolean(row.Cells["colEnable"].Value))
                {
                    // Stores the control's decimal value in the cell; Convert.ToInt32 in the test
                    // and OK paths turns it back into an int.
                    row.Cells["colSshPort"].Value = this.numericUpDown_SSHPort.Value;
                }
            }
        }

        /// <summary>
        /// With a null or empty error this clears the highlight and both error providers; otherwise
        /// it marks the combo red and attaches the message to both providers.
        /// </summary>
        private void SetError(string error)
        {
            SetError(error, this.lblSSHCreds);
            this.highlighter.SetHighlightColor(this.ucSharedKeyChainCombo_SshCredentials,
                string.IsNullOrEmpty(error) ? eHighlightColor.None : eHighlightColor.Red);
            
            this.highlighterSSHCreds.SetError(this.ucSharedKeyChainCombo_SshCredentials, error);
            this._ErrorProvider.SetError(this.ucSharedKeyChainCombo_SshCredentials, error);
        }

        private void SetError(string error, Label mLabel)
        {
            if(error != null)
            this._ErrorProvider.SetError(this.lblSSHCreds, "");
        }

        /// <summary>
        /// Handles initializing combo box items for SSH credentials based on provided data.
        /// </summary>
        private void UcDefaultSshKeyChainCombo_InitializingComboBoxItems(object sender, ComboBoxItemsEventArg e)
        {

            // Handle null entry
            ConnectionSettingsUIHelper.InitComboBoxWithNull(true, this.config, e, ref this.nullEntry);

            // Only allow SSH Credentials
            List<object> itemsToKeep = new List<object>();

            // Filters the list the helper built: items that cast to KeyChainItem are kept only
            // when IsSSH, and items that don't cast are kept unless they are a NullKeyChainItem.
            foreach (object item in e.Items)
            {
                KeyChainItem keychainItem = item as KeyChainItem;
                if (keychainItem != null)
                {
                    if (keychainItem.IsSSH)
                    {
                        itemsToKeep.Add(item);
                    }
                }
                else if (!(item is NullKeyChainItem)) // Drop NullKeyChainItem
                {
                    itemsToKeep.Add(item);
                }
            }

            // Clear and re-add in original order, keeping only the collected items
            e.Items.Clear();
            // For example [SSH item A, non-SSH item B, SSH item C] becomes [A, C].
            e.Items.AddRange(itemsToKeep);
        }

        #region Initialization
        private readonly IRecordsDB _recordsDB;
        private readonly ICredentialsWriter _credentialsWriter;
        /// <summary>
        /// The hypervisor connection whose ObjectGuid selects hosts in GetDiscoveredHosts and whose
        /// GpuSettings seed the dialog.
        /// </summary>
        private readonly cuHypervisorConnectionItem config;
        /// <summary>
        /// Falls back to a new GpuConfigurationSettings when the config has none, so later reads
        /// need no null check on it.
        /// </summary>
        private readonly GpuConfigurationSettings _oldSettings;

        /// <summary>
        /// Filled by ConnectionSettingsUIHelper.InitComboBoxWithNull through ref;
        /// BindDefaultCredentialCombo selects it when a stored key is not found, and does nothing
        /// while it is still null.
        /// </summary>
        NullKeyChainItem nullEntry = null;

        private readonly ErrorProvider _ErrorProvider = new ErrorProvider();
        private readonly Highlighter highlighter = new Highlighter();
        private IContainer components;

        // Test connection results for each host
        private Dictionary<string, bool> testConnectionResults = new Dictionary<string, bool>();
        /// <summary>
        /// A second ErrorProvider that SetError updates together with _ErrorProvider for the
        /// credentials combo.
        /// </summary>
        private readonly ErrorProvider highlighterSSHCreds = new ErrorProvider();

        private Label lblSSHCreds;
        private ucSharedKeyChainCombo ucSharedKeyChainCombo_SshCredentials;
        private Label lblSSHPort;
        private NumericUpDown numericUpDown_SSHPort;
        private Button btnOK;
        private Button btnCancel;
        private DataGridView dataGridView_Hosts;
        private Panel panelHosts;
        private Button btnEnableAll;
        private DataGridViewTextBoxColumn colHostName;
        private DataGridViewTextBoxColumn colIP;
        private DataGridViewCheckBoxColumn colEnable;
        private DataGridViewTextBoxColumn colSshPort;
        private DataGridViewTextBoxColumn colSshCreds;
        private DataGridViewButtonColumn colEditCreds;
        private DataGridViewButtonColumn colTestConn;


        /// <summary>
        /// credentialsWriter is optional: without it, new shared credentials are still collected
        /// but nothing is synced on OK. The grid stays empty until Init runs.
        /// </summary>
        public GpuSettingsDialog(
            cuHypervisorConnectionItem config,
            IRecordsDB recordsDB,
            ICredentialsWriter credentialsWriter = null)
        {
            InitializeComponent();

            this.config = config;
            _oldSettings = config.GpuSettings ?? new GpuConfigurationSettings();

            _recordsDB = recordsDB;
            _credentialsWriter = credentialsWriter;

            // Matches the designer default; Init replaces it from the saved or runtime settings.
            numericUpDown_SSHPort.Value = 22;
            
            // Subscribing here means any list build or selection raised during Init already
            // reaches these handlers.
            ucSharedKeyChainCombo_SshCredentials.InitializingComboBoxItems += UcDefaultSshKeyChainCombo_InitializingComboBoxItems;
            this.ucSharedKeyChainCombo_SshCredentials.SelectedKeyChainChanged += DoSelectedKeyChainChanged;
            this.ucSharedKeyChainCombo_SshCredentials.SharedCredentialAdded += OnGpuDialogSharedCredentialAdded;

            var toolTip = new ToolTip();
            toolTip.SetToolTip(ucSharedKeyChainCombo_SshCredentials, "Shared credentials are managed through the monitor settings screen.");

            dataGridView_Hosts.CellContentClick += new DataGridViewCellEventHandler(DataGridView_CellContentClick);
            dataGridView_Hosts.EditingControlShowing += DataGridView_Hosts_EditingControlShowing;
            this.Resize += GpuSettingsForm_Resize;
            dataGridView_Hosts.Scroll += new ScrollEventHandler(DataGridView_Scroll);
            // Makes the last column by index fill the remaining width; the Resize handler repeats
            // this on each resize.
            ApplyColumnWidths();
            dataGridView_Hosts.CellPainting += DataGridView_Hosts_CellPainting;
            dataGridView_Hosts.DataError += DataGridView_DataError;

        }

        #endregion

        // loads default ssh credentials
        public void Init(GpuSettingsResult latestResult)
        {
            ucSharedKeyChainCombo_SshCredentials.Init(
                true,
                false,
                false, false,
                null,
                true, true); // allow new credentials

            // A null latestResult loads defaults and host rows from the saved GpuSettings;
            // otherwise the values of a previously returned GpuSettingsResult are shown.
            if (latestResult == null)
            {
                log.Debug("Initializing GpuSettingsDialog with default configuration.");
                InitializeDefaultsFromConfig();
                // GpuDataCollectionHosts is non-null here, because InitializeDefaultsFromConfig
                // has just replaced a null collection.
                PopulateGrid(_oldSettings.GpuDataCollectionHosts.Values.ToList());
            }
            else
            {
                ApplyRuntimeDefaults(latestResult);
                PopulateGrid(latestResult.Hosts);
            }
        }

        private void ApplyRuntimeDefaults(GpuSettingsResult result)
        {
            // A non-positive port falls back to 22, which keeps the value off the control's
            // minimum of 1. For example 0 shows 22, while 2222 shows 2222.
            numericUpDown_SSHPort.Value = result.DefaultSshPort > 0 ? result.DefaultSshPort : 22;
            // BindDefaultCredentialCombo resolves the key and selects the null entry when the key
            // is unknown.
            BindDefaultCredentialCombo(result.DefaultCredentials);
        }

        private void InitializeDefaultsFromConfig()
        {
            // A zero saved port is written back as 22 into the settings object, and the control
            // keeps its constructor value of 22; any other value is copied into the control.
            if (_oldSettings.DefaultGpuSSHPort == 0)
            {
                _oldSettings.DefaultGpuSSHPort = 22;
            }
            else
            {
                numericUpDown_SSHPort.Value = _oldSettings.DefaultGpuSSHPort;
            }

            // Without a saved default, the combo keeps whatever ucSharedKeyChainCombo.Init
            // selected.
            if (_oldSettings.DefaultGpuSSHCredentials != null)
                BindDefaultCredentialCombo(_oldSettings.DefaultGpuSSHCredentials);

            if (_oldSettings.GpuDataCollectionHosts == null)
            {
                _oldSettings.GpuDataCollectionHosts = new KeyedConfigurationCollection<GpuHostSettings>();
            }
        }

        /// <summary>
        /// Sets default SSH credential combo selection from a key chain item key.
        /// </summary>
        private void BindDefaultCredentialCombo(string credKey)
        {
            // Select the key chain item stored under this key.
            var keyChainItem = KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimaryByKey(credKey);
            // Looks in the share and primary key chains; a found item is selected and ends the
            // method.
            if (keyChainItem != null)
            {
                this.ucSharedKeyChainCombo_SshCredentials.SetSelectedObject(keyChainItem);
                return;
            }

            // Key not found: show the empty entry.
            if (nullEntry != null)
            {
                this.ucSharedKeyChainCombo_SshCredentials.SetSelectedObject(nullEntry);
            }
        }

        private void PopulateGrid(List<GpuHostSettings> savedHosts)
        {
            // Rows come only from discovered hosts, so saved hosts that are no longer discovered
            // get no row and are left out of the next Result.
            dataGridView_Hosts.Rows.Clear();

            // Get discovered hosts for this hypervisor
            List<GpuHostSettings> discoveredHosts = GetDiscoveredHosts();

            // Host names in savedHosts must be unique and non-null, since ToDictionary throws on a
            // duplicate or null key. A null list gives an empty map, so every row then takes the
            // defaults.
            var savedByName = savedHosts?.ToDictionary(x => x.HostName, x => x) 
                              ?? new Dictionary<string, GpuHostSettings>();

            if (discoveredHosts != null && discoveredHosts.Count > 0)
            {
                foreach (var host in discoveredHosts)
                {
                    int rowIndex = dataGridView_Hosts.Rows.Add();
                    var row = dataGridView_Hosts.Rows[rowIndex];

                    row.Cells["colHostName"].Value = host.HostName;
                    row.Cells["colIP"].Value = host.IP;

                    // Check if this host has saved settings
                    bool enable = savedByName.TryGetValue(host.HostName, out GpuHostSettings saved) ? saved.Enable : false;
                    // A discovered host without saved settings starts unchecked.
                    row.Cells["colEnable"].Value = enable;

                    // A saved host with a non-positive port gets 22, not the dialog default, while
                    // an unsaved host gets the current default. With the default at 2222, a saved
                    // host with port 0 shows 22 and a new host shows 2222.
                    int sshPort = savedByName.TryGetValue(host.HostName, out saved)
                        ? (saved.SshPort > 0 ? saved.SshPort : 22)
                        : (int)this.numericUpDown_SSHPort.Value;
                    row.Cells["colSshPort"].Value = sshPort;

                    // A saved host keeps its own key, even a null one; an unsaved host takes the
                    // selected default's key.
                    string rowCredKey = savedByName.TryGetValue(host.HostName, out saved)
                        ? saved.SshCredentials
                        : this.ucSharedKeyChainCombo_SshCredentials.GetSelectedKeyChainItem()?.Key;

                    string credentialName = ResolveCredentialDisplayName(rowCredKey);
                    // When the key does not resolve to a friendly name, the row falls back to the
                    // default credential; if that fails too, the cell stays empty and Tag is null.
                    if (string.IsNullOrEmpty(credentialName))
                    {
                        rowCredKey = this.ucSharedKeyChainCombo_SshCredentials.GetSelectedKeyChainItem()?.Key;
                        credentialName = ResolveCredentialDisplayName(rowCredKey);
                    }
                    row.Cells["colSshCreds"].Value = credentialName;

                    // Store the credential key in the row's Tag property if credentials exist
                    row.Tag = string.IsNullOrEmpty(credentialName) ? null : rowCredKey;
                }
            }
        }

        private string ResolveCredentialDisplayName(string credKey)
        {
            // Returns an empty string rather than null for a missing key or an unknown item, so
            // callers test with IsNullOrEmpty.
            if (string.IsNullOrEmpty(credKey)) return string.Empty;
            var item = KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimaryByKey(credKey);
            return item?.FriendlyName ?? string.Empty;
        }
        
        private List<GpuHostSettings> GetDiscoveredHosts()
        {
            // The returned list is never null; it is empty when there is no config, no records DB,
            // no Hosts table or no hypervisor GUID.
            List<GpuHostSettings> hosts = new List<GpuHostSettings>();
            
                if (config == null || _recordsDB == null)
                    return hosts;

                var tableRecords = _recordsDB.GetTableRecords("Hosts");
                if (tableRecords == null)
                    return hosts;

                string hypervisorGuid = config.ObjectGuid;
                if (string.IsNullOrEmpty(hypervisorGuid))
                    return hosts;
                
                // Filter hosts that belong to this hypervisor
                foreach (var record in tableRecords.Values)
                {
                    if (record == null) continue;
                    
                var hostRecord = record;
                var connectionId = hostRecord.GetConnectionId();
                
                // This is an ordinal string compare against Guid.ToString(), which gives the
                // lowercase hyphenated form, so ObjectGuid has to be stored in that form to match.
                if (connectionId != Guid.Empty && connectionId.ToString() == hypervisorGuid)
                {
                    // IP comes from the record's ManagementIP property; port, credential and
                    // Enable are left at their defaults and are filled per row by PopulateGrid.
                    hosts.Add(new GpuHostSettings
                    {
                        HostName = hostRecord.NameColumn,
                        IP = hostRecord.GetPropertyData<string>("ManagementIP")
                    });
                }
            }
            return hosts;
        }

        /// <summary>
        /// Runs each time a cell enters edit mode; only the Port column's TextBox gets the key
        /// filter.
        /// </summary>
        private void DataGridView_Hosts_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Subscribe to TextBox.KeyPress when editing the SSH port column
            if (dataGridView_Hosts.CurrentCell.ColumnIndex == dataGridView_Hosts.Columns["colSshPort"].Index)
            {
                TextBox tb = e.Control as TextBox;
                if (tb != null)
                {
                    // Make sure we don't subscribe multiple times
                    tb.KeyPress -= Port_KeyPress;
                    tb.KeyPress += Port_KeyPress;
                }
            }
        }

        /// <summary>
        /// Setting Handled drops the keystroke, so only digits and control characters reach the
        /// cell; typing '2','2','2','2' builds 2222.
        /// </summary>
        private void Port_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Allow control codes like Backspace
            if (char.IsControl(e.KeyChar))
                return;

            // Block non-digit characters
            if (!char.IsDigit(e.KeyChar))
                e.Handled = true;
        }

        // Handles the Edit and Validate buttons of the hosts grid
        private async void DataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Being async void, this handler must not let the test throw; the catch below logs and
            // shows any error instead.
            DataGridViewRow rowLocal = null;
            // Header clicks have RowIndex -1 and are ignored.
            if (e.RowIndex < 0)
                return;

            rowLocal = dataGridView_Hosts.Rows[e.RowIndex];

            // Columns are matched by Name, so when the user reorders columns the same handler
            // still runs.
            if (dataGridView_Hosts.Columns[e.ColumnIndex].Name == "colEditCreds")
            {
                EditRowCredentials(rowLocal);
                return;
            }

            if (dataGridView_Hosts.Columns[e.ColumnIndex].Name == "colTestConn")
            {
                // Disable UI during test
                dataGridView_Hosts.Enabled = false;

                try
                {
                    // The grid stays disabled across the await, so no second test or edit starts
                    // from it until this one ends; the result is also stored in
                    // testConnectionResults.
                    bool connectionSuccessLocal = await TestAndRecordConnectionForRowAsync(rowLocal);
                    MessageBox.Show(
                        connectionSuccessLocal ? "Connection successful!" : "Connection failed!",
                        "Test Connection",
                        MessageBoxButtons.OK,
                        connectionSuccessLocal ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                }
                catch (Exception ex)
                {
                    log.Error($"Error testing connection: {ex.Message}", ex);
                    MessageBox.Show($"Error testing connection: {ex.Message}", "Test Connection",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    dataGridView_Hosts.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Opens per-row SSH credential chooser; consumes any new creds added through the dialog.
        /// Row Tag holds the key chain item key (see PopulateGrid and BtnOk).
        /// </summary>
        private void EditRowCredentials(DataGridViewRow rowToEdit)
        {
            // Tag may be null when the row had no resolvable credential; the chooser then opens
            // with no current key.
            string currentCredKey = rowToEdit.Tag as string;

            using (var dialog = new ChooseCredentialsDialog("Select SSH Credentials",
                "Please select SSH credentials from the list below.", currentCredKey,
                false, true))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    var selectedCred = dialog.SelectedItem;
                    if (selectedCred != null)
                    {
                        // Only a confirmed, non-null selection changes the row; Cancel leaves Tag
                        // and the cell as they were.
                        rowToEdit.Tag = selectedCred.Key;
                        rowToEdit.Cells["colSshCreds"].Value = selectedCred.FriendlyName;
                    }
                }
                // Whether the row assignment was confirmed or not, collect any new shared credentials
                // the user created inside the dialog.
                foreach (var newCred in dialog.NewSharedCredentials)
                {
                    // Same Key check as the combo handler, so a credential that arrives through
                    // both paths is synced once.
                    if (!_newCredentialsItems.Any(existing => existing.Key == newCred.Key))
                    {
                        _newCredentialsItems.Add(newCred);
                    }
                }
            }
        }

        // Tests the connection for a row and records the result for its host
        private async Task<bool> TestAndRecordConnectionForRowAsync(DataGridViewRow rowToTest)
        {
            bool resultOk = await TestConnectionForRowAsync(rowToTest);
            string hostNameTested = rowToTest.Cells["colHostName"].Value?.ToString();
            // Indexer assignment replaces an earlier result for the same host.
            testConnectionResults[hostNameTested] = resultOk;
            return resultOk;
        }

        // Tests the SSH connection for a single grid row
        private async Task<bool> TestConnectionForRowAsync(DataGridViewRow rowToTest)
        {
            string hostNameToTest = rowToTest.Cells["colHostName"].Value?.ToString();
            string ipAddressToTest = rowToTest.Cells["colIP"].Value?.ToString();
            // A null port cell falls back to the default, while a non-numeric string makes
            // Convert.ToInt32 throw FormatException, which the caller's catch reports.
            int sshPortToTest = Convert.ToInt32(rowToTest.Cells["colSshPort"].Value ?? numericUpDown_SSHPort.Value);
            // The row's Tag, not the displayed name, selects the credential.
            string selectedCredKey = rowToTest.Tag as string;

            bool resultOk = await RunConnectionValidationAsync(hostNameToTest, ipAddressToTest, sshPortToTest, selectedCredKey);
            return resultOk;
        }

        /// <summary>
        /// Runs in this order: validate the default selection, test every enabled row, build the
        /// host list, build Result, sync new credentials, then close with OK. Any exception that no
        /// inner block catches is logged and shown, and the dialog stays open.
        /// </summary>
        private async void BtnOk_ButtonClick(object sender, EventArgs eventArgs)
        {
            try
            {
                if (!IsValid(out string errorMsg))
                {
                    log.Info(errorMsg);
                    MessageBox.Show(errorMsg, "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The buttons are disabled while the tests run, so OK and Cancel cannot be pressed
                // during the awaits.
                Cursor prevCursor = Cursor.Current;

                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    this.UseWaitCursor = true;
                    this.btnOK.Enabled = false;
                    this.btnCancel.Enabled = false;

                    // DoEvents lets the wait cursor and the disabled buttons paint before the
                    // tests start.
                    Application.DoEvents();


                    // Ask the user whether to finish anyways since not all connections were verified successfully
                    if (!await TestCheckOnAllHosts())
                    {
                        log.Info("at least one connection error");
                        var ans = MessageBox.Show("At least 1 connection failure, are you sure you want to proceed?",
                            "Validation Error", MessageBoxButtons.YesNo);
                        // Returning inside try still runs finally, so the cursor and buttons are
                        // restored and the dialog stays open with Result not set.
                        if (ans == DialogResult.No)
                            return; // Abort BtnOk so the user can fix the config
                    }
                }
                finally
                {
                    Cursor.Current = prevCursor;
                    this.UseWaitCursor = false;
                    this.btnOK.Enabled = true;
                    this.btnCancel.Enabled = true;
                }

                var hostSettings = new List<GpuHostSettings>();
                foreach (DataGridViewRow rowRef in dataGridView_Hosts.Rows)
                {
                    // Unchecked rows are left out entirely, so their port and credential are not
                    // saved.
                    if (!Convert.ToBoolean(rowRef.Cells["colEnable"].Value)) continue;
                    string hostName = rowRef.Cells["colHostName"].Value?.ToString();
                    // TestConnectionSuccess reads the results that TestCheckOnAllHosts has just
                    // written, so each saved host records whether its test during this OK passed.
                    hostSettings.Add(new GpuHostSettings
                    {
                        HostName = hostName,
                        IP = rowRef.Cells["colIP"].Value?.ToString(),
                        SshPort = Convert.ToInt32(rowRef.Cells["colSshPort"].Value ?? numericUpDown_SSHPort.Value),
                        Enable = true,
                        SshCredentials = rowRef.Tag as string,
                        TestConnectionSuccess = testConnectionResults.TryGetValue(hostName, out bool ok) && ok
                    });
                }

                // Read again after the tests; a null here stops before Result is set.
                var selected = ucSharedKeyChainCombo_SshCredentials.GetSelectedKeyChainItem();
                if (selected == null)
                {
                    log.Error("SSH credentials became null after validation");
                    MessageBox.Show("SSH credentials must be selected.", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                Result = new GpuSettingsResult
                {
                    DefaultCredentials = selected.Key,
                    DefaultSshPort = (int)numericUpDown_SSHPort.Value,
                    Hosts = hostSettings
                };

                // The sync runs after Result is set; if it fails, the user only gets a warning and
                // the dialog still closes with OK.
                if (_credentialsWriter != null && _newCredentialsItems.Count > 0)
                {
                    try
                    {
                        this.btnOK.Enabled = false;
                        this.btnCancel.Enabled = false;
                        await _credentialsWriter.UpdateCredentials(_newCredentialsItems);
                    }
                    catch (Exception error)
                    {
                        log.Error("Failed to sync new shared SSH credentials to monitor", error);
                        MessageBox.Show(
                            "Credentials were saved but could not be synced to the monitor automatically.\nPlease import credentials manually in the monitor.",
                            "Credential Sync Warning",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                    finally
                    {
                        this.btnOK.Enabled = true;
                        this.btnCancel.Enabled = true;
                    }
                }
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                log.Error("Error during GpuSettingsDialog processing", ex);
                MessageBox.Show(
                    string.Concat("An error occurred while saving settings: ", ex.Message),
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private bool IsValid(out string error)
        {
            error = string.Empty;

            var selected = this.ucSharedKeyChainCombo_SshCredentials.GetSelectedKeyChainItem();
            // A missing selection marks the combo red through SetError and blocks OK.
            if (selected == null)
            {
                error = "SSH credentials must be selected.";
                SetError(error);
                return false;
            }

            if (this.numericUpDown_SSHPort.Value <= 0 || this.numericUpDown_SSHPort.Value > 65535)
            {
                error = "SSH port must be between 1 and 65535.";
            }

            SetError(null);

            return true;
        }

        private void GpuSettingsForm_Resize(object sender, EventArgs e)
        {
            ApplyColumnWidths();
        }

        /// <summary>
        /// The last column by index fills the remaining width and all others keep fixed widths;
        /// with the seven designer columns, index 6 (Validate) fills.
        /// </summary>
        private void ApplyColumnWidths()
        {
            if (dataGridView_Hosts.Columns.Count > 0)
            {
                for (int i = 0; i < dataGridView_Hosts.Columns.Count; i++)
                {
                    if (i == dataGridView_Hosts.Columns.Count - 1)
                    {
                        dataGridView_Hosts.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    }
                    else
                    {
                        dataGridView_Hosts.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    }
                }
            }
        }

        private void DataGridView_Hosts_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
        }

        // Draws the Validate and Edit images in their button columns
        private void DataGridView_Hosts_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // The bitmaps come from the ucDorveTiaDomainCredentials resources; GetObject returns
            // null for a missing name, and PaintCellImage then paints only the background.
            ResourceManager resources = new ResourceManager(typeof(ucDorveTiaDomainCredentials));
            Bitmap validateImage = (Bitmap)resources.GetObject("ValidateColumn.Image", CultureInfo.InvariantCulture);
            Bitmap editImage = (Bitmap)resources.GetObject("Edit.Image", CultureInfo.InvariantCulture);

            // Header cells (RowIndex -1) keep the default painting; Handled stops the grid from
            // drawing the button's own look over the image.
            if (dataGridView_Hosts.Columns[e.ColumnIndex].Name == "colTestConn" && e.RowIndex >= 0)
            {
                PaintCellImage(e, validateImage);
                e.Handled = true;
                return;
            }

            if (dataGridView_Hosts.Columns[e.ColumnIndex].Name == "colEditCreds" && e.RowIndex >= 0)
            {
                PaintCellImage(e, editImage);
                e.Handled = true;
            }
        }

        private void PaintCellImage(DataGridViewCellPaintingEventArgs e, Bitmap image)
        {
            e.PaintBackground(e.CellBounds, true);

            if (image != null)
            {
                // Centers the image. For a 60x22 cell at Left 400 and a 16x16 image, x = 400 +
                // (60-16)/2 = 422 and y = Top + 3; integer division rounds down.
                int x = e.CellBounds.Left + (e.CellBounds.Width - image.Width) / 2;
                int y = e.CellBounds.Top + (e.CellBounds.Height - image.Height) / 2;
                e.Graphics.DrawImage(image, x, y, image.Width, image.Height);
            }
        }

        private void DataGridView_Scroll(object sender, ScrollEventArgs e)
        {
        }
        
        private void DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Prevent the default error display
            e.ThrowException = false;
        }

        /// <summary>
        /// Handles the click event of the "Enable All" button.
        /// Marks all rows as enabled.
        /// </summary>
        private void EnableAllRows(object sender, System.EventArgs e)
        {
            // Only ticks the boxes; the port and credential already in each row are kept.
            foreach (DataGridViewRow row in this.dataGridView_Hosts.Rows)
            {
                row.Cells["colEnable"].Value = true;
            }
        }

        private async Task<bool> RunConnectionValidationAsync(string hostName, string ip, int sshPort, string credentialKey)
        {
            // Returns false without connecting when the key is empty or unknown, so such hosts
            // count as failures in TestCheckOnAllHosts.
            if (string.IsNullOrEmpty(credentialKey))
            {
                log.Warn($"Cannot test connection to {hostName}: no SSH credential key available.");
                return false;
            }

            KeyChainItem credItem = KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimaryByKey(credentialKey);
            if (credItem == null)
            {
                log.Warn($"SSH credentials not found for key: {credentialKey}");
                return false;
            }

            // Host is set from the host name argument; the port and the key chain item's user name
            // and clear-text password complete the settings.
            var collectorApi = new NvidiaGpuDataCollectorApi(new ConnectionSettings()
            {
                Host = hostName,
                Port = sshPort,
                Password = credItem.getClearTextPassword() ,
                Username = credItem.UserName,
            });
            // The boolean from ValidateConnection is the row's result; an exception propagates to
            // the awaiting caller, either the click handler or the OK handler's outer catch.
            return await collectorApi.ValidateConnection();
        }

        private async Task<bool> TestCheckOnAllHosts()
        {
            var badEntries = 0;
            // Tests enabled rows one after another, not in parallel, and keeps going after a
            // failure, so every enabled host gets a fresh result.
            foreach (DataGridViewRow rowLoc in this.dataGridView_Hosts.Rows)
            {
                var hostNameLoc = rowLoc.Cells["colHostName"].Value?.ToString();
                if (!Convert.ToBoolean(rowLoc.Cells["colEnable"].Value)) continue;
                var isSuccess = await TestConnectionForRowAsync(rowLoc);
                if(testConnectionResults.ContainsKey(hostNameLoc))
                    testConnectionResults[hostNameLoc] = isSuccess;
                else
                    testConnectionResults.Add(hostNameLoc, isSuccess);
                if(!isSuccess)
                {
                    badEntries++;
                }
            }

            // True only when no enabled row failed; with no enabled rows it returns true.
            return badEntries == 0;
        }

        private void BtnCancel_Click(object sender, EventArgs eventArgs)
        {
            // Cancel leaves Result unset and does not sync any collected credentials.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls in code. The column Names set here are the strings every handler
        /// uses to look up cells, and the port control's 1–65535 range is enforced here.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle gridCellStyle = new DataGridViewCellStyle();
            this.lblSSHCreds = new Label();
            this.ucSharedKeyChainCombo_SshCredentials = new ucSharedKeyChainCombo();
            this.lblSSHPort = new Label();
            this.numericUpDown_SSHPort = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.dataGridView_Hosts = new DataGridView();
            this.colHostName = new DataGridViewTextBoxColumn();
            this.colIP = new DataGridViewTextBoxColumn();
            this.colEnable = new DataGridViewCheckBoxColumn();
            this.colSshPort = new DataGridViewTextBoxColumn();
            this.colSshCreds = new DataGridViewTextBoxColumn();
            this.colEditCreds = new DataGridViewButtonColumn();
            this.colTestConn = new DataGridViewButtonColumn();
            this.panelHosts = new Panel();
            this.btnEnableAll = new Button();
            ((ISupportInitialize)this.numericUpDown_SSHPort).BeginInit();
            ((ISupportInitialize)this.dataGridView_Hosts).BeginInit();
            this.panelHosts.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSSHCreds
            // 
            this.lblSSHCreds.AutoSize = true;
            this.lblSSHCreds.Location = new Point(20, 20);
            this.lblSSHCreds.Name = "lblSshCredentials";
            this.lblSSHCreds.Size = new Size(124, 13);
            this.lblSSHCreds.TabIndex = 0;
            this.lblSSHCreds.Text = "Default SSH Credentials:";
            // 
            // ucSharedKeyChainCombo_SshCredentials
            // 
            this.ucSharedKeyChainCombo_SshCredentials.AllowAddNew = true;
            this.ucSharedKeyChainCombo_SshCredentials.AllowCurrentUser = false;
            this.ucSharedKeyChainCombo_SshCredentials.FriendlyNameSuggested = null;
            this.ucSharedKeyChainCombo_SshCredentials.IsSelectLocalCompuer = false;
            this.ucSharedKeyChainCombo_SshCredentials.Location = new Point(150, 17);
            this.ucSharedKeyChainCombo_SshCredentials.Name = "ucSshKeyChainCombo";
            this.ucSharedKeyChainCombo_SshCredentials.Size = new Size(200, 23);
            this.ucSharedKeyChainCombo_SshCredentials.TabIndex = 1;
            // 
            // lblSSHPort
            // 
            this.lblSSHPort.AutoSize = true;
            this.lblSSHPort.Location = new Point(20, 55);
            this.lblSSHPort.Name = "lblSshPort";
            this.lblSSHPort.Size = new Size(91, 13);
            this.lblSSHPort.TabIndex = 2;
            this.lblSSHPort.Text = "Default SSH Port:";
            // 
            // numericUpDown_SSHPort
            // 
            this.numericUpDown_SSHPort.Location = new Point(150, 53);
            this.numericUpDown_SSHPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDown_SSHPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_SSHPort.Name = "numSshPort";
            this.numericUpDown_SSHPort.Size = new Size(80, 20);
            this.numericUpDown_SSHPort.TabIndex = 3;
            this.numericUpDown_SSHPort.Value = new decimal(new int[] { 22, 0, 0, 0 });
            this.numericUpDown_SSHPort.ValueChanged += new EventHandler(this.UpdateSSHPortForRows);
            // 
            // btnEnableAll
            // 
            this.btnEnableAll.Location = new Point(240, 51);
            this.btnEnableAll.Name = "btnEnableAll";
            this.btnEnableAll.Size = new Size(110, 23);
            this.btnEnableAll.TabIndex = 4;
            this.btnEnableAll.Text = "Enable All";
            this.btnEnableAll.UseVisualStyleBackColor = true;
            this.btnEnableAll.Click += new EventHandler(this.EnableAllRows);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(536, 313);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.BtnOk_ButtonClick);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(617, 313);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.BtnCancel_Click);
            // 
            // dataGridView_Hosts
            // 
            this.dataGridView_Hosts.AllowUserToAddRows = false;
            this.dataGridView_Hosts.AllowUserToDeleteRows = false;
            this.dataGridView_Hosts.AllowUserToOrderColumns = true;
            this.dataGridView_Hosts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridView_Hosts.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            this.dataGridView_Hosts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_Hosts.Columns.AddRange(new DataGridViewColumn[] {
                this.colHostName,
                this.colIP,
                this.colEnable,
                this.colSshPort,
                this.colSshCreds,
                this.colEditCreds,
                this.colTestConn});
            gridCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            gridCellStyle.BackColor = SystemColors.Window;
            gridCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            gridCellStyle.ForeColor = Color.Black;
            gridCellStyle.SelectionBackColor = SystemColors.Window;
            gridCellStyle.SelectionForeColor = SystemColors.ControlText;
            gridCellStyle.WrapMode = DataGridViewTriState.False;
            this.dataGridView_Hosts.DefaultCellStyle = gridCellStyle;
            this.dataGridView_Hosts.Location = new Point(0, 0);
            this.dataGridView_Hosts.MultiSelect = false;
            this.dataGridView_Hosts.Name = "dgvHosts";
            this.dataGridView_Hosts.RowHeadersVisible = false;
            this.dataGridView_Hosts.RowHeadersWidth = 4;
            this.dataGridView_Hosts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_Hosts.Size = new Size(669, 218);
            this.dataGridView_Hosts.TabIndex = 8;
            // 
            // colHostName
            // 
            this.colHostName.HeaderText = "Host";
            this.colHostName.Name = "colHostName";
            this.colHostName.ReadOnly = true;
            // 
            // colIP
            // 
            this.colIP.HeaderText = "IP";
            this.colIP.Name = "colIP";
            this.colIP.ReadOnly = true;
            // 
            // colEnable
            // 
            this.colEnable.HeaderText = "Enable";
            this.colEnable.Name = "colEnable";
            // 
            // colSshPort
            // 
            this.colSshPort.HeaderText = "Port";
            this.colSshPort.Name = "colSshPort";
            // 
            // colSshCreds
            // 
            this.colSshCreds.HeaderText = "Credentials";
            this.colSshCreds.Name = "colSshCreds";
            this.colSshCreds.ReadOnly = true;
            // 
            // colEditCreds
            // 
            this.colEditCreds.HeaderText = "Edit";
            this.colEditCreds.Name = "colEditCreds";
            this.colEditCreds.Text = "Edit";
            this.colEditCreds.UseColumnTextForButtonValue = true;
            this.colEditCreds.Width = 60;
            // 
            // colTestConn
            // 
            this.colTestConn.FlatStyle = FlatStyle.Flat;
            this.colTestConn.HeaderText = "Validate";
            this.colTestConn.Name = "colTestConn";
            this.colTestConn.Text = "";
            this.colTestConn.Width = 60;
            // 
            // panelHosts
            // 
            this.panelHosts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelHosts.Controls.Add(this.dataGridView_Hosts);
            this.panelHosts.Location = new Point(23, 89);
            this.panelHosts.Name = "panelDgvHosts";
            this.panelHosts.Size = new Size(669, 218);
            this.panelHosts.TabIndex = 100;
            // 
            // GpuSettingsDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(707, 353);
            this.Controls.Add(this.btnEnableAll);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.numericUpDown_SSHPort);
            this.Controls.Add(this.lblSSHPort);
            this.Controls.Add(this.ucSharedKeyChainCombo_SshCredentials);
            this.Controls.Add(this.lblSSHCreds);
            this.Controls.Add(this.panelHosts);
            this.DoubleBuffered = true;
            this.Icon = Properties.Resources.Zalrivio;
            this.Name = "GpuSettingsDialog";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "GPU Data Collection Settings";
            ((ISupportInitialize)this.numericUpDown_SSHPort).EndInit();
            ((ISupportInitialize)this.dataGridView_Hosts).EndInit();
            this.panelHosts.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
