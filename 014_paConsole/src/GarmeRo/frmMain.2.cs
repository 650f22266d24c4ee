/*
 * Handles the main console window's tray balloons, closing and shutdown, full-screen layout and
 * upper ribbon. It shows balloons for finished operations, stressed resources and the
 * hidden-window notice. It closes the form, hiding it in place of closing when configured. It
 * switches ribbon tabs and the Controllers tab layout per view and rebuilds the Actions menu as
 * SBA instructions change. State shared across these methods includes the active tray message, the
 * stress message's Tag list of pending records, the saved splitter distance and the loaded view
 * preferences. InitUpperRibbon must load preferences before InitViewOptions reads them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using ZalriVio.TrayMessage;
using ZalriVio.WCFConnector.Engines;

using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.SBA;
using CalnoRix.Core.ADM;
using CalnoRix.General;
using CalnoRix.InstalledSoftwareControllerUI.Controls;

using Dashboards.Shared.Interfaces;

using paConsole.UI;
using paConsole.UI.Dialogs;
using paConsole.UI.GarmeRo;


namespace GarmeRo
{
    public partial class frmMain : Office2007RibbonForm, IpaDisplay, ISynchronizeInvoke, IRequestOperations, IAlertsDispatcher, IMessageFilter
    {
        #region Private Methods

        #region System Tray Messages

        /// <summary>
        /// A balloon is shown only when no message is active or the active one is this same object,
        /// so a different message never replaces one recorded as active. Any failure is logged, not
        /// thrown.
        /// </summary>
        private void ShowSystemTrayMessage(TrayMessage message)
        {
            try
            {
                // ReferenceEquals compares instances, so reshowing the same reused TrayMessage
                // (for example, the stress message with new text) still goes through.
                bool isOtherTrayMessageActive = (itsActiveTrayMessage != null && ReferenceEquals(itsActiveTrayMessage, message) == false);

                if (isOtherTrayMessageActive == false)
                {
                    itsActiveTrayMessage = message;
                    ntiApp.BalloonTipIcon = message.Icon;
                    ntiApp.BalloonTipTitle = message.Caption;
                    ntiApp.BalloonTipText = message.Text;
                    ntiApp.ShowBalloonTip(message.DisplayDuration);
                }
            }
            catch (Exception ex) { itsLog.Error("An error occurred while showing a system tray message.\r\n", ex); }
        }

        /// <summary>
        /// Builds the three reusable TrayMessage instances, whose text, caption and icon are
        /// changed per use, and wires their click and close handlers. Durations are in
        /// milliseconds: 5, 10 and 7 seconds.
        /// </summary>
        private void InitSystemTrayMessages()
        {
            itsStandardTrayMessage = new TrayMessage();
            itsStandardTrayMessage.DisplayDuration = 5000;
            itsStandardTrayMessage.MessageClick += itsStandardTrayMessage_Click;

            itsStressTrayMessage = new TrayMessage();
            itsStressTrayMessage.DisplayDuration = 10000;
            itsStressTrayMessage.Icon = ToolTipIcon.Warning;
            itsStressTrayMessage.Caption = "Stressed Resources";
            // The stress message keeps its pending records in Tag; ShowStressTrayMessage, the
            // click handler and the close handler all cast it back to List<StressRecordInfo>.
            itsStressTrayMessage.Tag = new List<StressRecordInfo>();
            itsStressTrayMessage.MessageClick += itsStressTrayMessage_Click;
            itsStressTrayMessage.MessageClosed += itsStressTrayMessage_Closed;

            itsAppHideTrayMessage = new TrayMessage();
            itsAppHideTrayMessage.Icon = ToolTipIcon.Info;
            itsAppHideTrayMessage.Caption = "ZalriVio is still running";
            const string APP_HIDE_TEXT = "ZalriVio will continue running in the background and will notify you when stress levels of resources cross the configured thresholds. To change these settings, {0}click here{1} or choose 'Close Button Behavior' {0} from the settings dialog{1}";
            // Both placeholders are filled with empty strings, so the shown text has no markers
            // around "click here" and "from the settings dialog".
            itsAppHideTrayMessage.Text = string.Format(APP_HIDE_TEXT, "", "");
            itsAppHideTrayMessage.DisplayDuration = 7000;
            itsAppHideTrayMessage.MessageClick += itsAppHideTrayMessage_Click;

            // Initialize the current tray message as 'null'
            itsActiveTrayMessage = null;
        }

        /// <summary>
        /// Once the stress balloon closes, the pending record list is emptied, so the next stress
        /// alert starts from only its own records.
        /// </summary>
        private void itsStressTrayMessage_Closed(object sender, EventArgs e) { ((List<StressRecordInfo>)itsStressTrayMessage.Tag).Clear(); }

        private void itsAppHideTrayMessage_Click(object sender, EventArgs e) { ShowSettingsDialog(SettingsType.DisplaySettings); }

        /// <summary>
        /// Restores the window and opens the Computers view on a stressed record from the balloon.
        /// </summary>
        private void itsStressTrayMessage_Click(object sender, EventArgs e)
        {
            ShowApplication();

            List<StressRecordInfo> trayMessageRecords = ((List<StressRecordInfo>)itsStressTrayMessage.Tag);

            paRecord selRecord = null;

            // The loop overwrites on every pass, so the last record in the list is selected; with
            // an empty list selRecord stays null.
            foreach (StressRecordInfo stressRecord in trayMessageRecords) selRecord = stressRecord.Record;

            itsUIManager.SwitchToView(eUserView.Computers, selRecord);
        }

        /// <summary>
        /// Clicking an operation balloon moves both the ribbon tab and the navigation pane to
        /// Actions.
        /// </summary>
        private void itsStandardTrayMessage_Click(object sender, EventArgs e)
        {
            SetSelectedTab(tbiActions);
            itsNavigationPane.SelectView(eUserView.Actions);
        }

        /// <summary>
        /// Shows a balloon for a finished operation only when the operation is browsable and the
        /// window is minimized or hidden. If that check throws, the error is logged and nothing is
        /// shown.
        /// </summary>
        private void ShowOperationCompletedTrayMessage(OperationEventArgs arg)
        {
            try
            {
                if (arg.Operation.Brawsable == false) return;

                bool displayForm = itsIsMinimized || Visible == false;
                if (displayForm == false) return;
            }
            catch (Exception ex)
            {
                itsLog.Error("An error occurred while determining if to show an Action Completed tray message.", ex);
                return;
            }

            // Caption and text are reset on every call, because the result-specific parts below
            // are appended to them.
            itsStandardTrayMessage.Caption = "Operation completed ";
            itsStandardTrayMessage.Text = "Click here to view operations.";

            // Warning and CompleteWithError share one branch. The operation's message is added on
            // a new line for warnings and errors but not for success. Any other result keeps the
            // plain caption and the icon left by the previous call.
            switch (arg.Operation.eResult)
            {
                case eActionResult.Success:
                    itsStandardTrayMessage.Caption += "successfully";
                    itsStandardTrayMessage.Icon = ToolTipIcon.Info;
                    break;
                case eActionResult.Warning:
                case eActionResult.CompleteWithError:
                    itsStandardTrayMessage.Caption += "with warnings";
                    itsStandardTrayMessage.Text += Environment.NewLine + arg.Operation.sMessage;
                    itsStandardTrayMessage.Icon = ToolTipIcon.Warning;
                    break;
                case eActionResult.Error:
                    itsStandardTrayMessage.Caption += "with errors";
                    itsStandardTrayMessage.Text += Environment.NewLine + arg.Operation.sMessage;
                    itsStandardTrayMessage.Icon = ToolTipIcon.Error;
                    break;
            }

            ShowSystemTrayMessage(itsStandardTrayMessage);
        }

        /// <summary>
        /// Builds a stress balloon from new records plus those still pending from an earlier
        /// balloon. It lists at most four distinct resource identities and keeps every distinct
        /// record as pending for the click handler. Nothing is shown when notifications are
        /// disabled for the current window state or no usable record remains.
        /// </summary>
        private void ShowStressTrayMessage(List<StressRecordInfo> summaryRowsUIDs)
        {
            if (CanDisplayStressNotifications() == false) return;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("The following resources seem to be in stress:");

            // The pending records are appended to the caller's list, so the caller's list is
            // changed. Tag is then emptied and refilled below with the deduplicated result.
            summaryRowsUIDs.AddRange((List<StressRecordInfo>)itsStressTrayMessage.Tag);

            ((List<StressRecordInfo>)itsStressTrayMessage.Tag).Clear();

            int count = 0;

            // Used only as a set of identities already seen. StringDictionary keys ignore case, so
            // identities differing only in case count as one resource.
            StringDictionary resourcesStress = new StringDictionary();

            foreach (StressRecordInfo record in summaryRowsUIDs)
            {
                try
                {
                    // Disposed records are dropped. A record whose checks throw is also skipped
                    // silently by the empty catch.
                    if (record.Record.IsDisposed) continue;

                    string identity = record.Record.Identity;
                    if (resourcesStress.ContainsKey(identity)) continue;

                    resourcesStress.Add(identity, identity);

                    // Example: six distinct identities give four listed names and six records in
                    // Tag. Since 6 > 4, "More resources..." is added below.
                    if (count < 4)
                    {
                        sb.AppendLine(identity);
                        count += 1;
                    }

                    ((List<StressRecordInfo>)itsStressTrayMessage.Tag).Add(record);
                }
                catch (Exception)
                {
                }
            }

            // When every record was disposed, duplicated or failed, no balloon is shown and Tag is
            // left empty.
            if (count == 0) return;

            if (((List<StressRecordInfo>)itsStressTrayMessage.Tag).Count > count) sb.AppendLine("More resources...");

            sb.AppendLine("Click here to launch ZalriVio");

            itsStressTrayMessage.Text = sb.ToString();

            ShowSystemTrayMessage(itsStressTrayMessage);
        }

        /// <summary>
        /// Whether to show the hide notice is decided by the service components. After it is shown,
        /// they are told so, which lets them suppress later notices.
        /// </summary>
        private void ShowAppHideTrayMessage()
        {
            if (itsServiceComponents.ShowHideAppNotification() == false) return;

            ShowSystemTrayMessage(itsAppHideTrayMessage);

            itsServiceComponents.MarkHideAppNotificationShown();
        }

        /// <summary>
        /// Maps the configured tray-alert rule to a yes/no answer. OnlyWhenMinimized depends on the
        /// form's minimized flag at the moment of the call, and any unknown rule value means no.
        /// </summary>
        private bool CanDisplayStressNotifications()
        {
            bool showDialog;

            DisplayTrayAlerts eRule = Engine.ConfigurationManager.EnableMonitorEventsState();

            switch (eRule)
            {
                case DisplayTrayAlerts.Never:
                    showDialog = false;
                    break;
                case DisplayTrayAlerts.OnlyWhenMinimized:
                    showDialog = itsIsMinimized;
                    break;
                case DisplayTrayAlerts.Always:
                    showDialog = true;
                    break;
                default:
                    showDialog = false;
                    break;
            }

            return showDialog;
        }

        #endregion

        private void OnFormKeyUp(object sender, KeyEventArgs e)
        {
            // Restores the window on Ctrl+R while minimized. The Ctrl flag checked here comes from
            // the previous key-up event, so it reflects whether Control was held at that moment.
            if (e.KeyCode == Keys.R && itsCtrlHasBeenPressed && itsIsMinimized) ShowApplication();

            itsCtrlHasBeenPressed = e.Control;
        }

        /// <summary>
        /// Cleanup and message-filter removal run only when HandleFormClosing left the close
        /// uncancelled, so a hidden or declined close keeps the app fully alive.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            HandleFormClosing(e);

            if (e.Cancel == false)
            {
                CleanAppOnShutDown();

                System.Windows.Forms.Application.RemoveMessageFilter(this);
            }
        }

        /// <summary>
        /// Shutdown sequence: hide first, then stop timers and close child windows and popups.
        /// Resources are released and the tray icon removed before opened forms are cleared and the
        /// UI manager closed.
        /// </summary>
        private void CleanAppOnShutDown()
        {
            Hide();

            StopRefreshTimers();
            CloseChildWindows();
            CloseConsolePopups();
            DisposeResources();
            ntiApp.Visible = false;

            CalnoRix.General.ApplicationRunner.Current.ClearOpenedForms();

            bool incidentsVisited;

            // Only the presence of the Incidents key in the visited-views map matters; its bool
            // value is ignored.
            if (UserViews_Visited.TryGetValue(eUserView.Incidents, out incidentsVisited))
            {
                IncidentsView.Unload(true);
            }

            itsUIManager.Close();

            // Unsubscribing keeps the sites helper from calling back into this closed form.
            itsSitesContext.IndependentSitesHelper.IsIndependentSiteModeChanged -= OnIndependentSiteModeChanged;
        }

        /// <summary>
        /// The confirmation dialog is asked on every closing, whatever the reason, and a "No"
        /// cancels. When the form has loaded, confirmation is not skipped, the user closed the
        /// window and application hide is enabled, the window is hidden and closing cancelled
        /// whatever the answer. Nothing here sets Cancel back to false.
        /// </summary>
        private void HandleFormClosing(FormClosingEventArgs e)
        {
            if (ConfirmClose() == false)
            {
                e.Cancel = true;
            }

            if (itsIsFormLoaded == false || itsSkipClosingConfirmationFormDialog || e.CloseReason != CloseReason.UserClosing) return;

            if (itsUIManager.Engine.ConfigurationManager.EnableApplicationHide() == false) return;

            HideApplication(false);

            e.Cancel = true;
        }

        /// <summary>
        /// Only an explicit Yes counts as wanting to close; any other dialog result returns false.
        /// </summary>
        private bool ConfirmClose()
        {
            DialogResult result = MessageBoxEx.Show(this, "Are you sure you want to close ZalriVio Management Console?", "Exit", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            bool wantToClose = result == DialogResult.Yes;

            return wantToClose;
        }

        private void OnFormMoved(object sender, EventArgs sArgs) { itsOptions.MainFormMoved(); }

        private void frmMain_FormClosed(object sender, EventArgs e) { }

        /// <summary>
        /// Full screen hides the navigation pane, search button and ribbon, then collapses the left
        /// split panel.
        /// </summary>
        private void OnEnterFullScreenClick(object sender, EventArgs e)
        {
            itsViewManager.FullScreenMode(true);

            itsNavigationPane.Visible = btnSearchInventory.Visible = false;
            itsRibbonMngr.Visible = false;
            SetMaximizeClickModeLayout(true);
        }

        /// <summary>
        /// When maximizing, the current splitter distance is saved before anything changes. The
        /// panel's minimum size is dropped to 0 before the distance is set to 0, so the splitter
        /// can reach 0. Restoring sets the minimum back to 25 and reapplies the saved distance only
        /// when it is positive.
        /// </summary>
        private void SetMaximizeClickModeLayout(bool isMaximized)
        {
            if (isMaximized == true)
            {
                btnSearchInventory.Visible = pnlNavigationHost.Visible = false;
                scMainForm.IsSplitterFixed = true;
                itsLastSplitterDistance = scMainForm.SplitterDistance;
                scMainForm.Panel1MinSize = 0;
                btnSearchInventory.ResizeFunctionality();
                scMainForm.SplitterDistance = 0;
            }
            else
            {
                btnSearchInventory.Visible = pnlNavigationHost.Visible = true;
                scMainForm.IsSplitterFixed = false;
                btnSearchInventory.ResetFunctionality();
                scMainForm.Panel1MinSize = 25;

                if (itsLastSplitterDistance > 0)
                {
                    scMainForm.SplitterDistance = itsLastSplitterDistance;
                }
            }
        }

        /// <summary>
        /// Reverses OnEnterFullScreenClick step for step, including restoring the saved splitter
        /// distance.
        /// </summary>
        private void OnExitFullScreenClick(object sender, EventArgs e)
        {
            itsViewManager.FullScreenMode(false);
            itsNavigationPane.Visible = btnSearchInventory.Visible = true;
            itsRibbonMngr.Visible = true;
            SetMaximizeClickModeLayout(false);
        }

        /// <summary>
        /// The collapse state is saved to preferences as the inverse of Expanded, so the next
        /// InitUpperRibbon restores it.
        /// </summary>
        private void OnRibbonExpandedChanged(object sender, EventArgs e)
        {
            RefreshRibbonLayout();
            itsMainViewPreferences.CollapseRibbon = !itsRibbonMngr.Expanded;
        }

        #region Ribbon Control

        /// <summary>
        /// Sets up the upper ribbon once. It records its normal height before any change and loads
        /// preferences before InitViewOptions reads them. It subscribes to Actions-button and SBA
        /// instruction events and restores the saved expanded state last, after styling.
        /// </summary>
        public void InitUpperRibbon()
        {
            itsRibbonNormalHeight = itsRibbonMngr.Size.Height;
            itsRibbonMngr.UseCustomizeDialog = false;
            itsRibbonMngr.EnableQatPlacement = false;
            chkDefaultLayout.Checked = true;
            Invalidate(true);
            LoadMainViewPreferences();
            InitViewOptions();
            InitControllersRibbon();
            itsUIManager.ActionsBtnChanged += new EventHandler<ActionsBtnChangedEventArgs>(itsUIManager_ActionsBtnChanged);
            InstructionFactory.CreateFactory().SBAInstructionUpdated += sbaInstructionUpdated;
            InstructionFactory.CreateFactory().SBAInstructionAdded += sbaInstructionAdded;
            InstructionFactory.CreateFactory().SBAInstructionRemoved += sbaInstructionRemoved;

            StyleComponents();

            itsRibbonMngr.Expanded = !itsMainViewPreferences.CollapseRibbon;
        }

        private void StyleComponents()
        {
            ConsoleStyleManager.InitButtonItemStyle();
            ConsoleStyleManager.InitTopRibbonStyle(itsRibbonMngr);
            ConsoleStyleManager.InitApplicationButtonStyle(btnApplication);
            // Each ribbon tab item passed here is styled; the list must be extended when a tab is
            // added.
            ConsoleStyleManager.InitRibbonTabItemsStyle(new List<RibbonTabItem> { tabItemConsole, tabItemRdp, tabItemControllers, tabItemEvents, tabItemSecurityPolicy, tabItemDatacollectors, tabItemActions, tabItemLicense, tabItemIncidents, tabItemAnalytics });
            ConsoleStyleManager.InitFileMenuStyle(popSettingsMenu);
        }

        /// <summary>
        /// Copies preferences into the view-option checkboxes, then applies each option. Most
        /// preferences are stored as Hide flags, so those checkboxes take the negated value. In the
        /// virtual-servers console mode the two session checkboxes are hidden and the container
        /// gets a fixed minimum size.
        /// </summary>
        private void InitViewOptions()
        {
            chkShowSystemSessions.Checked = itsMainViewPreferences.ShowSystemSessions;
            chkAllowGrouping.Checked = itsMainViewPreferences.AllowGrouping;
            chkShowNavigationBar.Checked = !itsMainViewPreferences.HideNavigationBar;
            chkShowActionsPane.Checked = !itsMainViewPreferences.HideActionsPane;
            chkShowComputersDomain.Checked = !itsMainViewPreferences.HideComputersDomain;
            chkShowNavigationHistory.Checked = !itsMainViewPreferences.HideNavigationHistory;
            chkShowConfigurationErrorBalloon.Checked = !itsMainViewPreferences.HideConfigurationErrorBalloon;
            chkShowParentGridView.Checked = itsMainViewPreferences.ShowParentGridView;
            chkShowComputersWithErrors.Checked = !itsMainViewPreferences.HideComputersWithErrors;
            chkShowPoweredOffComputers.Checked = itsMainViewPreferences.ShowPoweredOffComputers;
            chkShowUnmanagedVMs.Checked = !itsMainViewPreferences.HideUnmanagedVMs;
            chkShowUnmanagedSessions.Checked = !itsMainViewPreferences.HideUnmanagedSessions;
            chkShowAddXDSite.Checked = !itsMainViewPreferences.HideAddXDSite;
            chkShowApplications.Checked = !itsMainViewPreferences.HideApplications;
            chkShowRecommendations.Checked = itsMainViewPreferences.ShowRecommendationsForNonStressedMetrics;
            chkShowPublishedApplications.Checked = !itsMainViewPreferences.HidePublishedApplications;

            if (ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                viewOptionsContainer.MinimumSize = new Size(272, 350);
                chkShowUnmanagedSessions.Visible = false;
                chkShowSystemSessions.Visible = false;
            }

            // The Apply calls run after all checkboxes are set and after the mode-specific
            // visibility change above.
            ApplySystemSessionsOption();
            ApplyGroupingOption();
            ApplyNavigationBarOption();
            ApplyActionsPaneOption();
            ApplyComputersDomainOption();
            ApplyNavigationHistoryOption();
            ApplyConfigurationErrorBalloonOption();
            ApplyParentGridViewOption();
            ApplyComputersWithErrorsOption();
            ApplyPoweredOffComputersOption();
            ApplyUnmanagedVMsOption();
            ApplyUnmanagedSessionsOption();
            ApplyAddXDSiteOption();
            ApplyApplicationsOption();
            ApplyRecommendationsOption();
            ApplyPublishedApplicationsOption();
        }

        /// <summary>
        /// Falls back to MainViewPreferences.Default when the UI manager, engine, configuration
        /// manager, private config or its preferences are null, so later code can read
        /// itsMainViewPreferences without null checks.
        /// </summary>
        private void LoadMainViewPreferences()
        {
            if (itsUIManager == null ||
                itsUIManager.Engine == null ||
                itsUIManager.Engine.ConfigurationManager == null ||
                itsUIManager.Engine.ConfigurationManager.PrivateConfig == null ||
                itsUIManager.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences == null)
            {
                itsMainViewPreferences = MainViewPreferences.Default;
                return;
            }

            itsMainViewPreferences = itsUIManager.Engine.ConfigurationManager.PrivateConfig.MainViewPreferences;
        }

        /// <summary>
        /// Hides the eight view tabs, then shows and selects the one for the new view. Views
        /// without a case leave them all hidden. The ribbon's expanded state is carried over,
        /// except that RDP and Incidents always collapse it, and leaving them restores the state
        /// stored for them. The ribbon is also collapsed when lockdown restricts every candidate
        /// tab.
        /// </summary>
        private void SetUpperTabRibbonVisibility(eUserView view, eUserView previousView)
        {
            bool allTabsRestricted = false;
            bool expanded = itsRibbonMngr.Expanded;

            // Example: leaving RDP, where the ribbon was forced collapsed, with
            // itsRdpRibbonExpanded true makes the next view open expanded. Only one of these two
            // checks can apply, because previousView has a single value.
            if (itsRdpRibbonExpanded != expanded && previousView == eUserView.RDP) expanded = itsRdpRibbonExpanded;

            if (itsIncidentsRibbonExpanded != expanded && previousView == eUserView.Incidents) expanded = itsIncidentsRibbonExpanded;

            tabItemConsole.Visible = tabItemRdp.Visible = tabItemControllers.Visible = tabItemEvents.Visible = tabItemSecurityPolicy.Visible = tabItemDatacollectors.Visible = tabItemLicense.Visible = tabItemActions.Visible = false;

            switch (view)
            {
                case eUserView.Computers:
                case eUserView.Settings:
                    tabItemConsole.Visible = true;
                    itsRibbonMngr.SelectedRibbonTabItem = tabItemConsole;
                    allTabsRestricted = SelectTabOnLockdown();
                    break;
                case eUserView.RDP:
                    tabItemRdp.Visible = true;
                    expanded = false;
                    itsRibbonMngr.SelectedRibbonTabItem = tabItemRdp;
                    break;
                case eUserView.Events:
                    tabItemEvents.Visible = true;
                    itsRibbonMngr.SelectedRibbonTabItem = tabItemEvents;
                    break;
                case eUserView.Controllers:
                    tabItemControllers.Visible = true;
                    itsRibbonMngr.SelectedRibbonTabItem = tabItemControllers;
                    break;
                case eUserView.SecurityPolicy:
                    tabItemSecurityPolicy.Visible = true;
                    itsRibbonMngr.SelectedRibbonTabItem = tabItemSecurityPolicy;
                    break;
                case eUserView.Actions:
                    tabItemActions.Visible = true;
                    itsRibbonMngr.SelectedRibbonTabItem = tabItemActions;
                    break;
                case eUserView.Incidents:
                    tabItemIncidents.Visible = true;
                    itsRibbonMngr.SelectedRibbonTabItem = tabItemIncidents;
                    expanded = false;
                    break;
            }

            itsRibbonMngr.Expanded = expanded;

            if (allTabsRestricted) itsRibbonMngr.Expanded = false;

            RefreshRibbonLayout();
        }

        /// <summary>
        /// On lockdown, picks the first unrestricted tab in the order Console, then Incidents, then
        /// Analytics. An empty Console key means no restriction handling at all, while an empty
        /// Incidents or Analytics key counts as unrestricted. Returns true only when all three are
        /// restricted. Errors are traced and give false.
        /// </summary>
        private bool SelectTabOnLockdown()
        {
            try
            {
                string consoleKey = itsADMKeysProvider.GetADMKeyComponent(tabItemConsole);
                if (string.IsNullOrEmpty(consoleKey)) return false;

                if (ADMFactory.HasLockdownRestrictions(consoleKey))
                {
                    string incidentsKey = itsADMKeysProvider.GetADMKeyComponent(tabItemIncidents);

                    if (string.IsNullOrEmpty(incidentsKey) || ADMFactory.HasLockdownRestrictions(incidentsKey) == false)
                    {
                        itsRibbonMngr.SelectedRibbonTabItem = tabItemIncidents;
                    }
                    else
                    {
                        string analyticsKey = itsADMKeysProvider.GetADMKeyComponent(tabItemAnalytics);

                        if (string.IsNullOrEmpty(analyticsKey) || ADMFactory.HasLockdownRestrictions(analyticsKey) == false)
                        {
                            itsRibbonMngr.SelectedRibbonTabItem = tabItemAnalytics;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Error during SetUpperTabRibbonVisibility. Error: {0}", sxDebug.GetRecursiveException(ex));
            }

            return false;
        }

        /// <summary>
        /// Console popups belong to the Console tab, so they are closed whenever another tab is
        /// selected.
        /// </summary>
        private void OnSelectedRibbonTabChanged(object sender, EventArgs e)
        {
            if (itsRibbonMngr.SelectedRibbonTabItem != tabItemConsole) CloseConsolePopups();
        }

        private void itsUIManager_ActionsBtnChanged(object sender, ActionsBtnChangedEventArgs e)
        {
            UpdateActionsMenu(e);
        }

        /// <summary>
        /// The old submenu items are disposed before the collection is cleared, then replaced with
        /// the items supplied by the event.
        /// </summary>
        private void UpdateActionsMenu(ActionsBtnChangedEventArgs e)
        {
            btnActionsMenu.Enabled = e.ActionsBtnInfo.Enabled;

            foreach (var item in btnActionsMenu.SubItems)
            {
                ((BaseItem)item).Dispose();
            }

            btnActionsMenu.SubItems.Clear();
            btnActionsMenu.SubItems.AddRange(e.ActionsBtnInfo.actionsMenuItems);
        }

        /// <summary>
        /// Acts only on removal events. It searches the Actions menu tree for the instruction's
        /// item and stops at the first removal; errors are traced, not thrown.
        /// </summary>
        private void sbaInstructionRemoved(object sender, SBAInstructionEventArgs e)
        {
            try
            {
                if (e.UpdateType == eSBAUpdateType.SBAInstructionRemoved)
                {
                    foreach (BaseItem item in btnActionsMenu.SubItems)
                    {
                        if (RemoveInstructionMenuItem(item, e)) return;
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during SBA Instruction removed.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Matches items by the name "menuItem_" plus the instruction title, ignoring case, and
        /// searches depth first. A match is removed from its parent ButtonItem and the search stops
        /// at once, so no enumeration continues over the changed collection. A match that is not a
        /// ButtonItem, or whose parent is not one, returns false and its children are not searched.
        /// </summary>
        private bool RemoveInstructionMenuItem(BaseItem item, SBAInstructionEventArgs e)
        {
            string itemName = "menuItem_" + e.Info.Title;

            if (string.Compare(item.Name, itemName, true) == 0)
            {
                ButtonItem buttonItem = item as ButtonItem;
                if (buttonItem == null) return false;

                ButtonItem parentItem = buttonItem.Parent as ButtonItem;
                if (parentItem == null) return false;

                parentItem.SubItems.Remove(buttonItem);
                return true;
            }

            if (item.SubItems.Count <= 0) return false;

            foreach (BaseItem subItem in item.SubItems)
            {
                if (RemoveInstructionMenuItem(subItem, e)) return true;
            }

            return false;
        }

        private void sbaInstructionAdded(object sender, SBAInstructionEventArgs e)
        {
            UpdateInstructionMenuItems(e);
        }

        private void sbaInstructionUpdated(object sender, SBAInstructionEventArgs e)
        {
            UpdateInstructionMenuItems(e);
        }

        /// <summary>
        /// Shared by the add and update events. The whole Actions menu is reloaded when the menu is
        /// empty and an instruction was added, or when the event is a removal. Otherwise only the
        /// matching item's image is refreshed. If no item matches, for example a newly added
        /// instruction in a non-empty menu, the menu is reloaded.
        /// </summary>
        private void UpdateInstructionMenuItems(SBAInstructionEventArgs e)
        {
            try
            {
                if ((btnActionsMenu.SubItems.Count <= 0 && e.UpdateType == eSBAUpdateType.SBAInstructionAdded) || e.UpdateType == eSBAUpdateType.SBAInstructionRemoved)
                {
                    itsViewManager.ReloadActionsMenu();
                    return;
                }

                foreach (BaseItem item in btnActionsMenu.SubItems)
                {
                    if (UpdateInstructionMenuItemImage(item, e)) return;
                }

                itsViewManager.ReloadActionsMenu();
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during SBA Instruction Updated.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Uses the same name rule and depth-first search as RemoveInstructionMenuItem, but
        /// replaces the matching ButtonItem's image from the instruction factory's image provider
        /// by the instruction ID.
        /// </summary>
        private bool UpdateInstructionMenuItemImage(BaseItem item, SBAInstructionEventArgs e)
        {
            string itemName = "menuItem_" + e.Info.Title;

            if (string.Compare(item.Name, itemName, true) == 0)
            {
                ButtonItem buttonItem = item as ButtonItem;
                if (buttonItem == null) return false;

                buttonItem.Image = InstructionFactory.CreateFactory().ImageProvider.GetAnyImage(0, e.Info.ID);
                return true;
            }

            if (item.SubItems.Count <= 0) return false;

            foreach (BaseItem subItem in item.SubItems)
            {
                if (UpdateInstructionMenuItemImage(subItem, e)) return true;
            }

            return false;
        }

        /// <summary>
        /// Subscribes to the controllers UI manager's view-switch events, starts with commit and
        /// rollback hidden and lays the ribbon out for the Services view.
        /// </summary>
        private void InitControllersRibbon()
        {
            itsUIManager.ControllersUiManager.BeforeSwitchControllersView += OnBeforeSwitchControllersView;
            itsUIManager.ControllersUiManager.SwitchedView += OnControllersViewSwitched;

            ActionZalriVioCommitAction.Visible = false;
            ActionZalriVioRollbackAction.Visible = false;

            SetControllersRibbonLayout(ControllersViewType.Services);
        }

        /// <summary>
        /// Fires before a controllers view switch, so the main view is prepared as Controllers
        /// ahead of the switch.
        /// </summary>
        private void OnBeforeSwitchControllersView(object sender, EventArgs e)
        {
            PrepareSwitchToView(eUserView.Controllers);
        }

        private void OnControllersViewSwitched(object sender, SwitchedViewEventArgs e)
        {
            SetControllersRibbonLayout(e.NewType);
        }

        /// <summary>
        /// Sets ribbon controls per controllers view inside a suspended layout, then rebuilds the
        /// actions. Rollback shows for the registry views and commit for the file-system and
        /// installed-software views. The Admin4 group is hidden only for the file-system views, and
        /// the Admin1, Find and Edit groups are disabled for the per-user registry and software
        /// views. None leaves the commit and rollback visibility as it was.
        /// </summary>
        private void SetControllersRibbonLayout(ControllersViewType type)
        {
            ribbonTabWindowTasks.SuspendLayout();
            // Admin4 is made visible for every view first, so only the file-system cases need to
            // hide it.
            TabOperationsAdmin4.Visible = true;

            switch (type)
            {
                case ControllersViewType.Services:

                    ActionZalriVioCommitAction.Visible = ActionZalriVioRollbackAction.Visible = false;

                    TabOperationsAdmin1.Enabled = TabOperationsFind.Enabled = TabOperationsEdit.Enabled = true;

                    break;

                case ControllersViewType.RegistryComputers:

                    ActionZalriVioCommitAction.Visible = false;
                    ActionZalriVioRollbackAction.Visible = true;

                    TabOperationsAdmin1.Enabled = TabOperationsFind.Enabled = TabOperationsEdit.Enabled = true;

                    break;

                case ControllersViewType.RegistryUsers:

                    ActionZalriVioCommitAction.Visible = false;
                    ActionZalriVioRollbackAction.Visible = true;

                    TabOperationsAdmin1.Enabled = TabOperationsFind.Enabled = TabOperationsEdit.Enabled = false;

                    break;

                case ControllersViewType.FileSystemComputers:

                    ActionZalriVioCommitAction.Visible = true;

                    TabOperationsAdmin4.Visible = ActionZalriVioRollbackAction.Visible = false;

                    TabOperationsAdmin1.Enabled = TabOperationsFind.Enabled = TabOperationsEdit.Enabled = true;

                    break;

                case ControllersViewType.FileSystemShared:

                    ActionZalriVioCommitAction.Visible = true;

                    TabOperationsAdmin4.Visible = ActionZalriVioRollbackAction.Visible = false;

                    TabOperationsAdmin1.Enabled = TabOperationsFind.Enabled = TabOperationsEdit.Enabled = true;

                    break;

                case ControllersViewType.InstalledSoftwaresComputers:

                    ActionZalriVioCommitAction.Visible = true;
                    ActionZalriVioRollbackAction.Visible = false;

                    TabOperationsAdmin1.Enabled = TabOperationsFind.Enabled = TabOperationsEdit.Enabled = true;

                    break;

                case ControllersViewType.InstalledSoftwaresUsers:

                    ActionZalriVioCommitAction.Visible = true;
                    ActionZalriVioRollbackAction.Visible = false;

                    TabOperationsAdmin1.Enabled = TabOperationsFind.Enabled = TabOperationsEdit.Enabled = false;

                    break;


                case ControllersViewType.None:

                    break;
            }

            ribbonTabWindowTasks.ResumeLayout();

            // Actions are created after layout resumes, so they are built against the final ribbon
            // state.
            CreateControllerActions(type);
        }

        /// <summary>
        /// The Computers and Users or Shared variants share one action builder per controller
        /// family; None creates nothing.
        /// </summary>
        private void CreateControllerActions(ControllersViewType type)
        {
            switch (type)
            {
                case ControllersViewType.Services:
                    CreateZalriVioActions();

                    break;

                case ControllersViewType.RegistryComputers: // Fall-through
                case ControllersViewType.RegistryUsers:
                    CreateRegistryControllerActions(type);

                    break;

                case ControllersViewType.FileSystemComputers: // Fall-through
                case ControllersViewType.FileSystemShared:
                    CreateFsVersioningControllerActions(type);

                    break;

                case ControllersViewType.InstalledSoftwaresComputers: // Fall-through
                case ControllersViewType.InstalledSoftwaresUsers:
                    CreateSoftwaresInstallationControllerActions();

                    break;

                case ControllersViewType.None:

                    break;
            }
        }

        /// <summary>
        /// Rebuilds the actions pane with Search and Find Next for installed software. Both buttons
        /// are tied to the computers view type. ClearConsoleActionsPane suspends layout, and the
        /// finally block resumes it even when building fails; a failure is shown to the user in a
        /// message box.
        /// </summary>
        private void InitInstalledSoftwaresActionsLayout()
        {
            try
            {
                ClearConsoleActionsPane();

                const string searchGroupName = "Search";

                AddButtonItemToActionsPane(searchGroupName, "Search...", ControllersViewType.InstalledSoftwaresComputers, InstalledSoftwaresOperations.Search, Icon_16.Focus_16_flipped);

                AddButtonItemToActionsPane("FindNext", "Find Next...", ControllersViewType.InstalledSoftwaresComputers, InstalledSoftwaresOperations.FindNext, Icon_16.find_next16);
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Unexpected error occurred during set actions layout.\r\nError: " + ex.Message, "ZalriVio - Controllers", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Disposes and removes all pane items, re-enables the pane and resets its expand width. It
        /// calls SuspendLayout without resuming, so every caller must call ResumeLayout afterwards,
        /// as InitInstalledSoftwaresActionsLayout does in its finally block.
        /// </summary>
        private void ClearConsoleActionsPane()
        {
            SuspendLayout();
            ConsoleActionsPane.Enabled = true;
            foreach (var item in ConsoleActionsPane.SubItems)
            {
                ((BaseItem)item).Dispose();
            }
            ConsoleActionsPane.SubItems.Clear();
            ConsoleActionsPane.SubItemsExpandWidth = 12;
        }

        #endregion

        #endregion
    }
}
