/*
 * Adds a test routine and toolbar click handlers to the computers-repository tree control. The
 * test routine fills numbered mock folders under the root with generated computer entries, after a
 * chain of checks: gating flags, a single folder selection, folder type, root position, an add
 * permission and the configured folder and computer ranges. It then builds setup items per folder
 * and awaits the wizard's mocked add for each folder in turn. The other handlers forward to shared
 * add, remove, edit, move, import, delete and connection-edit routines, passing the tree as the
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using CalnoRix.Configuration;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;

using paConsole.UI.Wizards;
using log4net;

namespace paConsole.UI.TreeViews
{
	public partial class ucComputersRepository : UserControl
	{
		/// <summary>
		/// Stops at the first failed check, mostly with a message box; only the per-folder build
		/// and add step is wrapped, so an error there is logged and the loop moves on to the next
		/// folder.
		/// </summary>
		async void Test_AddMockedComputers() {
			if (!main) return;

			if (!Is_Mock_Env_Ready) {
				MessageBox.Show("You must set up Mock Data first");
				return;
			}

			var selectedRecords = SelectedRecords;
			if (selectedRecords.Count != 1) return;
			var record = selectedRecords[0] as paRepositoryRecord;
			var folder = record as paFolderRecord;

			// Only an ordinary folder may be the target; hypervisor, site, cloud, NetScaler and
			// Linux containers and connections return silently.
			if (folder == null
				|| (record as paFolderRecord).EntityType == eEntityType.HFolder
				|| (record as paFolderRecord).EntityType == eEntityType.HRFolder
				|| (record as paFolderRecord).EntityType == eEntityType.Hypervisor
				|| (record as paFolderRecord).EntityType == eEntityType.XDFolder
				|| (record as paFolderRecord).EntityType == eEntityType.XDRFolder
				|| (record as paFolderRecord).EntityType == eEntityType.XDSite
				|| (record as paFolderRecord).EntityType == eEntityType.AWSFolder
				|| (record as paFolderRecord).EntityType == eEntityType.AWSConnection
				|| (record as paFolderRecord).EntityType == eEntityType.NetScalerFolder
				|| (record as paFolderRecord).EntityType == eEntityType.NetScaler
				|| (record as paFolderRecord).EntityType == eEntityType.LinuxDCFolder
				|| (record as paFolderRecord).EntityType == eEntityType.LinuxDC) {
				return;
			}

			// Requires the selected folder to be the tree's root, because the mock folders are
			// looked up by name from there.
			if (record != foldersTree._oFoldersTree.RootFolder) {
				MessageBox.Show("Add Mocked Computers must be done on the root");
				return;
			}

			// A denied permission surfaces as EvaluationFailedException and is shown as a warning;
			// any other evaluation error is only traced, and the routine stops either way.
			var folder_add_permission_guid = "CE68D9F7-B776-47AA-B8E3-0E9C356BBE49";
			try {
				CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(folder.SecurableRecord, folder_add_permission_guid);
			} catch (CalnoRix.ZalriVio.Client.SecurityPolicy.EvaluationFailedException ex) {
				MessageBox.Show(ex.Message, "ZalriVio - Security Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			} catch (Exception err) {
				CalnoRix.General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, $"Unexpected error occurred during add folders permission evaluation.\r\n{CalnoRix.General.sxDebug.GetRecursiveException(err)}");
				return;
			}

			var DomainSuffix = "mocklab.example";

			var resMachineInfoCol = new CalnoRix.ZalriVio.Client.Query.ResultMachineInfoCollection();

			var foldersToProcess = new List<paFolderRecord>();

			// Both ranges are inclusive, so begin 1 and end 3 give 3 folders; an end below its
			// begin gives zero or less and stops here.
			var diffFolders = this.FolderMockEnd - this.FolderMockBegin + 1;
			if (diffFolders <= 0) {
				MessageBox.Show("Num Folders is 0");
				return;
			}

			var diffComputers = this.ComputerMockEnd - this.ComputerMockBegin + 1;
			if (diffComputers <= 0) {
				MessageBox.Show("Num Computers in Folder is 0");
				return;
			}

			// Caps the total, for example 50 folders times 3000 computers gives 150000 and is
			// refused.
			if (diffFolders * diffComputers > 100000) {
				MessageBox.Show("Total number of computers > 100000");
				return;
			}

			if (foldersTree._oFoldersTree.RootFolder == folder) {
				// find the expected folders
				for (var iFolder = 0; iFolder < diffFolders; iFolder++) {
					var strFolderName = string.Format("MockFolder{0}", iFolder + 1);
					paRepositoryRecord rec;
					if (foldersTree._oFoldersTree.TryFindRecordByExactName(strFolderName, out rec)
						&& rec is paFolderRecord) {
						var fldr = (paFolderRecord)rec;
						if (fldr.Machines != null && fldr.Machines.Count > 0) {
							MessageBox.Show(string.Format("Tree Folder:<{0}> is not empty", fldr.GetDispalyName()));
							return;
						}
						foldersToProcess.Add(rec as paFolderRecord);
					}
				}

				if (foldersToProcess.Count != diffFolders) {
					MessageBox.Show(string.Format("Num Folders should be:<{0}> but in the Tree there are:<{1}> folders",
						diffFolders, foldersToProcess.Count));
					return;
				}
			} else {
				if (folder.Machines != null && folder.Machines.Count > 0) {
					MessageBox.Show(string.Format("Tree Folder:<{0}> is not empty", folder.GetDispalyName()));
					return;
				}
				foldersToProcess.Add(folder);
			}

			foreach (var fldr in foldersToProcess) {
				// Clear the MachineInfo
				resMachineInfoCol.Clear();

				// Takes the trailing digits of the display name, so MockFolder12 yields "12"; a
				// name without trailing digits fails to parse and that folder is skipped.
				var matches = fldr.GetDispalyName().ToArray().Reverse().TakeWhile(char.IsNumber).Reverse();
				int folderCount;
				if (!int.TryParse(string.Concat(matches), out folderCount)) {
					continue;
				}

				// Gives each folder a disjoint block of ids based only on its number: folder 3
				// with 10 computers gets ids 20 to 29, i.e. MockComp20 to MockComp29.
				// ComputerMockBegin affects only the block size.
				var computerIdBegin = (folderCount - 1) * diffComputers;
				var computerIdEnd = computerIdBegin + diffComputers;

				for (var id = computerIdBegin; id < computerIdEnd; id++) {
					var Names = string.Format("MockComp{0}", id);
					var resMI = new CalnoRix.ZalriVio.Client.Query.ResultMachineInfo();
					resMI.Name = Names;
					resMI.FQDN = string.Format("{0}.{1}", Names, DomainSuffix);
					resMI.NetBios = Names;
					resMI.DomainDnsName = DomainSuffix;
					resMachineInfoCol.Add(resMI);
				}

				try {
					var toAdd = new Dictionary<string, paMachineSetupItem>();
					var newMachines = new List<paMachineSetupItem>();

					// Every item takes its port and install mode from the wizard's agent settings;
					// temporary mode turns install mode off.
					var credentialsDialogObject = this.Wizard.AgentSettingsComponent.AgentSettings;

					foreach (var fi in resMachineInfoCol) {
						// A repeated FQDN ends the whole routine, leaving earlier folders already
						// populated.
						if (toAdd.Keys.Contains(fi.FQDN)) {
							MessageBox.Show("toAdd already contains FQDN:<{0}>", fi.FQDN);
							return;
						}

						var item = new paMachineSetupItem();
						item.ComputerName = fi.Name;
						item.FQDN = fi.FQDN;
						item.bInstallMode = !credentialsDialogObject.IsTemporaryMode;
						item.NetBios = fi.NetBios;
						item.DomainDnsName = fi.DomainDnsName;
						item.SkipPreRequisites = true;
						item.Port = credentialsDialogObject.DefaultPort;
						toAdd[item.FQDN] = item;
					}

					newMachines.AddRange(toAdd.Values.ToArray());

					// Folders are added one after another because each add is awaited before the
					// next folder's items are built.
					await this.Wizard.FolderTree.AddNewComputersMocked(fldr, newMachines);
				} catch (Exception ex) {
					log.Fatal("Add Mocked Computers Exception:" + ex);
				}
			}
		}

		private async void btnRemoveComputers_Click(object sender, EventArgs e) {
			await DelComputersClick(eAddComputerSource.Tree);
		}

		/// <summary>
		/// Only this handler catches errors: a security denial is shown as a warning, and anything
		/// else as the recursive exception text titled with the form's caption.
		/// </summary>
		private async void btnAddComputers_Click(object sender, EventArgs e) {
			try {
				await AddComputersClick(eAddComputerSource.Tree);
			} catch (CalnoRix.ZalriVio.Client.SecurityPolicy.EvaluationFailedException ex) {
				DevComponents.DotNetBar.MessageBoxEx.Show(ex.Message, "ZalriVio - Security Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			} catch (Exception err) {
				DevComponents.DotNetBar.MessageBoxEx.Show(CalnoRix.General.sxDebug.GetRecursiveException(err), FindForm().Text,
					 MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private async void btnEditComputers_Click(object sender, EventArgs e) {
			await EditComputersClick(eAddComputerSource.Tree);
		}

		private async void btnMoveComputers_Click(object sender, EventArgs e) {
			await MoveComputersClick(eAddComputerSource.Tree);
		}

		private async void btnImportComputers_Click(object sender, EventArgs e) {
			await ImportComputersClick(eAddComputerSource.Tree);
		}

		/// <summary>
		/// Hands the whole current selection to the shared delete routine.
		/// </summary>
		private async void btnDeleteSelected_Click(object sender, EventArgs e) {
			var selectedRecords = SelectedRecords;
			await DeleteRecords(selectedRecords);
		}

		private async void btnEditConnection_Click(object sender, EventArgs e) {
			var record = SelectedRecords.First();
			if (record == null) return;

			// Reopens the matching connection dialog for the record's entity type; an XD folder is
			// edited only when it is a Horizon environment, and other types do nothing.
			switch (record.EntityType) {
				case eEntityType.Hypervisor:
					await AddHypervisorClick(record as paHypervisorConnection);
					break;
				case eEntityType.XDSite:
					await AddXDSiteClick(record as paXDSiteConnection);
					break;
				case eEntityType.XDFolder:
					var container = record as paXDContainer;
					if (container != null && container.IsHorizonEnvironment) {
						await AddHorizonViewSiteClick(container);
					}
					break;
				case eEntityType.AWSConnection:
					await AddAwsConnectionClick(record as paAwsConnection);
					break;
				case eEntityType.AzureConnection:
					await AddAzureConnectionClick(record as paAzureConnection);
					break;
				case eEntityType.NetScaler:
					await AddNetScalerConnectionClick(record as paNetScalerConnection);
					break;
				case eEntityType.LinuxDC:
					await AddLinuxDCConnectionClick(record as paLinuxDCConnection);
					break;
			}
		}
	}
}
