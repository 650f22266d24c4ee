/*
 * Hosts seven comparison panels (services, registry for computers and users, file system for
 * computers and shares, installed software for computers and users) on a tab control with hidden
 * tabs, and a second hidden-tab control that holds the matching legend pages. Init connects the
 * panels to the controllers manager and the toolbar, then shows the Services view. Each view
 * switch from the manager selects a content tab and its legend tab together, which in turn makes
 * the newly shown panel call SaveController. Toolbar operations are routed by the selected tab's
 * Name string to add, remove, refresh, new-list and column actions. Action start and finish events
 * from most panels show and hide one shared wait spinner, and the legend's hidden state is stored
 * as a DWORD under the current user's preferences registry key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Dashboards.GUI;
using Dashboards.Shared;
using Dashboards.Shared.Interfaces;
using DevComponents.DotNetBar;
using log4net;
using libUMGUI;
using CalnoRix.Configuration;
using CalnoRix.FileMasterShared;
using CalnoRix.FileMasterUI.Controls;
using CalnoRix.General;
using CalnoRix.NTFSPermissions;
using CalnoRix.RegMasterUI.Controls;
using CalnoRix.ServicesDashboardUI.Controls;
using CalnoRix.InstalledSoftwareControllerUI.Controls;

namespace paConsole.UI
{
	public partial class ucControllersView : UserControl
	{
		/// <summary>
		/// One spinner window is shared by every panel wired in Init, so when actions from two
		/// panels overlap, the first completion hides the window for both.
		/// </summary>
		readonly WaitSpinnerDialog popupWaitSpinner = new WaitSpinnerDialog();

		/// <summary>
		/// Only builds the designer controls; the manager fields stay null until Init runs, and the
		/// toolbar and list handlers depend on them.
		/// </summary>
		public ucControllersView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// DWORD value name under the preferences key; a stored 1 means the legend auto-hides.
		/// </summary>
		public static readonly string REG_CONTROLLERS_LEGENDS_VALUE_NAME = "hideLegends";
		/// <summary>
		/// Assigned in Init from uiManager.ControllersUiManager; supplies the current view type,
		/// the lists and the computer, user and share list managers.
		/// </summary>
		private ControllersUIManager controllersUiManager;
		private ZalriVioUIManager ctrlUpUiManager;
		/// <summary>
		/// Mirrors the stored flag; once it is true, saveControllersLegendsFlag writes nothing
		/// more.
		/// </summary>
		private bool isTurnoff;
		/// <summary>
		/// Last view type applied by the SwitchedView overload that takes a type.
		/// </summary>
		private ControllersViewType currentViewType;

		/// <summary>
		/// Must be called once after construction. The order matters: the stored legend flag is
		/// applied first, the panels are initialised next, then the Services view is shown, and the
		/// toolbar is subscribed last so that no operation reaches a panel that is not initialised.
		/// </summary>
		public void Init(ZalriVioUIManager uiManager)
		{
			ctrlUpUiManager = uiManager;
			loadControllersLegendsFlag();
			controllersUiManager = uiManager.ControllersUiManager;
			controllersUiManager.SwitchedView += controllersUiManager_SwitchedView;
			controllersUiManager.ListChanged += controllersUiManager_ListChanged;

			// The services and installed-software panels receive only the controllers manager,
			// while the registry and file-system panels receive the whole uiManager together with
			// a provider type.
			instanceViewPanelServices.Init(uiManager.ControllersUiManager);
			instanceViewPanelServices.ActionStarted += instanceViewPanelServices_ActionStarted;
			instanceViewPanelServices.ActionCompleted += instanceViewPanelServices_ActionCompleted;

			instanceViewPanelRegistryComputer.Init(ProviderType.Computer, uiManager);
			instanceViewPanelRegistryComputer.SearchStatusChanged += instanceViewPanelRegistry_SearchStatusChanged;
			instanceViewPanelRegistryComputer.ActionStarted += instanceViewPanelRegistry_ActionStarted;
			instanceViewPanelRegistryComputer.ActionCompleted += instanceViewPanelRegistry_ActionCompleted;
			instanceViewPanelRegistryComputer.KeyChanged += instanceViewPanelRegistry_KeyChanged;

			// Uses the same handlers as the computer registry panel, but with the Session provider
			// type, so each event from either panel drives the one shared spinner.
			instanceViewPanelRegistryUsers.Init(ProviderType.Session, uiManager);
			instanceViewPanelRegistryUsers.SearchStatusChanged += instanceViewPanelRegistry_SearchStatusChanged;
			instanceViewPanelRegistryUsers.ActionStarted += instanceViewPanelRegistry_ActionStarted;
			instanceViewPanelRegistryUsers.ActionCompleted += instanceViewPanelRegistry_ActionCompleted;
			instanceViewPanelRegistryUsers.KeyChanged += instanceViewPanelRegistry_KeyChanged;

			instanceViewPanelFileSystemComputers.Init(ProviderType.Computer, uiManager);
			instanceViewPanelFileSystemComputers.ActionStarted += instanceViewPanelFileSystem_ActionStarted;
			instanceViewPanelFileSystemComputers.ActionCompleted += instanceViewPanelFileSystem_ActionCompleted;
			instanceViewPanelFileSystemComputers.FolderChanged += instanceViewPanelFileSystem_FolderChanged;
			instanceViewPanelFileSystemComputers.CopyOperationEnded += instanceViewPanelFileSystem_CopyOperationEnded;
			instanceViewPanelFileSystemComputers.MigrateError += instanceViewPanelFileSystem_MigrateError;
			instanceViewPanelFileSystemComputers.ShowCopyErrorInMonitor += instanceViewPanelFileSystemComputers_ShowCopyErrorInMonitor;

			// The shares panel uses the file-system handlers with the Share provider type.
			instanceViewPanelShares.Init(ProviderType.Share, uiManager);
			instanceViewPanelShares.ActionStarted += instanceViewPanelFileSystem_ActionStarted;
			instanceViewPanelShares.ActionCompleted += instanceViewPanelFileSystem_ActionCompleted;
			instanceViewPanelShares.FolderChanged += instanceViewPanelFileSystem_FolderChanged;
			instanceViewPanelShares.CopyOperationEnded += instanceViewPanelFileSystem_CopyOperationEnded;
			instanceViewPanelShares.MigrateError += instanceViewPanelFileSystem_MigrateError;
			instanceViewPanelShares.ShowCopyErrorInMonitor += instanceViewPanelFileSystemComputers_ShowCopyErrorInMonitor;

			instanceViewPanelAddRemoveProgramComputers.Init(ProviderType.Computer, uiManager.ControllersUiManager);
			instanceViewPanelAddRemoveProgramComputers.ActionStarted += instanceViewPanelAddRemoveProgram_ActionStarted;
			instanceViewPanelAddRemoveProgramComputers.ActionCompleted += instanceViewPanelAddRemoveProgram_ActionCompleted;

			// No ActionStarted or ActionCompleted handlers are attached to this panel here, so its
			// actions do not show or hide the spinner from this control.
			instanceViewPanelAddRemoveProgramUsers.Init(ProviderType.Session, uiManager.ControllersUiManager);

			panelHost.CaptionText = "Legend";
			// Calls the type overload directly so the Services tab and its legend are selected at
			// startup without waiting for a manager event.
			controllersUiManager_SwitchedView(ControllersViewType.Services);
			ctrlUpUiManager.ToolBarOperations.ControllersOperations.OperationInvoked += ControllersOperations_OperationInvoked;
		}

		/// <summary>
		/// Raised when the user lets the legend auto-hide; records that choice so it persists to
		/// the next session.
		/// </summary>
		private void panelHost_BeforeAutoHideHidden(object sender, EventArgs e)
		{
			saveControllersLegendsFlag();
		}

		/// <summary>
		/// Writes 1 at most once per session because of the isTurnoff guard. Any exception is
		/// logged at error level and leaves isTurnoff false, so the next hide tries the write
		/// again.
		/// </summary>
		private void saveControllersLegendsFlag()
		{
			try
			{
				if (isTurnoff)
					return;

				using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CalnoRix.ZalriVio.Utils.REG_PREFERENCES_PATH, true))
				{
					key.SetValue(REG_CONTROLLERS_LEGENDS_VALUE_NAME, 1, Microsoft.Win32.RegistryValueKind.DWord);
				}
				// Set only after SetValue returns, so a failed write is retried.
				isTurnoff = true;
			}
			catch (Exception ex)
			{
				var msg = "Unexpected error occurred during set controllers legends flags" + sxEventLog.GetExceptionDescription(ex, true);
				sxTrace.
					WriteEvent(TraceEventType.Error, msg);
			}
		}

		/// <summary>
		/// Restores the legend state. If the preferences key is absent, the legend stays visible.
		/// Otherwise the stored value decides: 1 gives auto-hide, while 0, 2 or a missing value
		/// give visible. A value Convert.ToInt32 cannot parse is logged, and isTurnoff and
		/// AutoHideLegend keep their earlier values.
		/// </summary>
		private void loadControllersLegendsFlag()
		{
			try
			{
				using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CalnoRix.ZalriVio.Utils.REG_PREFERENCES_PATH))
				{
					if (key == null)
					{
						// A chained assignment that sets both the field and the panel to false.
						panelHost.AutoHideLegend = isTurnoff = false;
						return;
					}
					// The boxed false default is non-null, so a missing value reaches
					// Convert.ToInt32 as false and becomes 0, which means the legend stays
					// visible.
					var isTurnoffFlag = key.GetValue(REG_CONTROLLERS_LEGENDS_VALUE_NAME, false);
					if (isTurnoffFlag != null)
					{
						var isTurnoffFlagInt = Convert.ToInt32(isTurnoffFlag);
						isTurnoff = isTurnoffFlagInt == 1;
					}

					panelHost.AutoHideLegend = isTurnoff;
				}
			}
			catch (Exception ex)
			{
				var msg = "Unexpected error occurred during get controllers legends flags" + sxEventLog.GetExceptionDescription(ex, true);
				sxTrace.WriteEvent(TraceEventType.Error, msg);
			}
		}

		/// <summary>
		/// Maps each toolbar operation onto the matching click handler, and each handler wraps its
		/// work in try/catch with a message box. Operation types not listed are ignored. For
		/// BinaryDword, the Tag is cast directly, so a Tag of any other type throws
		/// InvalidCastException outside those try blocks.
		/// </summary>
		private void ControllersOperations_OperationInvoked(object sender, ToolBarOperationEventArgs<eToolBarControllerOperations> e)
		{
			switch (e.OperationInfo.OperationType)
			{
				case eToolBarControllerOperations.AddTarget:
					buttonItemControllerAddInstance_Click(this, EventArgs.Empty);
					break;

				case eToolBarControllerOperations.RemoveTarget:
					buttonItemControllerRemoveInstance_Click(this, EventArgs.Empty);
					break;

				case eToolBarControllerOperations.NewList:
					ribbonControlControllationsNewList_Click(this, EventArgs.Empty);
					break;

				case eToolBarControllerOperations.SaveList:
					ribbonControlControllationsSaveList_Click(this, EventArgs.Empty);
					break;

				case eToolBarControllerOperations.Refresh:
					ribbonControlControllationsRefresh_Click(this, EventArgs.Empty);
					break;

				case eToolBarControllerOperations.ChooseColumns:
					controllerChooseColumns_Click(this, EventArgs.Empty);
					break;

				case eToolBarControllerOperations.BinaryDword:
					controllerBinaryDword_OperationInvoked((ControllersBinaryDwordInfo)e.OperationInfo.Tag);
					break;
			}
		}

		/// <summary>
		/// Decides from the manager's CurrentControllersView rather than the selected tab. Only the
		/// two registry views take the display options and redraw; every other view ignores them.
		/// </summary>
		private void controllerBinaryDword_OperationInvoked(ControllersBinaryDwordInfo info)
		{
			var currentView = controllersUiManager.CurrentControllersView;
			if (currentView == ControllersViewType.RegistryComputers)
			{
				instanceViewPanelRegistryComputer.IsShowBinaryValueAsString = info.IsShowBinaryValueAsString;
				instanceViewPanelRegistryComputer.IsShowDwordValueAsHex = info.IsShowDwordValueAsHex;
				instanceViewPanelRegistryComputer.RefreshView();
			}
			else if (currentView == ControllersViewType.RegistryUsers)
			{
				instanceViewPanelRegistryUsers.IsShowBinaryValueAsString = info.IsShowBinaryValueAsString;
				instanceViewPanelRegistryUsers.IsShowDwordValueAsHex = info.IsShowDwordValueAsHex;
				instanceViewPanelRegistryUsers.RefreshView();
			}

		}

		/// <summary>
		/// Only passes the event to sxGeneralHelper.QueueSafeInvoke; its result is not used and
		/// nothing else happens here.
		/// </summary>
		private void instanceViewPanelRegistry_KeyChanged(object sender, KeyChangedEventArgs e)
		{
			sxGeneralHelper.QueueSafeInvoke(this, sender, e);
		}

		private void HideWaitSpinner()
		{
			popupWaitSpinner.Hide();
		}

		/// <summary>
		/// Centers the dialog on screen and calls Init on it before every show.
		/// </summary>
		private void ShowWaitSpinner()
		{
			popupWaitSpinner.StartPosition = FormStartPosition.CenterScreen;
			popupWaitSpinner.Init();
			popupWaitSpinner.Show();
		}

		private void instanceViewPanelAddRemoveProgram_ActionCompleted(object sender, CalnoRix.InstalledSoftwareControllerUI.Controls.ActionCompletedMainFormEventArgs e)
		{
			HideWaitSpinner();
		}

		private void instanceViewPanelAddRemoveProgram_ActionStarted(object sender, EventArgs e)
		{
			ShowWaitSpinner();
		}

		private void instanceViewPanelServices_ActionCompleted(object sender, CalnoRix.ServicesDashboardUI.Controls.ActionCompletedMainFormEventArgs e)
		{
			HideWaitSpinner();
		}

		#region Event Handlers - >Shared <

		private void instanceViewPanelServices_ActionStarted(object sender, EventArgs e)
		{
			ShowWaitSpinner();
		}

		/// <summary>
		/// Returns early when QueueSafeInvoke reports true; otherwise it logs a warning with the
		/// copy target's unique name and the error text.
		/// </summary>
		private void instanceViewPanelFileSystemComputers_ShowCopyErrorInMonitor(object sender, FileCopyInfoEventArgs e)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
				return;
			sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Error copy on '{0}'.\r\nDescription: {1}", e.UniqueName, e.ErrorDescription));
		}

		/// <summary>
		/// Uses the same early-return pattern, then logs the path and message of the failed
		/// migration as a warning.
		/// </summary>
		private void instanceViewPanelFileSystem_MigrateError(object sender, MigrateErrorOccurredEventArgs e)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
				return;
			sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Error migrate on '{0}'.\r\nDescription: {1}", e.Path, e.ErrorMessage));
		}

		/// <summary>
		/// The end of a copy hides the spinner in the same way as ActionCompleted.
		/// </summary>
		private void instanceViewPanelFileSystem_CopyOperationEnded(object sender, CalnoRix.FileMasterUI.Controls.ActionCompletedEventArgs e)
		{
			HideWaitSpinner();
		}

		private void instanceViewPanelFileSystem_FolderChanged(object sender, CalnoRix.FileMasterUI.Controls.FolderChangedEventArgs e)
		{
		}

		private void instanceViewPanelFileSystem_ActionCompleted(object sender, CalnoRix.FileMasterUI.Controls.ActionCompletedEventArgs e)
		{
			HideWaitSpinner();
		}

		private void instanceViewPanelFileSystem_ActionStarted(object sender, CalnoRix.FileMasterUI.Controls.ActionStartedEventArgs e)
		{
			ShowWaitSpinner();
		}

		private void instanceViewPanelRegistry_ActionCompleted(object sender, CalnoRix.RegMasterUI.Controls.ActionCompletedEventArgs e)
		{
			HideWaitSpinner();
		}

		private void instanceViewPanelRegistry_ActionStarted(object sender, EventArgs e)
		{
			ShowWaitSpinner();
		}

		private void instanceViewPanelRegistry_SearchStatusChanged(object sender, OperationStatusEventArgs e)
		{
		}

		#endregion

		#region Event Handlers - >Controllers<

		/// <summary>
		/// Returns early when QueueSafeInvoke reports true; otherwise it checks whether the current
		/// view's list has changes the user must resolve.
		/// </summary>
		private void controllersUiManager_ListChanged(object sender, EventArgs e)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, sender, e))
				return;
			checkListChanges();
		}

		private void ribbonControlControllationsSaveList_Click(object sender, EventArgs e)
		{
			try
			{
				saveController();
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show("Unexpected error occurred during add new list." + "\r\nError: " + ex.Message, "Add List", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Delegates to the manager, which saves its lists.
		/// </summary>
		private void saveController()
		{
			controllersUiManager.SaveLists();
		}

		/// <summary>
		/// Resolves a changed list for the current view, and does nothing when the list is
		/// unchanged. A persistent list is always saved; the user's answer only decides the
		/// isSaveNew argument. A non-persistent list is always passed with isDelete true, and the
		/// user's answer decides isSave.
		/// </summary>
		private void checkListChanges()
		{
			var view = controllersUiManager.CurrentControllersView;

			if (!controllersUiManager.IsListChanged(view))
				return;

			var listId = controllersUiManager.GetChangedListId(view);
			var listName = controllersUiManager.GetChangedListName(view);
			var result = false;
			if (controllersUiManager.IsListInPersistent(view))
			{
				// A persistent list with no id is saved without asking, with isSaveNew false.
				if (string.IsNullOrEmpty(listId))
				{
					controllersUiManager.ManageChangedList(isDelete: false, isSave: true, isSaveNew: false, changedlistId: listId);
					return;
				}
				// For example, answering No here for a list named Servers still calls
				// ManageChangedList with isSave true and isSaveNew false.
				result = MessageBoxEx.Show("The '" + listName + "' is changed." + "\r\nDo you want to save the changes?",  "Save List", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
				controllersUiManager.ManageChangedList(isDelete: false, isSave: true, isSaveNew: result, changedlistId: listId);
				return;
			}

			// A non-persistent list with no id is deleted without asking: isDelete is true and
			// isSave is false.
			if (string.IsNullOrEmpty(listId))
			{
				controllersUiManager.ManageChangedList(true, false, false, listId);
				return;
			}

			// Always false; it fills the isSaveNew position in the final ManageChangedList call.
			var control = false;
			result = MessageBoxEx.Show("The '" + listName + "' will be deleted." + "\r\nDo you want to save it?", "Save Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
			if (result)
			{
				// An id equal to Guid.Empty's text (case-insensitive) triggers a name prompt. On
				// OK, the entered name is stored on the list and also becomes the id passed below.
				// Cancelling keeps the old id while result stays true.
				if (string.Compare(listId, Guid.Empty.ToString(), true) == 0)
				{
					using (var setNameDialog = new paConsole.UI.Controllers.Dialogs.SetNameToListDialog())
					{
						setNameDialog.Init(listName);
						if (setNameDialog.ShowDialog() == DialogResult.OK)
						{
							controllersUiManager.SetChangedListName(view, setNameDialog.ListName);
							listId = setNameDialog.ListName;
						}
					}
				}
			}

			// For example, answering Yes and entering Servers gives ManageChangedList(true, true,
			// false, "Servers").
			controllersUiManager.ManageChangedList(true, result, control, listId);
		}

		/// <summary>
		/// Adapts the manager's SwitchedView event to the overload that takes a type.
		/// </summary>
		private void controllersUiManager_SwitchedView(object sender, SwitchedViewEventArgs e)
		{
			controllersUiManager_SwitchedView(e.NewType);
		}

		/// <summary>
		/// Returns early when QueueSafeInvoke reports true. Otherwise it stores the type and
		/// selects a content and legend pair; both registry views share registryLegendTab, and the
		/// file-system and installed-software pairs each share one legend. None or an unknown type
		/// leaves both tab controls unchanged.
		/// </summary>
		private void controllersUiManager_SwitchedView(ControllersViewType type)
		{
			if (sxGeneralHelper.QueueSafeInvoke(this, type))
				return;
			currentViewType = type;
			switch (type)
			{
				case ControllersViewType.Services:
				superTabControl.SelectedTab = servicesTab;
				superTabControlLegends.SelectedTab = servicesLegendTab;
				break;

				case ControllersViewType.RegistryComputers:
				superTabControl.SelectedTab = registryComputerTab;
				superTabControlLegends.SelectedTab = registryLegendTab;
				break;

				case ControllersViewType.RegistryUsers:
				superTabControl.SelectedTab = registryUsersTab;
				superTabControlLegends.SelectedTab = registryLegendTab;
				break;

				case ControllersViewType.FileSystemComputers:
				superTabControl.SelectedTab = fileSystemComputerTab;
				superTabControlLegends.SelectedTab = fileSystemLegendTab;
				break;

				case ControllersViewType.FileSystemShared:
				superTabControl.SelectedTab = fileSystemSharesTab;
				superTabControlLegends.SelectedTab = fileSystemLegendTab;
				break;

				case ControllersViewType.InstalledSoftwaresComputers:
				superTabControl.SelectedTab = AddRemoveProgramsTab;
				superTabControlLegends.SelectedTab = AddRemoveProgramsLegendTab;
				break;

				case ControllersViewType.InstalledSoftwaresUsers:
				superTabControl.SelectedTab = AddRemoveProgramsUsersTab;
				superTabControlLegends.SelectedTab = AddRemoveProgramsLegendTab;
				break;
				case ControllersViewType.None:
				default:
				break;
			}
		}

		/// <summary>
		/// Toolbar AddTarget entry; any exception is shown in a message box instead of being thrown
		/// further.
		/// </summary>
		private void buttonItemControllerAddInstance_Click(object sender, EventArgs e)
		{
			try
			{
				addController();
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show("Unexpected error occurred during add new instance." + "\r\nError: " + ex.Message, "Add", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Dispatches on the tab Name strings set in the designer, so renaming a tab there silently
		/// turns this action off for it. Shares use the panel's own add, the four computer tabs
		/// share the computer list, and the two user tabs share the user list.
		/// </summary>
		private void addController()
		{
			if (superTabControl.SelectedTab == null)
				return;

			var name = superTabControl.SelectedTab.Name;

			if (string.IsNullOrEmpty(name))
				return;

			switch (name)
			{
				case "fileSystemSharesTab":
				addShareInstance();
				break;
				case "registryComputerTab":
				case "servicesTab":
				case "fileSystemComputerTab":
				case "AddRemoveProgramsTab":
				addComputerInstance();
				break;

				case "registryUsersTab":
				case "AddRemoveProgramsUsersTab":
				addUserInstance();
				break;
			}
		}

		private void addUserInstance()
		{
			using (AddComputersForm addCompForm = new AddComputersForm())
			{
				// Both user tabs read the RegistryUsers list for the dialog's existing entries; a
				// null list is replaced by an empty collection.
				var regUsers = controllersUiManager.GetCurrentList(ControllersViewType.RegistryUsers);
				var users = regUsers == null ? new KeyedConfigurationCollection<ControllerInstance>() : regUsers.Instances;

				addCompForm.Init(users, ProviderType.Session, controllersUiManager);
				if (addCompForm.ShowDialog() == DialogResult.OK)
				{
					// Instances are added only on OK, through the users list manager shared by
					// both user tabs.
					controllersUiManager.UsersListManager.AddInstances(addCompForm.Instances);
				}
			}
		}

		private void addComputerInstance()
		{
			using (AddComputersForm addCompForm = new AddComputersForm())
			{
				// All four computer tabs read the Services list for the dialog's existing entries,
				// with an empty collection when it is null.
				var compList = controllersUiManager.GetCurrentList(ControllersViewType.Services);
				var comps = compList == null ? new KeyedConfigurationCollection<ControllerInstance>() : compList.Instances;

				addCompForm.Init(comps, ProviderType.Computer, controllersUiManager);
				if (addCompForm.ShowDialog() == DialogResult.OK)
				{
					controllersUiManager.ComputersListManager.AddInstances(addCompForm.Instances);
				}
			}
		}

		private void addShareInstance()
		{
			instanceViewPanelShares.AddInstance();
		}

		private void buttonItemControllerRemoveInstance_Click(object sender, EventArgs e)
		{
			try
			{
				removeController();
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show("Unexpected error occurred during remove instance." + "\r\nError: " + ex.Message, "Remove", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void removeController()
		{
			if (superTabControl.SelectedTab == null)
				return;

			var name = superTabControl.SelectedTab.Name;

			if (string.IsNullOrEmpty(name))
				return;

			switch (name)
			{
				case "fileSystemSharesTab":
				removeShareInstance();
				break;
				case "registryComputerTab":
				case "servicesTab":
				case "fileSystemComputerTab":
				case "AddRemoveProgramsTab":
				removeComputerInstance(name);
				break;

				case "registryUsersTab":
				case "AddRemoveProgramsUsersTab":
				removeUserInstance(name);
				break;
			}
		}

		/// <summary>
		/// Takes the selected instances from the panel whose tab is passed; an unmatched name
		/// leaves an empty list, which is still passed to RemoveInstances.
		/// </summary>
		private void removeUserInstance(string controllerTabName)
		{
			var selectedItems = new List<string>();
			switch (controllerTabName)
			{
				case "registryUsersTab":
				selectedItems = instanceViewPanelRegistryUsers.GetSelectedInstances();
				break;
				case "AddRemoveProgramsUsersTab":
				selectedItems = instanceViewPanelAddRemoveProgramUsers.GetSelectedInstances();
				break;
			}

			controllersUiManager.UsersListManager.RemoveInstances(selectedItems);
		}

		/// <summary>
		/// Same pattern for the four computer tabs; the removal goes through the computers list
		/// manager.
		/// </summary>
		private void removeComputerInstance(string controllerTabName)
		{
			var selectedItems = new List<string>();
			switch (controllerTabName)
			{
				case "servicesTab":
				selectedItems = instanceViewPanelServices.GetSelectedInstances();
				break;
				case "registryComputerTab":
				selectedItems = instanceViewPanelRegistryComputer.GetSelectedInstances();
				break;
				case "fileSystemComputerTab":
				selectedItems = instanceViewPanelFileSystemComputers.GetSelectedInstances();
				break;
				case "AddRemoveProgramsTab":
				selectedItems = instanceViewPanelAddRemoveProgramComputers.GetSelectedInstances();
				break;
			}

			controllersUiManager.ComputersListManager.RemoveInstances(selectedItems);
		}

		/// <summary>
		/// Removes the shares panel's selection through the shared list manager.
		/// </summary>
		private void removeShareInstance()
		{
			var selectedItems = instanceViewPanelShares.GetSelectedInstances();

			controllersUiManager.SharedListManager.RemoveInstances(selectedItems);
		}

		private void ribbonControlControllationsRefresh_Click(object sender, EventArgs e)
		{
			try
			{
				refreshController();
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show("Unexpected error occurred during refresh." + "\r\nError: " + ex.Message, "Refresh", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Routes by tab name to each panel's RefreshViewFromOffMode; unknown names do nothing.
		/// </summary>
		private void refreshController()
		{
			if (superTabControl.SelectedTab == null)
				return;

			var name = superTabControl.SelectedTab.Name;

			if (string.IsNullOrEmpty(name))
				return;

			switch (name)
			{
				case "fileSystemSharesTab":
				refreshShare();
				break;
				case "registryComputerTab":
				case "servicesTab":
				case "fileSystemComputerTab":
				case "AddRemoveProgramsTab":
				refreshComputer(name);
				break;

				case "registryUsersTab":
				case "AddRemoveProgramsUsersTab":
				refreshUser(name);
				break;
			}
		}

		private void refreshUser(string controllerTabName)
		{
			switch (controllerTabName)
			{
				case "registryUsersTab":
				instanceViewPanelRegistryUsers.RefreshViewFromOffMode();
				break;
				case "AddRemoveProgramsUsersTab":
				instanceViewPanelAddRemoveProgramUsers.RefreshViewFromOffMode();
				break;
			}
		}

		private void refreshComputer(string controllerTabName)
		{
			switch (controllerTabName)
			{
				case "servicesTab":
				instanceViewPanelServices.RefreshViewFromOffMode();
				break;
				case "registryComputerTab":
				instanceViewPanelRegistryComputer.RefreshViewFromOffMode();
				break;
				case "fileSystemComputerTab":
				instanceViewPanelFileSystemComputers.RefreshViewFromOffMode();
				break;
				case "AddRemoveProgramsTab":
				instanceViewPanelAddRemoveProgramComputers.RefreshViewFromOffMode();
				break;
			}
		}

		private void refreshShare()
		{
			instanceViewPanelShares.RefreshViewFromOffMode();
		}

		private void ribbonControlControllationsNewList_Click(object sender, EventArgs e)
		{
			try
			{
				addNewList();
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show("Unexpected error occurred during refresh." + "\r\nError: " + ex.Message, "Refresh", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Only the computer tabs and the shares tab can create a list; the two user tabs fall
		/// through and do nothing.
		/// </summary>
		private void addNewList()
		{
			if (superTabControl.SelectedTab == null)
				return;

			var name = superTabControl.SelectedTab.Name;

			if (string.IsNullOrEmpty(name))
				return;

			switch (name)
			{
				case "registryComputerTab":
				case "servicesTab":
				case "fileSystemComputerTab":
				case "AddRemoveProgramsTab":
				addNewComputersList();
				break;

				case "fileSystemSharesTab":
				addNewSharesList();
				break;
			}
		}

		/// <summary>
		/// Runs checkListChanges only after the name is confirmed, so a pending change on the
		/// current view is resolved before the new list is added; Cancel skips both steps.
		/// </summary>
		private void addNewComputersList()
		{
			using (var setNameDialog = new paConsole.UI.Controllers.Dialogs.SetNameToListDialog())
			{
				setNameDialog.Init("New List");
				if (setNameDialog.ShowDialog() == DialogResult.OK)
				{
					checkListChanges();
					controllersUiManager.ComputersListManager.AddNewList(setNameDialog.ListName);
				}
			}
		}

		/// <summary>
		/// Shares version of the same flow, using the shared list manager.
		/// </summary>
		private void addNewSharesList()
		{
			using (var setNameDialog = new paConsole.UI.Controllers.Dialogs.SetNameToListDialog())
			{
				setNameDialog.Init("New List");
				if (setNameDialog.ShowDialog() == DialogResult.OK)
				{
					checkListChanges();
					controllersUiManager.SharedListManager.AddNewList(setNameDialog.ListName);
				}
			}
		}

		private void controllerChooseColumns_Click(object sender, EventArgs e)
		{
			try
			{
				chooseColumns();
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show("Unexpected error occurred during refresh." + "\r\nError: " + ex.Message, "Refresh", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The file-system tabs open the compare-files dialog and the installed-software tabs open
		/// the column chooser; the services and registry tabs have no entry and do nothing.
		/// </summary>
		private void chooseColumns()
		{
			if (superTabControl.SelectedTab == null)
				return;

			var name = superTabControl.SelectedTab.Name;

			if (string.IsNullOrEmpty(name))
				return;

			switch (name)
			{
				case "fileSystemSharesTab":
				instanceViewPanelShares.ShowCompareFilesDialog();
				break;
				case "fileSystemComputerTab":
				instanceViewPanelFileSystemComputers.ShowCompareFilesDialog();
				break;
				case "AddRemoveProgramsTab":
				instanceViewPanelAddRemoveProgramComputers.ShowChooseCulmns();
				break;
				case "AddRemoveProgramsUsersTab":
				instanceViewPanelAddRemoveProgramUsers.ShowChooseCulmns();
				break;
			}
		}

		#endregion

		/// <summary>
		/// The tabs are hidden, so selection changes here come from the view-switch code. Each
		/// change makes the newly selected panel call SaveController.
		/// </summary>
		private void superTabControl_SelectedTabChanged(object sender, SuperTabStripSelectedTabChangedEventArgs e)
		{
			if (superTabControl.SelectedTab == null)
				return;

			var name = superTabControl.SelectedTab.Name;

			if (string.IsNullOrEmpty(name))
				return;

			switch (name)
			{
				case "fileSystemSharesTab":
				instanceViewPanelShares.SaveController();
				break;
				case "fileSystemComputerTab":
				instanceViewPanelFileSystemComputers.SaveController();
				break;
				case "servicesTab":
				instanceViewPanelServices.SaveController();
				break;
				case "registryComputerTab":
				instanceViewPanelRegistryComputer.SaveController();
				break;
				case "registryUsersTab":
				instanceViewPanelRegistryUsers.SaveController();
				break;
				case "AddRemoveProgramsTab":
				instanceViewPanelAddRemoveProgramComputers.SaveController();
				break;
				case "AddRemoveProgramsUsersTab":
				instanceViewPanelAddRemoveProgramUsers.SaveController();
				break;
			}
		}

		/// <summary>
		/// Disposes the designer component container when disposing, then runs the base UserControl
		/// disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
