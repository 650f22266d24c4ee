/*
 * Drives a dialog for creating or editing an EUC environment connection of one of three kinds:
 * Citrix Virtual Apps and Desktops (XD), VMware Horizon or ObviNex. Each public entry point
 * (InitCreateNew, InitEditMode, InitHorizonEnvEditMode) calls Init. Init stores the original
 * configuration, builds the working connection item and fills the environment-type combo; in edit
 * mode it also loads the saved URL, credentials, UAG and failover data into the controls. Choosing
 * a type reruns UpdatePlatformSettings, which rewrites labels, port, folder type and the
 * visibility of the UAG, proxy and failover rows. Test buttons copy the form's URL, account and
 * name into the working connection before a test run starts. The constructor reads a registry
 * value that sets the pod auto-discovery timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using CalnoRix.Common;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using paConsole.UI.Wizards;
using paCommon.Core;
using paClient.Core;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client.Folders;
using Microsoft.Win32;
using ZalriVio.Common.Enums;
using paConsole.UI.XenDesktop.UAG;
using CalnoRix.Controls.Credentials;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using paConsole.UI.Hypervisors;

namespace paConsole.UI.XenDesktop
{
    public partial class EucEnvironmentSettingsDialog : ExtensionSettingsDialog
    {
        #region user feedback

        /// <summary>
        /// Text for a name that clashes with a reserved folder name; the other messages here cover
        /// duplicate environments, pods and connection server URLs, with variants for when
        /// permissions hide the clashing item.
        /// </summary>
        private const string SITE_NAME_EXIST_FOR_CITRIX = "This is a reserved folder name, please use a different environment name.";
        private const string SITE_NAME_EXIST_FOR_EUC = "An EUC Environment with the same name already exists.";
        private const string SITE_NAME_EXIST_FOR_HORIZON = "A Horizon Environment with the same pod already exists.";
        private const string POD_NAME_EXIST_FOR_HORIZON = "A Connection Server with the same URL already exists.";
        private const string FAILED_TO_INIT_UUID = "Failed to initialize UUID for Connection.";

        private const string SITE_NAME_EXIST_FOR_EUC_WITHOUT_PERMISSION = "An EUC Environment with the same name already exists but you do not have sufficient premissions to view it.";
        private const string SITE_NAME_EXIST_FOR_HORIZON_WITHOUT_PERMISSION = "A Horizon Environment with the same pod already exists but you do not have sufficient premissions to view it.";
        private const string POD_NAME_EXIST_FOR_HORIZON_WITHOUT_PERMISSION = "A Connection Server with the same URL already exists but you do not have sufficient premissions to view it.";           
        
        private const string NO_SITE_NAME = "You must enter a valid name.";

        private const string STATUS_ADDED = "Added";
        private const string STATUS_MISSING = "Missing";
        private const string STATUS_ERROR = "Error";

        #endregion

        /// <summary>
        /// Null in create mode; in edit mode, the configuration object passed to Init, used as the
        /// reference for credential warnings and for filling the credential combos.
        /// </summary>
        private CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem _originalConnection = null;

        /// <summary>
        /// The item the dialog edits, returned by CreateConnectionItem and replaced on every Init
        /// call; test and platform code write the form's values into it, and Init makes it the only
        /// entry in EUCConnections.
        /// </summary>
        private CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem _connection = null; //current connection

        /// <summary>
        /// Set to true only at the end of LoadEditModeSettings, after the saved values have been
        /// pushed into the controls.
        /// </summary>
        private bool _isEditInitialized = false;

        /// <summary>
        /// Follows the environment-type combo; NA when the selected item is not an environment type
        /// entry.
        /// </summary>
        private ZalriVio.Common.Enums.ExtensionTypes _platform;

        private CalnoRix.ZalriVio.Client.Extensions.IConnectionNamingService _connectionNamingService; 

        private readonly List<cuXDSiteConnectionItem> _eucConnections;

        /// <summary>
        /// InitHorizonEnvEditMode fills this using each connection's ID as the key.
        /// </summary>
        private Dictionary<string, HorizonPodDisplayData> _podDisplayList; //key is Display Name

        private int _podCount = 0;

        private HorizonPodDisplayData _lastPod = null;

        private HorizonPodDisplayData _currentPod = null;

        private bool _isDiscoveringPods = false;

        private bool _isLoadingPods = false;

        private bool _isTestingPods = false;

        private List<HorizonPodDisplayData> _discoveredPods;

        /// <summary>
        /// Seconds; LoadSettingsFromRegistry overwrites it in the constructor with a registry value
        /// in 3–180 or with the 30-second default.
        /// </summary>
        private int _podAutoDiscoveryTimeout = 30;
        
        private bool _podsChanged = false;

        private Dictionary<string, HypervisorConnectionSetup> _uagConnectionSetups; //<uuid, setup>
        
        private readonly Dictionary<string, HypervisorConnectionSetup> pendingTestingItems = new Dictionary<string, HypervisorConnectionSetup>(); //<ObjectGuid, setup> under test

        private string _lastPodError = null;

        private int? _selectedPodIndex = null;

        private NullKeyChainItem _nullUagKeyChain = null;

        /// <summary>
        /// Every instance gets the same fixed GUID, so the value identifies this dialog type rather
        /// than one open window.
        /// </summary>
        private readonly Guid _dialogId;
        #region Designer fields

        private System.ComponentModel.IContainer components;
        private ucSharedKeyChainCombo cmbEucCredentials;
        private TextBoxX txtName;
        private TextBoxX txtUrl;
        private LabelX lblCredentials;
        private LabelX lblName;
        private LabelX lblUrl;
        private System.Windows.Forms.ImageList imageList;
        private StyleManagerAmbient styleManagerAmbient;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.TableLayoutPanel tlpSettings;
        private LabelX lblPort;
        private System.Windows.Forms.CheckBox chkUseUag;
        private LabelX lblUagCredentials;
        private ucSharedKeyChainCombo cmbUagCredentials;
        private SuperTabControl tabControl;
        private SuperTabControlPanel tabPanelDataCollectors;
        private SuperTabItem tabDataCollectors;
        private SuperTabControlPanel tabPanelFailover;
        private SuperTabItem tabFailover;
        private System.Windows.Forms.Panel pnlDataCollectorsTab;
        private System.Windows.Forms.Panel pnlFailoverTab;
        private DevComponents.DotNetBar.Validator.Highlighter highlighter;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.ErrorProvider warningProvider;
        private System.Windows.Forms.Panel pnlHeader;
        private paConsole.UI.Dialogs.GalriRa.ucLabelHeader headerLabel;
        private System.Windows.Forms.Panel pnlDataCollectors;
        private System.Windows.Forms.NumericUpDown numPort;
        private SuperTabControlPanel tabPanelUag;
        private SuperTabItem tabUag;
        private System.Windows.Forms.Panel pnlUagTab;
        private UagGatewayListControl uagGatewayList;
        private System.Windows.Forms.Panel pnlUagFooter;
        private ButtonX btnUag;
        private SplitContainer splitDataCollectors;
        private SplitContainer splitFailover;
        private SplitContainer splitUag;
        private System.Windows.Forms.Panel pnlUagHeader;
        private LabelX lblUagDescription;
        private LabelX lblDataCollectorsDescription;
        private paConsole.UI.Hypervisors.HypervisorConnectionAlternativesControl connectionAlternatives;
        private System.Windows.Forms.Panel pnlFailoverButtons;
        private ButtonX btnMoveUp;
        private ButtonX btnMoveDown;
        private LabelX lblFailoverDescription;
        private FailoverListControl failoverList;
        private System.Windows.Forms.Panel pnlFailoverHeader;
        private System.Windows.Forms.Panel pnlVirtualAppsSettings;
        private System.Windows.Forms.Panel pnlRequirements;
        private System.Windows.Forms.LinkLabel lnkRequirements;
        private System.Windows.Forms.Label lblRequirements;
        private System.Windows.Forms.LinkLabel lnkHelp;
        private System.Windows.Forms.Label lblHelp;
        private LabelX lblEnvironmentType;
        private LabelX lblSite;
        private LabelX lblAdvanced;
        private System.Windows.Forms.ComboBox cmbEnvironmentType;
        private SpecialSitesComboBoxForExtensions cmbSites;
        private System.Windows.Forms.GroupBox grpAdvanced;
        private LabelX lblProxy;
        private System.Windows.Forms.Panel pnlProxy;
        private TextBoxX txtProxy;
        private ButtonX btnOptions;
        private System.Windows.Forms.Panel pnlButtons;
        private ButtonX btnSync;
        private ButtonX btnProxySettings;
        private System.Windows.Forms.Panel pnlPods;
        private System.Windows.Forms.ComboBox cmbConnectVia;
        private System.Windows.Forms.CheckBox chkAutoDiscovery;
        private System.Windows.Forms.Panel pnlProgress;
        private DevComponents.DotNetBar.Controls.CircularProgress progress;
        private ButtonX btnOk;
        private ButtonX btnCancel;
#endregion

        /// <summary>
        /// Path under HKEY_LOCAL_MACHINE read by LoadSettingsFromRegistry;
        /// POD_AUTO_DISCOVERY_TIMEOUT is the value name inside it.
        /// </summary>
        private const string CONSOLE_CONFIG_REG_KEY = @"SOFTWARE\CalnoRix\ZalriVio\Console\Horizon";
        private const string POD_AUTO_DISCOVERY_TIMEOUT = "PodAutoDiscoveryTimeout";
        private const int DEFAULT_POD_AUTO_DISCOVERY_TIMEOUT_SECONDS = 30;
        private const string CITRIX_CUSTOMER_ID_IS_INVALID = "Customer ID or Credentials are invalid";
        private const string CITRIX_PROXY_USERNAME_OR_PASSWORD_ARE_INVALID = "The proxy server credentials are invalid";
        private const string CITRIX_PROXY_SERVER_ADDRESS_IS_INVALID = "The proxy server address is invalid";
        /// <summary>
        /// Assigned to ErrorProvider.BlinkRate, which counts milliseconds, so XD and Horizon error
        /// icons blink every 250 ms.
        /// </summary>
        private const int SECONDS_IN_RED = 250;
        /// <summary>
        /// Used as the collapsed height of the proxy row in UpdateProxySettings, so the row takes
        /// no space when hidden.
        /// </summary>
        private const int SHOW_CLOUD_USERNAME_PASSW = 0;
        /// <summary>
        /// Heights for row 9 of the settings table; the taller value applies only while XD shows
        /// the virtual apps panel.
        /// </summary>
        const float RowHeight_WithSecondUserNameLabel = 50F;
        const float RowHeight_WithoutSecondUserNameLabel = 32F;

        /// <summary>
        /// Returns the list itself, not a copy; Init clears it and adds the current connection as
        /// its only entry.
        /// </summary>
        public List<cuXDSiteConnectionItem> EUCConnections
        {
            get { return _eucConnections; }
        }

        public Dictionary<string, HorizonPodDisplayData> PodDisplayList
        {
            get { return _podDisplayList; }
            private set { _podDisplayList = value; }
        }

        public EucEnvironmentSettingsDialog()
        {
            // The collections are created before control events are wired. The registry timeout is
            // read last, so the debug log records the value actually in effect.
            _dialogId = new Guid("BAA2A4B3-7842-4D67-92CB-F62CE9A9056B");
            MP = new List<(cuXDSiteConnectionItem, cuXDSiteConnectionItem)>();
            _uagConnectionSetups = new Dictionary<string, HypervisorConnectionSetup>();

            BQ();
            _eucConnections = new List<cuXDSiteConnectionItem>(); // List of EUC connections
            PodDisplayList = new Dictionary<string, HorizonPodDisplayData>(); // List of Horizon connections


            // Events from the data-collector list, both credential combos and the UAG gateway list
            // are routed to this dialog's handlers; each is subscribed once, here.
            connectionAlternatives.TestButtonClick += new EventHandler(OnTestButtonClick);
            connectionAlternatives.LastConnectionAlternativeRemoved += OnLastConnectionAlternativeRemoved;
            connectionAlternatives.FirstConnectionAlternativeAdded += OnFirstConnectionAlternativeAdded;

            cmbEucCredentials.InitializingComboBoxItems += OnEucCredsInitComboBox;
            cmbEucCredentials.SelectedKeyChainChanged += OnEucKeyChainChanged;

            cmbUagCredentials.InitializingComboBoxItems += OnUagCredsInitComboBox;
            cmbUagCredentials.SelectedKeyChainChanged += OnUagKeyChainChanged;

            uagGatewayList.FetchUagsButtonClicked += BI;
            uagGatewayList.TestButtonClicked += OnUagTestButtonClicked;
            // Both fonts copy txtName's family and size and differ only in style: italic for Z,
            // regular for I.
            Z = new Font(txtName.Font.FontFamily, txtName.Font.Size, FontStyle.Italic);
            I = new Font(txtName.Font.FontFamily, txtName.Font.Size, FontStyle.Regular);

            pnlPods.Visible = false;

            LoadSettingsFromRegistry(); // Initialize from registry Horizon Environment settings
            log.Debug(String.Format("podAutoDiscoveryTimeout: {0}", _podAutoDiscoveryTimeout));
        }

        private void OnFirstConnectionAlternativeAdded(object sender, EventArgs e)
        {
            // Adding the first data-collector alternative enables the Connect Via combo, and
            // removing the last one disables it, so the combo is usable only while at least one
            // alternative exists.
            YX(null);
            cmbConnectVia.Enabled = true;
        }

        private void OnLastConnectionAlternativeRemoved(object sender, EventArgs e)
        {
            CX();
            cmbConnectVia.Enabled = false;
        }
        
        // Loads the pod auto discovery timeout from the registry
        private void LoadSettingsFromRegistry()
        {
            // A missing key, a value outside 3–180, or a logged read or conversion failure all end
            // at the 30-second default. For example, 200 is rejected and gives 30, while 45 is
            // kept and returns before the default assignment.
            try
            {
                using (var regPathkey = Registry.LocalMachine.OpenSubKey(CONSOLE_CONFIG_REG_KEY))
                {
                    if (regPathkey != null)
                    {
                        // The default passed to GetValue covers a missing value name;
                        // Convert.ToInt32 throws for non-numeric text, and the catch below handles
                        // that.
                        int val = Convert.ToInt32(regPathkey.GetValue(POD_AUTO_DISCOVERY_TIMEOUT, DEFAULT_POD_AUTO_DISCOVERY_TIMEOUT_SECONDS));
                        if (val >= 3 && val <= 180) // timeout valid range is between 3 and 180 seconds inclusive
                        {
                            _podAutoDiscoveryTimeout = val;
                            return; // don't default to above value
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to load PodAutoDiscoveryTimeout from registry key", ex);
            }
            _podAutoDiscoveryTimeout = DEFAULT_POD_AUTO_DISCOVERY_TIMEOUT_SECONDS;
        }

        /// <summary>
        /// This event occurs whenever a new credential is chosen by the user
        /// </summary>
        private void OnEucKeyChainChanged(object sender, SelectedKeyChainChangedEventArgs e)
        {
            DX();
            // Warnings apply only when editing. The new key chain is compared with the working
            // connection, or with the original when the working one is null, and the resulting
            // text is shown beside the combo; a null text removes the icon.
            if (_isEditMode)
            {
                string warning = null;
                var newKeyChain = this.cmbEucCredentials.GetSelectedKeyChainItem();
                bool hasWarning = ConnectionSettingsUIHelper.HasWarning(this._connection ?? this._originalConnection, newKeyChain, ref warning);
                this.warningProvider.SetError(this.cmbEucCredentials, warning);
                if (hasWarning)
                {
                    this.BX(null);
                }
            }
        }

        private void OnEucCredsInitComboBox(object sender, ComboBoxItemsEventArg e)
        {
            // Passes the edit mode and original connection so the helper can build the combo
            // items; _nullKeyChain goes by ref and may be replaced by the helper.
            ConnectionSettingsUIHelper.InitComboBoxWithNull(_isEditMode, _originalConnection, e, ref _nullKeyChain);
        }

        private void OnUagKeyChainChanged(object sender, SelectedKeyChainChangedEventArgs e)
        {
            DX();
            if (_isEditMode)
            {
                // The helper writes its warning text through oldCredentialsId by ref; that text is
                // then shown beside the UAG combo, or cleared when null.
                string oldCredentialsId = null;
                var newCredentialsId = cmbUagCredentials.GetSelectedKeyChainItem();

                // Falls back to the original connection and yields null when neither connection
                // has UAG settings, so the helper then receives null IDs.
                var horizonUagSettings = ((_connection ?? _originalConnection)?.HorizonUagSettings);
                var hasWarning = ConnectionSettingsUIHelper.HasWarning(horizonUagSettings?.KeyChainId, horizonUagSettings?.KeyChainId, newCredentialsId, ref oldCredentialsId);
                warningProvider.SetError(cmbUagCredentials, oldCredentialsId);
                if (hasWarning)
                {
                    VX((string)null);
                }
            }
            // Runs in create and edit mode alike, because earlier gateway test results no longer
            // match the newly chosen UAG credentials.
            uagGatewayList.ResetTestStatuses(); // Resets the test status whenever a cloud connector key chain is changed
        }

        private void OnUagCredsInitComboBox(object sender, ComboBoxItemsEventArg e)
        {
            // Only an original connection with UAG settings gets the null placeholder item;
            // otherwise the helper is not called and _nullUagKeyChain keeps its current value.
            var horizonUagSettings = this._originalConnection?.HorizonUagSettings;
            if (horizonUagSettings != null)
            {
                var uagKeyChainPreferenceId = CredentialsHelper.GetUagKeyChainPreferenceId(this._originalConnection);
                ConnectionSettingsUIHelper.InitComboBoxWithNull(_isEditMode, horizonUagSettings.KeyChainId, uagKeyChainPreferenceId, horizonUagSettings.Username, e, ref _nullUagKeyChain);
            }
        }

        private void chkUseUag_CheckedChanged(object sender, EventArgs e)
        {
            // The UAG credentials combo and tab follow the check box. Unchecking also resets the
            // gateway list, so earlier gateway entries do not linger.
            cmbUagCredentials.Enabled = chkUseUag.Checked;
            tabUag.Enabled = chkUseUag.Checked;
            if (!chkUseUag.Checked)
            {
                uagGatewayList.Reset();
            }
            if (QD && _currentPod != null)
            {
                GX(_currentPod);
            }
        }

        private void OnTestButtonClick(object sender, EventArgs e)
        {
            var connections = connectionAlternatives.GetSelectedItems(true);
            TestConnections(connections);
        }

        private void TestConnections(List<paConsole.UI.Hypervisors.HypervisorConnectionSetup> connections)
        {
            // Nothing is written or tested unless IN() returns true.
            if (!IN())
            {
                return;
            }
            // The form values are copied into _connection before any test, so the test uses what
            // is on screen rather than the saved configuration. For example, txtUrl "broker01"
            // with port 80 is stored as "broker01:80".
            _connection.Url = GetUrl();
            _connection.AccountName = HN();
            // The name box is only copied for Horizon and ObviNex; for XD it is read-only and
            // filled automatically.
            if (_platform == ZalriVio.Common.Enums.ExtensionTypes.Horizon || _platform == ZalriVio.Common.Enums.ExtensionTypes.ObviNex)
            {
                _connection.sName = txtName.Text;
            }
            if (_platform == ZalriVio.Common.Enums.ExtensionTypes.Horizon)
            {
                if (QD)
                {
                    GX(_currentPod);
                }
                OX();
            }
            // A null or empty list returns only after the form values have been copied, so the
            // copy happens even when there is nothing to test.
            if (connections == null || !connections.Any())
            {
                return;
            }
            // Both flags are set on every test started from this dialog.
            var testState = new ExtensionSettingsDialog.ConnectionTestState() { Concurrent = true, UserConnectionTest = true };
            
            // The gateway list is disabled before the run starts, so it cannot be edited mid-test.
            uagGatewayList.Enabled = false;
            VN(false);
            ZX(false);
            WI(connections, testState, true);
        }

        private void OnUagTestButtonClicked(object sender, EventArgs e)
        {
            // Only the first data-collector alternative is used for UAG tests. With no
            // alternatives the list stays null, and TestConnections just copies the form values
            // and returns.
            uagGatewayList.UpdateStatusesToWaiting();
            var firstItem = connectionAlternatives.GetFirstItem();
            List<paConsole.UI.Hypervisors.HypervisorConnectionSetup> connections = null;
            if (firstItem != null)
            {
                connections = new List<paConsole.UI.Hypervisors.HypervisorConnectionSetup>();
                connections.Add(connectionAlternatives.GetFirstItem());
            }
            TestConnections(connections);
        }

        /// <summary>
        /// Composites URL from the url control and the port control
        /// </summary>
        private string GetUrl()
        {
            // A ObviNex customer ID is not a host address, so no port is added to it.
            if (_platform == ZalriVio.Common.Enums.ExtensionTypes.ObviNex)
            {
                return txtUrl.Text;
            }

            // For example, "broker01" with port 443 gives "broker01:443"; the invariant culture
            // keeps the port text free of user-locale formatting.
            return txtUrl.Text + ":" + numPort.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Inits the connection
        /// </summary>
        /// <param name="engine">The ZalriVio engine</param>
        /// <param name="connectionConfig">The connection configuration - site or pod</param>
        public void Init(CalnoRix.ZalriVio.Client.paConsoleEngine engine, CalnoRix.ZalriVio.Client.cuXDSiteConnectionItem connectionConfig)
        {
            // Dirty tracking is ignored while controls are filled, and the finally block restores
            // it even if a step throws, so these programmatic changes are not reported as user
            // edits.
            try
            {
                _engine = engine;

                _ignoreIsDirtyChanges = true;

                _isEditMode = connectionConfig != null;
                // A null configuration (create mode) casts folder type 0, but InitEnvironmentTypes
                // is then given NA instead, leaving the type for the user to choose.
                var platform = (ZalriVio.Common.Enums.ExtensionTypes)(connectionConfig?.XDFolderType ?? 0);
                _originalConnection = connectionConfig;
                InitCredentials(platform == ZalriVio.Common.Enums.ExtensionTypes.ObviNex);
                cmbEucCredentials.SetSelectedObject(_nullKeyChain);
                cmbUagCredentials.SetSelectedObject(_nullUagKeyChain);
                // _connection must exist before InitEnvironmentTypes, since
                // UpdatePlatformSettings, run when the type selection changes, writes into it.
                _connection = CreateConnectionItem(connectionConfig);
                InitEnvironmentTypes(_isEditMode ? platform : ZalriVio.Common.Enums.ExtensionTypes.NA);

                // After this the list holds exactly one entry, the current connection.
                EUCConnections.Clear();
                EUCConnections.Add(_connection);

                if (_isEditMode)
                {
                    LoadEditModeSettings();
                }
                
                // The local ObviNex agent option is set before the alternatives control is
                // initialised with the connection's ConnectVia entries and the platform.
                connectionAlternatives.ChangeLocalAgentForObviNex(IsLocalObviNexAgentAllowed());
                connectionAlternatives.Init(engine, _connection.ConnectVia, _connection.GetConnectionAlternatives(), platform, true);
                // The alternatives control and the data-collector panel are both enabled only if
                // the security policy allows managing XenDesktop sites.
                connectionAlternatives.Enabled = pnlDataCollectors.Enabled = CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowManageXenDesktopSites();
                uagGatewayList.Init(_connection.HorizonUagSettings);
                // A connection with no site yet takes the user's default site, which may itself be
                // null.
                if (_connection.SiteId == null)
                {
                    _connection.SiteId = _engine?.ConfigurationManager.PrivateConfig.UserPreferences?.DefaultSiteId;
                }
                cmbSites.Init(VQ, _connection);
                WQ(_connection, true);
                UpdateSyncButtonVisibility();
                _connectionNamingService = _engine.GetProvider<IConnectionNamingService>();
            }
            finally
            {
                _ignoreIsDirtyChanges = false;
            }
        }

        private bool IsLocalObviNexAgentAllowed()
        {
            try
            {
                // Only a value of exactly 1 under the current user's key enables the local ObviNex
                // agent; an absent value reads as 0, and any exception falls through to false.
                return RegistryUtils.GetValueOrDefault<int>(@"HKEY_CURRENT_USER\SOFTWARE\CalnoRix\ZalriVio\Console", "AllowLocalObviNexCAgent", 0, false) == 1;
            }
            catch { }
            return false;
        }

        private void InitEnvironmentTypes(ZalriVio.Common.Enums.ExtensionTypes selectedType)
        {
            // Items are rebuilt in a fixed order (XD, Horizon, ObviNex) before the requested type
            // is selected. The combo is enabled here, and LoadEditModeSettings disables it again
            // in edit mode.
            cmbEnvironmentType.Items.Clear();

            var citrixXd = new ExtensionSettingsDialog.EucEnvironmentTypeItem("Citrix Virtual Apps and Desktops", ZalriVio.Common.Enums.ExtensionTypes.XD);
            cmbEnvironmentType.Items.Add(citrixXd);

            var horizon = new ExtensionSettingsDialog.EucEnvironmentTypeItem("VMware Horizon", ZalriVio.Common.Enums.ExtensionTypes.Horizon);
            cmbEnvironmentType.Items.Add(horizon);

            var obviNex = new ExtensionSettingsDialog.EucEnvironmentTypeItem("ObviNex", ZalriVio.Common.Enums.ExtensionTypes.ObviNex);
            cmbEnvironmentType.Items.Add(obviNex);

            SelectEnvironmentType(selectedType);

            cmbEnvironmentType.Enabled = true;
        }

        private void UpdateSyncButtonVisibility()
        {
            // Sync button visibility follows the built-in-sync security policy each time this
            // runs.
            if (CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.SecurityPoliciesAllowBuiltInSync)
            {
                btnSync.Show();
                return;
            }
            btnSync.Hide();
        }

        private void SelectEnvironmentType(ZalriVio.Common.Enums.ExtensionTypes type)
        {
            // Selects the first item of the requested type; if none matches, SelectedIndex is left
            // unchanged.
            for (int i = 0; i < cmbEnvironmentType.Items.Count; i++)
            {
                ExtensionSettingsDialog.EucEnvironmentTypeItem eucEnvironmentTypeItem = (ExtensionSettingsDialog.EucEnvironmentTypeItem)cmbEnvironmentType.Items[i];
                if (eucEnvironmentTypeItem != null && eucEnvironmentTypeItem.Type == type)
                {
                    cmbEnvironmentType.SelectedIndex = i;
                    break;
                }
            }
        }

        private void cmbEnvironmentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbEnvironmentType.SelectedIndex < 0)
            {
                _platform = ZalriVio.Common.Enums.ExtensionTypes.NA; 
            }
            // An item that is not an environment type entry falls back to NA through the
            // null-conditional, and the platform settings are redrawn either way.
            var platformObj = cmbEnvironmentType.Items[cmbEnvironmentType.SelectedIndex] as ExtensionSettingsDialog.EucEnvironmentTypeItem;
            _platform = platformObj?.Type ?? ZalriVio.Common.Enums.ExtensionTypes.NA;
            UpdatePlatformSettings();
        }

        private void UpdatePlatformSettings()
        {
            // Changing type clears the name and URL boxes, so anything typed for the previous
            // platform is discarded before the new labels, watermarks and port are applied.
            SD();
            MD();
            txtUrl.Clear();
            txtName.Clear();
            txtUrl.Clear();
            btnProxySettings.Visible = false;
            if (_platform == ZalriVio.Common.Enums.ExtensionTypes.XD)
            {
                // XD locks the name box and stores the connection as a Site.
                lblName.Text = "Site Name:";
                txtName.ReadOnly = true;
                txtName.Enabled = false;
                txtName.WatermarkText = "Will be automatically populated";
                lblUrl.Text = "Broker Name / IP:";
                tabFailover.Text = "Brokers Failover List";
                txtUrl.WatermarkText = "XDBroker01 / XDBroker01.corp.example / 10.10.1.45";
                // Port defaults: XD starts at 80 and can be edited; Horizon and ObviNex are
                // fixed to 443.
                numPort.Value = 80M;
                numPort.Enabled = true;
                errorProvider.BlinkRate = SECONDS_IN_RED;
                lblDataCollectorsDescription.Text = "ZalriVio console is the default data collector for XenDesktop. You can designate other machines on your network to gather data from your XenDesktop infrastructure.";
                lblFailoverDescription.Text = "Configure the XenDesktop brokers ZalriVio uses for data collection, ordered by priority.";
                lnkRequirements.Text = "XenDesktop PowerShell SDK";
                lblRequirements.Text = "is required on all data collectors specified below.";
                _connection.FolderType = ZalriVio.Common.Enums.XDFolderTypes.Site;
            }
            else if (_platform == ZalriVio.Common.Enums.ExtensionTypes.Horizon)
            {
                // Horizon connections are stored as Pods; the environment name can be typed when
                // creating but not when editing.
                lblName.Text = "Environment Name:";
                // 32767 is the standard TextBox limit, replacing the 255 cap that ObviNex sets.
                txtName.MaxLength = 32767;
                txtName.ReadOnly = false;
                txtName.Enabled = !_isEditMode;
                txtName.WatermarkText = string.Empty;

                lblUrl.Text = "Connection Server Name / IP:";
                tabFailover.Text = "Connection Servers Failover List";
                txtUrl.WatermarkText = "HZ-CServer01/ HZ-CServer01.corp.example / 10.10.1.45";
                numPort.Value = 443M;
                numPort.Enabled = false;
                errorProvider.BlinkRate = SECONDS_IN_RED;
                lblDataCollectorsDescription.Text = "ZalriVio console is the default data collector for VMware Horizon. You can designate other Machines on your network to gather data from your Horizon infrastructure.";
                lblFailoverDescription.Text = "Configure the Horizon Connection Servers that ZalriVio will use for data collection, ordered by priority";
                lnkRequirements.Text = "Check the system requirements";
                lblRequirements.Text = "for retrieving Horizon data";
                _connection.FolderType = ZalriVio.Common.Enums.XDFolderTypes.Pod;
            }
            else if (_platform == ZalriVio.Common.Enums.ExtensionTypes.ObviNex)
            {
                // TextNames
                lblName.Text = "Connection Name:";
                // ObviNex names are capped at 255 characters.
                txtName.MaxLength = 255;
                txtName.ReadOnly = false;
                txtName.Enabled = true;
                txtName.WatermarkText = "Type connection name or let it be filled automatically";
                lblUrl.Text = "Customer ID:";
                txtUrl.WatermarkText = "Customer ID (as listed in citrix.cloud.com)";
                numPort.Value = 443M;
                numPort.Enabled = false;
                // A blink rate of zero keeps ObviNex error icons from blinking, unlike the
                // other types.
                errorProvider.BlinkRate = 0;
                // Only ObviNex shows the proxy settings button; its proxy text box is disabled and
                // only displays the current proxy.
                btnProxySettings.Visible = true;
                lblDataCollectorsDescription.Text = "ObviNex integration requires a dedicated data collector, You can designate a machine on your network to gather data from your ObviNex infrastructure";
                lnkRequirements.Text = "Check the system requirements";
                lblRequirements.Text = "for retrieving ObviNex data";
                txtProxy.Enabled = false;
                // ObviNex is stored as a Site, like XD.
                _connection.FolderType = ZalriVio.Common.Enums.XDFolderTypes.Site;
                // ObviNex settings sit in the expanded area, so it is opened if it is
                // collapsed.
                if (!_expanded)
                {
                    ToggleExpanded();
                }
            }

            // Only ObviNex shows the proxy row and allows anonymous credentials, and it hides
            // the failover tab because it has no brokers to fail over to.
            var showCloudUsernamePassw = _platform == ZalriVio.Common.Enums.ExtensionTypes.ObviNex;
            // Every platform other than ObviNex, including NA, keeps the failover tab visible.
            tabFailover.Visible = !showCloudUsernamePassw;
            InitCredentials(showCloudUsernamePassw);
            // The proxy row is filled from _connection.ProxySettings only for ObviNex; other
            // platforms get an empty, collapsed row.
            UpdateProxySettings(showCloudUsernamePassw, _connection.ProxySettings);
            UpdateUagSettingsVisibility(_platform == ZalriVio.Common.Enums.ExtensionTypes.Horizon);
            // Both folder-type fields on _connection now reflect the chosen platform, and the
            // alternatives control is given the platform too.
            _connection.eXDFolderTypes = _platform;
            connectionAlternatives.FW(_platform);
            UpdateVirtualAppsSettingsVisibility();
            UX("");
        }
        private void UpdateVirtualAppsSettingsVisibility()
        {
            bool showVirtualAppsSettings = _platform == ZalriVio.Common.Enums.ExtensionTypes.XD;
            pnlVirtualAppsSettings.Visible = showVirtualAppsSettings;
            // Row 9 of the settings table grows to 50 for XD and shrinks to 32 otherwise; the
            // index must match the table's row layout.
            tlpSettings.RowStyles[9].Height = showVirtualAppsSettings ? RowHeight_WithSecondUserNameLabel : RowHeight_WithoutSecondUserNameLabel;
        }
        private void UpdateProxySettings(bool showProxy, CalnoRix.ZalriVio.Client.ProxySettingsConfigElement proxySettings)
        {
            // Row 10 holds the proxy and is 28 high when shown, 0 otherwise. Its text is emptied
            // when hidden, so no old proxy text stays in the box.
            tlpSettings.RowStyles[10].Height = showProxy ? 28 : SHOW_CLOUD_USERNAME_PASSW; //showProxy == true; show username and password textboxes
            lblProxy.Visible = showProxy;
            string proxyText = string.Empty;
            if (showProxy)
            {
                proxyText = GetProxyDisplayText(proxySettings);
            }
            txtProxy.Text = proxyText;
        }
        private void UpdateUagSettingsVisibility(bool showUag)
        {
            // Rows 7 and 8 hold the UAG check box and the UAG credentials; both collapse to 0 for
            // every platform except Horizon.
            tlpSettings.RowStyles[7].Height = (showUag ? 27 : 0);
            chkUseUag.Visible = showUag;
            tlpSettings.RowStyles[8].Height = (showUag ? 27 : 0);
            lblUagCredentials.Visible = showUag;
            cmbUagCredentials.Visible = showUag;
            // Unchecking the box while hiding it keeps UAG from staying on for a platform that
            // cannot show it; the tab is hidden last.
            if (!showUag && chkUseUag.Checked)
            {
                chkUseUag.Checked = false;
            }
            tabUag.Visible = showUag;
        }

        private static string GetProxyDisplayText(CalnoRix.ZalriVio.Client.ProxySettingsConfigElement proxySettings)
        {
            string text = string.Empty;
            // Null settings count as no proxy. A custom proxy is shown as address and port, so
            // address proxy01 with port 8080 gives "proxy01:8080".
            if (proxySettings == null || proxySettings.ProxyType == ProxyType.NoProxy)
            {
                text = "No proxy";
            }
            else if (proxySettings.ProxyType == ProxyType.Default)
            {
                text = "System proxy";
            }
            else
            {
                text = string.Format("{0}:{1}", proxySettings.ProxyAddress, proxySettings.ProxyPort);
            }
            return text;
        }

        /// <summary>
        /// Inits the credentials UI
        /// </summary>
        /// <param name="supportAnonymus">Determines if anonymous is supported</param>
        private void InitCredentials(bool supportAnonymus)
        {
            // The EUC combo gets the negated anonymous flag as its first argument and the flag
            // itself as its second; the UAG combo gets the same arguments for every platform.
            cmbEucCredentials.Init(!supportAnonymus, supportAnonymus, false);
            cmbUagCredentials.Init(true, false, false);
        }

        private void LoadEditModeSettings()
        {
            // The URL and credentials load first, the UAG check box then follows whether saved UAG
            // settings exist, and the type combo is locked last so the platform cannot change
            // while editing.
            UX(_connection.sName);

            LoadUrl();
            // The key chain is found from the saved account name and credentials preference ID;
            // with no match, the null placeholder is selected rather than keeping an earlier
            // selection.
            CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem keyChainItem = CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.Instance.FindKeyChain(_connection.AccountName, _connection.CredsPreferenceId);
            if (keyChainItem != null)
            {
                cmbEucCredentials.SetSelectedObject(keyChainItem);
            }
            else
            {
                cmbEucCredentials.SetSelectedObject(_nullKeyChain);
            }
            
            // Saved UAG settings alone decide the check box. Their key chain is found from the UAG
            // username and preference ID, with the same null fallback.
            if (_connection.HorizonUagSettings != null)
            {
                chkUseUag.Checked = true;
                CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainItem keyChainItem2 = CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.Instance.FindKeyChain(_connection.HorizonUagSettings.Username, CredentialsHelper.GetUagKeyChainPreferenceId(_connection));
                if (keyChainItem2 != null)
                {
                    cmbUagCredentials.SetSelectedObject(keyChainItem2);
                }
                else
                {
                    cmbUagCredentials.SetSelectedObject(_nullUagKeyChain);
                }
            }
            else
            {
                chkUseUag.Checked = false;
                cmbUagCredentials.SetSelectedObject(_nullUagKeyChain);
            }
            failoverList.UpdateFailoverList(_connection.GetFailOverList());
            _isEditInitialized = true;
            if (!_expanded)
            {
                ToggleExpanded();
            }
            // For a connection that is currently connected, the options button is disabled;
            // InitEditMode sets _isConnected before calling Init.
            if (_isConnected)
            {
                btnOptions.Enabled = false;
            }
            cmbEnvironmentType.Enabled = false;
        }

        private void LoadUrl()
        {
            // "broker01:8080" gives host "broker01" and port 8080. If the text after the first
            // colon is not a number, the host is still set but the port keeps its current value.
            // Only the first two parts are read, and a URL without a colon, or null, is copied
            // whole.
            if (_connection.Url != null && _connection.Url.Contains(':'))
            {
                string[] array = _connection.Url.Split(new char[]
                {
                    ':'
                });
                txtUrl.Text = array[0];
                decimal value;
                if (decimal.TryParse(array[1], out value))
                {
                    numPort.Value = value;
                    return;
                }
            }
            else
            {
                txtUrl.Text = _connection.Url;
            }
        }

        public void InitCreateNew(string parentGuid, CalnoRix.ZalriVio.Client.paConsoleEngine engine, eAddComputerSource source)
        {
            // Source and engine are stored and Init runs in create mode; only then is the parent
            // GUID set, because Init replaces _connection with a new item.
            _source = source;
            _engine = engine;

            Init(engine, null);
            _connection.ParentGuid = parentGuid;
        }

        public void InitEditMode(paXDSiteConnection xdSiteConnection, CalnoRix.ZalriVio.Client.paConsoleEngine engine)
        {
            Text = "Edit EUC Environment Connection";

            // URL and port are disabled before Init, and _isConnected is set before Init so
            // LoadEditModeSettings can read it.
            txtUrl.Enabled = false;
            numPort.Enabled = false;


            _isConnected = xdSiteConnection.IsConnected;

            Init(engine, xdSiteConnection.XDConfiguration);
        }


        // Initialize Horizon Pod settings
        public void InitHorizonEnvEditMode(string envName, List<paXDSiteConnection> listConnections, CalnoRix.ZalriVio.Client.paConsoleEngine engine)
        {
            // Each pod is keyed by its connection ID, and a repeated ID makes Dictionary.Add
            // throw. The list must hold at least one connection, because the first one's
            // configuration is passed to Init.
            foreach (paXDSiteConnection item in listConnections)
            {
                var podSettings = item.XDConfiguration;
                PodDisplayList.Add(item.ID, new HorizonPodDisplayData(podSettings, item.ID));
            }

            Init(engine, listConnections.FirstOrDefault().XDConfiguration);
            OD(false);
            Text = "Edit EUC Environment Connection";

            // load pod display name
            txtName.Text = envName;

            // The credentials of the entry that FirstOrDefault returns are shown for the whole
            // environment; a null KeyChainItem or UagKeyChainItem leaves the selection Init made.
            var firstItem = PodDisplayList.FirstOrDefault().Value;

            // load pod credentials
            if (firstItem?.KeyChainItem != null)
            {
                cmbEucCredentials.SetSelectedObject(firstItem.KeyChainItem);
            }

            // load UAG credentials
            if (firstItem?.UagKeyChainItem != null)
            {
                cmbUagCredentials.SetSelectedObject(firstItem.UagKeyChainItem);
            }

            // _isLoadingPods is true only for the duration of the RN call.
            _isLoadingPods = true;
            RN();
            _isLoadingPods = false;
        }


        private cuXDSiteConnectionItem CreateConnectionItem(cuXDSiteConnectionItem connectionConfig)
        {
            // An existing configuration goes through ConfigManager.CloneElement. A new item starts
            // with a single local ConnectVia entry, so at least one data collector exists.
            if (connectionConfig != null)
            {
                return ConfigManager.CloneElement<cuXDSiteConnectionItem>(connectionConfig);
            }
            return new cuXDSiteConnectionItem
            {
                ConnectVia = new KeyedConfigurationCollection<HypervisorConnectViaSettings>
                {
                    HypervisorConnectViaSettings.CreateLocal()
                }
            };
        }
        

        private void lnkExpand_Click(object sender, EventArgs e)
        {
            // The link, label and panel all toggle the same expanded state.
            ToggleExpanded();
        }

        private void lblExpand_Click(object sender, EventArgs e)
        {
            ToggleExpanded();
        }

        private void pnlExpand_Click(object sender, EventArgs e)
        {
            ToggleExpanded();
        }

        private void ToggleExpanded()
        {
            // The flag is flipped before SI runs, so two calls return to the starting state.
            _expanded = !_expanded;
            SI();
        }
    }
}
