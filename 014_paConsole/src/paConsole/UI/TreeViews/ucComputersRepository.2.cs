/*
 * Keeps the repository tree's nodes in step with the records behind them, and runs the tree's
 * context-menu and mode-switch actions. The state and error handlers return early when the engine
 * is disposed or when QueueSafeInvoke returns true. Otherwise they find the node with
 * foldersTree.GetNode and refresh its tooltip or image index. The auto-connect and synchronization
 * check-box modes are switched by the mode-changed handlers, which attach or detach
 * OnTreeAfterCheck. A timer tick walks nodeFrames to step the connecting animation, and the menu
 * handlers gather selected records and hand them to engine operations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using LibUserManagement;
using paCommon.Core.NsLookup;
using paConsole.UI.CompaniesSummary;
using paConsole.UI.Forms;
using paConsole.UI.Properties;
using paConsole.UI.ResourcesMonitoring;
using paConsole.UI.TreeOperations;
using paConsole.UI.Views;
using paSetupLogicLayer;
using CalnoRix;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Diagnostics;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ZalriVio.SystemManagement;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.Controls;
using CalnoRix.Controls.Templates;
using CalnoRix.General;

namespace paConsole.UI.TreeViews;

public partial class ucComputersRepository : UserControl
{
	/// <summary>
	/// Runs only in auto-connect display mode and decides whether the changed record should appear
	/// connected. A top-level node follows the root folder's setting. A record set to Inherit takes
	/// the value ZX returns for its parent node's record. Any other record uses its own True/False
	/// setting. The answer and the single record go to BX. Example: an Inherit record under a
	/// folder gets whatever ZX reports for that folder.
	/// </summary>
	private void HandleRepositoryTreeChanged(RepositoryTreeChangedEventArgs args)
	{
		if (editMode != ComputerTreeEditModes.ShowAutoConnect)
		{
			return;
		}
		// A null Parent means a top-level node, so there is no parent record to inherit from.
		if (args.Node.Parent == null)
		{
			BX(engine.FolderTree.RootFolder.eAutoConnect == AutoConnectState.True, new List<paRepositoryRecord> { args.Record });
		}
		else if (args.Record.eAutoConnect == AutoConnectState.Inherit)
		{
			// The parent record comes from the parent tree node's Tag, so it follows the node's
			// current position in the tree.
			paRepositoryRecord parent = args.Node.Parent.Tag as paRepositoryRecord;
			bool flag = ZX(parent);
			BX(flag, new List<paRepositoryRecord> { args.Record });
		}
		else
		{
			BX(args.Record.eAutoConnect == AutoConnectState.True, new List<paRepositoryRecord> { args.Record });
		}
	}

	private void OnLinuxRecordConnectionErrorChanged(object sender, EventArgs e)
	{
		try
		{
			// Nothing is touched after the engine is disposed. The node update below runs only
			// when QueueSafeInvoke returns false.
			if (!engine.bDisposed && !this.QueueSafeInvoke(new object[2] { sender, e }))
			{
				// Senders of any other type are ignored. Failures here are logged, while several
				// sibling handlers discard them in an empty catch.
				paLinuxDCConnection paLinuxDCConnection = sender as paLinuxDCConnection;
				if (paLinuxDCConnection != null)
				{
					TreeNode node = foldersTree.GetNode(paLinuxDCConnection);
					if (node != null)
					{
						node.ToolTipText = paLinuxDCConnection.ConnectionError;
					}
				}
			}
		}
		catch (Exception ex)
		{
			log.Error("Error during OLinuxRecord_ConnectionErrorChanged.", ex);
		}
	}

	/// <summary>
	/// True only when at least one child record is a VM-host hypervisor folder. A null or empty
	/// Children collection gives false without enumerating.
	/// </summary>
	private bool HasVmHostChildren(paHypervisorFolder folder)
	{
		if (folder.Children != null && folder.Children.Count > 0)
		{
			return folder.Children.Any((KeyValuePair<string, paRepositoryRecord> child) => child.Value.EntityType == eEntityType.HypervisorFolderVmHost);
		}
		return false;
	}

	/// <summary>
	/// Climbs exactly three parent levels. Returns null when any level is missing or the ancestor
	/// found there is not a hypervisor connection.
	/// </summary>
	private paHypervisorConnection GetHypervisorConnection(paHypervisorFolder folder)
	{
		return folder?.Parent?.Parent?.Parent as paHypervisorConnection;
	}

	private void OnExtensionConnectionErrorChanged(object sender, EventArgs e)
	{
		try
		{
			if (engine.bDisposed || this.QueueSafeInvoke(new object[2] { sender, e }))
			{
				return;
			}
			IExtensionConnectionRecord extensionConnectionRecord = sender as IExtensionConnectionRecord;
			if (extensionConnectionRecord != null)
			{
				// The node is looked up by the record's Connection rather than by the sender, so
				// the tooltip lands on the connection's node.
				TreeNode node = foldersTree.GetNode(extensionConnectionRecord.Connection);
				if (node != null)
				{
					node.ToolTipText = extensionConnectionRecord.ConnectionError;
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// One vSan error event can cover several records. Each one found in the tree gets the shared
	/// error message as its tooltip and the error-state icon as both its normal and selected image.
	/// </summary>
	private void OnVSanError(object sender, vSanEventArgs e)
	{
		try
		{
			if (engine.bDisposed || this.QueueSafeInvoke(new object[2] { sender, e }))
			{
				return;
			}
			foreach (paRepositoryRecord vSan in e.vSans)
			{
				TreeNode node = foldersTree.GetNode(vSan);
				if (node != null)
				{
					node.ToolTipText = e.ErrorMessage;
					int imageIndexByType = repositoryTreeImages.GetImageIndexByType(vSan, eClientState.Error);
					node.SelectedImageIndex = imageIndexByType;
					node.ImageIndex = imageIndexByType;
				}
			}
		}
		catch
		{
		}
	}

	private void OnExtensionConnectionStateChanged(object sender, EventArgs e)
	{
		if (engine.bDisposed || this.QueueSafeInvoke(new object[2] { sender, e }))
		{
			return;
		}
		IExtensionConnectionRecord extensionConnectionRecord = sender as IExtensionConnectionRecord;
		if (extensionConnectionRecord != null)
		{
			TreeNode node = foldersTree.GetNode(extensionConnectionRecord.Connection);
			// Records for which IsConnectingState is true keep their current image in this
			// handler.
			if (node != null && !IsConnectingState(extensionConnectionRecord))
			{
				bool isVolatile = extensionConnectionRecord.IsVolatile;
				// The volatility flag is passed along with the connection; the two null arguments
				// leave the other lookup inputs unset.
				int imageIndexByType = repositoryTreeImages.GetImageIndexByType(extensionConnectionRecord.Connection, null, null, isVolatile);
				node.SelectedImageIndex = imageIndexByType;
				node.ImageIndex = imageIndexByType;
				// Also refreshes the parent folder node when the connection is a Horizon site.
				UpdateHorizonParentImage(extensionConnectionRecord.Connection);
			}
		}
	}

	/// <summary>
	/// Applies only to XD site connections flagged IsHorizon. For those it recomputes the parent
	/// folder's image index from the folder record and sets both normal and selected images. Other
	/// records, or a parent with no node, leave the tree unchanged.
	/// </summary>
	private void UpdateHorizonParentImage(paRepositoryRecord record)
	{
		paXDSiteConnection paXDSiteConnection = record as paXDSiteConnection;
		if (paXDSiteConnection == null || !paXDSiteConnection.IsHorizon)
		{
			return;
		}
		TreeNode node = foldersTree.GetNode(paXDSiteConnection.Parent);
		if (node != null)
		{
			int imageIndexByType = repositoryTreeImages.GetImageIndexByType(paXDSiteConnection.Parent);
			node.SelectedImageIndex = imageIndexByType;
			node.ImageIndex = imageIndexByType;
		}
	}

	/// <summary>
	/// Animation counterpart of UpdateHorizonParentImage: puts the index that
	/// repositoryTreeImages.L returns for the given frame on the Horizon site's parent folder node.
	/// </summary>
	private void UpdateHorizonParentConnectingImage(paRepositoryRecord record, int frame)
	{
		paXDSiteConnection paXDSiteConnection = record as paXDSiteConnection;
		if (paXDSiteConnection == null || !paXDSiteConnection.IsHorizon)
		{
			return;
		}
		paFolderRecord parent = paXDSiteConnection.Parent;
		// A parent named "EUC Environments" is never animated here and keeps its current image.
		if (parent != null && parent.sName != "EUC Environments")
		{
			TreeNode node = foldersTree.GetNode(parent);
			if (node != null)
			{
				node.ImageIndex = (node.SelectedImageIndex = repositoryTreeImages.L(frame));
			}
		}
	}

	private void OnResourceFolderStateChanged(object sender, EventArgs e)
	{
		if (engine.bDisposed || this.QueueSafeInvoke(new object[2] { sender, e }))
		{
			return;
		}
		// Only hypervisor folders and XD resource folders are handled. The sender is tried as each
		// type in turn, and anything else returns without change.
		paFolderRecord paFolderRecord = sender as paHypervisorFolder;
		if (paFolderRecord == null)
		{
			paFolderRecord = sender as paXDResourceFolder;
			if (paFolderRecord == null)
			{
				return;
			}
		}
		TreeNode node = foldersTree.GetNode(paFolderRecord);
		if (node != null)
		{
			int imageIndexByType = repositoryTreeImages.GetImageIndexByType(paFolderRecord);
			node.SelectedImageIndex = imageIndexByType;
			node.ImageIndex = imageIndexByType;
		}
	}

	/// <summary>
	/// Detaches this control's handlers from a record leaving the repository, choosing the set by
	/// EntityType. Each case assumes the record's runtime type matches its EntityType: the as-casts
	/// followed by member access, and the explicit casts, both throw otherwise. Entity types not
	/// listed fall through the switch untouched.
	/// </summary>
	private void OnRepositoryRecordRemoved(object sender, RemoveRepositoryRecordEventArgs e)
	{
		switch (e.RepositoryRecord.EntityType)
		{
		case eEntityType.Machine:
		{
			paMachineRecord paMachineRecord = e.RepositoryRecord as paMachineRecord;
			paMachineRecord.ErrorChanged -= OnMachineErrorChanged;
			paMachineRecord.StateChanded -= OnMachineStateChanged;
			break;
		}
		case eEntityType.HRFolder:
			((paHypervisorFolder)e.RepositoryRecord).StateChanged -= OnResourceFolderStateChanged;
			break;
		case eEntityType.Hypervisor:
		{
			paHypervisorConnection paHypervisorConnection = e.RepositoryRecord as paHypervisorConnection;
			paHypervisorConnection.StateChanged -= OnExtensionConnectionStateChanged;
			paHypervisorConnection.ConnectionErrorChanged -= OnExtensionConnectionErrorChanged;
			break;
		}
		case eEntityType.XDRFolder:
			((paXDResourceFolder)e.RepositoryRecord).StateChanged -= OnResourceFolderStateChanged;
			break;
		case eEntityType.XDSite:
		{
			paXDSiteConnection paXDSiteConnection = e.RepositoryRecord as paXDSiteConnection;
			paXDSiteConnection.StateChanged -= OnExtensionConnectionStateChanged;
			paXDSiteConnection.ConnectionErrorChanged -= OnExtensionConnectionErrorChanged;
			// After unsubscribing, the Horizon parent folder's image is recomputed once more for
			// the removed site.
			UpdateHorizonParentImage(paXDSiteConnection);
			break;
		}
		case eEntityType.AWSConnection:
		{
			paAwsConnection paAwsConnection = e.RepositoryRecord as paAwsConnection;
			paAwsConnection.StateChanged -= OnExtensionConnectionStateChanged;
			paAwsConnection.ConnectionErrorChanged -= OnExtensionConnectionErrorChanged;
			break;
		}
		case eEntityType.NetScaler:
		{
			paNetScalerConnection paNetScalerConnection = e.RepositoryRecord as paNetScalerConnection;
			paNetScalerConnection.StateChanged -= OnExtensionConnectionStateChanged;
			paNetScalerConnection.ConnectionErrorChanged -= OnExtensionConnectionErrorChanged;
			break;
		}
		case eEntityType.LinuxDC:
		{
			paLinuxDCConnection paLinuxDCConnection = e.RepositoryRecord as paLinuxDCConnection;
			paLinuxDCConnection.StateChanged -= OnExtensionConnectionStateChanged;
			paLinuxDCConnection.ConnectionErrorChanged -= OnExtensionConnectionErrorChanged;
			break;
		}
		}
	}

	private void OnNodesMoved(object sender, NodesMovedEventArgs e)
	{
		// Moved nodes carry their subtrees, so each one is refreshed recursively.
		foreach (TreeNode node in e.Nodes)
		{
			RefreshMovedNode(node);
		}
	}

	/// <summary>
	/// Calls JX on the node when no edit mode is set, or when K.W accepts the node for the current
	/// mode. It then recurses into every child regardless of that test, so a skipped parent does
	/// not stop its children from being refreshed.
	/// </summary>
	private void RefreshMovedNode(TreeNode node)
	{
		if (!editMode.HasValue || K.W(node, editMode.Value))
		{
			JX(node);
		}
		foreach (object childNode in node.Nodes)
		{
			RefreshMovedNode(childNode as TreeNode);
		}
	}

	private void OnMachineStateChanged(object sender, EventArgs e)
	{
		try
		{
			if (engine.bDisposed || this.QueueSafeInvoke(new object[2] { sender, e }))
			{
				return;
			}
			paMachineRecord paMachineRecord = sender as paMachineRecord;
			if (paMachineRecord == null)
			{
				return;
			}
			TreeNode node = foldersTree.GetNode(paMachineRecord);
			if (node != null)
			{
				// The image is recomputed from the machine record after its state changes and
				// applied to both normal and selected images.
				int imageIndexByType = repositoryTreeImages.GetImageIndexByType(paMachineRecord);
				node.SelectedImageIndex = imageIndexByType;
				node.ImageIndex = imageIndexByType;
			}
		}
		catch
		{
		}
	}

	private void OnMachineErrorChanged(object sender, EventArgs e)
	{
		try
		{
			if (engine.bDisposed || this.QueueSafeInvoke(new object[2] { sender, e }))
			{
				return;
			}
			paMachineRecord paMachineRecord = sender as paMachineRecord;
			if (paMachineRecord == null)
			{
				return;
			}
			TreeNode node = foldersTree.GetNode(paMachineRecord);
			if (node != null)
			{
				// Shows the machine's last error as the node's tooltip.
				node.ToolTipText = paMachineRecord.sLastError;
			}
		}
		catch
		{
		}
	}

	private void OnAutoConnectMenuItemClick(object sender, EventArgs e)
	{
		// IsInUpdate and BeginUpdate are raised before many nodes change and cleared afterward, so
		// the tree repaints once.
		foldersTree.IsInUpdate = true;
		foldersTree.BeginUpdate();
		bool isChecked = TB.Checked;
		// The menu item's Checked value becomes the new state: checked gives True, unchecked gives
		// False, never Inherit.
		AutoConnectState eAutoConnectState = (isChecked ? AutoConnectState.True : AutoConnectState.False);
		List<paRepositoryRecord> selectedRecords = SD();
		PX(selectedRecords, eAutoConnectState, isChecked);
		foldersTree.IsInUpdate = false;
		foldersTree.EndUpdate();
	}

	/// <summary>
	/// Sends Wake-on-LAN to the selection in two passes. First each record's permission is
	/// evaluated, then only machines are sent.
	/// </summary>
	private void OnWakeOnLanClick(object sender, EventArgs e)
	{
		try
		{
			List<paRepositoryRecord> list = SD();
			List<paRepositoryRecord> list2 = new List<paRepositoryRecord>();
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			// Header line of the denial report; one line per refused record follows.
			stringBuilder.AppendLine(string.Format("You do not have permission to perform this action on the following records: ", Array.Empty<object>()));
			foreach (paRepositoryRecord item in list)
			{
				ISecurableRecord securableRecordAdapter = item.SecurableRecord;
				try
				{
					// A refusal surfaces as EvaluationFailedException. The record moves to the
					// denied list, and its display name plus the reason are added to the report.
					SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(securableRecordAdapter, "6fd861e8-31db-4575-8240-1ba370f0899e", null, null);
				}
				catch (EvaluationFailedException ex)
				{
					list2.Add(item);
					stringBuilder.AppendLine("'" + item.GetDispalyName() + "'" + ex.Message);
				}
				catch (Exception ex2)
				{
					// Any other evaluation error is only traced, and the record stays in the list
					// to be woken.
					sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during remove machines or folders permission evaluation.\r\n" + sxDebug.GetRecursiveException(ex2));
				}
			}
			// Denied records are reported together in one box, then removed. If nothing is left,
			// the action ends before the confirmation prompt.
			if (list2.Count > 0)
			{
				DevComponents.DotNetBar.MessageBoxEx.Show(stringBuilder.ToString(), "ZalriVio - Security Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				foreach (paRepositoryRecord item2 in list2)
				{
					list.Remove(item2);
				}
				if (list.Count == 0)
				{
					return;
				}
			}
			// Folders and other non-machine records are dropped, so only machines reach the
			// operation.
			List<paRecord> list3 = new List<paRecord>();
			foreach (paRepositoryRecord item3 in list)
			{
				if (item3 is paMachineRecord)
				{
					list3.Add(item3);
				}
			}
			// The operation is queued only after OK; Cancel queues nothing. The operation is named
			// by the same identifier used for the permission check.
			if (DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("A power-on signal will be sent to the selected machine/s network interface/s. Would you like to continue?", Array.Empty<object>()), "Wake-On-Lan", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				engine.ActionManager.AddOperation("6fd861e8-31db-4575-8240-1ba370f0899e", list3, null, null, false, "");
			}
		}
		catch (Exception ex3)
		{
			// Any other failure in this flow ends in an error box instead of propagating to the
			// menu.
			DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("Unexpected error occurred during Wake-On-Lan.\r\n{0}", ex3.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	private void OnShowAutoConnectModeChanged(object sender, EventArgs e)
	{
		// Switches the auto-connect check-box mode on or off according to editMode after OE has
		// handled the sender.
		OE(sender);
		foldersTree.IsInUpdate = true;
		foldersTree.BeginUpdate();
		try
		{
			// HX fills a per-node flag map before the check boxes change, and TX applies it
			// afterward, so that per-node state survives the switch.
			Dictionary<TreeNode, bool> dictionary = new Dictionary<TreeNode, bool>();
			HX(dictionary, foldersTree.Nodes);
			foldersTree.CheckBoxes = editMode == ComputerTreeEditModes.ShowAutoConnect;
			// The scroll position is saved here and restored after the rebuild, so the view stays
			// where it was.
			Point scrollPosition = foldersTree.ScrollPosition;
			if (foldersTree.CheckBoxes)
			{
				// Attached before UX and DX run, but OnTreeAfterCheck acts only on mouse-driven
				// checks, so the programmatic checks below do not reach its logic.
				foldersTree.AfterCheck += OnTreeAfterCheck;
				if (foldersTree.Nodes.Count > 0)
				{
					// The root node's check follows the root folder's auto-connect setting.
					UX(foldersTree.Nodes[0], engine.FolderTree.RootFolder.eAutoConnect == AutoConnectState.True);
					DX(foldersTree.Nodes[0]);
				}
			}
			else
			{
				// Detaching the handler and resetting node styles return the tree to its plain
				// look.
				foldersTree.AfterCheck -= OnTreeAfterCheck;
				foldersTree.ResetNodesStyle();
			}
			TX(dictionary, foldersTree.Nodes);
			foldersTree.ScrollPosition = scrollPosition;
		}
		catch (Exception ex)
		{
			// Failures are logged as a warning; the update flags below are still cleared.
			log.WarnFormat("Error occurred while setting auto connect mode.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
		}
		foldersTree.IsInUpdate = false;
		foldersTree.EndUpdate();
	}

	private void OnSynchronizationModeChanged(object sender, EventArgs e)
	{
		// Same shape as OnShowAutoConnectModeChanged, but for synchronization mode. Here
		// OnTreeAfterCheck is attached only after QX and XX have run over the root node and the
		// values of G, and only when the tree has nodes.
		OE(sender);
		foldersTree.IsInUpdate = true;
		foldersTree.BeginUpdate();
		try
		{
			Dictionary<TreeNode, bool> dictionary = new Dictionary<TreeNode, bool>();
			HX(dictionary, foldersTree.Nodes);
			foldersTree.CheckBoxes = editMode == ComputerTreeEditModes.EnableSynchronization;
			Point scrollPosition = foldersTree.ScrollPosition;
			if (foldersTree.CheckBoxes)
			{
				if (foldersTree.Nodes.Count > 0)
				{
					QX(foldersTree.Nodes[0]);
					XX(G.Values.ToArray());
					foldersTree.AfterCheck += OnTreeAfterCheck;
				}
			}
			else
			{
				foldersTree.AfterCheck -= OnTreeAfterCheck;
				foldersTree.ResetNodesStyle();
			}
			TX(dictionary, foldersTree.Nodes);
			foldersTree.ScrollPosition = scrollPosition;
		}
		catch (Exception ex)
		{
			log.WarnFormat("Error occurred while setting auto connect mode.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
		}
		foldersTree.IsInUpdate = false;
		foldersTree.EndUpdate();
	}

	/// <summary>
	/// Reacts only to mouse-driven check changes. In synchronization mode it just calls DX on the
	/// root. In auto-connect mode the clicked node's Checked value becomes True or False. FX then
	/// applies it to every selected record (from KD, when several nodes are selected) or to the
	/// clicked node's record alone.
	/// </summary>
	private async void OnTreeAfterCheck(object sender, TreeViewEventArgs e)
	{
		if (editMode == ComputerTreeEditModes.EnableSynchronization)
		{
			if (e.Action == TreeViewAction.ByMouse)
			{
				DX(foldersTree.Nodes[0]);
			}
		}
		else if (e.Action == TreeViewAction.ByMouse)
		{
			AutoConnectState eAutoConnectState = (e.Node.Checked ? AutoConnectState.True : AutoConnectState.False);
			List<paRepositoryRecord> list = new List<paRepositoryRecord>();
			if (foldersTree.SelectedNodes.Count > 1)
			{
				list = KD();
			}
			else
			{
				list.Add(e.Node.Tag as paRepositoryRecord);
			}
			// Children and grandchildren get OX with the new value, but the children of an
			// ExtendedFolder node are skipped. Deeper levels are not visited here.
			foreach (TreeNode node in e.Node.Nodes)
			{
				OX(node, eAutoConnectState == AutoConnectState.True);
				if (node.Tag is ExtendedFolder)
				{
					continue;
				}
				foreach (TreeNode node2 in node.Nodes)
				{
					OX(node2, eAutoConnectState == AutoConnectState.True);
				}
			}
			DX(foldersTree.Nodes[0]);
			// FX is awaited only after the tree has been updated locally.
			await FX(list, eAutoConnectState);
		}
	}

	private void OnUnusedMenuItemClick(object sender, EventArgs e)
	{
	}

	private void OnUserAccessClick(object sender, EventArgs e)
	{
		try
		{
			// Delegates to the insights toolbar's UserAccess operation; any error becomes a
			// message box.
			uiManager.ToolBarOperations.InsightsOperations.InvokeOperation(eToolBarInsightsOperations.UserAccess);
		}
		catch (Exception ex)
		{
			DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("Error during open organization properties form.\r\n{0}", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	private void OnFirstOperationClick(object sender, EventArgs e)
	{
		try
		{
			// Each numbered operation handler passes its own fixed identifier to FX and shows any
			// exception's message in an error box. The handlers differ only in that identifier.
			string guid = "253467E8-010A-45ED-B209-5DE634640488";
			FX(guid);
		}
		catch (Exception ex)
		{
			DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("Unexpected error occurred.\r\n{0}", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	private void OnSecondOperationClick(object sender, EventArgs e)
	{
		try
		{
			// Same pattern as OnFirstOperationClick, with its own identifier.
			string guid = "b205edce-493c-49a4-a7b0-5832ab97d687";
			FX(guid);
		}
		catch (Exception ex)
		{
			DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("Unexpected error occurred.\r\n{0}", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	private void OnThirdOperationClick(object sender, EventArgs e)
	{
		try
		{
			string guid = "7788218F-8188-4A93-9386-2DDE346A2508";
			FX(guid);
		}
		catch (Exception ex)
		{
			DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("Unexpected error occurred.\r\n{0}", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	private void OnFourthOperationClick(object sender, EventArgs e)
	{
		try
		{
			string guid = "BDC014BE-57AE-4742-885E-7AD571598A5E";
			FX(guid);
		}
		catch (Exception ex)
		{
			DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("Unexpected error occurred.\r\n{0}", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	private void OnFifthOperationClick(object sender, EventArgs e)
	{
		try
		{
			string guid = "17C647A2-25A4-49E9-B19E-A9DD7B4DE703";
			FX(guid);
		}
		catch (Exception ex)
		{
			DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("Unexpected error occurred.\r\n{0}", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	private void OnSixthOperationClick(object sender, EventArgs e)
	{
		try
		{
			// Same pattern as OnFirstOperationClick, with its own identifier.
			string guid = "AB3DAC93-65BE-4B4D-AE8D-574C114E263E";
			FX(guid);
		}
		catch (Exception ex)
		{
			DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("Unexpected error occurred.\r\n{0}", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Timer tick for the connecting animation. It stops MV once nodeFrames is empty, checked both
	/// before and after the pass.
	/// </summary>
	private void OnConnectingAnimationTick(object sender, EventArgs e)
	{
		if (nodeFrames.Count == 0)
		{
			MV.Stop();
			return;
		}
		// Iterates over a copy of the values because entries are removed from nodeFrames inside
		// the loop. Removing entries while enumerating the live Values collection would throw.
		foreach (RWE value in new List<RWE>(nodeFrames.Values))
		{
			// An entry whose Z is false is dropped, using its W as the key, and gets no further
			// frames.
			if (!value.Z)
			{
				nodeFrames.Remove(value.W);
				continue;
			}
			// P advances one frame per tick and selects the image. For example, an entry at P = 3
			// shows frame 4 on this tick.
			value.P++;
			TreeNode node = foldersTree.GetNode(value.J.Connection);
			if (node == null)
			{
				// A connection whose node is no longer in the tree is also dropped.
				nodeFrames.Remove(value.W);
				continue;
			}
			node.ImageIndex = (node.SelectedImageIndex = GetConnectingImageIndex(value.J.Connection, value.P));
			UpdateHorizonParentConnectingImage(value.J.Connection, value.P);
		}
		// Stopping here as well halts the timer on the same tick that removes the last entry.
		if (nodeFrames.Count == 0)
		{
			MV.Stop();
		}
	}

	/// <summary>
	/// Picks the connecting-frame image index by record kind. Hypervisor connections use hypervisor
	/// type and volatility, XD sites use folder type and the Horizon-standard flag, and anything
	/// else uses entity type alone.
	/// </summary>
	private int GetConnectingImageIndex(paRepositoryRecord record, int frame)
	{
		if (record is paHypervisorConnection paHypervisorConnection)
		{
			// Relies on a paHypervisorConnection also implementing IExtensionConnectionRecord;
			// otherwise the as-cast yields null and reading IsVolatile throws.
			bool isVolatile = (record as IExtensionConnectionRecord).IsVolatile;
			return repositoryTreeImages.R(frame, paHypervisorConnection.HypervisorConfiguration.eHypervisorType, isXenApp: false, isVolatile);
		}
		if (record.EntityType == eEntityType.XDSite && record is paXDSiteConnection paXDSiteConnection)
		{
			return repositoryTreeImages.R(frame, paXDSiteConnection.XDConfiguration.eXDFolderTypes, paXDSiteConnection.XDConfiguration.IsHorizonStandard, isVolatile: false);
		}
		return repositoryTreeImages.R(frame, record.EntityType);
	}

	private async void OnCompaniesSummaryRefresh(object sender, EventArgs e)
	{
		// Waits 2000 ms, then reopens the companies summary with a newly built form only if that
		// node is still open at that moment. When raised on the UI thread, the await resumes
		// there, so the tree calls run on it.
		await Task.Delay(2000);
		if (foldersTree.IsOpenNodeByObject("COMPANIES-SUMMARY"))
		{
			foldersTree.OpenNodeByObject("COMPANIES-SUMMARY", uiManager.GetCompaniesSummaryForm(null));
		}
	}

	private void OnMockedFoldersClick(object sender, EventArgs e)
	{
		// Does nothing unless usingMockUI is set. On OK, the dialog's folder range and prefix and
		// computer range and prefix are copied into fields, and QW is set to true. Cancel leaves
		// them unchanged, and the using block disposes the dialog either way.
		if (!this.usingMockUI)
		{
			return;
		}
		using MockedFolders mockedFolders = new MockedFolders();
		mockedFolders.Icon = Resources.Zalrivio;
		if (mockedFolders.ShowDialog() == DialogResult.OK)
		{
			YW = mockedFolders.nFolderFrom;
			IW = mockedFolders.nFolderTo;
			EW = mockedFolders.sFolderPrefix;
			NW = mockedFolders.nCompFrom;
			DW = mockedFolders.nCompTo;
			CW = mockedFolders.sCompPrefix;
			QW = true;
		}
	}

	private void OnFocusClick(object sender, EventArgs e)
	{
		// A single selected machine goes to GD. Any other selection, including several machines or
		// a mix, goes to FocusSelectedFolder.
		if (foldersTree.SelectedNodes.Count == 1 && foldersTree.SelectedTypes.MatchesExactly(eEntityType.Machine))
		{
			GD(foldersTree.SelectedNodes.LastSelected.Tag as paMachineRecord);
		}
		else
		{
			FocusSelectedFolder();
		}
	}

	private void OnRemoteDesktopClick(object sender, EventArgs e)
	{
		// Starts with an empty list, which StartRemoteDesktop fills through the ref parameter from
		// the selected records.
		List<paRecord> list = new List<paRecord>();
		List<paRepositoryRecord> selectedRecords = foldersTree.GetSelectedRecords();
		StartRemoteDesktop(ref list, selectedRecords);
	}

	private void CollectRecords(ref List<paRecord> records, List<paRepositoryRecord> selectedRecords)
	{
	}

	/// <summary>
	/// Adds every selected record, folders included, to records, then starts the remote desktop
	/// operation with them. The first folder met triggers one confirmation with No as the default
	/// button. Answering No returns before anything starts, and later folders do not ask again.
	/// </summary>
	private void StartRemoteDesktop(ref List<paRecord> records, List<paRepositoryRecord> selectedRecords)
	{
		try
		{
			bool flag = false;
			foreach (paRepositoryRecord item in selectedRecords)
			{
				if (item.EntityType == eEntityType.Folder && !flag)
				{
					if (DevComponents.DotNetBar.MessageBoxEx.Show(string.Format("You have chosen to connect to multiple remote desktops.\r\nThis operation might take some time to complete during which the application may appear frozen.\r\nAre you sure you want to continue?", Array.Empty<object>()), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
					{
						return;
					}
					flag = true;
				}
				records.Add(item);
			}
			engine.StartOperation("6ea010be-f248-462b-bcbe-c29939b6712e", InstructionType.Basic, records);
		}
		catch (ActionAbortedException)
		{
		}
		catch (ActionFailedException ex2)
		{
			// Refusals from the operation and security denials are shown as warnings rather than
			// errors.
			sxMessageBox.ShowOkMessage(ex2.Message, "ZalriVio - Could not execute", eDefaultButton.OK, eMessageIcon.Warning);
		}
		catch (EvaluationFailedException ex3)
		{
			sxMessageBox.ShowOkMessage(ex3.Message, "ZalriVio - Security Error", eDefaultButton.OK, eMessageIcon.Warning);
		}
		catch (Exception ex4)
		{
			// Unexpected errors are traced with their full description and also shown to the user.
			sxTrace.WriteEvent(TraceEventType.Error, $"Unexpected error has occurred during invoking operation 'Remote Desktop'.\r\n{sxEventLog.GetExceptionDescription(ex4, true)}");
			sxMessageBox.ShowOkMessage("An error occurred invoking operation 'Remote Desktop'." + sxDebug.GetRecursiveException(ex4), Application.ProductName, eDefaultButton.OK, eMessageIcon.Error);
		}
	}
}
