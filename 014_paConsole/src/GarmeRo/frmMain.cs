/*
 * Handlers for the main console form: view switches, unhandled exceptions, preset selection, alert
 * status, action report menu entries, user notification messages and toolbar menu operations.
 * Changes to the breadcrumb or filter rebuild the OPP preset combo from Engine.PresetsManager, and
 * choosing an item in that combo applies the preset back to the same table. Notification messages
 * are queued through ApplicationRunner.Current.BeginInvoke and then either shown at once or held
 * in ET and CT for a delayed job. Menu operations open dialogs, save the configuration, log off or
 * close the form, and logging off runs CloseSession and then Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Configuration;
using System.Threading;
using System.Diagnostics;

using CalnoRix.Configuration;
using CalnoRix.General;

using libCalnoRixCommonGUI;
using libCalnoRixCommonLIB;
using License.WS.Shared;

using paCommon.Core;
using paClient.Core;
using paClient.CLM;

using log4net;

using System.Data;
using paConsole.UI;
using paConsole.UI.GarmeRo;

using DevComponents.DotNetBar;
using System.Security.Cryptography;

using CalnoRix.ActionJobs;
using CalnoRix.TilesUi.CalnoRixGridControl;
using ZalriVio.DataContracts;
using log4net.Plugin;
using AMR.Logging.Tracing;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Actions.Common;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Operations;
using CalnoRix.ZalriVio.Client.Utils;
using CalnoRix.ZalriVio.Client.Utils.Filter;
using CalnoRix.ZalriVio.Core;
using CalnoRix.ZalriVio.Infra.Contracts;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Core;
using CalnoRix.Core.ADM;
using CalnoRix.Services;
using CalnoRix.Threading.Declarations;
using CalnoRix.Threading.Jobs;
using ZalriVio.Common.Enums;
using ZalriVio.Core.WinAPI.Forms;
using ZalriVio.Core.WinAPI.Processes;
using CalnoRix.ZalriVio.SyncReg;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Presets.EventArgs;
using ZalriVio.ConfigurationModels;
using paConsole.UI.ucMainViewTreeSystem;
using System.Threading.Tasks;
using paConsole.UI.ucMainViewTreeSystem.Handlers;
using CalnoRix.ZalriVio.Client.Interfaces.GridData;
using CalnoRix.TilesUi.CalnoRixGridControl.Entities;
using CalnoRix.ZalriVio.InplaceEditing.Client;
using CalnoRix.ZalriVio.Client.Config;
using System.Collections.Concurrent;
using paConsole.UI.ucMainViewTreeSystem.Handlers.RfmView;
using CalnoRix.UMPrivateCloud.API;
using CalnoRix.UMPrivateCloud.API.HistoricalData;
using CalnoRix.UMPrivateCloud.API.Healthcheck;
using CalnoRix.ZalriVio.Analytic;
using Calnorix.ZalriVio.Analytic.Common;
using CalnoRix.ZalriVio.Client.Utils.Chat;
using ActionEventHandlerExtention;
using paConsole.UI.UserControlEx.SetEntityTypeControl;
using paConsole.Analytics.HealthCheck;
using paConsole.UI.UserControlEx.UmpLicenceBanner;
using CalnoRix.ESB.Common.Constants;
using libServices;
using ZalriVio.WCFConnector.Engines;
using UserManagement.DataContracts;
using System.Drawing;

namespace GarmeRo
{
    public partial class frmMain : Office2007RibbonForm, IpaDisplay
    {
        #region Class fields

        /// <summary>
        /// Signature used to pass ProcessMessagesToUser, with its message collection, to
        /// ApplicationRunner.Current.BeginInvoke in NotifyMsgToUserHandler.
        /// </summary>
        private delegate void NotifyMsgTypeToUser(TorraBexMessageCollection torraBexMessageCollectionType);

        /// <summary>
        /// The console's UI manager: its engine, controllers UI manager, views and toolbar operations.
        /// </summary>
        private ZalriVioUIManager itsUIManager;
        /// <summary>
        /// Source of the toolbar operations returned by m_toolBarOperations, which reads it on
        /// every access, so it must be assigned before that property is used.
        /// </summary>
        private ZalriVioUIManager m_mainController;

        /// <summary>
        /// The toolbar operations of the main controller (m_mainController.ToolBarOperations).
        /// </summary>
        private ToolBarOperations m_toolBarOperations
        {
            get { return m_mainController.ToolBarOperations; }
        }

        private RibbonControl itsRibbonMngr;

        /// <summary>
        /// The form's lockdown extender: the ADM key that each ribbon tab is registered under.
        /// </summary>
        private ADMControlsComponent itsADMKeysProvider;

        private RibbonTabItem tabItemConsole;
        private RibbonTabItem tabItemRdp;
        private RibbonTabItem tabItemEvents;
        private RibbonTabItem tabItemControllers;
        private RibbonTabItem tabItemSecurityPolicy;
        private RibbonTabItem tabItemActions;
        private RibbonTabItem tabItemIncidents;
        private RibbonTabItem tabItemAnalytics;
        private RibbonTabItem tabItemLicense;
        private RibbonTabItem tabItemDatacollectors;

        private CheckBoxItem chkAllowGrouping;
        private CheckBoxItem chkDefaultLayout;
        private CheckBoxItem chkEventsAllowGrouping;
        private CheckBoxItem chkShowActionsPane;
        private CheckBoxItem chkShowAddXDSite;
        private CheckBoxItem chkShowApplications;
        private CheckBoxItem chkShowComputersDomain;
        private CheckBoxItem chkShowComputersWithErrors;
        private CheckBoxItem chkShowConfigurationErrorBalloon;
        private CheckBoxItem chkShowNavigationBar;
        private CheckBoxItem chkShowNavigationHistory;
        private CheckBoxItem chkShowParentGrid;
        private CheckBoxItem chkShowParentGridView;
        private CheckBoxItem chkShowPoweredOffComputers;
        private CheckBoxItem chkShowPublishedApplications;
        private CheckBoxItem chkShowRecommendations;
        private CheckBoxItem chkShowSystemSessions;
        private CheckBoxItem chkShowUnmanagedSessions;
        private CheckBoxItem chkShowUnmanagedVMs;

        private NotifyIcon ntiApp;
        private SplitContainer scMainForm;

        private ButtonItem btnActionsMenu;
        private ButtonItem ActionZalriVioCommitAction;
        private ButtonItem ActionZalriVioRollbackAction;
        private ButtonItem btnFreezeColumn;
        private ButtonItem btnBinaryAsHex;
        private ButtonItem btnBinaryAsString;
        private ButtonItem btnDwordAsHex;
        private ButtonItem btnDwordAsDecimal;
        private ButtonItem btnRdpConnectDisconnect;

        private RibbonBar TabOperationsAdmin1;
        private RibbonBar TabOperationsAdmin4;
        private RibbonBar TabOperationsFind;
        private RibbonBar TabOperationsEdit;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Awaits the task from SwitchToView with the requested view and argument, so this handler
        /// completes only after the switch has finished.
        /// </summary>
        private async void m_MainView_RefreshDataRequested(object sender, ChangeViewEventArgs e)
        {
            await SwitchToView(e.UserView, e.Arg);
        }

        /// <summary>
        /// Passes the requested view and its argument to the same SwitchToView used for refresh
        /// requests.
        /// </summary>
        void m_MainView_SwitchViewRequested(object sender, ChangeViewEventArgs e)
        {
            SwitchToView(e.UserView, e.Arg);
        }

        /// <summary>
        /// Copies WT.ShowHiddenActions into the toggle operation's Tag before invoking it, so the
        /// operation can read that value when it runs.
        /// </summary>
        private void btnShowHiddenActions_Click(object sender, EventArgs e)
        {
            if (PT != null)
            {
                PT.ActionsOperations[eToolBarActionsOperations.ToogleHiddenActions].Tag = WT.ShowHiddenActions;
            }
            PT.ActionsOperations.InvokeOperation(eToolBarActionsOperations.ToogleHiddenActions);
        }

        /// <summary>
        /// Writes to the Windows event log first, so a record exists even if the exception manager
        /// fails. If showing the splash form or calling IUnhandleExceptionManager throws, that
        /// failure is logged and the form is closed. A failure during Close is logged as well and
        /// then swallowed, so the handler never rethrows.
        /// </summary>
        private void frmMain_UnhandledException(object sender, ThreadExceptionEventArgs e)
        {
            WriteToEventLog(e, "OnUnhandledException");

            try
            {
                ShowSplashFormIfNeeded();
                ServiceDirector.GetService<IUnhandleExceptionManager>().OnUnhandledException(e);
            }
            catch (Exception ex)
            {
                try
                {
                    WriteToEventLog(new ThreadExceptionEventArgs(ex), "exception in OnUnhandledException");
                    Close();
                }
                catch (Exception ex2)
                {
                    WriteToEventLog(new ThreadExceptionEventArgs(ex2), "Exception on Close in OnUnhandledException");
                }
            }

        }

        /// <summary>
        /// Formats the exception with sxEventLog.GetExceptionDescription, passing true as its
        /// second argument, and logs it under the given source.
        /// </summary>
        private void WriteToEventLog(ThreadExceptionEventArgs e, string source)
        {
            WriteToEventLog(source, sxEventLog.GetExceptionDescription(e.Exception, true));
        }

        /// <summary>
        /// Writes an Error entry with source as the event source. Any failure from
        /// EventLog.WriteEntry is swallowed, so logging cannot raise a new exception inside the
        /// exception handlers that call it.
        /// </summary>
        private void WriteToEventLog(string source, string msg)
        {
            try
            {
                EventLog.WriteEntry(source, msg, EventLogEntryType.Error);
            }
            catch { }
        }

        /// <summary>
        /// The state object is ignored. The exception manager's current record is cleared before
        /// the file is checked, so the check starts from an empty record.
        /// </summary>
        private void CheckForUnhandleExceptionInFile(object stateInfo)
        {
            var exceptionManager = ServiceDirector.GetService<IUnhandleExceptionManager>();
            exceptionManager.ClearUnHandleException();
            exceptionManager.CheckIfUnHandleExceptionInFile();
        }

        /// <summary>
        /// Breadcrumb changes rebuild the preset list through the same handler that filter
        /// selection uses.
        /// </summary>
        private void frmMain_Breadcrumb_BreadcrumbChanged(object sender, BreadCrumbEventArgs e)
        {
            OnActionDisplayController_ActionActiveChanged(sender, e);
        }

        private void m_MainView_FilterSelected(object sender, EventArgs e)
        {
            OnActionDisplayController_ActionActiveChanged(sender, e);
        }

        /// <summary>
        /// Rebuilds the OPP preset combo for the table of the current sub-entity, or of the
        /// selected grid entity when there is no sub-entity.
        /// </summary>
        private void OnActionDisplayController_ActionActiveChanged(object sender, EventArgs e)
        {
            // A true result from QueueSafeInvoke, which receives this form and the original
            // arguments, ends this call before any control is touched.
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { sender, e }))
            {
                return;
            }
            // Cleared before any early return, so an unknown table, an unsupported table or a
            // missing presets manager leaves the combo with no items.
            OPP.Items.Clear();

            var currentSubEntity = IA.CurrentSubEntity;
            string currentTableName = ZalriVioSchema.EntityTypeToAssociatedTableName(currentSubEntity ?? IA.SelectedGridEntity);
            if (string.IsNullOrEmpty(currentTableName))
            {
                return;
            }

            // Tables without preset support also get a Refresh, so the emptied combo is redrawn.
            if (!ConsoleSchemaFactory.IsTablePresetSupported(currentTableName))
            {
                OPP.Items.Clear();
                OPP.Refresh();
                return;
            }

            if (Engine.PresetsManager == null)
            {
                return;
            }

            // Both the current preset name and the full list of saved and default names come from
            // the presets manager for this table.
            var currentPreset = Engine.PresetsManager.GetCurrentPreset(currentTableName);
            var availablePresets = Engine.PresetsManager.GetAllSavedAndDefaultPresetsNames(currentTableName);
            // Names contained in IT are removed from the offered list.
            availablePresets = availablePresets.Except(IT).ToList();
            if (availablePresets == null)
            {
                return;
            }

            // Sorted with the default string comparer, so the items appear in that order.
            availablePresets.Sort();
            var displayName = Engine.PresetsManager.GetCustomDisplayName(currentTableName);
            foreach (var presetName in availablePresets)
            {
                var name = presetName;
                // The name "Custom" is listed only when it is the current preset, and then under
                // the table's custom display name. Example: current preset "Custom" with display
                // name "My layout" adds one item "My layout". If the current preset is any other
                // name, "Custom" is skipped.
                if (name.CompareTo("Custom") == 0)
                {
                    if (name.CompareTo(currentPreset) != 0)
                        continue;
                    name = displayName;
                }
                // Display text is limited to 30 characters. A 40-character name keeps its first 27
                // characters plus "...", giving 30. The item value is the trimmed full name and
                // the Tag keeps the untrimmed name.
                var display_Name = name.Trim(' ');
                if (display_Name.Length > 30)
                {
                    display_Name = display_Name.Substring(0, 27) + "...";
                }
                var comboBoxItem = new ComboBoxItem(name.Trim(' '), display_Name);
                comboBoxItem.Tag = name;
                OPP.Items.Add(comboBoxItem);

                // When the current preset is "Custom", the renamed item no longer equals "Custom",
                // so it is matched through the display name instead.
                var usePresetDisaply = string.Compare(currentPreset, "Custom") == 0
                                        && string.Compare(displayName, name) == 0;

                // The non-short-circuit | evaluates both comparisons, and either match selects
                // this item. If several items match, the last one added stays selected.
                if (string.Compare(currentPreset, name) == 0 | usePresetDisaply)
                {
                    OPP.SelectedItem = comboBoxItem;
                }
            }
            OPP.Refresh();
        }

        /// <summary>
        /// Applies the preset chosen in the combo to the table of the current entity, resolved the
        /// same way as in the rebuild.
        /// </summary>
        private void cbmPresetNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The sender must be the ComboBoxItem itself. Any other sender, a missing
                // selection or an empty Tag ends the handler without change.
                var cbxPresetName = sender as ComboBoxItem;
                if (cbxPresetName == null)
                    return;

                var selectedObj = cbxPresetName.SelectedItem as ComboBoxItem;
                if (selectedObj == null)
                    return;

                // The Tag holds the untrimmed name set during the rebuild. For the custom entry
                // this is the display name, not "Custom".
                var selectedPset = selectedObj.Tag as string;
                if (string.IsNullOrEmpty(selectedPset))
                    return;

                var currentSubEntity = IA.CurrentSubEntity;
                string currentTableName = ZalriVioSchema.EntityTypeToAssociatedTableName(currentSubEntity ?? IA.SelectedGridEntity);
                if (string.IsNullOrEmpty(currentTableName))
                    return;

                // The flag returned by SwitchToPreset decides whether borders are reset and the
                // virtual expert message hidden.
                var shouldChanged = Engine.PresetsManager.SwitchToPreset(currentTableName, selectedPset, CalnoRix.ZalriVio.ViewStateEnum.RegularAdd, false);
                if (shouldChanged)
                {
                    IA.ResetBordersToDefault();
                    IA.HideVirtualExpertMessage();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null PresetsManager, is shown in an error box instead
                // of leaving the event handler.
                MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copies the alert status and text onto IA and then awaits the view refresh. Detected is
        /// applied only when e.ActionResult is not null, and then also marks GetYourFreeTShirt as
        /// not to be shown. Mitigated and AcknowlegedAndMitigated use the fixed text "All clear".
        /// Acknowleged, Reset and any other status take their text from e.AlertText(null).
        /// </summary>
        async void m_ActionsForm_ActionStatus(object sender, AlertStatusEventArgs e)
        {
            switch (e.Status)
            {
                case e_AlertsStatus.Detected:
                    if (e.ActionResult != null)
                    {
                        IA.Alert = e.Status;
                        IA.AlertText = e.AlertText(null);
                        IA.SetAlertStatusDontShow(e_AlertStatus.GetYourFreeTShirt);
                        await OnAlertControlChanged();
                    }

                    break;
                case e_AlertsStatus.Acknowleged:
                    IA.Alert = e.Status;
                    IA.AlertText = e.AlertText(null);
                    await OnAlertControlChanged();
                    break;
                case e_AlertsStatus.Mitigated:
                case e_AlertsStatus.AcknowlegedAndMitigated:
                    IA.Alert = e.Status;
                    IA.AlertText = "All clear";
                    await OnAlertControlChanged();
                    break;
                case e_AlertsStatus.Reset:
                    {
                        IA.Alert = e.Status;
                        IA.AlertText = e.AlertText(null);
                        await OnAlertControlChanged();
                        break;
                    }
                default:
                    IA.Alert = e.Status;
                    IA.AlertText = e.AlertText(null);
                    await OnAlertControlChanged();
                    break;
            }
        }
        /// <summary>
        /// Applies the same don't-show marking for GetYourFreeTShirt as the Detected branch of the
        /// alert handler.
        /// </summary>
        private void RemoveNotShownCacheAlert()
        {
            IA.SetAlertStatusDontShow(e_AlertStatus.GetYourFreeTShirt);
        }

        /// <summary>
        /// Returns the task from HJP.RefreshViewForAlert, so each branch of the alert status
        /// handler can await it.
        /// </summary>
        private Task OnAlertControlChanged()
        {
             return HJP.RefreshViewForAlert();
        }

        /// <summary>
        /// Refreshes the progress display through UpdateOperationsProgress when the UI manager
        /// reports that operations are done.
        /// </summary>
        private void OnUIManager_OperationProgressDone(object sender, EventArgs e)
        {
            UpdateOperationsProgress();
        }

        /// <summary>
        /// Occurs when the UI manager is about to start showing actions progess.
        /// </summary>
        /// <param name="sender"> the sender object.</param>
        /// <param name="e"> the e.</param>
        private void OnUIManager_OperationProgressStarted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Removes the finished instruction's entry from the action reports submenu and from DF,
        /// and hides the submenu once it has no entries left. Instruction ids that have no entry in
        /// DF are ignored.
        /// </summary>
        private void OnUIManager_ActionProgressDone(object sender, ActionReportEventArgs e)
        {
            ToolStripMenuItem reportMenuItem;
            if (DF.TryGetValue(e.InstructionId, out reportMenuItem))
            {
                var actionReportsMenuItem = EG.Items["actionReportsToolStripMenuItem"] as ToolStripMenuItem;
                actionReportsMenuItem.DropDownItems.Remove(reportMenuItem);
                EG.Items["actionReportsToolStripMenuItem"].Visible = actionReportsMenuItem.DropDownItems.Count != 0;
                DF.Remove(e.InstructionId);
            }
        }

        /// <summary>
        /// Occurs when the UI manager is about to start showing actions progess.
        /// </summary>
        /// <param name="sender"> the sender object.</param>
        /// <param name="e"> the e.</param>
        private void OnUIManager_ActionProgressStarted(object sender, ActionReportEventArgs e)
        {
        }

        /// <summary>
        /// Keeps at most one submenu entry per instruction id under actionReportsToolStripMenuItem,
        /// with DF mapping each id to its entry.
        /// </summary>
        private void OnUIManager_ActionReportReady(object sender, ActionReportEventArgs e)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { sender, e }))
            {
                return;
            }

            ToolStripMenuItem reportMenuItem;
            // An instruction that already has an entry only gets its Tag updated to the new form
            // hash, so repeated reports make no duplicate entries.
            if (DF.TryGetValue(e.InstructionId, out reportMenuItem))
            {
                reportMenuItem.Tag = e.FormHash;
                return;
            }

            // No entry is created when ApplicationRunner.Current.Find returns null for the form
            // hash.
            if (ApplicationRunner.Current.Find(e.FormHash) == null)
            {
                return;
            }

            // The entry is named by the instruction id and uses the instruction title as text and
            // the factory's image for that id. The Tag holds the form hash.
            var instruction = InstructionFactory.CreateFactory().GetInstruction(e.InstructionId);
            reportMenuItem = new ToolStripMenuItem();
            reportMenuItem.Name = e.InstructionId;
            reportMenuItem.Text = instruction.Title;
            reportMenuItem.Image = InstructionFactory.CreateFactory().ImageProvider.GetInstructionImage(e.InstructionId);
            reportMenuItem.Tag = e.FormHash;
            reportMenuItem.Size = new Size(153, 22);
            reportMenuItem.Visible = true;

            var actionReportsMenuItem = EG.Items["actionReportsToolStripMenuItem"] as ToolStripMenuItem;
            // When the submenu is missing, the new item is dropped without being recorded in DF,
            // so a later report for the same id starts over.
            if (actionReportsMenuItem == null)
            {
                return;
            }
            reportMenuItem.Click += actionReportMenuItem_Click;
            actionReportsMenuItem.DropDownItems.Add(reportMenuItem);
            // Recorded in DF only after it has been added, and the submenu is made visible because
            // it now holds at least one entry.
            DF[e.InstructionId] = reportMenuItem;
            EG.Items["actionReportsToolStripMenuItem"].Visible = true;
        }

        /// <summary>
        /// Handing the collection to BeginInvoke lets this handler return without waiting for the
        /// messages to be processed. A null argument or null collection is ignored, and errors are
        /// only written to Trace.
        /// </summary>
        private void NotifyMsgToUserHandler(object sender, NotifyMsgToUserEventArgs e)
        {
            try
            {
                if (e == null || e.TorraBexMessageCollection == null)
                    return;

                ApplicationRunner.Current.BeginInvoke(new NotifyMsgTypeToUser(ProcessMessagesToUser), new object[] { e.TorraBexMessageCollection });
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during NotifyMsgToUserHandler. " + sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Routes each message by eShowOn. The default value and OnEnvironmentAboutToExpire are
        /// added to ET, OnSelectOrganization to CT, and every other value is shown at once. An
        /// OnCheckIn message first records its check-in date. Message types other than Simple and
        /// Url are not shown.
        /// </summary>
        private void ProcessMessagesToUser(TorraBexMessageCollection messages)
        {
            foreach (TorraBexMessage message in messages)
            {
                if (message.eShowOn == default(ShowOn) || message.eShowOn == ShowOn.OnEnvironmentAboutToExpire)
                {
                    ET.Add(message);
                }
                else if (message.eShowOn == ShowOn.OnSelectOrganization)
                {
                    CT.Add(message);
                }
                else
                {
                    if (message.eShowOn == ShowOn.OnCheckIn)
                    {
                        SaveCheckInDate(message);
                    }

                    switch (message.eMessageType)
                    {
                        case ZalriVioMessageType.Simple:
                            OpenNotifyMessageBox(message);
                            break;
                        case ZalriVioMessageType.Url:
                            OpenNotifyUrlMessage(message);
                            break;
                    }
                }
            }

            // If either queue holds messages, a job from FT.Create runs ShowPendingMessages once
            // after 6000 milliseconds, that is, six seconds.
            if ((ET != null && ET.Count > 0) || (CT != null && CT.Count > 0))
            {
                var job = FT.Create(new JobActionMethod(ShowPendingMessages), null);
                job.StartIn(TimeSpan.FromMilliseconds(6000));
                job.Begin();
            }
        }

        /// <summary>
        /// Returns true for a null message, or when today's date is not later than the stored
        /// check-in date. When no date is stored, DateTime.MinValue comes back and the result is
        /// false. Example: a stored date of day N gives true on day N and false on day N+1.
        /// </summary>
        private static bool ShouldShowCheckInMessage(TorraBexMessage message)
        {
            if (message == null)
                return true;

            DateTime checkInDate = GetCheckInDate(message);
            if (DateTime.Now.Date > checkInDate.Date)
                return false;

            return true;
        }

        /// <summary>
        /// Passes the message id and the current local time to the session context. Any failure is
        /// only traced, so one message cannot stop the processing loop.
        /// </summary>
        private void SaveCheckInDate(TorraBexMessage message)
        {
            try
            {
                Engine.CurrentSession.SessionContext.AddCheckInMessageIfNeeded(message.sMessageId, DateTime.Now);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during SaveCheckInDate. " + sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Reads the value named by the message id plus "_CheckIn" under the current user's key
        /// WelteTia.MessagesConsts.NOTIFICATION_TO_USER. A missing key, a null id or an empty value
        /// gives DateTime.MinValue. A stored value that Convert.ToDateTime cannot parse throws a
        /// FormatException to the caller.
        /// </summary>
        private static DateTime GetCheckInDate(TorraBexMessage message)
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(WelteTia.MessagesConsts.NOTIFICATION_TO_USER))
            {
                if (key != null)
                {
                    string valueName = message.sMessageId + "_CheckIn";
                    if (message.sMessageId != null)
                    {
                        string value = Convert.ToString(key.GetValue(valueName, null));
                        if (!string.IsNullOrEmpty(value))
                        {
                            return Convert.ToDateTime(value);
                        }
                    }
                }
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Shows the pre-message dialog first. The URL dialog follows only on Yes or None, and its
        /// result is returned. Any other answer, or an exception, returns None.
        /// </summary>
        private DialogResult OpenNotifyUrlMessage(TorraBexMessage message)
        {
            try
            {
                DialogResult result = DialogResult.Yes;
                result = paConsole.UI.Dialogs.frmNotifyPreMsgToUser.Show(message);
                if (result == DialogResult.Yes || result == DialogResult.None)
                {
                    return paConsole.UI.Dialogs.frmNotifyUrlMsgToUser.Show(message);
                }
                return DialogResult.None;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during OpenNotifyUrlMessage. " + sxDebug.GetRecursiveException(ex));
                return DialogResult.None;
            }
        }

        /// <summary>
        /// Errors from the text dialog are traced and reported as None, so the calling loops keep
        /// going with the next message.
        /// </summary>
        private DialogResult OpenNotifyMessageBox(TorraBexMessage message)
        {
            try
            {
                return paConsole.UI.Dialogs.frmNotifyTextMsgToUser.Show(message);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during OpenNotifyMessageBox. " + sxDebug.GetRecursiveException(ex));
                return DialogResult.None;
            }
        }

        /// <summary>
        /// Returns at once when both queues are null or empty. Otherwise messages are shown from ET
        /// and then from CT, and each queue is cleared after its loop so the next scheduled run
        /// does not show them again.
        /// </summary>
        private void ShowPendingMessages()
        {
            if ((ET == null || ET.Count == 0) && (CT == null || CT.Count == 0))
                return;

            if (ET != null)
            {
                foreach (TorraBexMessage message in ET)
                {
                    switch (message.eMessageType)
                    {
                        case ZalriVioMessageType.Simple:
                            OpenNotifyMessageBox(message);
                            break;
                        case ZalriVioMessageType.Url:
                            OpenNotifyUrlMessage(message);
                            break;
                    }
                }
                ET.Clear();
            }

            if (CT != null)
            {
                foreach (TorraBexMessage message in CT)
                {
                    switch (message.eMessageType)
                    {
                        case ZalriVioMessageType.Simple:
                            OpenNotifyMessageBox(message);
                            break;
                        case ZalriVioMessageType.Url:
                            OpenNotifyUrlMessage(message);
                            break;
                    }
                }
                CT.Clear();
            }
        }

        /// <summary>
        /// Dispatches one toolbar menu operation. An exception from any branch is shown in an error
        /// box naming the operation, and a failure of that box is swallowed.
        /// </summary>
        private void toolbarOperations_OperationInvoked(object sender, ToolBarOperationEventArgs<eToolBarMenuOperations> e)
        {
            paConsole.UI.Dialogs.SettingsType eSettingsType;
            try
            {
                var operationType = e.OperationInfo.OperationType;
                switch (operationType)
                {
                    case eToolBarMenuOperations.Save:
                        try
                        {
                            // Order matters: the expanded data from IA and the window layout are
                            // written into the configuration before SH saves and caches it. A
                            // failure shows the error text and skips the success message.
                            IA.SetExpandedDataForSave();
                            AddRestoreBehaviorToConfig();
                            SH.SaveAndCacheConfiguration();
                        }
                        catch (Exception exception)
                        {
                            var msg = string.Format("An error occurred when saving the configuration.\r\n{0}", sxDebug.GetRecursiveException(exception));
                            showMessageBoxOperationResult("Configuration Save", msg, false, null);
                            break;
                        }
                        showMessageBoxOperationResult("Configuration Save", "Configuration successfully saved", true, null);
                        break;
                    case eToolBarMenuOperations.LogIn:
                        // LogIn is marked not allowed before the log-off starts, which shows the
                        // login again through Start.
                        PT.MenuOperations[eToolBarMenuOperations.LogIn].Allowed = false;
                        LogOff(LogOffReason.None);
                        break;
                    case eToolBarMenuOperations.ChangeOrganization:
                        // Passes ChangeOrganization as the reason, which CloseSession forwards in
                        // its Hidden event arguments.
                        LogOff(LogOffReason.ChangeOrganization);
                        break;
                    case eToolBarMenuOperations.LogOff:
                        LogOff(LogOffReason.None);
                        break;
                    case eToolBarMenuOperations.Exit:
                        // Set the flag to true, so all the plaform will be closed.
                        UF = true;
                        Close();
                        break;
                    case eToolBarMenuOperations.ProxySettings:
                        ShowSettingsDialog(paConsole.UI.Dialogs.SettingsType.ProxySettings);
                        break;
                    case eToolBarMenuOperations.About:
                        ShowHelpAboutDialog();
                        break;
                    case eToolBarMenuOperations.CheckForNewVersion:
                        CheckForNewVersion();
                        break;
                    case eToolBarMenuOperations.NotificationsSettings:
                        ShowNotificationDialog();
                        break;
                    case eToolBarMenuOperations.NotificationsMinimizeToTray:
                        IsMinimize(true);
                        break;
                    case eToolBarMenuOperations.ManageADConnections:
                        ShowADConnectionsDialog();
                        break;
                    case eToolBarMenuOperations.CredentialsStore:
                        ShowCredentialsStoreDialog();
                        break;
                    case eToolBarMenuOperations.DownloadUserGuide:
                        ShowUserGuideDownloadDialog();
                        break;
                    case eToolBarMenuOperations.ZalriVioSettings:
                        // With no Tag, DisplaySettings opens. A SettingsType Tag opens that page.
                        // An OpenTriggerSettingsEvenArgs Tag opens ManageTriggers and passes the
                        // tag on as the dialog argument. A Tag of any other type opens nothing.
                        eSettingsType = paConsole.UI.Dialogs.SettingsType.DisplaySettings;
                        if (e.OperationInfo.Tag == null)
                        {
                            eSettingsType = paConsole.UI.Dialogs.SettingsType.DisplaySettings;
                            ShowSettingsDialog(eSettingsType);
                        }
                        else if (e.OperationInfo.Tag is paConsole.UI.Dialogs.SettingsType)
                        {
                            eSettingsType = (paConsole.UI.Dialogs.SettingsType)e.OperationInfo.Tag;
                            ShowSettingsDialog(eSettingsType);
                        }
                        else if (e.OperationInfo.Tag is paConsole.UI.IncidentsViewer.Communication.OpenTriggerSettingsEvenArgs)
                        {
                            eSettingsType = paConsole.UI.Dialogs.SettingsType.ManageTriggers;
                            ShowSettingsDialog(eSettingsType, e.OperationInfo.Tag);
                        }
                        break;
                    case eToolBarMenuOperations.AccountManagement:
                        ShowAccountManagementDialog();
                        break;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    MessageBoxEx.Show("Error During Invoke Menu Operation " + e.OperationInfo.OperationType.ToString() + ".\n" + sxDebug.GetRecursiveException(ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch { }
            }

        }

        /// <summary>
        /// The dialog is disposed on exit, and the account labels are refreshed only when it
        /// reports changed user details. Errors are shown in a message box.
        /// </summary>
        private void ShowAccountManagementDialog()
        {
            try
            {
                using (paConsole.UI.Dialogs.frmAccountManagement frmAccountManagement = new paConsole.UI.Dialogs.frmAccountManagement())
                {
                    frmAccountManagement.Init();
                    frmAccountManagement.ShowDialog();
                    if (frmAccountManagement.UserDetailsHasChanged)
                        changeAccountDetailsOnUi();
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during open account management dialog.\r\n" + sxDebug.GetRecursiveException(ex), "Account Management Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// MA shows the account email only when the display name is not empty and contains '@'.
        /// Otherwise its text stays unchanged.
        /// </summary>
        private void changeAccountDetailsOnUi()
        {
            var session = SH.CurrentSession;
            var displayName = session.AccountContext.GetDisplayName();
            if (!String.IsNullOrEmpty(displayName) && displayName.Contains("@"))
                MA.Text = session.AccountContext.Account.Email;

        }

        private void ShowCredentialsStoreDialog()
        {
            ShowSettingsDialog(paConsole.UI.Dialogs.SettingsType.CredentialsStore);
        }

        /// <summary>
        /// Opens the documentation link registered under
        /// LinksManager.HelpAboutProductDocumentationKey instead of showing a dialog.
        /// </summary>
        private void ShowUserGuideDownloadDialog()
        {
            OpenUrlByKey(LinksManager.HelpAboutProductDocumentationKey);
        }

        private void OpenUrlByKey(string key)
        {
            LinksManager.OpenURLByKey(key);
        }

        /// <summary>
        /// Returns at once while EF is true. EF is set for the whole close-and-restart and reset in
        /// finally, even if CloseSession or Start throws. A nested LogOff call made meanwhile
        /// therefore does nothing. The focused folder is cleared before the session closes.
        /// </summary>
        private void LogOff(LogOffReason reason)
        {
            if (EF)
                return;

            try
            {
                EF = true;
                Engine.sFocusedFolder = null;
                CloseSession(reason);
                Start();
            }
            finally
            {
                EF = false;
            }
        }

        /// <summary>
        /// Steps run in this order: monitoring stops, the incidents view is unloaded if BWP has an
        /// Incidents entry, notification forms are removed, the main view is reset, the status goes
        /// offline, the labels are cleared, FireHidden is called with the reason, and then the form
        /// hides and ZT is set to false.
        /// </summary>
        private void CloseSession(LogOffReason reason)
        {
            StopMonitoring();
            bool isIncidentsViewLoaded;
            if (BWP.TryGetValue(eUserView.Incidents, out isIncidentsViewLoaded))
            {
                XM.Unload(true);
            }
            CloseAllOpenedForms();
            ResetMainView();
            SetOnlineStatus(OnlineStatus.Offline, false);
            ClearAccountLabels();
            FireHidden(new HiddenEventArgs(reason));
            Hide();
            ZT = false;
        }

        /// <summary>
        /// Errors from WT.RemoveAllFromNotificationArea are only traced, so the rest of
        /// CloseSession still runs.
        /// </summary>
        private void CloseAllOpenedForms()
        {
            try
            {
                WT.RemoveAllFromNotificationArea();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during CloseAllOpenedForms. " + sxDebug.GetRecursiveException(ex));
            }
        }

        /// <summary>
        /// Creates the FormSize entry in the private configuration on first use, then copies the
        /// window state, location, size and ribbon compact style into it. The left panel width is
        /// written only while HJP is expanded, so a collapsed panel keeps the last stored width.
        /// </summary>
        private void AddRestoreBehaviorToConfig()
        {
            var formSize = Engine.ConfigurationManager.PrivateConfig.FormSize;
            if (formSize == null)
            {
                formSize = new FormSize();
                Engine.ConfigurationManager.PrivateConfig.FormSize = formSize;
            }
            formSize.FormWindowState = WindowState;
            formSize.StartPositionX = Location.X;
            formSize.StartPositionY = Location.Y;
            formSize.ScreenHeight = Size.Height;
            formSize.ScreenWidth = Size.Width;
            if (HJP.IsExpanded)
            {
                formSize.LeftPanelWidth = TJP.SplitterDistance;
            }
            formSize.IsRibbonCompactStyle = KJP.IsCompactStyle;
        }

        private void ClearAccountLabels()
        {
            MA.Text = string.Format("");
            JG.Text = string.Format("");
        }

        public void ShowSettingsDialog(paConsole.UI.Dialogs.SettingsType eSettingsType)
        {
            ShowSettingsDialog(eSettingsType, false);
        }

        /// <summary>
        /// Does nothing when ADMFactory reports all settings disabled. DisableVirtualExpert is
        /// wired to VirtualExpert_Toogle before the modal dialog opens, and the dialog is disposed
        /// after it closes. Errors are shown in a message box.
        /// </summary>
        private void ShowSettingsDialog(paConsole.UI.Dialogs.SettingsType eSettingsType, object settingsArgument)
        {
            try
            {
                if (CalnoRix.Core.ADM.ADMFactory.IsAllSettingsDisabled())
                    return;

                using (paConsole.UI.Dialogs.ZalriVioSettingsDialog ucSettings = new paConsole.UI.Dialogs.ZalriVioSettingsDialog())
                {
                    ucSettings.Init(Engine, eSettingsType, settingsArgument);
                    Trace.WriteLine("Num of Selected : " + ucSettings.GetSelectedCount().ToString());
                    ucSettings.DisableVirtualExpert += VirtualExpert_Toogle;
                    ucSettings.ShowDialog();
                }

            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during open settings dialog. " + sxDebug.GetRecursiveException(ex), "Fabrikam", MessageBoxButtons.OK, MessageBoxIcon.Error);
                
            }
        }

        /// <summary>
        /// The about dialog gets the version string and the connection state held in ZT.
        /// </summary>
        private void ShowHelpAboutDialog()
        {
            using (paConsole.UI.Dialogs.HelpAboutDialog frmAbout = new paConsole.UI.Dialogs.HelpAboutDialog())
            {

                bool isConnected = ZT;
                frmAbout.Init(CalnoRix.ZalriVio.Utils.Version.ToString(), isConnected);
                frmAbout.ShowDialog();
                // After the dialog closes with OpenLicensing set, the restriction message is shown
                // and the crossed-license state is read. When the message result asks to stop
                // running and some license is crossed, a job from FT.Create runs
                // UpdateHealthCheckAfterCrossedLicence 60 seconds later.
                if (frmAbout.OpenLicensing)
                {

                    eRestrictionCrossedStatus crossedStatus = this.RestrictionsManager.ShowRestrictionCrossedMessage();
                    CrossedLicense crossedItem = this.RestrictionsManager.IsCrossedLicense();

                    if (crossedStatus == eRestrictionCrossedStatus.ShowMessageAndStopRunning && crossedItem.IsAnyCrossedLicense)
                    {
                        var task = FT.Create(new JobActionMethod(UpdateHealthCheckAfterCrossedLicence), null);
                        task.StartIn(TimeSpan.FromSeconds(60));
                        task.Begin();
                    }
                }
            }
        }

        /// <summary>
        /// A download starts only when the help service reports a newer version, with
        /// OnDownloadCompleted as the callback. If no IDownloadOperation is returned, nothing
        /// happens. Errors are passed to Q.Error and rethrown; from the menu handler they end up in
        /// its error box.
        /// </summary>
        private void CheckForNewVersion()
        {
            if (ServiceDirector.GetService<IZalriVioHelpService>().CheckForNewVersion())
            {
                IDownloadOperation downloader = null;

                try
                {
                    downloader = ServiceDirector.GetService<IDownloadOperation>();
                    if (downloader != null)
                    {
                        var request = new OperationRequest { CallBack = OnDownloadCompleted };
                        downloader.DownloadNewVersionFromLogin(request, new DownloadDialog());
                    }
                }
                catch (Exception exception)
                {
                    Q.Error("Error during download attempt for Fabrikam new version.", exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// On success UF is set and the form closes, the same as the Exit operation. On failure the
        /// new-version dialog shows the download error.
        /// </summary>
        private void OnDownloadCompleted(OperationResponse args)
        {
            if (sxGeneralHelper.QueueSafeInvoke(this, new object[] { args }))
            {
                return;
            }

            if (args.Success)
            {
                UF = true;
                Close();
            }
            else
            {
                showErrorDownloadMessage();
            }
        }

        private void showErrorDownloadMessage()
        {
            using (paConsole.UI.Dialogs.CheckForNewVersionDialog frmNewVersion = new paConsole.UI.Dialogs.CheckForNewVersionDialog())
            {
                frmNewVersion.ShowErrorOnDownloadingNewVersion();
                frmNewVersion.ShowDialog();
            }
        }

        private void ShowADConnectionsDialog()
        {
            ShowSettingsDialog(paConsole.UI.Dialogs.SettingsType.ADConnections);
        }

        /// <summary>
        /// Each view button calls WT.SwitchToView with a null argument. btnViewScripts opens the
        /// Actions view, and btnViewAlertCenter opens the Events view.
        /// </summary>
        private void btnViewComputers_Click(object sender, EventArgs e)
        {
            WT.SwitchToView(eUserView.Computers, null);
        }

        private void btnViewRDP_Click(object sender, EventArgs e)
        {
            WT.SwitchToView(eUserView.RDP, null);
        }

        private void btnViewScripts_Click(object sender, EventArgs e)
        {
            WT.SwitchToView(eUserView.Actions, null);
        }

        private void btnViewSettings_Click(object sender, EventArgs e)
        {
            WT.SwitchToView(eUserView.Settings, null);
        }

        private void btnViewAlertCenter_Click(object sender, EventArgs e)
        {
            WT.SwitchToView(eUserView.Events, null);
        }

        private void btnControllersView_Click(object sender, EventArgs e)
        {
            WT.SwitchToView(eUserView.Controllers, null);
        }

        private void btnSecurityView_Click(object sender, EventArgs e)
        {
            WT.SwitchToView(eUserView.SecurityPolicy, null);
        }

        private void btnIncidentsView_Click(object sender, EventArgs e)
        {
            WT.SwitchToView(eUserView.Incidents, null);
        }
        #endregion

    }
}
