/*
 * Edits agent advanced settings, such as update regulation, collection intervals, concurrency,
 * process-view and connection warnings, multi-site association and independent sites, and holds
 * them in a pending AgentAdvancedSettings object. Init (console) or InitClusterAdvancedSettings
 * (cluster) must run first: they store the UI manager and dirty manager, load settings into the
 * controls and pick which panels show. While bIsInit is true, the dirty flag and
 * ChangesOccurredEvent are suppressed, so filling controls from code counts as no edit.
 * UpdateAdvancedSettings rebuilds the pending object from the controls, and Save pushes the values
 * to the agents manager. Shared-credential and AD-connection updates re-check whether independent
 * sites may be enabled.
 */
using System;
using System.Windows.Forms;
using log4net;
using System.Collections.Generic;
using System.Reflection;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using System.Linq;

namespace paConsole.UI.Dialogs.GalriRa
{
    public partial class ucAgentAdvancedSettings : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Raised only by active-mode toggles and by the interval and concurrency inputs, and never
        /// while bIsInit is set; the other checkbox handlers only mark the control dirty.
        /// </summary>
        public event EventHandler ChangesOccurredEvent;

        /// <summary>
        /// Receives each change of the dirty flag outside initialization, so a host can track
        /// unsaved edits.
        /// </summary>
        private DirtyManager m_oDirtyManager;
        private bool m_bIsDirty = false;
        /// <summary>
        /// Settings being edited; Save writes control values into it, and UpdateAdvancedSettings
        /// replaces it with a new instance.
        /// </summary>
        private AgentAdvancedSettings m_pendingAdvancedSettings;
        private ZalriVioUIManager m_pObjUIManager = null;
        /// <summary>
        /// Guard flag that is true while controls are filled from code; the bIsDirty setter and
        /// OnChangesOccurred return early while it is set.
        /// </summary>
        private bool bIsInit = false;

        /// <summary>
        /// Baseline for hasChanged and for the MSA handlers; only InitClusterAdvancedSettings
        /// assigns it, and then it refers to the same object as m_pendingAdvancedSettings.
        /// </summary>
        private AgentAdvancedSettings m_currentAdvancedSettings;

        private ISharedCredentialsComponent _sharedCredentialsComponent;
        private IAdConnectionsComponent _adConnectionsComponent;

        /// <summary>
        /// Optional hooks that supply unsaved credentials and AD connections; when unset or
        /// returning null, CanEnableIndependentSitesState falls back to the service components'
        /// Objects.
        /// </summary>
        public Func<IEnumerable<SharedCredentialsItemModel>> GetPendingSharedCredentials;
        public Func<IEnumerable<ADConnectionModel>> GetPendingAdConnections;

        public ucAgentAdvancedSettings()
        {
            InitializeComponent();
        }

        public bool bIsDirty
        {
            get
            {
                return m_bIsDirty;
            }
            private set
            {
                // Writes made during initialization are dropped entirely, so neither the field nor
                // the dirty manager changes.
                if (bIsInit) return;

                if (m_oDirtyManager != null)
                    m_oDirtyManager.SetIsDirty(value);

                m_bIsDirty = value;
            }
        }

        /// <summary>
        /// Matches the controls only after UpdateAdvancedSettings or Save has copied them in.
        /// </summary>
        public AgentAdvancedSettings AgentAdvancedSettings
        {
            get { return m_pendingAdvancedSettings; }
        }

        /// <summary>
        /// Reads the radio button directly, so it reports the unsaved on-screen choice.
        /// </summary>
        public bool PendingIsIndependentSiteMode
        {
            get { return cBxIndependentSitesEnabled.Checked; }
        }

        public bool hasChanged
        {
            get { return !AgentAdvancedSettings.Equals(m_pendingAdvancedSettings, m_currentAdvancedSettings); }
        }

        /// <summary>
        /// Callers pass through this so that events raised while controls are being populated never
        /// reach subscribers.
        /// </summary>
        private void OnChangesOccurred()
        {
            if (!bIsInit && ChangesOccurredEvent != null)
                ChangesOccurredEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Console entry point; on a monitor engine it only stores the managers and leaves the
        /// controls at their designer values.
        /// </summary>
        public void Init(ZalriVioUIManager cuUIManager, DirtyManager oDirtyManager)
        {
            try
            {
                bIsInit = true;

                m_oDirtyManager = oDirtyManager;
                m_pObjUIManager = cuUIManager;

                if (!m_pObjUIManager.Engine.IsMonitor) // zalrivio console
                {
                    SetupAdvancedSharedDataProviders();
                    m_pendingAdvancedSettings =
                        m_pObjUIManager.Engine.ConfigurationManager.GetAgentAdvanceSettings();

                    // false lets ConfigureConsoleMode skip controls that are disabled, so their
                    // values are not overwritten from the loaded settings.
                    ConfigureConsoleMode(false);
                    if (ckbProcessOnDemand.Enabled)
                    {
                        ckbProcessOnDemand.Checked = m_pendingAdvancedSettings.ProcessDisabled;
                    }

                    ConfigureUpdateIntervalMode(false);

                }
            }
            finally
            {
                bIsInit = false;
            }
        }

        /// <summary>
        /// Each service is looked up and subscribed once; later calls see non-null fields and add
        /// no second handler.
        /// </summary>
        private void SetupAdvancedSharedDataProviders()
        {
            if (_sharedCredentialsComponent == null)
            {
                _sharedCredentialsComponent =
                    ServiceDirector.TryGetService<ISharedCredentialsComponent>();
                _sharedCredentialsComponent.ObjectUpdated += SharedCredentialsObjectUpdated;
            }

            if (_adConnectionsComponent == null)
            {
                _adConnectionsComponent = ServiceDirector.TryGetService<IAdConnectionsComponent>();
                _adConnectionsComponent.ObjectUpdated += AdConnectionsObjectUpdated;
            }
        }

        /// <summary>
        /// Turns the enable option off and shows the info icon whenever the current credentials and
        /// AD connections block independent-site mode, and restores both when they no longer do.
        /// </summary>
        public void ReevaluateIndependentSitesState()
        {
            if (!CanEnableIndependentSitesState())
            {
                cBxIndependentSitesEnabled.Enabled = false;
                independentSitesModeToolTipImage.Visible = true;
            }
            else
            {
                cBxIndependentSitesEnabled.Enabled = true;
                independentSitesModeToolTipImage.Visible = false;
            }
        }

        private void AdConnectionsObjectUpdated(object sender, ObjectUpdatedEventArgs<ADConnectionModel> e)
        {
            ReevaluateIndependentSitesState();
        }

        private void SharedCredentialsObjectUpdated(object sender, ObjectUpdatedEventArgs<SharedCredentialsItemModel> e)
        {
           ReevaluateIndependentSitesState();
        }

        public void HideMspModePanel()
        {
            mspModePanel.Visible = false;
        }

        /// <summary>
        /// Cluster entry point; the passed settings become both pending and current, and controls
        /// are written even when disabled.
        /// </summary>
        public void InitClusterAdvancedSettings(ZalriVioUIManager cuUIManager, DirtyManager dirtyManager,
            AgentAdvancedSettings agentAdvancedSettings)
        {
            try
            {
                bIsInit = true;

                m_oDirtyManager = dirtyManager;
                m_pObjUIManager = cuUIManager;

                // With no settings supplied, a default with active mode on is kept, None is
                // enabled and unchecked, and the method returns before any controls or service
                // hooks are set up; the finally block still clears bIsInit.
                if (agentAdvancedSettings == null)
                {
                    m_pendingAdvancedSettings = AgentAdvancedSettings.Default;
                    m_pendingAdvancedSettings.IsActiveMode = true;
                    cBxNone.Enabled = true;
                    cBxNone.Checked = false;
                    return;
                }

                SetupAdvancedSharedDataProviders();

                m_pendingAdvancedSettings = agentAdvancedSettings;
                // Both fields now refer to the same object until UpdateAdvancedSettings assigns a
                // new pending instance.
                m_currentAdvancedSettings = m_pendingAdvancedSettings;

                ConfigureConsoleMode(true);
                if (ckbProcessOnDemand.Enabled)
                {
                    ckbProcessOnDemand.Checked = m_pendingAdvancedSettings.ProcessDisabled;
                }

                ConfigureUpdateIntervalMode(true);

            }
            finally
            {
                bIsInit = false;
            }

        }

        /// <summary>
        /// Returns true only when every non-redundant credential and every AD connection has a
        /// site, and no AD connection points at a siteless credential; with two empty collections
        /// it returns true.
        /// </summary>
        private bool CanEnableIndependentSitesState()
        {
            var sharedCredentials = GetPendingSharedCredentials?.Invoke();
            var adConnections = GetPendingAdConnections?.Invoke();

            if (sharedCredentials == null)
            {
                sharedCredentials = _sharedCredentialsComponent?.Objects;
            }

            if (adConnections == null)
            {
                adConnections = _adConnectionsComponent?.Objects;
            }

            // Missing data from both the hook and the service blocks the mode.
            if (sharedCredentials == null || adConnections == null)
            {
                return false;
            }

            // Redundant credentials are exempt here, but the loop below still rejects one if an AD
            // connection uses it.
            if (sharedCredentials.Any(
                    x => x.IsRedundante == false && string.IsNullOrEmpty(x.SiteId)))
            {
                return false;
            }

            if (adConnections.Any(x => string.IsNullOrEmpty(x.SiteId)))
            {
                return false;
            }

            // Example: credential K is redundant with an empty SiteId, so it passes the check
            // above; an AD connection whose CredentialsId equals K still makes this return false.
            foreach (var adConnection in adConnections)
            {
                var sharedCredential =
                    sharedCredentials.FirstOrDefault(x => x.Key == adConnection.CredentialsId);

                if (sharedCredential != null && string.IsNullOrEmpty(sharedCredential.SiteId))
                {
                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// true sets the cluster layout: process options hidden, organization and independent-site
        /// panels shown. false sets the console layout, which hides those two panels and shows the
        /// resource-saving group.
        /// </summary>
        private void ConfigureUpdateIntervalMode(bool b)
        {
            if (b)
            {
                gpUpdates.Text = "Regulate information updates to improve the performance of monitors:";
                groupPanel1.Visible = false;
                mspModePanel.Size = new System.Drawing.Size(mspModePanel.Size.Width, 120);
                ConnectionWarningPanel.Visible = false;
                independentSitesPanel.Visible = true;
                mspModePanel.Visible = true;
                ckbProcessOnDemand.Visible = false;
                ckbProcessOnDemand.Checked = false;
                // Moves the suggest panel up 23 pixels to fill the space of the hidden process
                // checkbox; each call shifts it again.
                panelSuggest.Location = new System.Drawing.Point(panelSuggest.Location.X, panelSuggest.Location.Y - 23);
            }
            else
            {
                gpUpdates.Text = "Regulate information updates to improve console performance:";
                groupPanel1.Text = "Save console resources";
                groupPanel1.Size = new System.Drawing.Size(groupPanel1.Size.Width, 120);
                ConnectionWarningPanel.Visible = true;
                independentSitesPanel.Visible = false;
                mspModePanel.Visible = false;
                ckbProcessOnDemand.Visible = true;
            }
        }

        /// <summary>
        /// Copies m_pendingAdvancedSettings into the controls with bIsInit set, so no value written
        /// here marks the control dirty.
        /// </summary>
        private void ConfigureConsoleMode(bool isRestoringMode)
        {
            try
            {
                bIsInit = true;

                // Outside restoring mode, only enabled controls are overwritten, which keeps the
                // values of locked controls as they are.
                if (isRestoringMode || ckbActiveMode.Enabled)
                {
                    ckbActiveMode.Checked = m_pendingAdvancedSettings.IsActiveMode;
                }
                ckbPassiveMode.Enabled = ckbActiveMode.Enabled;
                ckbPassiveMode.Checked = !ckbActiveMode.Checked;
                if (!ckbActiveMode.Checked)
                {
                    panelConsole.Enabled = true;
                }

                if (isRestoringMode || iAgentInterval.Enabled)
                {
                    iAgentInterval.Value = m_pendingAdvancedSettings.UpdatesIntervalInSec;
                }

                if (isRestoringMode || iLinuxInterval.Enabled)
                {
                    iLinuxInterval.Value = m_pendingAdvancedSettings.UpdatesLinuxIntervalInSec;
                }

                if (isRestoringMode || iConcurrency.Enabled)
                {
                    iConcurrency.Value = m_pendingAdvancedSettings.UpdatesConcurrency;
                }

                // Interval inputs are editable only when regulation is selected and the option
                // itself is enabled.
                panelConsole.Enabled = ckbActiveMode.Checked && ckbActiveMode.Enabled;

                cbxSuggest.Checked = m_pendingAdvancedSettings.SuggestPOD;
                intInputPODSuggestLimit.Value = m_pendingAdvancedSettings.SuggestPODLimit;
                ConnectionsWarningCheckBox.Checked = m_pendingAdvancedSettings.ConnectionsWarning;
                DataSourcesNumeric.Value = m_pendingAdvancedSettings.ConnectionsLimit;
                cBxMsa.Checked = m_pendingAdvancedSettings.IsMsaMode;

                // The enable option is locked only when the mode is currently off; if it is
                // already on, it stays enabled so the user can still switch it off.
                if (!m_pendingAdvancedSettings.IsIndependentSiteMode && !CanEnableIndependentSitesState())
                {
                    cBxIndependentSitesEnabled.Enabled = false;
                    independentSitesModeToolTipImage.Visible = true;
                }

                cBxIndependentSitesEnabled.Checked = m_pendingAdvancedSettings.IsIndependentSiteMode;
                cBxIndependentSitesDisabled.Checked = !m_pendingAdvancedSettings.IsIndependentSiteMode;
            }
            finally
            {
                bIsInit = false;
            }
        }

        /// <summary>
        /// Builds a new pending object from the controls while carrying over five values that have
        /// no control: broker ratio, monitor management flag, site sequence number, inbound
        /// rebalance and heartbeat timeout. Every other field comes from the controls or the
        /// constructor defaults.
        /// </summary>
        public void UpdateAdvancedSettings()
        {
            // These are read before the object is replaced; a null pending object yields nulls,
            // false and 0.
            var pendingBrokerRatio = m_pendingAdvancedSettings?.BrokerRatio;
            var isMonitorMgmtAllowed = m_pendingAdvancedSettings?.IsMonitorMgmtAllowed ?? false;
            var pendingSiteSqn = m_pendingAdvancedSettings?.IsIndependentSiteModeSqn ?? 0L;
            var currentInboundRebalance = m_pendingAdvancedSettings?.InboundRebalance;
            var currentHeartbeatOperationTimeout = m_pendingAdvancedSettings?.HeartbeatOperationTimeoutSec;

            m_pendingAdvancedSettings = new AgentAdvancedSettings();
            m_pendingAdvancedSettings.IsActiveMode = ckbActiveMode.Checked;

            // When regulation is off, the interval and concurrency fields keep the constructor
            // defaults instead of the input values.
            if (m_pendingAdvancedSettings.IsActiveMode)
            {
                m_pendingAdvancedSettings.UpdatesIntervalInSec = iAgentInterval.Value;
                m_pendingAdvancedSettings.UpdatesLinuxIntervalInSec = iLinuxInterval.Value;
                m_pendingAdvancedSettings.UpdatesConcurrency = iConcurrency.Value;
            }

            m_pendingAdvancedSettings.ProcessDisabled = ckbProcessOnDemand.Checked;
            m_pendingAdvancedSettings.SuggestPOD = cbxSuggest.Checked;
            m_pendingAdvancedSettings.SuggestPODLimit = intInputPODSuggestLimit.Value;
            m_pendingAdvancedSettings.ConnectionsWarning = ConnectionsWarningCheckBox.Checked;
            m_pendingAdvancedSettings.ConnectionsLimit = DataSourcesNumeric.Value;
            m_pendingAdvancedSettings.IsMsaMode = cBxMsa.Checked;
            m_pendingAdvancedSettings.BrokerRatio = pendingBrokerRatio;
            m_pendingAdvancedSettings.IsMonitorMgmtAllowed = isMonitorMgmtAllowed;
            m_pendingAdvancedSettings.IsIndependentSiteMode= cBxIndependentSitesEnabled.Checked;
            m_pendingAdvancedSettings.IsIndependentSiteModeSqn = pendingSiteSqn;
            m_pendingAdvancedSettings.InboundRebalance = currentInboundRebalance;
            m_pendingAdvancedSettings.HeartbeatOperationTimeoutSec = currentHeartbeatOperationTimeout;

        }

        private void ckbActiveMode_CheckedChanged(object sender, EventArgs e)
        {
            panelConsole.Enabled = ckbActiveMode.Checked;
            bIsDirty = true;

            OnChangesOccurred();
        }

        private void ckbProcessOnDemand_CheckedChanged(object sender, EventArgs e)
        {
            bIsDirty = true;
            panelSuggest.Enabled = !ckbProcessOnDemand.Checked;
        }

        /// <summary>
        /// The sender is a container, and GetChildAtPoint finds the child under the cursor, because
        /// a disabled child raises no mouse events of its own.
        /// </summary>
        private void processOnDemand_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Control senderControl = sender as Control;
            if (senderControl == null) return;

            Control containingControl = senderControl.GetChildAtPoint(e.Location);
            if ((containingControl != null) && (containingControl.Enabled==false))
            {
                // The tooltip's Tag holds the control it is shown for, so it is shown once and can
                // be hidden later; the message adds a second line unless the settings are private
                // cloud.
                if (containingControl.Visible && processMgmtToolTip.Tag == null)
                {
                    string sMsg = m_pendingAdvancedSettings.IsPrivateCloud
                        ? "Setting multi-tenancy mode requires no ZalriVio Monitors in the organization."
                        : "Setting multi-tenancy mode requires no ZalriVio Monitors in the organization.\nAdvanced Authentication must be configured.";

                    processMgmtToolTip.Show(sMsg, containingControl, e.Location.X, e.Location.Y);
                    processMgmtToolTip.Tag = containingControl;
                }
            }
            else
            {
                // A click on an enabled control or on empty space hides any tooltip shown earlier
                // and clears Tag.
                containingControl = processMgmtToolTip.Tag as Control;
                if (containingControl == null) return;

                processMgmtToolTip.Hide(containingControl);
                processMgmtToolTip.Tag = null;
            }
        }

        private void control_ValueChanged(object sender, EventArgs e)
        {
            bIsDirty = true;
            OnChangesOccurred();
        }

        /// <summary>
        /// Needs m_pObjUIManager and m_pendingAdvancedSettings from an earlier Init call. Unlike
        /// UpdateAdvancedSettings, it copies the interval values even when regulation is off.
        /// </summary>
        public void Save()
        {
            try
            {
                // A control with no edits makes no call to the agents manager.
                if (!bIsDirty) return;

                m_pendingAdvancedSettings.IsActiveMode = ckbActiveMode.Checked;

                m_pendingAdvancedSettings.UpdatesIntervalInSec = iAgentInterval.Value;
                m_pendingAdvancedSettings.UpdatesLinuxIntervalInSec = iLinuxInterval.Value;
                m_pendingAdvancedSettings.UpdatesConcurrency = iConcurrency.Value;

                m_pendingAdvancedSettings.ProcessDisabled = ckbProcessOnDemand.Checked;

                m_pendingAdvancedSettings.SuggestPOD = cbxSuggest.Checked;

                m_pendingAdvancedSettings.SuggestPODLimit = intInputPODSuggestLimit.Value;

                m_pendingAdvancedSettings.ConnectionsWarning = ConnectionsWarningCheckBox.Checked;

                m_pendingAdvancedSettings.ConnectionsLimit = DataSourcesNumeric.Value;

                // Sends the pending values to the agents manager in one options object; the MSP
                // flag is taken from the pending settings, because no control on this page sets
                // it.
                m_pObjUIManager.Engine.GetProvider<IAgentsManager>().ApplyConnectionOptionsChanges(new CalnoRix.ZalriVio.AgentsManagement.AgentConnectionOptions
                {
                    ActiveMode = m_pendingAdvancedSettings.IsActiveMode,
                    Interval = m_pendingAdvancedSettings.UpdatesIntervalInSec,
                    LinuxInterval = m_pendingAdvancedSettings.UpdatesLinuxIntervalInSec,
                    Concurrency = m_pendingAdvancedSettings.UpdatesConcurrency,
                    ProcessDisabled = m_pendingAdvancedSettings.ProcessDisabled,
                    SuggestPOD = m_pendingAdvancedSettings.SuggestPOD,
                    SuggestPODLimit = m_pendingAdvancedSettings.SuggestPODLimit,
                    ConnectionsWarning = m_pendingAdvancedSettings.ConnectionsWarning,
                    ConnectionsLimit = m_pendingAdvancedSettings.ConnectionsLimit,
                    IsMspMode = m_pendingAdvancedSettings.IsMspMode,
                    IsMsaMode = m_pendingAdvancedSettings.IsMsaMode
                });

                // Cleared only after a successful apply, so a failed save leaves the control
                // dirty.
                bIsDirty = false;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing manager or provider, is rethrown wrapped with
                // this message and the original as inner exception.
                throw new Exception("Error during save agent advanced settings.", ex);
            }
        }

        private void cbxSuggest_CheckedChanged(object sender, EventArgs e)
        {
            bIsDirty = true;
        }

        private void ConnectionsWarning_CheckedChanged(object sender, EventArgs e)
        {
            bIsDirty = true;
        }

        private void DataSourcesNumeric_ValueChanged(object sender, EventArgs e)
        {
            bIsDirty = true;
        }

        private void podSuggestLimit_ValueChanged(object sender, EventArgs e)
        {
            bIsDirty = true;
        }

        /// <summary>
        /// Maps the arguments onto MessageBoxProperties with the checkbox and link label off, and
        /// returns the button the user chose.
        /// </summary>
        private DialogResult ShowXtraMessageBoxWarning(string strTextMessage, string strTitle, MessageBoxButtons enumButtons, MessageBoxIcon enumIcon, int PrefferedDialogWidth = -1, int PrefferedDialogHeight = -1, MessageBoxDefaultButton DefaultButton = MessageBoxDefaultButton.Button1, IWin32Window Owner = null)
        {
            var properties = new MessageBoxProperties()
            {
                Caption = strTitle,
                Message = strTextMessage,
                MessageBoxButtons = enumButtons,
                MessageBoxIcons = enumIcon,
                MessageBoxDefaultButton = DefaultButton,
                ShowCheckBox = false,
                ShowLinkLabel = false,
                PrefferedDialogHeight = PrefferedDialogHeight,
                PrefferedDialogWidth = PrefferedDialogWidth
            };
            return MessageBoxWithState.Show(properties);
        }

        /// <summary>
        /// Asks for confirmation before multi-site association is enabled; unchecking passes
        /// through with no prompt.
        /// </summary>
        private void PerformMsaTasks()
        {
            if (cBxMsa.Checked)
            {
                var status = ShowXtraMessageBoxWarning("Switching to multi-site association mode. Please ensure you have stable network connectivity between all sites.", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, 450);
                // On cancel, the pending flag is reset to the baseline and the radios go back to
                // None. Unchecking cBxMsa re-enters cBxMsa_CheckedChanged, which now matches the
                // baseline (false) and does nothing more.
                if (status != DialogResult.OK)
                {
                    m_pendingAdvancedSettings.IsMsaMode = m_currentAdvancedSettings.IsMsaMode;
                    cBxMsa.Checked = false;
                    cBxNone.Checked = true;
                    return;
                }

                // On OK, the baseline flag is set to false and independent sites are switched off,
                // because this page never allows both modes together.
                m_pendingAdvancedSettings.IsMsaMode = cBxMsa.Checked;
                m_currentAdvancedSettings.IsMsaMode = false;
                cBxIndependentSitesEnabled.Checked = false;
                cBxIndependentSitesDisabled.Checked = true;

            }
        }

        /// <summary>
        /// Every toggle marks the control dirty; only a change away from the baseline runs the
        /// confirmation.
        /// </summary>
        private void cBxMsa_CheckedChanged(object sender, EventArgs e)
        {
            bIsDirty = true;

            if (cBxMsa.Checked != m_currentAdvancedSettings.IsMsaMode)
            {
                PerformMsaTasks();

                return;
            }

            // Already in MSA mode at the baseline, checking it again still forces independent
            // sites off.
            if (cBxMsa.Checked)
            {
                cBxIndependentSitesEnabled.Checked = false;
                cBxIndependentSitesDisabled.Checked = true;
            }

        }

        /// <summary>
        /// Enabling independent sites turns MSA off, which also runs cBxMsa_CheckedChanged, so the
        /// two modes stay exclusive from either side.
        /// </summary>
        private void cBxIndependentSitesEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (cBxIndependentSitesEnabled.Checked)
            {
                cBxMsa.Checked = false;
                cBxNone.Checked = true;
            }

            bIsDirty = true;
        }
    }
}
