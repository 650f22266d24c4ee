/*
 * Builds the main form's action-menu buttons and keeps ribbon controls in step with toolbar
 * operation events. SetFileSystemActions, SetRegistryActions and SetServicesActions fill
 * ER.SubItems through AddActionItem. Each button carries an OperationInvokedInfo in its Tag, which
 * ActionItem_Click later hands to WT.ControllersUiManager.OperationInvokedHandler. The
 * StateChanged and AllowedChanged handlers copy a boolean from the event's OperationInfo into a
 * control's Checked, Enabled or Visible property, sometimes inverted. Menu clicks work the other
 * way: they raise operations on PT through the InvokeToolBarOperation and InvokeHomeOperation
 * overloads, which do nothing while PT is null.
 */
using System;
using YDE = paConsole.UI.Properties.Resources;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using DevComponents.DotNetBar;
using System.IO;
using libCalnoRixCommonLIB;
using CalnoRix.ZalriVio.Transactions;
using paCommon.Core.Data.AutoScale;
using System.Security.Principal;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Records;
using paConsole.UI.Dialogs;
using paConsole.UI;
using CalnoRix.ZalriVio.LicenseServices;
using CalnoRix.UMPrivateCloudLib;
using ZalriVio.Boot.Processes;
using AppLoadTimeTracing;
using System.Diagnostics.CodeAnalysis;
using ZalriVio.Common;
using ZalriVio.CredentialStore.Abstraction;
using log4net;
using Microsoft.Win32;
using Syncfusion.Grouping;
using CalnoRix.ZalriVio.Quavivia;
using Calnorix.ZalriVio.Remediations.Actions;
using ZalriVio.Common.BugReport;
using paCommon.Enums;
using ZalriVio.Common.Enums;
using paConsole.UI.TreeViews;
using ZalriVio.Services;
using Dashboards.Shared.Interfaces;
using paConsole.Core.Cache;
using paConsole.UI.Controllers;
using paConsole.UI.Controllers.ControllersMenu;
using CalnoRix.RegMasterUI.Controls;
using CalnoRix.FileMasterUI.Controls;
using CalnoRix.ServicesDashboardUI.Controls;
using System.Data;
using paConsole.UI.AzureERAlerts;
using CalnoRix.ZalriVio.Client.Enums;
using System.Runtime.CompilerServices;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.Events;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.Contracts.ControlledEntities;
using CalnoRix.ZalriVio.MasterService.Service.CLR;
using ZalriVio.Common.Client.Interfaces;
using System.Dynamic;
using Rule = ZalriVio.ConfigurationModels.ControlledEntity.Rule;
using RuleCondition = ZalriVio.ConfigurationModels.ControlledEntity.RuleCondition;
using System.Security;
using CalnoRix.ZalriVio.Client.Core;
using paConsole.Core.Menu.Adapters;
using paConsole.Core.Menu.Models;
using A;

namespace GarmeRo
{
    public partial class frmMain : Office2007RibbonForm, IpaDisplay, ISynchronizeInvoke, IRequestOperations, IAlertsDispatcher, IMessageFilter, ELV
    {
        /// <summary>
        /// Adds eight file-system operations as buttons, each tagged with the given viewType so
        /// that a click also reports which view it came from. AYW runs inside the try, so an
        /// exception from it is reported the same way as one from AddActionItem. Buttons are
        /// appended in call order, so the menu lists them as written here. If one AddActionItem
        /// throws, the buttons added before it stay and the rest are skipped.
        /// </summary>
        private void SetFileSystemActions(ControllersViewType viewType)
        {
            try
            {
                AYW();

                AddActionItem(
                    "DeleteFolder",
                    "Delete Folder...",
                    viewType,
                    FileSystemOperationCode.DeleteFolder,
                    YDE.Delete_folder_16);

                AddActionItem(
                    "DeleteFile",
                    "Delete File...",
                    viewType,
                    FileSystemOperationCode.DeleteFile,
                    YDE.Delete_file);

                AddActionItem(
                    "RenameFolder",
                    "Rename Folder...",
                    viewType,
                    FileSystemOperationCode.RenameFolder,
                    YDE.RenameKey16);

                AddActionItem(
                    "RenameFile",
                    "Rename File...",
                    viewType,
                    FileSystemOperationCode.RenameFile,
                    YDE.rename_file_16);

                AddActionItem(
                    "CopyMoveFolder",
                    "Copy/Move Folder...",
                    viewType,
                    FileSystemOperationCode.CopyMoveFolder,
                    YDE.copy_move_16);

                AddActionItem(
                    "CopyMoveFile",
                    "Copy/Move File...",
                    viewType,
                    FileSystemOperationCode.CopyMoveFile,
                    YDE.file_copy);

                AddActionItem(
                    "EditFolderAttributes",
                    "Edit Folder Attributes...",
                    viewType,
                    FileSystemOperationCode.EditFolderAttributes,
                    YDE.edit_folder_attributes_16);

                AddActionItem(
                    "EditFilesAttributes",
                    "Edit Files Attributes...",
                    viewType,
                    FileSystemOperationCode.EditFilesAttributes,
                    YDE.Edit_file_attributes_16);
            }
            catch (Exception ex)
            {
                // The failure is shown to the user and not rethrown, so the caller carries on with
                // whatever buttons were added before the error.
                MessageBoxEx.Show(
                    "Unexpected error occurred during set actions layout.\r\nError: " + ex.Message,
                    "Contoso - Controllers",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                // ResumeLayout sits in finally so it runs whether the additions succeed or the
                // catch has handled an error.
                ResumeLayout();
            }
        }
        /// <summary>
        /// Follows the same pattern as SetFileSystemActions, with eleven registry operations. On a
        /// click, the handler receives the RegistryOperationCode value, not the button name.
        /// </summary>
        private void SetRegistryActions(ControllersViewType viewType)
        {
            try
            {
                AYW();

                AddActionItem(
                    "NewKey",
                    "New Key...",
                    viewType,
                    RegistryOperationCode.NewKey,
                    YDE.new_key_16);

                AddActionItem(
                    "NewValue",
                    "New Value...",
                    viewType,
                    RegistryOperationCode.NewValue,
                    YDE.ItmNewVal16);

                AddActionItem(
                    "DeleteKey",
                    "Delete Key...",
                    viewType,
                    RegistryOperationCode.DeleteKey,
                    YDE.ItmDeleteKey16);

                AddActionItem(
                    "DeleteValue",
                    "Delete Value...",
                    viewType,
                    RegistryOperationCode.DeleteValue,
                    YDE.DeleteValue16);

                AddActionItem(
                    "RenameKey",
                    "Rename Key...",
                    viewType,
                    RegistryOperationCode.RenameKey,
                    YDE.RenameKey16);

                AddActionItem(
                    "RenameValue",
                    "Rename Value...",
                    viewType,
                    RegistryOperationCode.RenameValue,
                    YDE.RenameValue16);

                AddActionItem(
                    "ChangeValueData",
                    "Change Value Data...",
                    viewType,
                    RegistryOperationCode.ChangeValueData,
                    YDE.ChangeValuedata16);

                AddActionItem(
                    "CopyMoveKey",
                    "Copy/Move Key...",
                    viewType,
                    RegistryOperationCode.CopyMoveKey,
                    YDE.MoveCopyKey16);

                AddActionItem(
                    "CopyMoveValue",
                    "Copy/Move Value...",
                    viewType,
                    RegistryOperationCode.CopyMoveValue,
                    YDE.MoveCopyValue16);

                // Search and FindNext reuse the button names that SetServicesActions also gives.
                // The two sets are told apart by the operation enum and view type in the Tag, not
                // by name.
                AddActionItem(
                    "Search",
                    "Search...",
                    viewType,
                    RegistryOperationCode.Search,
                    YDE.Focus_16_flipped);

                AddActionItem(
                    "FindNext",
                    "Find Next...",
                    viewType,
                    RegistryOperationCode.FindNext,
                    YDE.find_next16);
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(
                    "Unexpected error occurred during set actions layout.\r\nError: " + ex.Message,
                    "Contoso - Controllers",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                ResumeLayout();
            }
        }
        /// <summary>
        /// Takes no view type because every button it adds is fixed to
        /// ControllersViewType.Services. AddActionItem accepts the ServicesOperationEnum values
        /// because its operation parameter is typed as object.
        /// </summary>
        private void SetServicesActions()
        {
            try
            {
                AYW();

                AddActionItem(
                    "startItem",
                    "Start Service",
                    ControllersViewType.Services,
                    ServicesOperationEnum.StartService,
                    YDE.play_16);

                AddActionItem(
                    "stopItem",
                    "Stop Service",
                    ControllersViewType.Services,
                    ServicesOperationEnum.StopService,
                    YDE.stop_16);

                AddActionItem(
                    "pauseItem",
                    "Pause Service",
                    ControllersViewType.Services,
                    ServicesOperationEnum.PauseService,
                    YDE.pause_16);

                AddActionItem(
                    "restartItem",
                    "Restart Service",
                    ControllersViewType.Services,
                    ServicesOperationEnum.RestartService,
                    YDE.restart_16);

                AddActionItem(
                    "removeItem",
                    "Remove Service",
                    ControllersViewType.Services,
                    ServicesOperationEnum.RemoveService,
                    YDE.UninstallAgent_16);

                AddActionItem(
                    "editItem",
                    "Edit Properties Service",
                    ControllersViewType.Services,
                    ServicesOperationEnum.EditProperties,
                    YDE.services_dashboard___edit_properties_16);
                // Search and FindNext pass a null image, so these two buttons get no image, unlike
                // the six above.
                AddActionItem(
                    "Search",
                    "Search Service",
                    ControllersViewType.Services,
                    ServicesOperationEnum.Search,
                    null);
                AddActionItem(
                    "FindNext",
                    "Find Next Service",
                    ControllersViewType.Services,
                    ServicesOperationEnum.FindNext,
                    null);
            }
            catch (Exception ex)
            {
                // Errors carry the same text and title as in the other two builders, so the dialog
                // alone does not tell which set of actions failed.
                MessageBoxEx.Show(
                    "Unexpected error occurred during set actions layout.\r\nError: " + ex.Message,
                    "Contoso - Controllers",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                ResumeLayout();
            }
        }
        /// <summary>
        /// Disables ER and empties ER.SubItems so that no action button from an earlier view stays
        /// clickable. SuspendLayout and the ResumeLayout in finally bracket both steps, so layout
        /// is resumed even if clearing throws.
        /// </summary>
        private void ClearActions()
        {
            try
            {
                SuspendLayout();

                ER.Enabled = false;

                ER.SubItems.Clear();
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(
                    "Unexpected error occurred during set actions layout.\r\nError: " + ex.Message,
                    "Contoso - Controllers",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                ResumeLayout();
            }
        }
        /// <summary>
        /// Creates one action button and appends it to ER.SubItems. The operation is kept as object
        /// so that file-system, registry and services enums all pass through one path, and
        /// OperationInvokedInfo pairs it with viewType. For example, passing
        /// RegistryOperationCode.NewKey produces a button whose Tag carries viewType and NewKey,
        /// which ActionItem_Click forwards unchanged. A null image is accepted and stored as is.
        /// </summary>
        private void AddActionItem(
            string name,
            string text,
            ControllersViewType viewType,
            object operation,
            Image image)
        {
            ButtonItem button = new ButtonItem(name, text);

            OperationInvokedInfo info = new OperationInvokedInfo(viewType, operation);

            button.Image = image;
            // Tag is the only link between the button and its operation. ActionItem_Click reads it
            // back with an as-cast, so storing any other type in Tag makes the click do nothing.
            button.Tag = info;
            button.Click += ActionItem_Click;
            button.CanCustomize = false;

            ER.SubItems.Add(button);
        }
        /// <summary>
        /// Click handler shared by every button that AddActionItem creates. It returns without
        /// action when the sender is not a ButtonItem or its Tag is not an OperationInvokedInfo, so
        /// only buttons built by AddActionItem reach the controllers manager.
        /// </summary>
        private void ActionItem_Click(object sender, EventArgs e)
        {
            ButtonItem button = sender as ButtonItem;

            if (button == null)
            {
                return;
            }

            // The as-cast yields null for any other Tag type instead of throwing, which is why the
            // null check follows.
            OperationInvokedInfo info = button.Tag as OperationInvokedInfo;

            if (info == null)
            {
                return;
            }

            // The manager receives the view type and operation together and decides what to run;
            // this method performs no operation itself.
            WT.ControllersUiManager.OperationInvokedHandler(info);
        }
        /// <summary>
        /// Picks the single-machine or multi-machine look of the connect button from the
        /// IsSingleMachine flag on the ConnectDisconnectBtn.
        /// </summary>
        private void UpdateConnectDisconnectButton(ConnectDisconnectBtn button)
        {
            if (button.IsSingleMachine)
            {
                SetSingleMachineConnectButton(button.RDPState);
            }
            else
            {
                SetMultiMachineConnectButton();
            }
        }

        /// <summary>
        /// Shows Disconnect with image TH for Connected or Connecting, and Connect with image HH
        /// for Disconnected. Any other RDPState leaves the text and image as they were. In every
        /// case RR, MR and LR are hidden and OR's sub-items are switched off.
        /// </summary>
        private void SetSingleMachineConnectButton(RDPState state)
        {
            if (state == RDPState.Connected || state == RDPState.Connecting)
            {
                OR.Text = "Disconnect";
                OR.Image = TH;
            }
            else if (state == RDPState.Disconnected)
            {
                OR.Text = "Connect";
                OR.Image = HH;
            }

            // The chained assignment evaluates right to left, setting OR.ShowSubItems first and
            // then giving the same false value to each Visible property.
            RR.Visible = MR.Visible = LR.Visible = OR.ShowSubItems = false;
        }

        /// <summary>
        /// Multi-machine mode always shows Connect with image HH, whatever the connection state. It
        /// reveals RR, MR, LR and OR's sub-items, the reverse of the single-machine case.
        /// </summary>
        private void SetMultiMachineConnectButton()
        {
            OR.Text = "Connect";
            OR.Image = HH;

            RR.Visible = MR.Visible = LR.Visible = OR.ShowSubItems = true;
        }

        /// <summary>
        /// Calls RBW for the stress settings only when the operation is OpenCounterInfo and the Tag
        /// is a CounterInfoToDisplay; other operations or tags have no effect. Exceptions,
        /// including any raised by RBW, are caught and shown using the text from
        /// GetRecursiveException.
        /// </summary>
        private void StressSettingsOperations_OperationInvoked(object sender, ToolBarOperationEventArgs<eToolBarStressSettingsOperations> e)
        {
            try
            {
                if (e.OperationInfo.OperationType == eToolBarStressSettingsOperations.OpenCounterInfo && e.OperationInfo != null && e.OperationInfo.Tag is paConsole.UI.CounterInfoToDisplay)
                {
                    RBW(SettingsType.StressSettings, (CounterInfoToDisplay)e.OperationInfo.Tag);
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during stress setings operation in frmMain. " + CalnoRix.General.sxDebug.GetRecursiveException(ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Acts only on ConnectDisconnect. The Tag is cast directly, so it must be a
        /// ConnectDisconnectBtn or null; a null Tag passes the cast and is skipped by the check
        /// below.
        /// </summary>
        private void RdpOperations_OperationInvoked(object sender, ToolBarOperationEventArgs<eToolBarRDPOperations> e)
        {
            if (e.OperationInfo.OperationType == eToolBarRDPOperations.ConnectDisconnect)
            {
                ConnectDisconnectBtn button = (ConnectDisconnectBtn)e.OperationInfo.Tag;

                if (button != null)
                {
                    UpdateConnectDisconnectButton(button);
                }
            }
        }

        /// <summary>
        /// Acts only on OpenInsightsDashboard, by calling MUW; other Insights operations are
        /// ignored. Errors are shown to the user with the GetRecursiveException text.
        /// </summary>
        private void InsightsOperations_OperationInvoked(object sender, ToolBarOperationEventArgs<eToolBarInsightsOperations> e)
        {
            try
            {
                switch (e.OperationInfo.OperationType)
                {
                    case eToolBarInsightsOperations.OpenInsightsDashboard:
                        {
                            MUW();

                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error during Insights operation in frmMain. " + CalnoRix.General.sxDebug.GetRecursiveException(ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Acts only on OpenDashboard, by calling IDW. On failure, the detailed exception text goes
        /// to the log through Q.Error while the user sees only a short retry message, so the cause
        /// has to be found in the log, not in the dialog.
        /// </summary>
        private void QuaviviaOperations_OperationInvoked(object sender, ToolBarOperationEventArgs<eToolBarQuaviviaOperations> e)
        {
            try
            {
                switch (e.OperationInfo.OperationType)
                {
                    case eToolBarQuaviviaOperations.OpenDashboard:
                        {
                            IDW();
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                string err = "Error during Quavivia operation in frmMain. " + CalnoRix.General.sxDebug.GetRecursiveException(ex);
                Q.Error(err);
                MessageBoxEx.Show("Looks like there was a problem connecting to the Quavivia servers." + Environment.NewLine + "Try again later.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Mirrors toolbar state into the Checked state of the matching ribbon items. The Tag must
        /// be a boxed bool, because it is unboxed with a direct cast and no catch, so any other
        /// type or null throws. Some items store the inverse. For example, a Tag of true for
        /// HideUnmanagedVMs sets OJP.Checked to false, while true for ShowPoweredOffComputers sets
        /// UJP.Checked to true.
        /// </summary>
        private void HomeOperations_StateChanged(object sender, ToolBarOperationEventArgs<eToolBarHomeOperations> e)
        {
            switch (e.OperationInfo.OperationType)
            {
                case eToolBarHomeOperations.ToogleAllowGrouping:
                    {
                        UM.Checked = (bool)e.OperationInfo.Tag;
                        break;
                    }
                case eToolBarHomeOperations.ToogleShowSystemSessions:
                    {
                        HM.Checked = (bool)e.OperationInfo.Tag;
                        break;
                    }
                // Inverted: a Tag of true for ShowConfigurationErrorBalloon leaves GM unchecked,
                // and false checks it.
                case eToolBarHomeOperations.ShowConfigurationErrorBalloon:
                    {
                        GM.Checked = !(bool)e.OperationInfo.Tag;
                        break;
                    }
                case eToolBarHomeOperations.ToogleShowNavigationBar:
                    {
                        KM.Checked = (bool)e.OperationInfo.Tag;
                        break;
                    }
                case eToolBarHomeOperations.ToogleShowNavigationHistory:
                    {
                        AM.Checked = (bool)e.OperationInfo.Tag;
                        break;
                    }
                case eToolBarHomeOperations.ToogleHideComputersDomain:
                    {
                        TM.Checked = !(bool)e.OperationInfo.Tag;
                        break;
                    }
                case eToolBarHomeOperations.ToogleHideActionsPane:
                    {
                        FM.Checked = !(bool)e.OperationInfo.Tag;
                        break;
                    }
                case eToolBarHomeOperations.ShowParentGrid:
                    {
                        OM.Checked = (bool)e.OperationInfo.Tag;

                        break;
                    }
                case eToolBarHomeOperations.HideComputersWithErrors:
                    {
                        LM.Checked = !(bool)e.OperationInfo.Tag;
                        break;
                    }

                case eToolBarHomeOperations.ShowPoweredOffComputers:
                    {
                        UJP.Checked = (bool)e.OperationInfo.Tag;

                        break;
                    }
                case eToolBarHomeOperations.ShowAddXDSite:
                    {
                        NPP.Checked = (bool)e.OperationInfo.Tag;

                        break;
                    }
                case eToolBarHomeOperations.HideUnmanagedSessions:
                    {
                        DPP.Checked = !(bool)e.OperationInfo.Tag;
                        break;
                    }
                case eToolBarHomeOperations.HideUnmanagedVMs:
                    {
                        OJP.Checked = !(bool)e.OperationInfo.Tag;
                        break;
                    }
                // Although these are Show operations, they are inverted like the Hide ones, so KPP
                // and TPP are checked when the Tag is false.
                case eToolBarHomeOperations.ShowPublishedApplications:
                    {
                        KPP.Checked = !(bool)e.OperationInfo.Tag;
                        break;

                    }
                case eToolBarHomeOperations.ShowApplications:
                    {
                        TPP.Checked = !(bool)e.OperationInfo.Tag;
                        break;
                    }
                case eToolBarHomeOperations.ShowRecommendationsForNonStressedMetrics:
                    {
                        HPP.Checked = (bool)e.OperationInfo.Tag;
                        break;
                    }

            }
        }

        /// <summary>
        /// Copies the Allowed flag into Enabled for the two Events operations that have a control
        /// here; other operations are ignored.
        /// </summary>
        private void EventsOperations_AllowedChanged(object sender, ToolBarOperationEventArgs<eToolBarEventsOperations> e)
        {
            switch (e.OperationInfo.OperationType)
            {
                case eToolBarEventsOperations.ToogleAllowGrouping:
                    {
                        LO.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarEventsOperations.RemoveEventLog:
                    {
                        VJP.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
            }
        }

        /// <summary>
        /// Uses Allowed to show or hide menu entries, not to enable them. LogOff and
        /// ChangeOrganization both drive CS, so whichever of the two is raised last decides its
        /// visibility. For example, LogOff with true followed by ChangeOrganization with false
        /// leaves CS hidden.
        /// </summary>
        private void MenuOperations_AllowedChanged(object sender, ToolBarOperationEventArgs<eToolBarMenuOperations> e)
        {
            switch (e.OperationInfo.OperationType)
            {
                case eToolBarMenuOperations.Save:
                    {
                        XJP.Visible = e.OperationInfo.Allowed;

                        break;
                    }
                case eToolBarMenuOperations.LogIn:
                    {
                        YS.Visible = e.OperationInfo.Allowed;

                        break;
                    }
                case eToolBarMenuOperations.LogOff:
                case eToolBarMenuOperations.ChangeOrganization:
                    {
                        CS.Visible = e.OperationInfo.Allowed;

                        break;
                    }
                case eToolBarMenuOperations.RegisterNow:
                    {
                        ZS.Visible = e.OperationInfo.Allowed;

                        break;
                    }
                case eToolBarMenuOperations.AccountManagement:
                    {
                        DJP.Visible = e.OperationInfo.Allowed;

                        break;
                    }
            }
        }

        /// <summary>
        /// The view operations ignore Allowed and set HM.Enabled to a fixed value: true for
        /// ShowSessions and false for the seven others listed. HM is also the item whose Checked
        /// follows ToogleShowSystemSessions, and that case below sets HM.Enabled from Allowed, so
        /// the most recent of these events decides.
        /// </summary>
        private void HomeOperations_AllowedChanged(object sender, ToolBarOperationEventArgs<eToolBarHomeOperations> e)
        {
            switch (e.OperationInfo.OperationType)
            {
                case eToolBarHomeOperations.ShowMachines:
                    {
                        HM.Enabled = false;
                        break;
                    }
                case eToolBarHomeOperations.ShowSessions:
                    {
                        HM.Enabled = true;
                        break;
                    }
                case eToolBarHomeOperations.ShowProcesses:
                    {
                        HM.Enabled = false;
                        break;
                    }
                case eToolBarHomeOperations.ShowAccounts:
                    {
                        HM.Enabled = false;
                        break;
                    }
                case eToolBarHomeOperations.ShowExecutables:
                    {
                        HM.Enabled = false;
                        break;
                    }
                case eToolBarHomeOperations.ShowVGPUs:
                    {
                        HM.Enabled = false;
                        break;
                    }
                case eToolBarHomeOperations.ShowGPUs:
                    {
                        HM.Enabled = false;
                        break;
                    }
                case eToolBarHomeOperations.ShowFolders:
                    {
                        HM.Enabled = false;
                        break;
                    }
                case eToolBarHomeOperations.ChooseColumns:
                    {
                        BO.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarHomeOperations.ToogleAllowGrouping:
                    {
                        UM.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarHomeOperations.ToogleShowSystemSessions:
                    {
                        HM.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarHomeOperations.Export:
                    {
                        CO.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarHomeOperations.ActionsClick:
                    {
                        EO.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarHomeOperations.ToogleHideComputersDomain:
                    {
                        TM.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarHomeOperations.ToogleHideActionsPane:
                    {
                        FM.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarHomeOperations.OpenSBA:
                    {
                        JJP.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                // The Tag is tested with is bool, so a missing or non-bool Tag leaves QJP
                // untouched. The caption offers the opposite action: true means a column is
                // frozen, so the button reads Unfreeze Column. The flag is also stored in QJP.Tag,
                // and Refresh redraws the new caption.
                case eToolBarHomeOperations.FreezeColumn:
                    {
                        if (e.OperationInfo.Tag is bool)
                        {
                            bool isFreezeColumn = (bool)e.OperationInfo.Tag;

                            if (isFreezeColumn)
                            {
                                QJP.Text = "Unfreeze Column";
                            }
                            else
                            {
                                QJP.Text = "Freeze Column";
                            }

                            QJP.Tag = isFreezeColumn;
                            QJP.Refresh();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Each overload forwards to the matching operations object on PT. While PT is null the
        /// call is dropped silently, so clicks made before PT is assigned do nothing.
        /// </summary>
        private void InvokeToolBarOperation(eToolBarInsightsOperations operation)
        {
            if (PT != null)
            {
                PT.InsightsOperations.InvokeOperation(operation);
            }
        }
        private void InvokeToolBarOperation(eToolBarQuaviviaOperations operation)
        {
            if (PT != null)
            {
                PT.QuaviviaOperations.InvokeOperation(operation);
            }
        }
        private void InvokeToolBarOperation(eToolBarMenuOperations operation)
        {
            if (PT != null)
            {
                PT.MenuOperations.InvokeOperation(operation);
            }
        }
        private void InvokeHomeOperation(eToolBarHomeOperations operation)
        {
            if (PT != null)
            {
                PT.HomeOperations.InvokeOperation(operation);
            }
        }

        /// <summary>
        /// Same null guard as the overload above, but passes tag along with the operation.
        /// </summary>
        private void InvokeHomeOperation(eToolBarHomeOperations operation, object tag)
        {
            if (PT != null)
            {
                PT.HomeOperations.InvokeOperation(operation, tag);
            }
        }

        private void IncidentsOperations_OperationInvoked(object sender, ToolBarOperationEventArgs<eToolBarIncidentsOperations> e)
        {
            switch (e.OperationInfo.OperationType)
            {
                case eToolBarIncidentsOperations.CreateNewAutomationRule:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Maps the Allowed flag of each RDP operation onto the Enabled state of its own control.
        /// Each listed operation drives one control, and unlisted operations are ignored.
        /// </summary>
        private void RdpOperations_AllowedChanged(object sender, ToolBarOperationEventArgs<eToolBarRDPOperations> e)
        {
            switch (e.OperationInfo.OperationType)
            {
                case eToolBarRDPOperations.Connect:
                    {
                        LR.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarRDPOperations.Disconnect:
                    {
                        RR.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarRDPOperations.Reconnect:
                    {
                        MR.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarRDPOperations.ConnectDisconnect:
                    {
                        OR.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarRDPOperations.AddMachine:
                    {
                        KR.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarRDPOperations.AddFolder:
                    {
                        UR.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarRDPOperations.Properties:
                    {
                        JS.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarRDPOperations.Delete:
                    {
                        FR.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarRDPOperations.Move:
                    {
                        GR.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarRDPOperations.CloseTab:
                    {
                        IR.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarRDPOperations.CloseAllTabs:
                    {
                        NR.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
                case eToolBarRDPOperations.CloseOtherTabs:
                    {
                        DR.Enabled = e.OperationInfo.Allowed;
                        break;
                    }
            }
        }

        /// <summary>
        /// These menu clicks only raise operations through InvokeToolBarOperation. The work happens
        /// wherever PT handles them, and nothing happens while PT is null.
        /// </summary>
        private void SettingsButton_Click(object sender, EventArgs e)
        {
            InvokeToolBarOperation(eToolBarMenuOperations.ZalriVioSettings);
        }

        private void ChangeOrganizationButton_Click(object sender, EventArgs e)
        {
            InvokeToolBarOperation(eToolBarMenuOperations.ChangeOrganization);
        }

        private void LogInButton_Click(object sender, EventArgs e)
        {
            InvokeToolBarOperation(eToolBarMenuOperations.LogIn);
        }
        private void RegisterNowButton_Click(object sender, EventArgs e)
        {
            InvokeToolBarOperation(eToolBarMenuOperations.RegisterNow);
        }
        private void MinimizeToTrayButton_Click(object sender, EventArgs e)
        {
            InvokeToolBarOperation(eToolBarMenuOperations.NotificationsMinimizeToTray);
        }
        private void SaveButton_Click(object sender, EventArgs e)
        {
            InvokeToolBarOperation(eToolBarMenuOperations.Save);
        }
        private void ExitButton_Click(object sender, EventArgs e)
        {
            InvokeToolBarOperation(eToolBarMenuOperations.Exit);
        }
        private void AccountManagementButton_Click(object sender, EventArgs e)
        {
            InvokeToolBarOperation(eToolBarMenuOperations.AccountManagement);
        }
        /// <summary>
        /// Only flips MG.Expanded; the height and image updates are in OnRibbonExpandedChanged, not
        /// here.
        /// </summary>
        private void ExpandCollapseButton_Click(object sender, EventArgs e)
        {
            MG.Expanded = !MG.Expanded;
        }
        /// <summary>
        /// Resizes the ribbon, swaps the arrow image, and then records the new expanded state. WA
        /// is not updated while the RDP view is current, and BA is not updated while the Incidents
        /// view is, so each keeps the value last set outside that view. For example, collapsing in
        /// the RDP view sets BA to false and leaves WA unchanged.
        /// </summary>
        private void OnRibbonExpandedChanged()
        {
            UpdateRibbonSize();
            UpdateExpandCollapseImage();

            if (currentView != eUserView.RDP)
            {
                WA = MG.Expanded;
            }

            if (currentView != eUserView.Incidents)
            {
                BA = MG.Expanded;
            }
        }
        /// <summary>
        /// The collapsed height is fixed at 55, and the expanded height comes from PA. The current
        /// width is kept, so only the height changes.
        /// </summary>
        private void UpdateRibbonSize()
        {
            if (!MG.Expanded)
            {
                MG.Size = new Size(MG.Width, 55);
            }
            else
            {
                MG.Size = new Size(MG.Width, PA);
            }
        }
        /// <summary>
        /// The button shows collapseUp while the ribbon is expanded and collapseDown while it is
        /// collapsed, so the image always matches the current MG.Expanded value.
        /// </summary>
        private void UpdateExpandCollapseImage()
        {
            if (MG.Expanded)
            {
                AS.Image = YDE.collapseUp;
            }
            else
            {
                AS.Image = YDE.collapseDown;
            }
        }
        private void CheckForNewVersionButton_Click(object sender, EventArgs e)
        {
            InvokeToolBarOperation(eToolBarMenuOperations.CheckForNewVersion);
        }
        private void AboutButton_Click(object sender, EventArgs e)
        {
            InvokeToolBarOperation(eToolBarMenuOperations.About);
        }

        private void DownloadUserGuideButton_Click(object sender, EventArgs e)
        {
            InvokeToolBarOperation(eToolBarMenuOperations.DownloadUserGuide);
        }

        /// <summary>
        /// The settings buttons open their dialog directly through ShowSettingsDialog with a
        /// SettingsType, rather than raising an operation through PT.
        /// </summary>
        private void AgentDeploymentSettingsButton_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.AgentDeployment);
        }

        private void ProxySettingsButton_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.ProxySettings);
        }

        private void ADConnectionsSettingsButton_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.ADConnections);
        }

        private void CredentialsStoreSettingsButton_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.CredentialsStore);
        }

        private void DisplaySettingsButton_Click(object sender, EventArgs e)
        {
            ShowSettingsDialog(SettingsType.DisplaySettings);
        }
    }
}
