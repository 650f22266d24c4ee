/*
 * Drives a repository tree control's context menu and menu commands. When the menu opens, the
 * selected records and the available-operations table decide which items show, which submenu
 * entries are enabled, and which settings icon is used. Command clicks wrap their work so security
 * denials and other exceptions end in message boxes. Mock-folder creation is a chain: the click
 * checks permission and adds the first folder, and each MockFolderAddEnded event adds the next
 * until the counter reaches IW. Small helpers count Horizon records and gather pod and site
 * connections.
 */
using System;
using YDE = paConsole.UI.Properties.Resources;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using A;
using DevComponents.DotNetBar;
using paConsole.UI.Common;
using paConsole.UI.Dialogs.GalriRa;
using paConsole.UI.Wizards;
using paConsole.UI.XenDesktop;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Interactive;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.General;

namespace paConsole.UI.TreeViews
{
	public partial class ucComputersRepository : UserControl
	{
		/// <summary>
		/// Runs only with the mock UI on and QW set, and returns if XW is set; XW stays true from
		/// the start of a batch until its last folder is added. The target is the single selected
		/// folder, or the parent of a single selected machine.
		/// </summary>
		private void AddMockFoldersClick(object sender, EventArgs e)
		{
			if (!this.usingMockUI)
			{
				return;
			}
			if (!QW)
			{
				MessageBox.Show("You must set up Mock Data first");
				return;
			}
			if (XW)
			{
				return;
			}
			List<paRepositoryRecord> selected = SD();
			if (selected.Count != 1)
			{
				return;
			}
			paFolderRecord folder = selected[0] as paFolderRecord;
			if (folder == null)
			{
				paMachineRecord machine = selected[0] as paMachineRecord;
				if (machine == null)
				{
					return;
				}
				folder = machine.Parent;
				if (folder == null)
				{
					return;
				}
			}
			try
			{
				// A denial throws EvaluationFailedException, shown as a warning; any other failure
				// is traced and the batch is not started.
				SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(folder.SecurableRecord, "CE68D9F7-B776-47AA-B8E3-0E9C356BBE49", (PrincipleContext)null, (string)null);
			}
			catch (EvaluationFailedException ex)
			{
				MessageBox.Show(ex.Message, "ZalriVio - Security Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during add folders permission evaluation.\r\n" + sxDebug.GetRecursiveException(ex), Array.Empty<object>());
				return;
			}
			// Folders are only added when the target is the tree's root folder; any other folder
			// passes the permission check and then nothing happens.
			if (QW && folder != null && ReferenceEquals(folder, foldersTree._oFoldersTree.RootFolder))
			{
				// Names are EW followed by a number. With YW = 1 and IW = 3 this loop looks for
				// names ending in 2 and 3, and any match aborts the batch.
				for (int index = YW; index < IW; index++)
				{
					string folderName = string.Format("{0}{1}", EW, index + 1);
					paRepositoryRecord existing;
					if (foldersTree._oFoldersTree.TryFindRecordByExactName(folderName, out existing))
					{
						MessageBox.Show("You must clear Mock Folders before creating new ones");
						return;
					}
				}
				UW = folder;
				// Subscribes before the first add so its completion event drives the next add.
				foldersTree.MockFolderAddEnded += OnMockFolderAddEnded;
				VW = string.Format("{0}{1}", EW, YW);
				XW = true;
				ZW = YW;
				foldersTree.AddMockFolderWithName(folder, VW);
			}
		}

		/// <summary>
		/// Ignores events whose parent is not UW or whose name does not exactly match VW
		/// (case-sensitive), so unrelated folder adds do not advance the chain.
		/// </summary>
		private void OnMockFolderAddEnded(object sender, AddFolderRequestEvenArgs args)
		{
			if (args != null && !string.IsNullOrEmpty(args.NewName) && args.ParentFolder != null && ReferenceEquals(args.ParentFolder, UW) && string.Compare(args.NewName, VW, false) == 0)
			{
				// At the last number the handler unsubscribes and clears UW and XW, which lets a
				// new batch start. With YW = 1 and IW = 3 the folders end in 1, 2 and 3, one per
				// event.
				if (ZW == IW)
				{
					foldersTree.MockFolderAddEnded -= OnMockFolderAddEnded;
					UW = null;
					XW = false;
					return;
				}
				ZW++;
				VW = string.Format("{0}{1}", EW, ZW);
				foldersTree.AddMockFolderWithName(UW, VW);
			}
		}

		/// <summary>
		/// Security denials show their message as a warning; any other exception shows its full
		/// nested message under the form's title.
		/// </summary>
		private void RunCommandClick(object sender, EventArgs e)
		{
			try
			{
				CN();
			}
			catch (EvaluationFailedException ex)
			{
				MessageBoxEx.Show(ex.Message, "ZalriVio - Security Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// The task is returned without awaiting, so its exceptions reach whoever awaits it.
		/// </summary>
		public Task AddComputersClick(eAddComputerSource source)
		{
			return ZN(source);
		}

		private void RunSecondCommandClick(object sender, EventArgs e)
		{
			try
			{
				SI();
			}
			catch (EvaluationFailedException ex)
			{
				MessageBoxEx.Show(ex.Message, "ZalriVio - Security Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void RunThirdCommandClick(object sender, EventArgs e)
		{
			try
			{
				FI();
			}
			catch (EvaluationFailedException ex)
			{
				MessageBoxEx.Show(ex.Message, "ZalriVio - Security Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show(sxDebug.GetRecursiveException(ex), FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void ShowSwitchConsoleEdition()
		{
			// The dialog is shown modally and disposed by the using block once it closes.
			using (SwitchConsoleEdition switchConsoleEdition = new SwitchConsoleEdition())
			{
				((OfficeForm)switchConsoleEdition).Icon = YDE.Zalrivio;
				((Form)switchConsoleEdition).ShowDialog();
			}
		}

		/// <summary>
		/// Changes each added pod's connection by setting its ParentGuid before collecting it. Pods
		/// not marked added are skipped, and an empty input gives an empty list.
		/// </summary>
		private static List<cuXDSiteConnectionItem> GetAddedHorizonConnections(string parentGuid, List<HorizonPodDisplayData> pods)
		{
			List<cuXDSiteConnectionItem> list = new List<cuXDSiteConnectionItem>();
			foreach (HorizonPodDisplayData item in pods)
			{
				if (item.IsAdded)
				{
					item.Connection.ParentGuid = parentGuid;
					list.Add(item.Connection);
				}
			}
			return list;
		}

		/// <summary>
		/// Only direct children that are site connections are kept, keyed by ObjectGuid. Add throws
		/// on a repeated GUID.
		/// </summary>
		private Dictionary<string, paXDSiteConnection> GetSiteConnections(paXDContainer container)
		{
			Dictionary<string, paRepositoryRecord> children = container.Children;
			Dictionary<string, paXDSiteConnection> siteConnections = new Dictionary<string, paXDSiteConnection>();
			foreach (paRepositoryRecord value in children.Values)
			{
				paXDSiteConnection siteConnection = value as paXDSiteConnection;
				if (siteConnection != null)
				{
					siteConnections.Add(siteConnection.ObjectGuid, siteConnection);
				}
			}
			return siteConnections;
		}

		/// <summary>
		/// On an empty tree or empty selection it returns before changing any item, so items keep
		/// their last state. Errors are only logged and the menu is not cancelled.
		/// </summary>
		private void OnContextMenuOpening(object sender, CancelEventArgs e)
		{
			try
			{
				if (foldersTree.Nodes.Count == 0)
				{
					return;
				}
				List<paRepositoryRecord> selected = SD();
				if (selected.Count == 0)
				{
					return;
				}
				Hashtable operations = YD();
				int horizonFolderCount = 0;
				int horizonSiteCount = 0;
				CountHorizonItems(selected, ref horizonFolderCount, ref horizonSiteCount);
				bool hasConnectionItems = false;
				bool hasEditItems = false;
				// Hashtable.Contains and ContainsKey test the same keys; any one add operation
				// shows the add menu.
				bool canAdd = operations.Contains(eToolBarHomeOperations.AddFolder) || operations.ContainsKey(eToolBarHomeOperations.AddMachine) || operations.ContainsKey(eToolBarHomeOperations.AddHypervisorConnection) || operations.ContainsKey(eToolBarHomeOperations.AddXDSiteConnection) || operations.ContainsKey(eToolBarHomeOperations.AddCloudConnection) || operations.ContainsKey(eToolBarHomeOperations.AddNetScalerConnection);
				XB.Visible = operations.ContainsKey(eToolBarHomeOperations.Focus);
				// Each assignment yields the new visibility, which is ORed into its group flag for
				// the separators below.
				hasEditItems |= WB.Visible = canAdd;
				hasEditItems |= PV.Visible = operations.ContainsKey(eToolBarHomeOperations.Rename);
				hasEditItems |= PB.Visible = operations.ContainsKey(eToolBarHomeOperations.Delete);
				hasEditItems |= UB.Visible = operations.ContainsKey(eToolBarHomeOperations.MoveItem);
				hasConnectionItems |= MW.Visible = operations.ContainsKey(eToolBarHomeOperations.Connect);
				hasConnectionItems |= JB.Visible = operations.ContainsKey(eToolBarHomeOperations.Disconnect);
				hasConnectionItems |= HB.Visible = operations.ContainsKey(eToolBarHomeOperations.RDP);
				hasConnectionItems |= TB.Visible = operations.ContainsKey(ContextMenuOps.AutoConnect);
				if (TB.Visible)
				{
					// The check mark follows only the first selected record.
					TB.Checked = selected[0].IsAutoConnect();
				}
				EB.Visible = operations.Contains(eToolBarHomeOperations.AddFolder);
				if (this.usingMockUI)
				{
					// Mock items appear only when exactly one record, the root folder, is
					// selected.
					QB.Visible = CB.Visible = VB.Visible = selected != null && selected.Count == 1 && ReferenceEquals(selected[0], foldersTree._oFoldersTree.RootFolder);
				}
				else
				{
					QB.Visible = CB.Visible = VB.Visible = false;
				}
				BB.Visible = operations.ContainsKey(eToolBarHomeOperations.AddMachine);
				YB.Visible = operations.ContainsKey(eToolBarHomeOperations.AddHypervisorConnection);
				JE.Visible = operations.ContainsKey(eToolBarHomeOperations.AddXDSiteConnection);
				PE.Visible = operations.ContainsKey(eToolBarHomeOperations.AddCloudConnection);
				WE.Visible = operations.ContainsKey(eToolBarHomeOperations.AddNetScalerConnection);
				// Needs the policy, the sync operation and at least one selected record passing
				// ZP.
				DE.Visible = SecurityPolicyFactory.Instance.SecurityPoliciesAllowBuiltInSync && operations.ContainsKey(eToolBarHomeOperations.SyncFolder) && Enumerable.Any(selected, ZP);
				// NB shows only when both edit and connection items show; ZB shows when either
				// does.
				NB.Visible = hasConnectionItems & hasEditItems;
				ZB.Visible = hasConnectionItems | hasEditItems;
				JV.Visible = operations.ContainsKey(eToolBarHomeOperations.AgentProperties);
				RV.Visible = operations.ContainsKey(ContextMenuOps.ConnectionSettings);
				if (RV.Visible)
				{
					// The first matching type wins. Two selected Horizon sites give 2 == 2 and the
					// Horizon icon; one Horizon and one other site gives the XD icon. With no
					// match the image is left unchanged.
					if (foldersTree.SelectedTypes.Contains(eEntityType.Hypervisor))
					{
						RV.Image = YDE.server_setting_gear16p;
					}
					else if (foldersTree.SelectedTypes.Contains(eEntityType.XDSite))
					{
						RV.Image = horizonSiteCount == selected.Count ? YDE.Tree_Icon_Horizon_Conn_Settings : YDE.XD_Settings;
					}
					else if (foldersTree.SelectedTypes.Contains(eEntityType.XDFolder) && horizonFolderCount == selected.Count)
					{
						RV.Image = YDE.Tree_Icon_Horizon_Conn_Settings;
					}
					else if (foldersTree.SelectedTypes.Contains(eEntityType.AWSConnection))
					{
						RV.Image = YDE.Cloud_Setting;
					}
					else if (foldersTree.SelectedTypes.Contains(eEntityType.NetScaler))
					{
						RV.Image = YDE.NetScaler_setting_1;
					}
					else if (foldersTree.SelectedTypes.Contains(eEntityType.LinuxDC))
					{
						RV.Image = YDE.Linux_Setting_2;
					}
				}
				// A null Director counts as not offline or on-premises.
				bool offlineOrOnPremises = CloudDirector.Director?.ZalriVioOfflineOrOnPremises ?? false;
				QV.Enabled = operations.ContainsKey(ContextMenuOps.WOL);
				// Wake-on-LAN is hidden for the root and for any infrastructure, cloud or folder
				// type in the selection; its enabled state comes only from the operations table.
				bool canWakeOnLan = !foldersTree.IsRootSelected && !foldersTree.SelectedTypes.ContainsAny(new eEntityType[]
				{
					eEntityType.HFolder,
					eEntityType.Hypervisor,
					eEntityType.HRFolder,
					eEntityType.XDFolder,
					eEntityType.XDSite,
					eEntityType.XDRFolder,
					eEntityType.Hosts,
					eEntityType.AWSConnection,
					eEntityType.AWSFolder,
					eEntityType.NetScaler,
					eEntityType.NetScalerFolder,
					eEntityType.LinuxDCFolder,
					eEntityType.LinuxDC,
					eEntityType.AzureComputer,
					eEntityType.AzureConnection,
					eEntityType.AzureDisk,
					eEntityType.AzureResourceGroup
				});
				QV.Visible = canWakeOnLan;
				UV.Visible = operations.ContainsKey(ContextMenuOps.OrganizationProperties) && !offlineOrOnPremises && RegistryHelper.IsMonitorClusterAdvancedManagementEnabled();
				// With no owner set, an empty SID is passed to the owner check.
				UV.Enabled = SettingsHelper.IsOrganizationOwner(uiManager.Engine.OrganizationSettingsComponent.OrganizationSettings.SecuritySettings.Owner?.Sid ?? string.Empty);
				HV.Visible = operations.ContainsKey(ContextMenuOps.Diagnostics);
				FB.Visible = operations.ContainsKey(ContextMenuOps.AgentControl);
				ZV.Visible = CanUseOutboundOperations(selected);
				NV.Visible = IsOutboundCommunicationEnabled();
				DV.Visible = IsOutboundCommunicationEnabled();
				UpdateInteractiveMenu(FB, SD());
				this.UI(IB);
				this.UI(NB);
				this.UI(ZB);
			}
			catch (Exception ex)
			{
				log.Warn("Unexpected error occurred during opening the context menu.", ex);
			}
		}

		private bool IsOutboundCommunicationEnabled()
		{
			// Needs outbound communication enabled and a configuration revision above 1.
			return engine.AgentSettingsComponent.AgentSettings.EnableOutboundCommunication && engine.PublicConfiguration.Revision > 1;
		}

		private bool CanUseOutboundOperations(List<paRepositoryRecord> records)
		{
			// Exactly one record, and it must pass NP; zero or several records give false.
			if (IsOutboundCommunicationEnabled() && records.Count == 1)
			{
				return Enumerable.All(records, NP);
			}
			return false;
		}

		/// <summary>
		/// Matches operations to submenu entries by category equal to the menu's text and title
		/// equal to the entry's text. Entries with no passing operation keep their current state.
		/// </summary>
		private void UpdateInteractiveMenu(ToolStripMenuItem menuItem, List<paRepositoryRecord> records)
		{
			InteractiveOperationCollection operations = InteractiveOperationFactory.GetAvailableOperation(foldersTree.SelectedTypes, string.Empty, string.Empty);
			// KW gets the current records before its version and filter checks run in the loop.
			KW.RecalcSelection(records);
			for (int operationIndex = 0; operationIndex < operations.Count; operationIndex++)
			{
				InteractiveOperation operation = operations[operationIndex];
				if (!(operation.Category != menuItem.Text))
				{
					for (int itemIndex = 0; itemIndex < menuItem.DropDownItems.Count; itemIndex++)
					{
						ToolStripItem item = menuItem.DropDownItems[itemIndex];
						if (item != null && item.Text == operation.sTitle && KW.CheckMinSupportedClientAgentVersion(operation.MinSupportedClientAgentVersion) && !KW.FilterOperation(operation))
						{
							item.Enabled = operation.bEnabled;
							if (operation.bEnabled)
							{
								// One enabled entry is enough to turn the menu's text black;
								// nothing here turns it back to grey.
								menuItem.ForeColor = Color.Black;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Disables every submenu entry and greys the text, but leaves the menu item itself
		/// enabled.
		/// </summary>
		private void DisableSubMenu(ToolStripMenuItem menuItem)
		{
			foreach (object item in menuItem.DropDownItems)
			{
				((ToolStripItem)item).Enabled = false;
			}
			menuItem.ForeColor = Color.LightGray;
			menuItem.Enabled = true;
		}

		/// <summary>
		/// Counts are added to, not reset, so callers start both at zero. A folder counts only with
		/// a Horizon environment configuration, and a site only when it is a Horizon connection.
		/// </summary>
		private static void CountHorizonItems(List<paRepositoryRecord> records, ref int horizonFolderCount, ref int horizonSiteCount)
		{
			foreach (paRepositoryRecord item in records)
			{
				if (item.EntityType == eEntityType.XDFolder && item.TreeItemConfiguration is cuHorizonEnvItem)
				{
					horizonFolderCount++;
				}
				if (item.EntityType == eEntityType.XDSite)
				{
					paXDSiteConnection siteConnection = item as paXDSiteConnection;
					if (siteConnection != null && siteConnection.IsHorizon)
					{
						horizonSiteCount++;
					}
				}
			}
		}
	}
}
