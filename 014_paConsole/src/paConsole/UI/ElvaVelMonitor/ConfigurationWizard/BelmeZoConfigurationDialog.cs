/*
 * A WinForms wizard dialog that edits a monitor cluster's configuration across a row of tabs: site
 * name, data sources, domain identities and credentials, proxy, export schedule, backup settings,
 * SMTP and advanced settings. Loading reads the cluster on a worker thread while a modal progress
 * dialog is shown. Afterwards InitWizard picks the first and last tab from the entry point, hides
 * every tab outside that range, and initializes each remaining tab's control once, in tab order.
 * Navigation moves between visible tabs, validating the one being left. Finish or OK runs
 * SaveAllAndClose, which collects models from every visible tab and submits only the changed parts
 * to the engine's components before closing with DialogResult.OK.
 */
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using log4net;
using paConsole.UI.ElvaVelMonitor.ManagementDilaog;
using paConsole.UI.Dialogs;
using paConsole.UI.Dialogs.GalriRa;
using paConsole.UI.ErrorHandling;
using paConsole.UI.ExportConfigUI;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.General;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace paConsole.UI.ElvaVelMonitor.ConfigurationWizard
{

    public class BelmeZoConfigurationDialog : MetroForm
    {
        /// <summary>
        /// Class logger; LoadClusterConfiguration writes load failures to it.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Named logger for the MSP mode value that SaveAllAndClose pushes into the service
        /// metadata.
        /// </summary>
        private static readonly ILog mspLogger = LogManager.GetLogger("mspLogger");

        /// <summary>
        /// The nonzero values are distinct powers of two, so they can be OR-ed together into a
        /// bitmask.
        /// </summary>
        public enum ConfigDlgCredBeingUsedByUI
        {
            CONFIG_DLG_CRED_NOT_USED = 0,
            CONFIG_DLG_CRED_USED_IN_PRIMARY_AD = 1,
            CONFIG_DLG_CRED_USED_IN_SMTP = 2,
            CONFIG_DLG_CRED_USED_IN_PROXY = 4,
            CONFIG_DLG_CRED_USED_IN_AD = 8
        }

        /// <summary>
        /// Entry point of the dialog; InitWizard uses it to choose the tab range, the wizard style
        /// and the tab that opens first.
        /// </summary>
        public enum eConfigComingFrom
        {
            eConfigComingFromAddMonitor = 1,
            eConfigComingFromAddSite = 2,
            eConfigComingFromSiteSettings = 3,
            eConfigComingFromConnectionError = 4,
        }

        /// <summary>
        /// BackNext steps through the tabs with only the current tab enabled; Ok hides Back, shows
        /// a single OK button and leaves every visible tab selectable.
        /// </summary>
        private enum eWizardType
        {
            eWizardTypeBackNext = 1,
            eWizardTypeOk = 2,
        }

        private string _siteId;
        private string _siteName;
        private IZalriVioClusterManager _zalriVioCluster;
        private ICUClusterProxyUIBLLHelper _cuProxyClusterBLL;
        private paConsoleEngine _paConsoleEngine;
        private eConfigComingFrom _comingFrom;
        private eWizardType _wizardType;
        private CircularProgressDialog _circularProgressDialog;
        /// <summary>
        /// Set by the first Init call. It blocks later Init calls from replacing the stored
        /// references, and ShowBackNextButtonStatus does nothing until it is set.
        /// </summary>
        private bool _drawn;
        /// <summary>
        /// Null until InitWizard runs, and SelectTab returns at once while it is null. Back is
        /// disabled when this tab is selected.
        /// </summary>
        private SuperTabItem _fisrtTabItem;
        /// <summary>
        /// On this tab Next becomes Finish. SelectTab refuses to move away from it.
        /// </summary>
        private SuperTabItem _lastTabItem;
        /// <summary>
        /// Count from GetNumDataSourcesInOrg, read in InitWizard. When it is 0 on the AddSite path,
        /// Next from the site-name tab and Back from the domain tab skip one extra tab.
        /// </summary>
        private int _siteCountOnEntrance;
        /// <summary>
        /// Holds GetNumSites() read in InitWizard for the SiteSettings and ConnectionError entries.
        /// A value of 1 makes SiteSettings open on the domain tab, and the value is passed to the
        /// data sources control.
        /// </summary>
        private int _sitesCountOnClose;
        /// <summary>
        /// Snapshot built in InitCredentialsTab and handed to the credentials control as its
        /// starting state.
        /// </summary>
        private List<MonitorDomainIdentity> _adConnectionsBeforeAdd;
        private List<KeyChainItem> _credsBeforeAdd;
        /// <summary>
        /// Becomes true just before InitWizard's first SelectTab. Tab-change events raised earlier,
        /// while the tabs are still being set up, do not touch the buttons.
        /// </summary>
        private bool _isOpen = false;

        /// <summary>
        /// One-time initialization flag per wizard tab. InitWizard adds a false entry for each
        /// in-range tab, and OnWizardTabDrawn reads it with the indexer, so that method must only
        /// be called with a tab that has an entry.
        /// </summary>
        private Dictionary<SuperTabItem, bool> isFirstOnDrawnDictionary;
        public BelmeZoConfigurationDialog()
        {
            InitializeComponent();
            isFirstOnDrawnDictionary = new Dictionary<SuperTabItem, bool>();
        }

        /// <summary>
        /// Disposes the designer component container, which owns the ambient style manager, before
        /// the base form cleanup.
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
        /// Must run before the form loads, because the Load handler reads the cluster stored here.
        /// Only the first call takes effect. The proxy helper comes from an "as" cast, so it is
        /// null when the factory returns another type.
        /// </summary>
        public void Init(paConsoleEngine engine, IZalriVioClusterManager clusterManager, eConfigComingFrom comingFrom, string siteId, string siteName = null)
        {
            if (!_drawn)
            {
                _zalriVioCluster = clusterManager;
                _cuProxyClusterBLL = clusterManager.GetControllerForUserControl(eControllerFactoryTypes.FACTORY_PROXY_UC) as ICUClusterProxyUIBLLHelper;
                _paConsoleEngine = engine;
                _comingFrom = comingFrom;
                _siteId = siteId;
                _siteName = siteName;
                _drawn = true;
            }
        }

        /// <summary>
        /// Passes the parent management control through to the domain credentials control; this
        /// form keeps no reference to it.
        /// </summary>
        public void SetMonitorManagementUserControlRef(ucMonitorManagement parentControlRef)
        {
            this.ucDorveTiaDomainCredentials1.SetMonitorManagementParentControlRef(parentControlRef);
        }

        /// <summary>
        /// Starts the cluster read on a new thread before ShowDialog, because ShowDialog blocks
        /// this handler until OnLoadDialogFinished closes the progress dialog.
        /// </summary>
        private void BelmeZoConfigurationDialog_Load(object sender, EventArgs e)
        {
            Thread t = new Thread(new ThreadStart(this.LoadClusterConfiguration));
            t.Start();
            StartCircularProgress(true, "Loading...");
        }

        /// <summary>
        /// Runs on the worker thread. Exceptions are logged and swallowed, so the wizard still
        /// opens with whatever was read.
        /// </summary>
        private void LoadClusterConfiguration()
        {
            try
            {
                this._zalriVioCluster.ReadAll();
                this._zalriVioCluster.FindViaMonitor();
            }
            catch (Exception ex)
            {
                logger.Error("Unexpected error loading the cluster configuration dialog.", ex);
            }

            // After a 200 ms delay, the continuation calls OnLoadDialogFinished on a thread-pool
            // thread, whether or not the reads succeeded.
            Task.Delay(200).ContinueWith((x) => { OnLoadDialogFinished(); });
        }

        /// <summary>
        /// Leaves at once when QueueSafeInvoke(this) returns true. Otherwise it builds the wizard,
        /// enables Next/Finish (this overrides the disabled state InitWizard sets for the OK style)
        /// and closes the modal progress dialog.
        /// </summary>
        private void OnLoadDialogFinished()
        {
            if (sxGeneralHelper.QueueSafeInvoke(this))
            {
                return;
            }
            InitWizard();
            btnNextFinish.Enabled = true;
            if (this._comingFrom == eConfigComingFrom.eConfigComingFromAddSite)
            {
                ucSiteName1.SetFocus();
            }
            StartCircularProgress(false, string.Empty);
        }

        /// <summary>
        /// Focus goes to the credential fields only after the form is shown, since focus cannot be
        /// set on controls that are not yet visible.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ucDorveTiaDomainCredentials1.SetFieldsFocus();
        }

        private void ucLoginMonitor1_linkProxyErrorClicked(object sender, EventArgs e)
        {

        }

        private void ucLoginMonitor1_linkTrustErrorClicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Has effect only in the BackNext style. It enables just the tab at the computed earlier
        /// index, then asks the tab control to select its previous tab. When GetPrevEnabledIndex
        /// returns -1, nothing changes.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            if (_wizardType == eWizardType.eWizardTypeBackNext)
            {
                int selectedIndex = 0;
                int nextIndex = GetPrevEnabledIndex();

                if (nextIndex != -1)
                {
                    selectedIndex = nextIndex;
                    foreach (SuperTabItem tab in superTabControl1.Tabs)
                    {
                        int idx = superTabControl1.Tabs.IndexOf(tab);
                        tab.Enabled = idx == selectedIndex;
                    }
                    BackToPrevTab();
                }
            }
        }

        /// <summary>
        /// Walks backward from the selected tab toward _fisrtTabItem and stops at the first visible
        /// tab it meets. It returns -1 only when no index at or after firstIndex was checked.
        /// Example on AddSite with no data sources: with the domain tab (index 2) selected, the
        /// step starts at 2, so index 0 (site name) is checked and index 1 (data sources) is
        /// skipped.
        /// </summary>
        private int GetPrevEnabledIndex()
        {
            int firstIndex = superTabControl1.Tabs.IndexOf(_fisrtTabItem);
            int selectedIndex = superTabControl1.Tabs.IndexOf(superTabControl1.SelectedTab); ;
            int nextIndex = -1;
            int nextIndexIncrementer = 1;

            if (_comingFrom == eConfigComingFrom.eConfigComingFromAddSite && superTabControl1.SelectedTab == tabADConnection && _siteCountOnEntrance == 0)
            {
                nextIndexIncrementer++;
            }

            SuperTabItem nextTab = null;
            while ((nextTab == null || !nextTab.Visible) && selectedIndex - nextIndexIncrementer >= firstIndex)
            {
                nextIndex = selectedIndex - nextIndexIncrementer;
                nextTab = (SuperTabItem)superTabControl1.Tabs[nextIndex];

                nextIndexIncrementer++;
            }

            return nextIndex;
        }

        /// <summary>
        /// Nothing is saved here. The designer sets this button's DialogResult to Cancel and makes
        /// it the form's CancelButton, so clicking it closes the modal dialog.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Exceptions are caught here because the method is async void and nothing else can observe
        /// them. Configuration-service errors become a toast; any other error becomes a message box
        /// with the recursive exception text.
        /// </summary>
        private async void btnNextFinish_Click(object sender, EventArgs e)
        {
            try
            {
                // In the OK style the selected tab is validated first. If it is not the domain
                // tab, the domain tab is validated as well, so credential problems always block
                // the save.
                if (_wizardType == eWizardType.eWizardTypeOk)
                {
                    if (!ValidateCurrentTab(superTabControl1.SelectedTab))
                    {
                        return;
                    }

                    if (superTabControl1.SelectedTab == tabADConnection)
                    {
                        await SaveAllAndClose();
                    }
                    else if (ValidateCurrentTab(tabADConnection))
                    {
                        await SaveAllAndClose();
                    }
                }
                else
                {
                    // On the last tab, the method returns without saving only when the last tab
                    // fails and the domain tab passes. Otherwise it saves and closes. SelectTab
                    // below then validates again and stops at its last-tab check.
                    if (superTabControl1.SelectedTab == _lastTabItem)
                    {
                        if (!ValidateCurrentTab(superTabControl1.SelectedTab) && ValidateCurrentTab(tabADConnection))
                        {
                            return;
                        }

                        await SaveAllAndClose();
                    }

                    SelectTab(null, true);
                }
            }
            catch (CalnoRix.Configuration.Exceptions.ConfigurationServiceRequestException configEx)
            {
                ErrorHandlingHelper.ShowToastConfigurationErrorMessage(configEx.Message);
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Monitor settings were not applied due to the following error:"
                + "\n\r" + sxDebug.GetRecursiveException(ex), "Error"
                    , System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns true for null and for tabs that have no rule. Some branches have side effects:
        /// the site-name check registers the new site with the proxy control, and the export check
        /// clears deprecated settings. Each call repeats these side effects.
        /// </summary>
        private bool ValidateCurrentTab(SuperTabItem sender)
        {
            bool res = true;
            if (sender != null)
            {
                if (sender == tabSiteName)
                {
                    // ValidateUC returns null when the entry is invalid. The non-null name is then
                    // used as the new site's name for the proxy control.
                    string siteName = ucSiteName1.ValidateUC();
                    res = siteName != null;
                    if (res && _comingFrom == eConfigComingFrom.eConfigComingFromAddSite && tabProxySettings.Visible)
                    {
                        ucProxySettings1.AddNewSite(siteName, ucSiteName1.Site.SiteId);
                    }
                }
                else if (sender == tabADConnection)
                {
                    string errorMessage;

                    // Duplicate friendly names are reported and rejected before the
                    // missing-credentials check runs, so the user sees only one message per
                    // attempt.
                    res = ucDorveTiaDomainCredentials1.ValidateDuplicateFriendlyNames(out errorMessage);
                    if (!res)
                    {
                        MessageBox.Show(this, errorMessage, "Friendly Name Duplication", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return res;
                    }

                    // Missing credentials block the step with a warning box whose lines are not
                    // wrapped.
                    if (!ucDorveTiaDomainCredentials1.HasFullCredentials)
                    {
                        NonWrappedMessageBox("You have not configured credentials for some of the AD connections imported to this ZalriVio Monitor instance.\r\nThese connections will be unusable without valid credentials.\r\nPlease supply the missing information or remove unneeded domain connections.",
                            "ZalriVio Monitor Configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        res = false;
                    }
                }
                else if (sender == tabProxySettings)
                {
                    res = !ucProxySettings1.HasErrors();
                }
                else if (sender == tabScheduledExport)
                {
                    if (!ucExportConfigList1.ValidateParams())
                    {
                        res = false;
                    }
                    // Runs whether or not ValidateParams passed.
                    CancelDeprecatedScheduledExport();
                }
            }

            return res;
        }

        /// <summary>
        /// Acts only when the export list reports ImportedSettings. It then empties the automatic
        /// export list in the private configuration and saves that configuration straight away,
        /// independent of Finish or Cancel.
        /// </summary>
        private void CancelDeprecatedScheduledExport()
        {
            if (!ucExportConfigList1.ImportedSettings)
                return;
            _paConsoleEngine.ConfigurationManager.PrivateConfig.ExportAutomaticConfigList.Clear();
            _paConsoleEngine.ConfigurationManager.SavePrivateConfiguration();
        }

        /// <summary>
        /// The button state is left alone until InitWizard sets _isOpen. The advanced tab re-checks
        /// independent-site state on every visit, because other tabs may have changed since it was
        /// last shown.
        /// </summary>
        private void superTabControl1_SelectedTabChanged(object sender, SuperTabStripSelectedTabChangedEventArgs e)
        {
            if (_isOpen)
            {
                ShowBackNextButtonStatus();
            }

            if (e.NewValue == tabAdvancedSettings)
            {
                ucAdvanceSettings1.ReevaluateIndependentSitesState();
            }
        }

        private void ucDorveTiaDomainCredentials1_IdentetiesValidated(object sender, IdentetiesValidatedEventArgs e)
        {
        }

        /// <summary>
        /// With show true, this creates a new progress dialog and blocks in ShowDialog until it is
        /// closed. With show false, it closes the last created dialog through ManagedClose, if one
        /// exists.
        /// </summary>
        private void StartCircularProgress(bool show, string msg = "")
        {
            if (show)
            {
                _circularProgressDialog = new CircularProgressDialog();
                _circularProgressDialog.Init(msg);
                _circularProgressDialog.ShowDialog();
                return;
            }

            if (_circularProgressDialog != null)
            {
                _circularProgressDialog.ManagedClose();
            }
        }

        private void ucDataCenterMachinesTabBase1_ChangesOccurredEvent(object sender, bool e)
        {
            UpdateSaveChanges(e);
        }

        private void UpdateSaveChanges(bool changes)
        {
        }

        private void ucSMTPServersSettings1_ChangesOccurredEvent(object sender, EventArgs e)
        {
        }

        private void ucAdvanceSettings1_ChangesOccurredEvent(object sender, EventArgs e)
        {
            UpdateSaveChanges(true);
        }

        /// <summary>
        /// The export list's validation result drives the Next/Finish button directly, and
        /// ShowBackNextButtonStatus can override it on the next tab change.
        /// </summary>
        private void ucExportConfigList1_PropertiesValidated(object sender, PropertiesValidatedEventArgs e)
        {
            btnNextFinish.Enabled = e.Validated;
        }

        /// <summary>
        /// Resulting ranges by tab index (0 site name to 7 advanced): AddMonitor 2–7, AddSite 0–7,
        /// SiteSettings 1–7 and ConnectionError 2–7, the last two in the OK style. Index 8 (Login)
        /// is outside every range.
        /// </summary>
        private void InitWizard()
        {

            _wizardType = eWizardType.eWizardTypeBackNext;
            switch (this._comingFrom)
            {
                case eConfigComingFrom.eConfigComingFromAddMonitor:
                    _fisrtTabItem = tabADConnection;
                    _lastTabItem = tabAdvancedSettings;
                    break;
                case eConfigComingFrom.eConfigComingFromAddSite:
                    _fisrtTabItem = tabSiteName;
                    _lastTabItem = tabAdvancedSettings;
                    // This count feeds the skip rule in GetNextEnabledTab and GetPrevEnabledIndex.
                    _siteCountOnEntrance = _zalriVioCluster.GetNumDataSourcesInOrg();
                    break;
                case eConfigComingFrom.eConfigComingFromSiteSettings:
                    _sitesCountOnClose = _zalriVioCluster.GetNumSites();
                    _siteCountOnEntrance = _zalriVioCluster.GetNumDataSourcesInOrg();
                    _fisrtTabItem = this.tabDataSources;
                    _lastTabItem = tabAdvancedSettings;
                    _wizardType = eWizardType.eWizardTypeOk;
                    btnBack.Visible = false;
                    btnNextFinish.Text = "&OK";
                    // OnLoadDialogFinished re-enables the button right after InitWizard returns.
                    btnNextFinish.Enabled = false;
                    break;
                case eConfigComingFrom.eConfigComingFromConnectionError:
                    _sitesCountOnClose = _zalriVioCluster.GetNumSites();
                    _siteCountOnEntrance = _zalriVioCluster.GetNumDataSourcesInOrg();
                    _fisrtTabItem = tabADConnection;
                    _lastTabItem = tabAdvancedSettings;
                    _wizardType = eWizardType.eWizardTypeOk;
                    btnBack.Visible = false;
                    btnNextFinish.Text = "&OK";
                    btnNextFinish.Enabled = false;
                    break;
            }

            // Tabs are visited in tab order, so the domain tab (index 2, inside every range) is
            // initialized before the proxy, export, SMTP and advanced tabs, which read its
            // credential list and identities. Each in-range tab is initialized now, not on first
            // display.
            int firstIndex = superTabControl1.Tabs.IndexOf(_fisrtTabItem);
            int lastIndex = superTabControl1.Tabs.IndexOf(_lastTabItem);
            foreach (SuperTabItem item in superTabControl1.Tabs)
            {
                int curIndex = superTabControl1.Tabs.IndexOf(item);
                bool isExtraTab = IsExtraTab(item);

                // Hidden tabs get no dictionary entry and are never initialized. SaveAllAndClose
                // reads only visible tabs.
                if (curIndex < firstIndex || curIndex > lastIndex || isExtraTab)
                {
                    item.Visible = false;
                }
                else
                {
                    isFirstOnDrawnDictionary.Add(item, false);
                    OnWizardTabDrawn(item);
                }
            }

            // SiteSettings opens on the domain tab when the org has no data sources or there is
            // exactly one site. ConnectionError opens on the proxy tab. All other paths open on
            // the first tab of the range.
            var tabToFocus = this._fisrtTabItem;
            if (this._comingFrom == eConfigComingFrom.eConfigComingFromSiteSettings)
            {
                if (this._siteCountOnEntrance == 0
                    || this._sitesCountOnClose == 1)
                {
                    tabToFocus = tabADConnection;
                }
            }
            else if(this._comingFrom == eConfigComingFrom.eConfigComingFromConnectionError)
            {
                tabToFocus = this.tabProxySettings;
            }

            _isOpen = true;
            SelectTab(tabToFocus, false);
        }

        /// <summary>
        /// The on-prem backup tab is hidden unless the current session is a private cloud.
        /// </summary>
        private bool IsExtraTab(SuperTabItem item) =>
            item == tabCopMonitorSettings && !_paConsoleEngine.CurrentSession.IsPrivateCloud;

        /// <summary>
        /// A null tab means "next visible tab". Validation, when requested, runs before anything
        /// moves, and a failure leaves the selection unchanged. Once the last tab is selected, this
        /// method never changes the selection.
        /// </summary>
        private void SelectTab(SuperTabItem tab, bool validate)
        {
            if (_fisrtTabItem == null || _lastTabItem == null)
            {
                return;
            }

            if (validate && !ValidateCurrentTab(superTabControl1.SelectedTab))
            {
                return;
            }

            if (superTabControl1.SelectedTab == _lastTabItem)
            {
                return;
            }

            if (tab == null)
            {
                tab = GetNextEnabledTab();
            }

            switch (_wizardType)
            {
                case eWizardType.eWizardTypeBackNext:
                    // In BackNext mode every tab except the target is disabled, so the user cannot
                    // click past an unvalidated tab.
                    int tabIndex = superTabControl1.Tabs.IndexOf(tab);
                    foreach (SuperTabItem item in superTabControl1.Tabs)
                    {
                        int curIndex = superTabControl1.Tabs.IndexOf(item);
                        item.Enabled = curIndex == tabIndex;
                    }
                    break;
                case eWizardType.eWizardTypeOk:
                default:
                    break;
            }

            superTabControl1.SelectedTab = tab;
            // The target is enabled explicitly because, in OK mode, the loop above does not run.
            tab.Enabled = true;

            ShowBackNextButtonStatus();
        }

        /// <summary>
        /// Walks forward from the selected tab up to _lastTabItem and returns the first visible
        /// tab. If none is visible, it returns the last tab it checked, or null if none was
        /// checked. Example on AddSite with no data sources: from site name (index 0) the step
        /// starts at 2, so the domain tab is returned and data sources (index 1) is skipped.
        /// </summary>
        private SuperTabItem GetNextEnabledTab()
        {
            SuperTabItem enabledTab = null;

            int nextIndexIncrementer = 1;

            if (_comingFrom == eConfigComingFrom.eConfigComingFromAddSite && superTabControl1.SelectedTab == tabSiteName && _siteCountOnEntrance == 0)
            {
                nextIndexIncrementer++;
            }

            int selectedIndex = superTabControl1.Tabs.IndexOf(superTabControl1.SelectedTab);
            int lastIndex = superTabControl1.Tabs.IndexOf(_lastTabItem);
            while ((enabledTab == null || !enabledTab.Visible) && selectedIndex + nextIndexIncrementer <= lastIndex)
            {
                enabledTab = (SuperTabItem)superTabControl1.Tabs[selectedIndex + nextIndexIncrementer];

                nextIndexIncrementer++;
            }

            return enabledTab;
        }

        /// <summary>
        /// Only the BackNext style is handled. In the OK style the buttons keep what InitWizard and
        /// the export validation event set.
        /// </summary>
        private void ShowBackNextButtonStatus()
        {
            if (_drawn)
            {
                if (_fisrtTabItem != null
                    && _lastTabItem != null
                    && _wizardType == eWizardType.eWizardTypeBackNext)
                {
                    btnBack.Enabled = superTabControl1.SelectedTab != _fisrtTabItem;
                    btnNextFinish.Enabled = true;
                    if (superTabControl1.SelectedTab == _lastTabItem)
                    {
                        btnNextFinish.Text = "Finish";
                    }
                    else
                    {
                        btnNextFinish.Text = "&Next";
                    }
                }
            }
        }

        private void BackToPrevTab()
        {
            superTabControl1.SelectPreviousTab();
        }

        /// <summary>
        /// Shows the message through MessageBoxWithState with the checkbox and link turned off. The
        /// preferred size values are passed through as given.
        /// </summary>
        private System.Windows.Forms.DialogResult NonWrappedMessageBox(string message, string title,
            System.Windows.Forms.MessageBoxButtons messageBoxButtons, System.Windows.Forms.MessageBoxIcon messageBoxIcons,
            int prefferedDialogWidth = -1, int prefferedDialogHeight = -1, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return MessageBoxWithState.Show(new MessageBoxProperties
            {
                Caption = title,
                Message = message,
                MessageBoxButtons = messageBoxButtons,
                MessageBoxIcons = messageBoxIcons,
                MessageBoxDefaultButton = defaultButton,
                ShowCheckBox = false,
                ShowLinkLabel = false,
                PrefferedDialogHeight = prefferedDialogHeight,
                PrefferedDialogWidth = prefferedDialogWidth,
            });
        }

        /// <summary>
        /// First pass: reads each visible tab into models. The site name, credentials, data sources
        /// and backup settings are written immediately during this pass. Second pass: submits
        /// changed parts in a fixed order (domain, advanced, export schedule, export credentials,
        /// proxy, SMTP), then closes with OK. If an await throws, the pass stops, and parts already
        /// written stay written.
        /// </summary>
        private async Task SaveAllAndClose()
        {
            IEnumerable<ADConnectionModel> domainConnections = Enumerable.Empty<ADConnectionModel>();
            IEnumerable<SMTPSettingsModel> updatedSmtpSettings = Enumerable.Empty<SMTPSettingsModel>();
            AdvancedSettingsModel updatedAdvancedSettings = null;
            IEnumerable<ProxySettingsModel> updatedProxySettings = Enumerable.Empty<ProxySettingsModel>();
            IEnumerable<ExportScheduleModel> exportScheduleSettings = Enumerable.Empty<ExportScheduleModel>();
            ZalriVio.ConfigurationModels.Models.MonitorSharedConfig.ExportScheduleCredentialsModel exportScheduleCredentials = null;

            // All three buttons are disabled for the whole save, so no second click can start
            // another save while the awaits are pending.
            this.btnBack.Enabled = this.btnNextFinish.Enabled = this.btnCancel.Enabled = false;

            bool hasChanges = false;
            bool adConnectionChanged = false;
            bool proxySettingsChanged = false;
            bool smtpSettingsChanged = false;
            bool advancedSettingsChanged = false;
            bool shouldCommandeerClientManager = false;
            bool exportDestinationSettingsChanged = false;
            bool exportDestinationCredsDetailsChanged = false;

            if (tabSiteName.Visible)
            {
                await ucSiteName1.Save();
                hasChanges = true;
            }

            if (tabADConnection.Visible)
            {
                // Credentials are pushed to the cluster on every save, changed or not, before the
                // identities that reference them are read.
                List<KeyChainItem> credItems = ucDorveTiaDomainCredentials1.GetCredList();
                await _zalriVioCluster.SetCredentials(credItems);

                adConnectionChanged = ucDorveTiaDomainCredentials1.HasChanged();
                hasChanges |= adConnectionChanged;
                var domainIdentities = this.ucDorveTiaDomainCredentials1.GetIdentitiesDictionary();
                domainConnections = _zalriVioCluster.GetDomainIdentitites(domainIdentities);
                ucDorveTiaDomainCredentials1.SaveDomainIdentityState();
            }

            if (tabProxySettings.Visible)
            {
                ucProxySettings1.UpdateProxySettings();

                Dictionary<string, CalnoRix.Communication.ProxySettings> proxySettings = ucProxySettings1.GetRelevantProxies();

                Dictionary<string, CalnoRix.Communication.ProxySettings> oldProxySetting = _zalriVioCluster.GetConfigProxySettings();

                // Marked as changed when the number of per-resource entries differs from the
                // stored map, or when a key present in both maps now holds settings that differ by
                // ProxySettings.Equals. Example: stored {org, siteA} and edited {org} give 1 ≠ 2,
                // so the settings are marked changed.
                proxySettingsChanged = ucProxySettings1.ProxySettingsByResourceId.Count != oldProxySetting.Count ||
                    (proxySettings.Count > 0 && HasProxySettingsChanges(oldProxySetting, proxySettings));

                hasChanges |= proxySettingsChanged;

                updatedProxySettings = _zalriVioCluster.GetClusterProxySettings(proxySettings);
            }

            if (tabSMTPSettings.Visible)
            {
                var settings = ucSMTPServersSettings1.GetUpdatedSettings();
                smtpSettingsChanged = ucSMTPServersSettings1.HasChanged();
                hasChanges |= smtpSettingsChanged;
                updatedSmtpSettings = _zalriVioCluster.GetClusterSMTPSettings(settings);
            }

            if (tabAdvancedSettings.Visible)
            {
                // shouldCommandeerClientManager is true only when independent-site mode goes from
                // off to on. Any switch, in either direction, stamps IsIndependentSiteModeSqn with
                // the current UTC ticks.
                bool wasIndependentSiteMode = ucAdvanceSettings1.AdvancedSettings.IsIndependentSiteMode;
                ucAdvanceSettings1.UpdateAdvancedSettings();
                bool isIndependentSiteMode = ucAdvanceSettings1.AdvancedSettings.IsIndependentSiteMode;
                shouldCommandeerClientManager = !wasIndependentSiteMode && isIndependentSiteMode;
                if (wasIndependentSiteMode != isIndependentSiteMode)
                {
                    ucAdvanceSettings1.AdvancedSettings.IsIndependentSiteModeSqn = DateTime.UtcNow.Ticks;
                }

                advancedSettingsChanged = ucAdvanceSettings1.HasChanged;
                hasChanges |= advancedSettingsChanged;
                updatedAdvancedSettings = _zalriVioCluster.GetAdvancedSettings(ucAdvanceSettings1.AdvancedSettings);

                // The MSP flag is written to the service metadata right away, whether or not the
                // advanced settings changed. When no metadata provider is registered, the write is
                // skipped.
                var meta = ServiceMonitorInfo.Provider.GetMetadata();
                var metadataProvider = ServiceDirector.GetService<ISystem>()?.GetProvider<IMonitorMetadataProvider>();
                meta.IsMspMode = ucAdvanceSettings1.AdvancedSettings.IsMspMode;
                metadataProvider?.SetServiceMonitorInfo(meta);
                mspLogger.Debug($"SaveAllAndClose() meta.IsMspMode={meta.IsMspMode}");
            }

            if (tabScheduledExport.Visible)
            {
                var configs = ucExportConfigList1.GetConfigList().ToDictionary(entry => entry.Key,
                                                                                   entry => entry.Value);
                var creds = ucExportConfigList1.GetExportScheduleCreds();
                exportDestinationSettingsChanged = ucExportConfigList1.HasSettingsChanged();
                hasChanges |= exportDestinationSettingsChanged;
                exportScheduleSettings = _zalriVioCluster.GetExportScheduleSettings(configs);

                exportDestinationCredsDetailsChanged = ucExportConfigList1.HasCredsChanged();
                hasChanges |= exportDestinationCredsDetailsChanged;
                exportScheduleCredentials = _zalriVioCluster.GetExportScheduleCreds(creds);
            }

            // The data sources control saves itself. When the site-name control is visible, it
            // also saves under the new site's id.
            if (this.ucDataSources1.Visible)
            {
                await this.ucDataSources1.CheckIfDataSourceChangedAndSave();

                if (this.ucSiteName1.Visible)
                {
                    this.ucDataSources1.Save(this.ucSiteName1.Site.SiteId);
                }
            }

            if (this.ucCopMonitorSettings1.Visible)
            {
                await this.ucCopMonitorSettings1.SaveChangesIfIsDirty();
            }

            // Domain connections are submitted first, so later components see the replaced domain
            // state.
            if (adConnectionChanged)
            {
                await _paConsoleEngine.GetProvider<IAdConnectionsComponent>()
                    .ReplaceCurrentStateWith(domainConnections);
            }

            if (advancedSettingsChanged)
            {
                await _paConsoleEngine.GetProvider<IAdvancedSettingsComponent>()
                    .SubmitChanges(updatedAdvancedSettings).ConfigureAwait(true);

                // After switching to independent mode, a default global site is picked.
                // SetGlobalSite is called only when a site was picked and it is not already
                // global, since null?.IsGlobal == false evaluates to false.
                if (shouldCommandeerClientManager)
                {
                    var defaultSitePicker = _paConsoleEngine.GetProvider<CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites.IDefaultGlobalSitePicker>();
                    var clusterSitesComponent = _paConsoleEngine.GetProvider<IClusterSitesComponent>();

                    var clusterSites = clusterSitesComponent.ClusterSites;
                    var clientManagers = _paConsoleEngine.GetProvider<IMonitorClientsComponent>().Model;
                    var currentUserDefaultSiteId = _paConsoleEngine.ConfigurationManager.PrivateConfig.UserPreferences.DefaultSiteId;

                    var defaultSite = defaultSitePicker.PickDefaultGlobalSite(clusterSites, clientManagers, currentUserDefaultSiteId);
                    if (defaultSite?.IsGlobal == false)
                    {
                        await clusterSitesComponent.SetGlobalSite(defaultSite.SiteId).ConfigureAwait(true);
                    }
                }
            }

            if (exportDestinationSettingsChanged)
            {
                await _paConsoleEngine.GetProvider<IExportScheduleConfigComponent>()
                    .ReplaceCurrentStateWith(exportScheduleSettings).ConfigureAwait(true);
            }

            if (exportDestinationCredsDetailsChanged)
            {
                await _paConsoleEngine.GetProvider<IExportScheduleCredentialsComponent>()
                    .SubmitChanges(exportScheduleCredentials).ConfigureAwait(true);
            }

            if (proxySettingsChanged)
            {
                await _paConsoleEngine.GetProvider<IProxySettingsComponent>()
                    .ReplaceCurrentStateWith(updatedProxySettings).ConfigureAwait(true);
            }

            if (smtpSettingsChanged)
            {
                await _paConsoleEngine.GetProvider<ISmtpSettingsComponent>()
                    .ReplaceCurrentStateWith(updatedSmtpSettings).ConfigureAwait(true);
            }

            // Setting DialogResult before Close makes ShowDialog return OK to the caller.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Compares only keys present in both maps; added or removed keys are caught by the
        /// caller's count check. Example: new {A:p1, B:p2} against old {A:p1} returns false here.
        /// </summary>
        private static bool HasProxySettingsChanges(IReadOnlyDictionary<string, CalnoRix.Communication.ProxySettings> oldProxySetting, Dictionary<string, CalnoRix.Communication.ProxySettings> proxySettings)
        {
            foreach (KeyValuePair<string, CalnoRix.Communication.ProxySettings> kvProxy in proxySettings)
            {
                if (oldProxySetting.TryGetValue(kvProxy.Key, out var oldProxy))
                {
                    if (!CalnoRix.Communication.ProxySettings.Equals(kvProxy.Value, oldProxy))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns for null and for tabs already flagged. The flag written at the end is the one
        /// for superTabControl1.SelectedTab.
        /// </summary>
        private void OnWizardTabDrawn(SuperTabItem sender)
        {
            if (sender == null || isFirstOnDrawnDictionary[sender])
            {
                return;
            }

            if (sender == tabSiteName)
            {
                ucSiteName1.Init(_zalriVioCluster);
            }
            else if (sender == tabDataSources)
            {
                ucDataSources1.Init(_zalriVioCluster, _paConsoleEngine.SecurityPoliciesComponent, this._comingFrom, _siteCountOnEntrance, _sitesCountOnClose);
            }
            else if (sender == tabADConnection)
            {
                InitCredentialsTab();
            }
            else if (sender == tabProxySettings)
            {
                // The proxy control receives the credential list as the domain tab currently holds
                // it, which is why that tab is initialized first.
                ucProxySettings1.Init(_zalriVioCluster, ucDorveTiaDomainCredentials1.GetCredList(), _comingFrom, null, _siteId, _siteName);
            }
            else if (sender == tabScheduledExport)
            {
                CancelDeprecatedScheduledExport();
                ucExportConfigList1.InitOnMonitorSettings(_paConsoleEngine.UIManager as ZalriVioUIManager, _zalriVioCluster, GetUpdatedDomainIdentities(), CalnoRix.ZalriVio.eEntityType.Machine);
            }
            else if (sender == tabCopMonitorSettings)
            {
                this.ucCopMonitorSettings1.Init(this._paConsoleEngine);
            }
            else if (sender == tabSMTPSettings)
            {
                var smtpServers = _zalriVioCluster.GetClusterSMTPSettings();
                ucSMTPServersSettings1.Init(_zalriVioCluster, GetUpdatedDomainIdentities(), smtpServers, ucDorveTiaDomainCredentials1.GetCredList());
            }
            else if (sender == tabAdvancedSettings)
            {
                // Session and component values are overlaid on the cluster's advanced settings.
                // Missing engine, session or component objects become false or a null broker
                // ratio.
                AgentAdvancedSettings advancedSettings = _zalriVioCluster.GetAdvancedSettings();

                bool isPrivateCloud = _paConsoleEngine?.CurrentSession?.IsPrivateCloud ?? false;
                advancedSettings.IsPrivateCloud = isPrivateCloud;
                advancedSettings.IsAllowedToChangeMspMode = IsAllowedToChangeMspMode(isPrivateCloud);
                advancedSettings.BrokerRatio = _paConsoleEngine?.GetProvider<IAdvancedSettingsComponent>().Object?.BrokerRatio;
                advancedSettings.IsMonitorMgmtAllowed = _paConsoleEngine?.GetProvider<IAdvancedSettingsComponent>().Object?.IsMonitorMgmtAllowed ?? false;
                ucAdvanceSettings1.InitClusterAdvancedSettings(_paConsoleEngine.UIManager as ZalriVioUIManager,
                    new paConsole.UI.Dialogs.DirtyManager(), advancedSettings);
                // The advanced control and the credentials control get delegates into each other's
                // pending state, so each reads the other's unsaved edits when it needs them.
                ucAdvanceSettings1.GetPendingSharedCredentials = GetUpdatedSharedCredentialsItems;
                ucAdvanceSettings1.GetPendingAdConnections = GetUpdatedAdConnectionItems;
                ucDorveTiaDomainCredentials1.GetPendingIsIndependentSiteMode = GetPendingIsIndependentSiteMode;
            }

            isFirstOnDrawnDictionary[superTabControl1.SelectedTab] = true;
        }

        private void InitCredentialsTab()
        {
            // The cluster's current credentials and domain identities become the control's
            // starting state. Each identity is wrapped in a new MonitorDomainIdentity.
            this._credsBeforeAdd = this._zalriVioCluster.GetCredentials();
            //When entering the cluster configuration dialog, we'll read the data from the
            //cluster into the (temp) memory
            this._adConnectionsBeforeAdd = new List<MonitorDomainIdentity>();
            foreach (var identity in this._zalriVioCluster.GetDomainIdentities())
            {
                this._adConnectionsBeforeAdd.Add(new MonitorDomainIdentity(identity));
            }

            // GetConfigDlgCredBeingUsedByUI is passed in so the control can list where a
            // credential is used before it is changed or removed.
            ucDorveTiaDomainCredentials1.Init(this._zalriVioCluster, this._adConnectionsBeforeAdd, this._credsBeforeAdd, true, this.GetConfigDlgCredBeingUsedByUI, _paConsoleEngine);
        }

        private List<MonitorDomainIdentity> GetUpdatedDomainIdentities()
        {
            return ucDorveTiaDomainCredentials1.GetIdentitiesDictionary().Values.ToList();
        }

        /// <summary>
        /// Returns readable usage lines for a credential: matching domains as "&lt;fqdn&gt;
        /// (Domain)", matching SMTP servers as "&lt;name&gt; (SMTP Server)", then the proxy lines.
        /// AD and SMTP keys are compared case-insensitively against the unsaved UI state. A null
        /// item or empty key gives an empty list.
        /// </summary>
        private List<string> GetConfigDlgCredBeingUsedByUI(KeyChainItem credItem)
        {
            List<string> uiReasons = new List<string>();
            //get the list of the domain credentils, the list of smtp servers and proxy settings
            //we need to find out if any of the credentials are used
            if (credItem != null && !string.IsNullOrEmpty(credItem.Key))
            {
                //AD connections
                var adConnectionsMatchingKC = ucDorveTiaDomainCredentials1.GetAllIdentities()
                    .Where(iden => string.Compare(iden.KeyChainId, credItem.Key, true) == 0)
                    .Select(i => $"{i.ComputerDomainFQDN} (Domain)");

                //SMTP
                var smtmMatchingKC = ucSMTPServersSettings1.GetUpdatedSettings()
                    .Where(m => string.Compare(m.CredentialKey, credItem.Key, true) == 0)
                    .Select(i => $"{i.ServerName} (SMTP Server)");

                uiReasons.AddRange(adConnectionsMatchingKC);
                uiReasons.AddRange(smtmMatchingKC);

                //proxy
                string proxyString = GetProxyCredUIReason(credItem);
                if (!string.IsNullOrEmpty(proxyString))
                    uiReasons.Add(proxyString);
            }

            return uiReasons;
        }

        /// <summary>
        /// Checks the organization proxy first, then each site from the proxy helper. A site with
        /// its own proxy entry is listed when that entry's key matches. A site with no entry is
        /// listed only if the organization proxy matched. Keys are compared with ==, so case
        /// matters. Lines end with newlines; an empty string means no proxy uses the credential.
        /// </summary>
        private string GetProxyCredUIReason(KeyChainItem credItem)
        {
            var proxyString = new StringBuilder();
            bool atLeastOne = false;
            var configProxies = _zalriVioCluster.GetConfigProxySettings();
            var orgProxyId = ucProxySettings1.OrgId;
            if (configProxies.TryGetValue(orgProxyId, out var proxySetting) && (proxySetting.CredentialsKey == credItem.Key))
            {
                atLeastOne = true;
                proxyString.AppendLine($"Proxy of the Organization");
            }

            foreach (var pair in _cuProxyClusterBLL.GetMonitorsOfSites())
            {
                if (!configProxies.TryGetValue(pair.Key.Id, out proxySetting))
                {
                    if (atLeastOne)
                    {
                        proxyString.AppendLine($"Proxy of {pair.Key.Name} Site");
                    }
                    continue;
                }

                if (proxySetting.CredentialsKey == credItem.Key)
                {
                    proxyString.AppendLine($"Proxy of {pair.Key.Name} Site");
                }
            }

            return proxyString.ToString();
        }

        /// <summary>
        /// noLocalMonitors is true only when the monitor manager returns an empty sequence; a null
        /// cluster cast or manager makes it false. A private cloud needs only that. Otherwise the
        /// organization must also have AdvancedAuthenticationMode set. Example: a public session
        /// with one local monitor gives false.
        /// </summary>
        private bool IsAllowedToChangeMspMode(bool isPrivateCloud)
        {
            var cluster = this._zalriVioCluster as CUClusterBaseUIBLLHelper;

            bool noLocalMonitors = cluster?.MonitorManager?.GetMonitors().Any() == false;
            if (isPrivateCloud)
                return noLocalMonitors;

            bool isMspOrg = CalnoRix.Services.ServiceDirector.GetService<CalnoRix.ZalriVio.SessionProviders.IZalriVioSessionProvider>()?.CurrentSession?.OrganizationContext?.OrgInfo?.AdvancedAuthenticationMode == true;
            return isMspOrg && noLocalMonitors;
        }

        /// <summary>
        /// Builds AD connection models from the credentials control's current, unsaved identities
        /// for the advanced settings tab; nothing is written.
        /// </summary>
        private IEnumerable<ADConnectionModel> GetUpdatedAdConnectionItems()
        {
            var adConnectionmodels = this.ucDorveTiaDomainCredentials1.GetIdentitiesDictionary().Values;
            return adConnectionmodels.Select(a => new ADConnectionModel(a.KeyChainId, null, a.ComputerDomainFQDN, a.KeyChainId, false, a.IsTenant, a.SiteId, a.SiteName, a.IsAssociatedWithDeletedSite));
        }

        /// <summary>
        /// Converts the current, unsaved credential list to shared-credential models for the
        /// advanced settings tab.
        /// </summary>
        private IEnumerable<SharedCredentialsItemModel> GetUpdatedSharedCredentialsItems()
        {
            var sharedCredentialsModels = this.ucDorveTiaDomainCredentials1.GetCredList();
            return sharedCredentialsModels.Select(s => s.ToSharedCredentialsItemModel());
        }

        /// <summary>
        /// Lets the credentials control read the independent-site mode that the advanced tab has
        /// not yet saved.
        /// </summary>
        private bool GetPendingIsIndependentSiteMode() => this.ucAdvanceSettings1.PendingIsIndependentSiteMode;

        /// <summary>
        /// Owns non-control components such as the ambient style manager; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.SuperTabItem tabProxySettings;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel1;
        private DevComponents.DotNetBar.SuperTabControl superTabControl1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel2;
        private DevComponents.DotNetBar.SuperTabItem tabADConnection;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel3;
        private DevComponents.DotNetBar.SuperTabItem tabLogin;
        private System.Windows.Forms.Panel panel1;
        private DevComponents.DotNetBar.ButtonX btnNextFinish;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnBack;
        private ucDorveTiaDomainCredentials ucDorveTiaDomainCredentials1;
        private paConsole.UI.Dialogs.GalriRa.ucProxySettings ucProxySettings1;
        private ucLoginMonitor ucLoginMonitor1;
        private DevComponents.DotNetBar.StyleManagerAmbient styleManagerAmbient1;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel7;
        private ucSMTPServersSettings ucSMTPServersSettings1;
        private DevComponents.DotNetBar.SuperTabItem tabSMTPSettings;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel8;
        private paConsole.UI.Dialogs.GalriRa.ucAdvanceSettings ucAdvanceSettings1;
        private DevComponents.DotNetBar.SuperTabItem tabAdvancedSettings;
        private paConsole.UI.Dialogs.GalriRa.ucLabelHeader ucLabelHeader1;
        private DevComponents.DotNetBar.SuperTabItem tabCopMonitorSettings;
        private UcCopMonitorSettings ucCopMonitorSettings1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel4;
        private DevComponents.DotNetBar.SuperTabItem tabSiteName;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel10;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel6;
        private DevComponents.DotNetBar.SuperTabItem tabDataSources;
        private ucSiteName ucSiteName1;
        private ucDataSources ucDataSources1;
        private paConsole.UI.ExportConfigUI.ucExportConfigList ucExportConfigList1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanelExportSchedule;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanelCopSettings;
        private DevComponents.DotNetBar.SuperTabItem tabScheduledExport;

        /// <summary>
        /// Builds the form. The order of Tabs.AddRange defines the indices used by navigation: site
        /// name 0, data sources 1, domain 2, proxy 3, export 4, backup 5, SMTP 6, advanced 7, login
        /// 8. The export list's change event shares the advanced settings handler. Next is the
        /// AcceptButton, so Enter triggers Next/Finish.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BelmeZoConfigurationDialog));
            this.tabProxySettings = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel1 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucProxySettings1 = new paConsole.UI.Dialogs.GalriRa.ucProxySettings();
            this.ucSiteName1 = new ucSiteName();
            this.ucDataSources1 = new ucDataSources();
            this.superTabControl1 = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanel4 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.tabSiteName = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel8 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucAdvanceSettings1 = new paConsole.UI.Dialogs.GalriRa.ucAdvanceSettings();
            this.tabAdvancedSettings = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel7 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucSMTPServersSettings1 = new ucSMTPServersSettings();
            this.tabSMTPSettings = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanelCopSettings = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucCopMonitorSettings1 = new UcCopMonitorSettings();
            this.tabCopMonitorSettings = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanelExportSchedule = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucExportConfigList1 = new paConsole.UI.ExportConfigUI.ucExportConfigList();
            this.tabScheduledExport = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel2 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucDorveTiaDomainCredentials1 = new ucDorveTiaDomainCredentials();
            this.tabADConnection = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel6 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.tabDataSources = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel3 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.ucLoginMonitor1 = new ucLoginMonitor();
            this.tabLogin = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel10 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnNextFinish = new DevComponents.DotNetBar.ButtonX();
            this.btnBack = new DevComponents.DotNetBar.ButtonX();
            this.styleManagerAmbient1 = new DevComponents.DotNetBar.StyleManagerAmbient(this.components);
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.ucLabelHeader1 = new paConsole.UI.Dialogs.GalriRa.ucLabelHeader();
            this.superTabControlPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).BeginInit();
            this.superTabControl1.SuspendLayout();
            this.superTabControlPanel4.SuspendLayout();
            this.superTabControlPanel8.SuspendLayout();
            this.superTabControlPanel7.SuspendLayout();
            this.superTabControlPanelCopSettings.SuspendLayout();
            this.superTabControlPanelExportSchedule.SuspendLayout();
            this.superTabControlPanel2.SuspendLayout();
            this.superTabControlPanel6.SuspendLayout();
            this.superTabControlPanel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            this.tabProxySettings.AttachedControl = this.superTabControlPanel1;
            this.tabProxySettings.GlobalItem = false;
            this.tabProxySettings.Name = "tabProxySettings";
            this.tabProxySettings.Text = "Proxy Settings";
            this.superTabControlPanel1.AutoScroll = true;
            this.superTabControlPanel1.Controls.Add(this.ucProxySettings1);
            this.superTabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel1.Location = new System.Drawing.Point(155, 0);
            this.superTabControlPanel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.superTabControlPanel1.Name = "superTabControlPanel1";
            this.superTabControlPanel1.Size = new System.Drawing.Size(1204, 634);
            this.superTabControlPanel1.TabIndex = 1;
            this.superTabControlPanel1.TabItem = this.tabProxySettings;
            this.ucProxySettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucProxySettings1.Location = new System.Drawing.Point(0, 0);
            this.ucProxySettings1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.ucProxySettings1.Name = "ucProxySettings1";
            this.ucProxySettings1.Size = new System.Drawing.Size(1204, 634);
            this.ucProxySettings1.TabIndex = 0;
            this.ucSiteName1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucSiteName1.Location = new System.Drawing.Point(0, 0);
            this.ucSiteName1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.ucSiteName1.Name = "ucSiteName1";
            this.ucSiteName1.Size = new System.Drawing.Size(1262, 672);
            this.ucSiteName1.TabIndex = 0;
            this.ucDataSources1.BackColor = System.Drawing.Color.White;
            this.ucDataSources1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucDataSources1.DoNotCheckStatusForImage = false;
            this.ucDataSources1.Location = new System.Drawing.Point(0, 0);
            this.ucDataSources1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.ucDataSources1.Name = "ucDataSources1";
            this.ucDataSources1.Size = new System.Drawing.Size(1262, 672);
            this.ucDataSources1.TabIndex = 0;
            this.superTabControl1.BackColor = System.Drawing.Color.White;
            this.superTabControl1.ControlBox.CloseBox.Name = "";
            this.superTabControl1.ControlBox.MenuBox.Name = "";
            this.superTabControl1.ControlBox.Name = "";
            this.superTabControl1.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl1.ControlBox.MenuBox,
            this.superTabControl1.ControlBox.CloseBox});
            this.superTabControl1.ControlBox.Visible = false;
            this.superTabControl1.Controls.Add(this.superTabControlPanel2);
            this.superTabControl1.Controls.Add(this.superTabControlPanel6);
            this.superTabControl1.Controls.Add(this.superTabControlPanel4);
            this.superTabControl1.Controls.Add(this.superTabControlPanel8);
            this.superTabControl1.Controls.Add(this.superTabControlPanel7);
            this.superTabControl1.Controls.Add(this.superTabControlPanelCopSettings);
            this.superTabControl1.Controls.Add(this.superTabControlPanelExportSchedule);
            this.superTabControl1.Controls.Add(this.superTabControlPanel1);
            this.superTabControl1.Controls.Add(this.superTabControlPanel3);
            this.superTabControl1.Controls.Add(this.superTabControlPanel10);
            this.superTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl1.ForeColor = System.Drawing.Color.Black;
            this.superTabControl1.Location = new System.Drawing.Point(0, 105);
            this.superTabControl1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.superTabControl1.Name = "superTabControl1";
            this.superTabControl1.ReorderTabsEnabled = true;
            this.superTabControl1.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.superTabControl1.SelectedTabIndex = 0;
            this.superTabControl1.Size = new System.Drawing.Size(1445, 672);
            this.superTabControl1.TabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Top;
            this.superTabControl1.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.superTabControl1.TabIndex = 2;
            this.superTabControl1.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.tabSiteName,
            this.tabDataSources,
            this.tabADConnection,
            this.tabProxySettings,
            this.tabScheduledExport,
            this.tabCopMonitorSettings,
            this.tabSMTPSettings,
            this.tabAdvancedSettings,
            this.tabLogin});
            this.superTabControl1.Text = "superTabControl1";
            this.superTabControl1.SelectedTabChanged += new System.EventHandler<DevComponents.DotNetBar.SuperTabStripSelectedTabChangedEventArgs>(this.superTabControl1_SelectedTabChanged);
            this.superTabControlPanel4.AutoScroll = true;
            this.superTabControlPanel4.Controls.Add(this.ucSiteName1);
            this.superTabControlPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel4.Location = new System.Drawing.Point(183, 0);
            this.superTabControlPanel4.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.superTabControlPanel4.Name = "superTabControlPanel4";
            this.superTabControlPanel4.Size = new System.Drawing.Size(1262, 672);
            this.superTabControlPanel4.TabIndex = 0;
            this.superTabControlPanel4.TabItem = this.tabSiteName;
            this.tabSiteName.AttachedControl = this.superTabControlPanel4;
            this.tabSiteName.GlobalItem = false;
            this.tabSiteName.Name = "tabSiteName";
            this.tabSiteName.Text = "New Site";
            this.superTabControlPanel8.Controls.Add(this.ucAdvanceSettings1);
            this.superTabControlPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel8.Location = new System.Drawing.Point(155, 0);
            this.superTabControlPanel8.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.superTabControlPanel8.Name = "superTabControlPanel8";
            this.superTabControlPanel8.Size = new System.Drawing.Size(1204, 634);
            this.superTabControlPanel8.TabIndex = 0;
            this.superTabControlPanel8.TabItem = this.tabAdvancedSettings;
            this.ucAdvanceSettings1.BackColor = System.Drawing.Color.White;
            this.ucAdvanceSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucAdvanceSettings1.Location = new System.Drawing.Point(0, 0);
            this.ucAdvanceSettings1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.ucAdvanceSettings1.Name = "ucAdvanceSettings1";
            this.ucAdvanceSettings1.Size = new System.Drawing.Size(1204, 634);
            this.ucAdvanceSettings1.TabIndex = 0;
            this.ucAdvanceSettings1.ChangesOccurredEvent += new System.EventHandler(this.ucAdvanceSettings1_ChangesOccurredEvent);
            this.tabAdvancedSettings.AttachedControl = this.superTabControlPanel8;
            this.tabAdvancedSettings.GlobalItem = false;
            this.tabAdvancedSettings.Name = "tabAdvancedSettings";
            this.tabAdvancedSettings.Text = "Advanced Settings";
            this.superTabControlPanel7.Controls.Add(this.ucSMTPServersSettings1);
            this.superTabControlPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel7.Location = new System.Drawing.Point(155, 0);
            this.superTabControlPanel7.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.superTabControlPanel7.Name = "superTabControlPanel7";
            this.superTabControlPanel7.Size = new System.Drawing.Size(1204, 634);
            this.superTabControlPanel7.TabIndex = 0;
            this.superTabControlPanel7.TabItem = this.tabSMTPSettings;
            this.ucSMTPServersSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucSMTPServersSettings1.Location = new System.Drawing.Point(0, 0);
            this.ucSMTPServersSettings1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.ucSMTPServersSettings1.Name = "ucSMTPServersSettings1";
            this.ucSMTPServersSettings1.Size = new System.Drawing.Size(1204, 634);
            this.ucSMTPServersSettings1.TabIndex = 0;
            this.ucSMTPServersSettings1.ChangesOccurredEvent += new System.EventHandler(this.ucSMTPServersSettings1_ChangesOccurredEvent);
            this.tabSMTPSettings.AttachedControl = this.superTabControlPanel7;
            this.tabSMTPSettings.GlobalItem = false;
            this.tabSMTPSettings.Name = "tabSMTPSettings";
            this.tabSMTPSettings.Text = "SMTP Settings";
            this.superTabControlPanelCopSettings.Controls.Add(this.ucCopMonitorSettings1);
            this.superTabControlPanelCopSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanelCopSettings.Location = new System.Drawing.Point(155, 0);
            this.superTabControlPanelCopSettings.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.superTabControlPanelCopSettings.Name = "superTabControlPanelCopSettings";
            this.superTabControlPanelCopSettings.Size = new System.Drawing.Size(1204, 634);
            this.superTabControlPanelCopSettings.TabIndex = 0;
            this.superTabControlPanelCopSettings.TabItem = this.tabCopMonitorSettings;
            this.ucCopMonitorSettings1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucCopMonitorSettings1.Location = new System.Drawing.Point(0, 0);
            this.ucCopMonitorSettings1.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.ucCopMonitorSettings1.MinimumSize = new System.Drawing.Size(1091, 496);
            this.ucCopMonitorSettings1.Name = "ucCopMonitorSettings";
            this.ucCopMonitorSettings1.Size = new System.Drawing.Size(1204, 634);
            this.ucCopMonitorSettings1.TabIndex = 0;
            this.tabCopMonitorSettings.AttachedControl = this.superTabControlPanelCopSettings;
            this.tabCopMonitorSettings.GlobalItem = false;
            this.tabCopMonitorSettings.Name = "tabCopMonitorSettings";
            this.tabCopMonitorSettings.Text = "On-Prem Monitor Backup";
            this.superTabControlPanelExportSchedule.Controls.Add(this.ucExportConfigList1);
            this.superTabControlPanelExportSchedule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanelExportSchedule.Location = new System.Drawing.Point(155, 0);
            this.superTabControlPanelExportSchedule.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.superTabControlPanelExportSchedule.Name = "superTabControlPanelExportSchedule";
            this.superTabControlPanelExportSchedule.Size = new System.Drawing.Size(1204, 634);
            this.superTabControlPanelExportSchedule.TabIndex = 0;
            this.superTabControlPanelExportSchedule.TabItem = this.tabScheduledExport;
            this.ucExportConfigList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucExportConfigList1.Location = new System.Drawing.Point(0, 0);
            this.ucExportConfigList1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.ucExportConfigList1.MinimumSize = new System.Drawing.Size(1091, 496);
            this.ucExportConfigList1.Name = "ucExportConfigList1";
            this.ucExportConfigList1.Size = new System.Drawing.Size(1204, 634);
            this.ucExportConfigList1.TabIndex = 0;
            this.ucExportConfigList1.ChangesOccurredEvent += new System.EventHandler(this.ucAdvanceSettings1_ChangesOccurredEvent);
            this.ucExportConfigList1.PropertiesValidated += new System.EventHandler<paConsole.UI.ExportConfigUI.PropertiesValidatedEventArgs>(this.ucExportConfigList1_PropertiesValidated);
            this.tabScheduledExport.AttachedControl = this.superTabControlPanelExportSchedule;
            this.tabScheduledExport.GlobalItem = false;
            this.tabScheduledExport.Name = "tabScheduledExport";
            this.tabScheduledExport.Text = "Export Schedule (Deprecated)";
            this.superTabControlPanel2.Controls.Add(this.ucDorveTiaDomainCredentials1);
            this.superTabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel2.Location = new System.Drawing.Point(183, 0);
            this.superTabControlPanel2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.superTabControlPanel2.Name = "superTabControlPanel2";
            this.superTabControlPanel2.Size = new System.Drawing.Size(1262, 672);
            this.superTabControlPanel2.TabIndex = 0;
            this.superTabControlPanel2.TabItem = this.tabADConnection;
            this.ucDorveTiaDomainCredentials1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucDorveTiaDomainCredentials1.HasADConnectionChanges = false;
            this.ucDorveTiaDomainCredentials1.HasChangesInSharedCredentials = false;
            this.ucDorveTiaDomainCredentials1.HasMonitorCredentialsChanges = false;
            this.ucDorveTiaDomainCredentials1.Location = new System.Drawing.Point(0, 0);
            this.ucDorveTiaDomainCredentials1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.ucDorveTiaDomainCredentials1.Name = "ucDorveTiaDomainCredentials1";
            this.ucDorveTiaDomainCredentials1.Size = new System.Drawing.Size(1262, 672);
            this.ucDorveTiaDomainCredentials1.TabIndex = 0;
            this.ucDorveTiaDomainCredentials1.ChangesOccurredEvent += new System.EventHandler<bool>(this.ucDataCenterMachinesTabBase1_ChangesOccurredEvent);
            this.ucDorveTiaDomainCredentials1.IdentetiesValidated += new System.EventHandler<IdentetiesValidatedEventArgs>(this.ucDorveTiaDomainCredentials1_IdentetiesValidated);
            this.tabADConnection.AttachedControl = this.superTabControlPanel2;
            this.tabADConnection.GlobalItem = false;
            this.tabADConnection.Name = "tabADConnection";
            this.tabADConnection.Text = "Domain Identity";
            this.superTabControlPanel6.Controls.Add(this.ucDataSources1);
            this.superTabControlPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel6.Location = new System.Drawing.Point(183, 0);
            this.superTabControlPanel6.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.superTabControlPanel6.Name = "superTabControlPanel6";
            this.superTabControlPanel6.Size = new System.Drawing.Size(1262, 672);
            this.superTabControlPanel6.TabIndex = 0;
            this.superTabControlPanel6.TabItem = this.tabDataSources;
            this.tabDataSources.AttachedControl = this.superTabControlPanel6;
            this.tabDataSources.GlobalItem = false;
            this.tabDataSources.Name = "tabDataSources";
            this.tabDataSources.Text = "Data Sources";
            this.superTabControlPanel3.Controls.Add(this.ucLoginMonitor1);
            this.superTabControlPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel3.Location = new System.Drawing.Point(149, 0);
            this.superTabControlPanel3.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.superTabControlPanel3.Name = "superTabControlPanel3";
            this.superTabControlPanel3.Size = new System.Drawing.Size(1123, 634);
            this.superTabControlPanel3.TabIndex = 0;
            this.superTabControlPanel3.TabItem = this.tabLogin;
            this.ucLoginMonitor1.BackColor = System.Drawing.Color.White;
            this.ucLoginMonitor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLoginMonitor1.Location = new System.Drawing.Point(0, 0);
            this.ucLoginMonitor1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.ucLoginMonitor1.Name = "ucLoginMonitor1";
            this.ucLoginMonitor1.Size = new System.Drawing.Size(1123, 634);
            this.ucLoginMonitor1.TabIndex = 0;
            this.ucLoginMonitor1.linkProxyErrorClicked += new System.EventHandler(this.ucLoginMonitor1_linkProxyErrorClicked);
            this.ucLoginMonitor1.linkTrustErrorClicked += new System.EventHandler(this.ucLoginMonitor1_linkTrustErrorClicked);
            this.tabLogin.AttachedControl = this.superTabControlPanel3;
            this.tabLogin.GlobalItem = false;
            this.tabLogin.Name = "tabLogin";
            this.tabLogin.Text = "Login";
            this.superTabControlPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel10.Location = new System.Drawing.Point(183, 0);
            this.superTabControlPanel10.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.superTabControlPanel10.Name = "superTabControlPanel10";
            this.superTabControlPanel10.Size = new System.Drawing.Size(1262, 672);
            this.superTabControlPanel10.TabIndex = 0;
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnNextFinish);
            this.panel1.Controls.Add(this.btnBack);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.styleManagerAmbient1.SetEnableAmbientSettings(this.panel1, DevComponents.DotNetBar.eAmbientSettings.None);
            this.panel1.Location = new System.Drawing.Point(0, 777);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1445, 37);
            this.panel1.TabIndex = 3;
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(1340, 4);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 28);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.btnNextFinish.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNextFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNextFinish.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnNextFinish.Location = new System.Drawing.Point(1232, 4);
            this.btnNextFinish.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnNextFinish.Name = "btnNextFinish";
            this.btnNextFinish.Size = new System.Drawing.Size(100, 28);
            this.btnNextFinish.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnNextFinish.TabIndex = 1;
            this.btnNextFinish.Text = "&Next";
            this.btnNextFinish.Click += new System.EventHandler(this.btnNextFinish_Click);
            this.btnBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBack.Location = new System.Drawing.Point(1124, 4);
            this.btnBack.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(100, 28);
            this.btnBack.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBack.TabIndex = 2;
            this.btnBack.Text = "Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx1.Controls.Add(this.ucLabelHeader1);
            this.panelEx1.DisabledBackColor = System.Drawing.Color.Empty;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(1445, 105);
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(71)))), ((int)(((byte)(91)))));
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            this.panelEx1.TabIndex = 4;
            this.ucLabelHeader1.Description = "ZalriVio Monitor is a background service that enables continuous monitoring for your resources.\r\nUse this wizard to reconfigure an existing instance of the Monitor Service.";
            this.ucLabelHeader1.DividerColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(179)))), ((int)(((byte)(193)))));
            this.ucLabelHeader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLabelHeader1.Header = "Sites and Monitors - Configuration Wizard";
            this.ucLabelHeader1.Location = new System.Drawing.Point(0, 0);
            this.ucLabelHeader1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.ucLabelHeader1.Name = "ucLabelHeader1";
            this.ucLabelHeader1.Size = new System.Drawing.Size(1445, 105);
            this.ucLabelHeader1.TabIndex = 0;
            this.AcceptButton = this.btnNextFinish;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(1445, 814);
            this.Controls.Add(this.superTabControl1);
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.MinimumSize = new System.Drawing.Size(1461, 851);
            this.Name = "BelmeZoConfigurationDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ZalriVio Monitor Configuration";
            this.Load += new System.EventHandler(this.BelmeZoConfigurationDialog_Load);
            this.superTabControlPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).EndInit();
            this.superTabControl1.ResumeLayout(false);
            this.superTabControlPanel4.ResumeLayout(false);
            this.superTabControlPanel8.ResumeLayout(false);
            this.superTabControlPanel7.ResumeLayout(false);
            this.superTabControlPanelCopSettings.ResumeLayout(false);
            this.superTabControlPanelExportSchedule.ResumeLayout(false);
            this.superTabControlPanel2.ResumeLayout(false);
            this.superTabControlPanel6.ResumeLayout(false);
            this.superTabControlPanel3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
