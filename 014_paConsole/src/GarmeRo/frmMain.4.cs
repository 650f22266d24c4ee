/*
 * Ribbon and menu handlers for the main console form turn clicks and checkbox changes into calls
 * on the toolbar operation groups (home, RDP, controllers, events, security, stress, menu) or into
 * ShowSettingsDialog with a SettingsType. Most handlers that carry an argument first store it in
 * the operation entry's Tag and then call InvokeOperation on the same group. The view toggles also
 * write the checkbox state into PrivateConfig.MainViewPreferences, often negated, because the
 * checkboxes mean "show" while many preferences mean "hide". Controller search, find-next and
 * export pick an operation code from the controllers view that is current at the time of the
 * click.
 */
using DevComponents.DotNetBar;
using libSecureProcessRunner;
using log4net;
using paClient.Core;
using paConsole.UI;
using paConsole.UI.ElvaVelMonitor.MonitorStatusView;
using paConsole.UI.Dialogs;
using paConsole.UI.Wizards;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using ZalriVio.WCFConnector.Engines;
using Dashboards.Shared.Interfaces;
using CalnoRix.RegMasterUI.Controls;
using CalnoRix.ServicesDashboardUI.Controls;
using CalnoRix.InstalledSoftwareControllerUI.Controls;
using CalnoRix.FileMasterUI.Controls;
using paConsole.UI.TreeViews;

namespace GarmeRo
{
    public partial class frmMain : Office2007RibbonForm, IpaDisplay, ISynchronizeInvoke, IRequestOperations, IAlertsDispatcher, IMessageFilter, IConsoleMainView
    {
        /// <summary>
        /// Each settings menu handler passes one SettingsType to ShowSettingsDialog, which selects
        /// the settings page to open. Adding a settings page means adding a handler of this form
        /// and a matching SettingsType value.
        /// </summary>
        private void mnuSettingsControllersList_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.ControllersList);
        }

        private void mnuSettingsExportSchedule_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.ExportSchedule);
        }

        private void mnuSettingsEvents_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.Events);
        }

        private void mnuSettingsSecurityPolicy_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.SecurityPolicy);
        }

        private void mnuSettingsAlerts_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.AlertsSettings);
        }

        private void mnuSettingsRemoteAssistance_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.RemoteAssistance);
        }

        private void mnuSettingsStress_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.StressSettings);
        }

        private void mnuSettingsManageTriggers_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.ManageTriggers);
        }

        private void mnuSettingsManageSchedule_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.ManageSchedule);
        }

        private void mnuSettingsManageMonitors_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.ManageMonitors);
        }

        private void mnuSettingsAuditLog_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.AuditLogSettings);
        }

        private void mnuSettingsAdvanced_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.Advance);
        }

        private void mnuSettingsBranchMapping_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.BranchMapping);
        }

        private void mnuSettingsBrowserUrls_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.BrowserURLsSettings);
        }

        private void mnuSettingsActiveWindow_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.ActiveWindowSettings);
        }

        private void mnuSettingsServiceMonitoring_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.ServiceMonitoring);
        }

        private void mnuSettingsProcessReduction_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.ProcessReduction);
        }

        /// <summary>
        /// Unlike the home buttons, this one goes through InvokeToolBarOperation with an insights
        /// operation rather than through HomeOperations directly.
        /// </summary>
        private void btnUserAccess_Click(object sender, EventArgs e)
        {
            InvokeToolBarOperation(eToolBarInsightsOperations.UserAccess);
        }

        private void chkAllowGrouping_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            ToggleAllowGrouping();
        }

        /// <summary>
        /// The Tag is set before InvokeOperation, so the new checkbox state is already in the entry
        /// when the operation runs. The preference is written last, so it still holds the old value
        /// during the invocation. Here both Tag and AllowGrouping take Checked unchanged.
        /// </summary>
        private void ToggleAllowGrouping()
        {
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.ToogleAllowGrouping].Tag = chkAllowGrouping.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ToogleAllowGrouping);
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.AllowGrouping = chkAllowGrouping.Checked;
        }

        private void chkShowSystemSessions_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            ToggleShowSystemSessions();
        }

        private void ToggleShowSystemSessions()
        {
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.ToogleShowSystemSessions].Tag = chkShowSystemSessions.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ToogleShowSystemSessions);
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.ShowSystemSessions = chkShowSystemSessions.Checked;
        }

        private void chkShowNavigationBar_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            ToggleShowNavigationBar();
        }

        /// <summary>
        /// The Tag gets the raw "show" state, but the preference is a "hide" flag and gets the
        /// negation. Checked true gives Tag true and HideNavigationBar false.
        /// </summary>
        private void ToggleShowNavigationBar()
        {
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.ToogleShowNavigationBar].Tag = chkShowNavigationBar.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ToogleShowNavigationBar);
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.HideNavigationBar = !chkShowNavigationBar.Checked;
        }

        private void chkShowComputersDomain_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            ToggleHideComputersDomain();
        }

        /// <summary>
        /// Both the Tag and the preference get the negated checkbox state. Checking "show domain"
        /// gives Tag false and HideComputersDomain false; unchecking it gives true for both.
        /// </summary>
        private void ToggleHideComputersDomain()
        {
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.ToogleHideComputersDomain].Tag = !chkShowComputersDomain.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ToogleHideComputersDomain);
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.HideComputersDomain = !chkShowComputersDomain.Checked;
        }

        private void chkShowActionsPane_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            ToggleHideActionsPane();
        }

        private void chkShowNavigationHistory_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            ToggleShowNavigationHistory();
        }

        /// <summary>
        /// The operations are reached through m_mainController.ToolBarOperations here, not through
        /// the m_toolBarOperations field the other toggles use. The Tag takes the raw "show" value
        /// while HideNavigationHistory takes its negation.
        /// </summary>
        private void ToggleShowNavigationHistory()
        {
            m_mainController.ToolBarOperations.HomeOperations[eToolBarHomeOperations.ToogleShowNavigationHistory].Tag = chkShowNavigationHistory.Checked;
            m_mainController.ToolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ToogleShowNavigationHistory);
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.HideNavigationHistory = !chkShowNavigationHistory.Checked;
        }

        private void chkShowConfigurationErrorBalloon_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            ToggleShowConfigurationErrorBalloon();
        }

        /// <summary>
        /// The hide flag is passed as the InvokeOperation argument instead of through a Tag. The
        /// preference is written first, so it is already updated during the call. Checked true
        /// gives HideConfigurationErrorBalloon false and passes false to the operation.
        /// </summary>
        private void ToggleShowConfigurationErrorBalloon()
        {
            bool show = chkShowConfigurationErrorBalloon.Checked;
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.HideConfigurationErrorBalloon = !show;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ShowConfigurationErrorBalloon, !show);
        }

        /// <summary>
        /// The Tag and HideActionsPane both take the negated checkbox state, so an unchecked "show
        /// actions pane" box yields true for both.
        /// </summary>
        private void ToggleHideActionsPane()
        {
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.ToogleHideActionsPane].Tag = !chkShowActionsPane.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ToogleHideActionsPane);
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.HideActionsPane = !chkShowActionsPane.Checked;
        }

        /// <summary>
        /// The order differs from ToggleAllowGrouping: the preference is written before the Tag and
        /// the invocation, so the operation sees ShowParentGridView already updated. All three take
        /// Checked unchanged.
        /// </summary>
        private void ToggleShowParentGrid()
        {
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.ShowParentGridView = chkShowParentGrid.Checked;
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.ShowParentGrid].Tag = chkShowParentGrid.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ShowParentGrid);
        }

        private void chkShowParentGrid_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            ToggleShowParentGrid();
        }

        /// <summary>
        /// Preference and Tag both receive !Checked, so the operation argument is a hide flag.
        /// Unchecking the box gives true for both and hides computers with errors.
        /// </summary>
        private void ToggleHideComputersWithErrors()
        {
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.HideComputersWithErrors = !chkShowComputersWithErrors.Checked;
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.HideComputersWithErrors].Tag = !chkShowComputersWithErrors.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.HideComputersWithErrors);
        }

        private void chkShowComputersWithErrors_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            ToggleHideComputersWithErrors();
        }

        /// <summary>
        /// This is a "show" preference, so the Tag and ShowPoweredOffComputers take Checked
        /// unchanged, with no negation. The preference is written before the invocation.
        /// </summary>
        private void ToggleShowPoweredOffComputers()
        {
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.ShowPoweredOffComputers = chkShowPoweredOffComputers.Checked;
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.ShowPoweredOffComputers].Tag = chkShowPoweredOffComputers.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ShowPoweredOffComputers);
        }

        private void chkShowPoweredOffComputers_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            ToggleShowPoweredOffComputers();
        }

        /// <summary>
        /// The flag is set and the ribbon refreshed before the column chooser operation is invoked,
        /// so the ribbon state is recomputed while m_isChooseColumnsInvoked is true. Nothing in
        /// this handler clears the flag again.
        /// </summary>
        private void btnChooseColumns_Click(object sender, EventArgs e)
        {
            m_isChooseColumnsInvoked = true;
            UpdateRibbonState();
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ChooseColumns);
        }

        /// <summary>
        /// The shortcut reuses the main settings button handler and forwards the same sender and
        /// event arguments.
        /// </summary>
        private void btnSettingsShortcut_Click(object sender, EventArgs e)
        {
            btnSettings_Click(sender, e);
        }

        private void chkShowUnmanagedVMs_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            ToggleHideUnmanagedVMs();
        }

        /// <summary>
        /// This handler takes plain EventArgs, unlike the CheckBoxChangeEventArgs signature of the
        /// other checkbox handlers, and ignores the arguments either way.
        /// </summary>
        private void chkShowUnmanagedSessions_CheckedChanged(object sender, EventArgs e)
        {
            ToggleHideUnmanagedSessions();
        }

        /// <summary>
        /// Checking "show unmanaged VMs" stores false in HideUnmanagedVMs and in the Tag. The
        /// preference is written before the operation runs.
        /// </summary>
        private void ToggleHideUnmanagedVMs()
        {
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.HideUnmanagedVMs = !chkShowUnmanagedVMs.Checked;
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.HideUnmanagedVMs].Tag = !chkShowUnmanagedVMs.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.HideUnmanagedVMs);
        }

        /// <summary>
        /// Same negation as the VM toggle: the preference and the Tag both hold the "hide unmanaged
        /// sessions" meaning of the checkbox.
        /// </summary>
        private void ToggleHideUnmanagedSessions()
        {
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.HideUnmanagedSessions = !chkShowUnmanagedSessions.Checked;
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.HideUnmanagedSessions].Tag = !chkShowUnmanagedSessions.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.HideUnmanagedSessions);
        }

        /// <summary>
        /// The button's Tag is read as the current frozen state, and the operation receives its
        /// opposite. A null or non-bool Tag counts as frozen, so the first click passes false. A
        /// Tag of false passes true. This handler only reads the Tag and never writes it.
        /// </summary>
        private void btnFreezeColumn_Click(object sender, EventArgs e)
        {
            bool isFrozen = true;
            if (btnFreezeColumn.Tag != null && btnFreezeColumn.Tag is bool)
            {
                isFrozen = (bool)btnFreezeColumn.Tag;
            }
            InvokeHomeOperation(eToolBarHomeOperations.FreezeColumn, !isFrozen);
        }

        /// <summary>
        /// Although the entry is named ShowPublishedApplications, its Tag gets the negated checkbox
        /// state, the same hide flag written to HidePublishedApplications. An unchecked box gives
        /// true for both.
        /// </summary>
        private void ToggleShowPublishedApplications()
        {
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.HidePublishedApplications = !chkShowPublishedApplications.Checked;
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.ShowPublishedApplications].Tag = !chkShowPublishedApplications.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ShowPublishedApplications);
        }

        /// <summary>
        /// Like the published-applications toggle, the ShowApplications entry receives the hide
        /// value !Checked, matching HideApplications.
        /// </summary>
        private void ToggleShowApplications()
        {
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.HideApplications = !chkShowApplications.Checked;
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.ShowApplications].Tag = !chkShowApplications.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ShowApplications);
        }

        /// <summary>
        /// The Tag and the preference both take the checkbox state directly; checked means
        /// recommendations are shown for metrics that are not stressed.
        /// </summary>
        private void ToggleShowRecommendationsForNonStressedMetrics()
        {
            m_mainController.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences.ShowRecommendationsForNonStressedMetrics = chkShowRecommendations.Checked;
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.ShowRecommendationsForNonStressedMetrics].Tag = chkShowRecommendations.Checked;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.ShowRecommendationsForNonStressedMetrics);
        }

        /// <summary>
        /// Export takes no argument and goes through InvokeHomeOperation rather than through
        /// HomeOperations directly.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            InvokeHomeOperation(eToolBarHomeOperations.Export);
        }

        /// <summary>
        /// An empty string is passed as the operation argument; the ribbon click itself supplies no
        /// value.
        /// </summary>
        private void btnOpenSBA_Click(object sender, EventArgs e)
        {
            InvokeHomeOperation(eToolBarHomeOperations.OpenSBA, string.Empty);
        }

        private void btnDrilldownSettings_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.DrilldownSettings);
        }

        /// <summary>
        /// The URL is looked up under the "DEXUrl" key in the current session's ServicesUrl map.
        /// There are three outcomes: the stored URL if the key exists, string.Empty if it does not,
        /// and null if any step throws (for example a null session, context or OrgInfo along the
        /// chain). In the null case the exception is logged first.
        /// </summary>
        private string GetDexUrl()
        {
            try
            {
                string url;
                return m_sessionHolder.CurrentSession.OrganizationContext.OrgInfo.ServicesUrl.TryGetValue("DEXUrl", out url) ? url : string.Empty;
            }
            catch (Exception ex)
            {
                Log.Error("Failed to get DEXUrl url from Consul", ex);
                return null;
            }
        }

        /// <summary>
        /// The lookup result goes straight to SecureProcessRunner with no check here, so an empty
        /// or null result from GetDexUrl is passed on unchanged.
        /// </summary>
        private void OpenDexPortal()
        {
            SecureProcessRunner.InvokeStaticStartProcess(GetDexUrl());
        }

        /// <summary>
        /// Wraps MessageBoxWithState and always turns off its checkbox and link label. Width and
        /// height default to -1 and are passed through as given, and the default button is Button1
        /// unless stated otherwise.
        /// </summary>
        private DialogResult ShowMessageBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, int preferredWidth = -1, int preferredHeight = -1, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return MessageBoxWithState.Show(new MessageBoxProperties
            {
                Caption = caption,
                Message = message,
                MessageBoxButtons = buttons,
                MessageBoxIcons = icon,
                MessageBoxDefaultButton = defaultButton,
                ShowCheckBox = false,
                ShowLinkLabel = false,
                PrefferedDialogHeight = preferredHeight,
                PrefferedDialogWidth = preferredWidth
            });
        }

        /// <summary>
        /// This opens the same page as the Manage Monitors menu item, but an OpenAddMonitor object
        /// goes in as the second argument, alongside the page type.
        /// </summary>
        private void btnAddMonitor_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.ManageMonitors, new OpenAddMonitor());
        }

        private void btnAddMachine_Click(object sender, EventArgs e)
        {
            InvokeAddOperation(eToolBarHomeOperations.AddMachine);
        }

        private void btnAddHypervisorConnection_Click(object sender, EventArgs e)
        {
            InvokeAddOperation(eToolBarHomeOperations.AddHypervisorConnection);
        }

        private void btnAddXDSiteConnection_Click(object sender, EventArgs e)
        {
            InvokeAddOperation(eToolBarHomeOperations.AddXDSiteConnection);
        }

        private void btnAddCloudConnection_Click(object sender, EventArgs e)
        {
            InvokeAddOperation(eToolBarHomeOperations.AddCloudConnection);
        }

        private void btnAddLinuxDC_Click(object sender, EventArgs e)
        {
            InvokeAddOperation(eToolBarHomeOperations.AddLinuxDC);
        }

        private void btnAddNetScalerConnection_Click(object sender, EventArgs e)
        {
            InvokeAddOperation(eToolBarHomeOperations.AddNetScalerConnection);
        }

        /// <summary>
        /// Shared by the Add Machine, hypervisor, XD site, cloud, Linux DC and NetScaler buttons.
        /// PrepareForAddOperation(true) runs before the invocation, and eAddComputerSource.Ribbon
        /// is passed as the argument so the operation receives the ribbon as the source.
        /// </summary>
        private void InvokeAddOperation(eToolBarHomeOperations operation)
        {
            PrepareForAddOperation(true);
            m_toolBarOperations.HomeOperations.InvokeOperation(operation, eAddComputerSource.Ribbon);
        }

        /// <summary>
        /// Unlike the add-connection buttons, Add Folder skips PrepareForAddOperation and passes no
        /// source argument.
        /// </summary>
        private void btnAddFolder_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.AddFolder);
        }

        private void btnRename_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.Rename);
        }

        private void btnFocus_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.Focus);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.Delete);
        }

        private void btnMoveItem_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.MoveItem);
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.Connect);
        }

        private void btnDisconnect_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.Disconnect);
        }

        private void btnAgentProperties_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.AgentProperties);
        }

        private void btnRdp_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.RDP);
        }

        /// <summary>
        /// All agent buttons share the single AgentOperation entry and tell actions apart only by
        /// its Tag. The Tag keeps the last value written, so each handler overwrites it with its
        /// own AgentOperations value right before invoking.
        /// </summary>
        private void btnAgentStart_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.AgentOperation].Tag = AgentOperations.Start;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.AgentOperation);
        }

        private void btnAgentStop_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.AgentOperation].Tag = AgentOperations.Stop;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.AgentOperation);
        }

        private void btnAgentRestart_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.AgentOperation].Tag = AgentOperations.Restart;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.AgentOperation);
        }

        private void btnAgentRemove_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.AgentOperation].Tag = AgentOperations.Remove;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.AgentOperation);
        }

        private void btnAgentUpgrade_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.AgentOperation].Tag = AgentOperations.Upgrade;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.AgentOperation);
        }

        private void btnAgentOperations_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Uses the same shared AgentOperation entry as start, stop and the others, with
        /// SetListeningPort in the Tag.
        /// </summary>
        private void btnAgentSetListeningPort_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.HomeOperations[eToolBarHomeOperations.AgentOperation].Tag = AgentOperations.SetListeningPort;
            m_toolBarOperations.HomeOperations.InvokeOperation(eToolBarHomeOperations.AgentOperation);
        }

        /// <summary>
        /// RDP tab buttons go to the separate RDPOperations group, whose operation codes are
        /// eToolBarRDPOperations and not the home codes.
        /// </summary>
        private void btnRdpAddFolder_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.RDPOperations.InvokeOperation(eToolBarRDPOperations.AddFolder);
        }

        private void btnRdpAddMachine_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.RDPOperations.InvokeOperation(eToolBarRDPOperations.AddMachine);
        }

        private void btnRdpDelete_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.RDPOperations.InvokeOperation(eToolBarRDPOperations.Delete);
        }

        private void btnRdpMove_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.RDPOperations.InvokeOperation(eToolBarRDPOperations.Move);
        }

        /// <summary>
        /// The direction comes from the button's current caption. Only an exact, case-sensitive
        /// "Connect" gives connect = true; any other caption gives a disconnect request.
        /// PerformConnectDisconnect is set to true in the ConnectDisconnectBtn stored as the Tag.
        /// </summary>
        private void btnRdpConnectDisconnect_Click(object sender, EventArgs e)
        {
            bool connect = btnRdpConnectDisconnect.Text == "Connect";
            ConnectDisconnectBtn connectDisconnect = new ConnectDisconnectBtn { Connect = connect, PerformConnectDisconnect = true };
            m_toolBarOperations.RDPOperations[eToolBarRDPOperations.ConnectDisconnect].Tag = connectDisconnect;
            m_toolBarOperations.RDPOperations.InvokeOperation(eToolBarRDPOperations.ConnectDisconnect);
        }

        /// <summary>
        /// Cancelling the popup when ShowSubItems is false stops the split button's drop-down from
        /// opening, so a click on it leads only to the main connect/disconnect action.
        /// </summary>
        private void btnRdpConnectDisconnect_PopupOpen(object sender, PopupOpenEventArgs e)
        {
            if (!btnRdpConnectDisconnect.ShowSubItems)
            {
                e.Cancel = true;
            }
        }

        private void btnRdpConnect_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.RDPOperations.InvokeOperation(eToolBarRDPOperations.Connect);
        }

        private void btnRdpDisconnect_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.RDPOperations.InvokeOperation(eToolBarRDPOperations.Disconnect);
        }

        private void btnRdpReconnect_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.RDPOperations.InvokeOperation(eToolBarRDPOperations.Reconnect);
        }

        private void btnRdpProperties_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.RDPOperations.InvokeOperation(eToolBarRDPOperations.Properties);
        }

        private void btnRdpCloseTab_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.RDPOperations.InvokeOperation(eToolBarRDPOperations.CloseTab);
        }

        private void btnRdpCloseAllTabs_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.RDPOperations.InvokeOperation(eToolBarRDPOperations.CloseAllTabs);
        }

        private void btnRdpCloseOtherTabs_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.RDPOperations.InvokeOperation(eToolBarRDPOperations.CloseOtherTabs);
        }

        /// <summary>
        /// Controller list buttons map one-to-one onto eToolBarControllerOperations codes in
        /// ControllersOperations, with no Tag argument.
        /// </summary>
        private void btnControllersAddTarget_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.ControllersOperations.InvokeOperation(eToolBarControllerOperations.AddTarget);
        }

        private void btnControllersRemoveTarget_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.ControllersOperations.InvokeOperation(eToolBarControllerOperations.RemoveTarget);
        }

        private void btnControllersNewList_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.ControllersOperations.InvokeOperation(eToolBarControllerOperations.NewList);
        }

        private void btnControllersSaveList_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.ControllersOperations.InvokeOperation(eToolBarControllerOperations.SaveList);
        }

        /// <summary>
        /// Controllers settings goes through the menu group's ZalriVioSettings entry with the page
        /// type in its Tag, not through ShowSettingsDialog as the settings menu items do.
        /// </summary>
        private void btnControllersSettings_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.MenuOperations[eToolBarMenuOperations.ZalriVioSettings].Tag = SettingsType.ControllersList;
            m_toolBarOperations.MenuOperations.InvokeOperation(eToolBarMenuOperations.ZalriVioSettings);
        }

        private void btnControllersRefresh_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.ControllersOperations.InvokeOperation(eToolBarControllerOperations.Refresh);
        }

        private void btnControllersChooseColumns_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.ControllersOperations.InvokeOperation(eToolBarControllerOperations.ChooseColumns);
        }

        /// <summary>
        /// The binary and DWORD display buttons act as two radio pairs: each click checks one
        /// button, clears its partner, and then sends the combined state of both pairs.
        /// </summary>
        private void btnBinaryAsHex_Click(object sender, EventArgs e)
        {
            btnBinaryAsHex.Checked = true;
            btnBinaryAsString.Checked = false;
            ApplyBinaryDwordDisplay();
        }

        private void btnBinaryAsString_Click(object sender, EventArgs e)
        {
            btnBinaryAsHex.Checked = false;
            btnBinaryAsString.Checked = true;
            ApplyBinaryDwordDisplay();
        }

        private void btnDwordAsHex_Click(object sender, EventArgs e)
        {
            btnDwordAsHex.Checked = true;
            btnDwordAsDecimal.Checked = false;
            ApplyBinaryDwordDisplay();
        }

        private void btnDwordAsDecimal_Click(object sender, EventArgs e)
        {
            btnDwordAsHex.Checked = false;
            btnDwordAsDecimal.Checked = true;
            ApplyBinaryDwordDisplay();
        }

        /// <summary>
        /// Only btnBinaryAsString and btnDwordAsHex are read, because each partner's state is their
        /// opposite. For example, binary-as-string plus DWORD-as-decimal gives
        /// IsShowBinaryValueAsString true and IsShowDwordValueAsHex false.
        /// </summary>
        private void ApplyBinaryDwordDisplay()
        {
            ControllersBinaryDwordInfo info = new ControllersBinaryDwordInfo { IsShowBinaryValueAsString = btnBinaryAsString.Checked, IsShowDwordValueAsHex = btnDwordAsHex.Checked };
            m_toolBarOperations.ControllersOperations[eToolBarControllerOperations.BinaryDword].Tag = info;
            m_toolBarOperations.ControllersOperations.InvokeOperation(eToolBarControllerOperations.BinaryDword);
        }

        /// <summary>
        /// The search code depends on which controllers view is current: services, registry
        /// (computers or users) or installed software (computers or users). Any other view, such as
        /// a file system view, matches no case, and the click does nothing.
        /// </summary>
        private void btnControllersSearch_Click(object sender, EventArgs e)
        {
            ControllersViewType view = m_mainController.ControllersUiManager.CurrentControllersView;
            switch (view)
            {
                case ControllersViewType.Services:
                    m_mainController.ControllersUiManager.OperationInvokedHandler(new OperationInvokedInfo(view, ServicesOperationEnum.Search));
                    break;
                case ControllersViewType.RegistryComputers:
                case ControllersViewType.RegistryUsers:
                    m_mainController.ControllersUiManager.OperationInvokedHandler(new OperationInvokedInfo(view, RegistryOperationCode.Search));
                    break;
                case ControllersViewType.InstalledSoftwaresComputers:
                case ControllersViewType.InstalledSoftwaresUsers:
                    m_mainController.ControllersUiManager.OperationInvokedHandler(new OperationInvokedInfo(view, InstalledSoftwaresOperations.Search));
                    break;
            }
        }

        /// <summary>
        /// Find-next uses the same view dispatch as search; views without a case are ignored.
        /// </summary>
        private void btnControllersFindNext_Click(object sender, EventArgs e)
        {
            ControllersViewType view = m_mainController.ControllersUiManager.CurrentControllersView;
            switch (view)
            {
                case ControllersViewType.Services:
                    m_mainController.ControllersUiManager.OperationInvokedHandler(new OperationInvokedInfo(view, ServicesOperationEnum.FindNext));
                    break;
                case ControllersViewType.RegistryComputers:
                case ControllersViewType.RegistryUsers:
                    m_mainController.ControllersUiManager.OperationInvokedHandler(new OperationInvokedInfo(view, RegistryOperationCode.FindNext));
                    break;
                case ControllersViewType.InstalledSoftwaresComputers:
                case ControllersViewType.InstalledSoftwaresUsers:
                    m_mainController.ControllersUiManager.OperationInvokedHandler(new OperationInvokedInfo(view, InstalledSoftwaresOperations.FindNext));
                    break;
            }
        }

        /// <summary>
        /// Export covers the file system views as well, which search and find-next do not, using
        /// FileSystemOperationCode.Export for both the computers and the shared view.
        /// </summary>
        private void btnControllersExport_Click(object sender, EventArgs e)
        {
            ControllersViewType view = m_mainController.ControllersUiManager.CurrentControllersView;
            switch (view)
            {
                case ControllersViewType.Services:
                    m_mainController.ControllersUiManager.OperationInvokedHandler(new OperationInvokedInfo(view, ServicesOperationEnum.Export));
                    break;
                case ControllersViewType.RegistryComputers:
                case ControllersViewType.RegistryUsers:
                    m_mainController.ControllersUiManager.OperationInvokedHandler(new OperationInvokedInfo(view, RegistryOperationCode.Export));
                    break;
                case ControllersViewType.InstalledSoftwaresComputers:
                case ControllersViewType.InstalledSoftwaresUsers:
                    m_mainController.ControllersUiManager.OperationInvokedHandler(new OperationInvokedInfo(view, InstalledSoftwaresOperations.Export));
                    break;
                case ControllersViewType.FileSystemComputers:
                case ControllersViewType.FileSystemShared:
                    m_mainController.ControllersUiManager.OperationInvokedHandler(new OperationInvokedInfo(view, FileSystemOperationCode.Export));
                    break;
            }
        }

        /// <summary>
        /// Event list buttons go to EventsOperations with no argument.
        /// </summary>
        private void btnEventsClear_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.EventsOperations.InvokeOperation(eToolBarEventsOperations.Clear);
        }

        private void btnEventsClearAll_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.EventsOperations.InvokeOperation(eToolBarEventsOperations.ClearAll);
        }

        private void btnEventsChooseColumns_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.EventsOperations.InvokeOperation(eToolBarEventsOperations.ChooseColumns);
        }

        private void btnEventsExport_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.EventsOperations.InvokeOperation(eToolBarEventsOperations.Export);
        }

        /// <summary>
        /// Unlike the home grouping toggle, this sets the Tag and invokes but writes no
        /// MainViewPreferences value.
        /// </summary>
        private void chkEventsAllowGrouping_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            m_toolBarOperations.EventsOperations[eToolBarEventsOperations.ToogleAllowGrouping].Tag = chkEventsAllowGrouping.Checked;
            m_toolBarOperations.EventsOperations.InvokeOperation(eToolBarEventsOperations.ToogleAllowGrouping);
        }

        /// <summary>
        /// The Tag is set on the menu group's ZalriVioSettings entry, but the call goes through
        /// InvokeToolBarOperation instead of MenuOperations.InvokeOperation as in the controllers
        /// settings handler.
        /// </summary>
        private void btnEventsSettings_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.MenuOperations[eToolBarMenuOperations.ZalriVioSettings].Tag = SettingsType.Events;
            InvokeToolBarOperation(eToolBarMenuOperations.ZalriVioSettings);
        }

        private void btnAddEventLog_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.EventsOperations.InvokeOperation(eToolBarEventsOperations.AddEventLog);
        }

        private void btnRemoveEventLog_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.EventsOperations.InvokeOperation(eToolBarEventsOperations.RemoveEventLog);
        }

        /// <summary>
        /// Security policy buttons map directly onto eToolBarSecurityOperations codes; only the
        /// settings button bypasses this group.
        /// </summary>
        private void btnSecurityExpandAll_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.SecurityOperations.InvokeOperation(eToolBarSecurityOperations.ExpandAll);
        }

        private void btnSecurityCollapseAll_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.SecurityOperations.InvokeOperation(eToolBarSecurityOperations.CollapseAll);
        }

        private void btnSecurityApply_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.SecurityOperations.InvokeOperation(eToolBarSecurityOperations.Apply);
        }

        /// <summary>
        /// Opens the same SecurityPolicy page as the settings menu item, calling ShowSettingsDialog
        /// directly.
        /// </summary>
        private void btnSecuritySettings_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.SecurityPolicy);
        }

        private void btnSecurityReset_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.SecurityOperations.InvokeOperation(eToolBarSecurityOperations.Reset);
        }

        private void btnSecurityAdmInfo_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.SecurityOperations.InvokeOperation(eToolBarSecurityOperations.ADMInfo);
        }

        /// <summary>
        /// Stress settings buttons use the StressSettingsOperations group with its own codes.
        /// </summary>
        private void btnStressExpandAll_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.StressSettingsOperations.InvokeOperation(eToolBarStressSettingsOperations.ExpandAll);
        }

        private void btnStressCollapseAll_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.StressSettingsOperations.InvokeOperation(eToolBarStressSettingsOperations.CollapseAll);
        }

        /// <summary>
        /// The stress tab's alerts button opens the AlertsSettings page, the same one the alerts
        /// menu item opens.
        /// </summary>
        private void btnStressAlertsSettings_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.AlertsSettings);
        }

        private void btnStressApply_Click(object sender, EventArgs e)
        {
            m_toolBarOperations.StressSettingsOperations.InvokeOperation(eToolBarStressSettingsOperations.Apply);
        }
    }
}
