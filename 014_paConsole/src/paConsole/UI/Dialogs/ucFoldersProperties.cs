/*
 * Shows and edits the properties of one or more selected repository records in a single panel.
 * Init stores the engine and selection, then uses the first record's entity type to collapse or
 * show table rows before Load fills the controls. With several records selected, a checkbox beside
 * each field decides whether that field is applied. Save queues changes in one batch update and
 * submits it through the dispatcher. The keep-connected and exclude-from-monitor choices are not
 * written by Save; they are read through the two getter methods, which also report whether to
 * apply them. Init must run first, because Save and the getters depend on m_Folders and m_Single.
 */
using DevComponents.DotNetBar;
using CalnoRix.Controls.Transparent;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Core.ADM;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace paConsole.UI.Dialogs
{
	public partial class ucFoldersProperties : UserControl
    {
		/// <summary>
		/// Tooltip for the exclude-from-monitor icon, used when any selected record is a Linux
		/// entity; the next constant is used otherwise.
		/// </summary>
		const string strLinuxAgentInstallationExplainText = "This option is available for Linux machines within the folder where the machine is located.";
		const string strNotMonitoredExplainText = "Instructs ZalriVio Monitor not to attempt to connect to machines in this folder.";
		const string strExcludedDatastoresExplainText = "Use this field to specify the datastores that you want to be excluded from monitoring. \nSeparate multiple values with comma. You can use * an asterisk character, as a wildcard.";
		const string strExcludedVDisksExplainText = "Use this field to specify the Virtual Disks that you want to be excluded from monitoring. \nSeparate multiple values with comma. You can use * an asterisk character, as a wildcard.";

		/// <summary>
		/// The selection passed to Init; its first element decides which table rows are shown.
		/// </summary>
		private List<paRepositoryRecord> m_Folders;
		/// <summary>
		/// Set to true by Load when exactly one record is selected; it decides whether the
		/// per-field checkboxes appear and whether every field counts as applied.
		/// </summary>
		private bool m_Single;
		private paConsoleEngine m_Engine;
		private string m_DescriptorText;
		/// <summary>
		/// Header text set by Load; a single record named "Lab" gives "Lab Properties".
		/// </summary>
		public string DescriptionText { get => m_DescriptorText; set => m_DescriptorText = value; }

		public ucFoldersProperties ()
		{
			InitializeComponent();
		}

		public void Init (paConsoleEngine engine, List<paRepositoryRecord> folders)
		{
			pictureBoxDescription.SetToolTip(pictureBoxKeepConnected, "Determines whether ZalriVio will periodically attempt to connect to the machines in this folder.");

			m_Engine = engine;
			m_Folders = folders;

			// Reads index 0 without a check, so Init needs a non-empty list.
			paRepositoryRecord folder = folders[0];
			SetHypeVisibility(false);
			if (folder.EntityType != eEntityType.Folder)
			{
				// Row 7 is the percent-sized filler row; for non-Folder records it collapses and
				// the description row (row 1) takes the remaining height instead.
				tblProperties.RowStyles[7].Height = 0;
				tblProperties.RowStyles[1].SizeType = SizeType.Percent;
				tblProperties.RowStyles[1].Height = 100;
			}
			// The datastore and virtual-disk exclusion rows appear only for a hypervisor whose
			// configuration is a VmWare connection item.
			if (folder.EntityType == eEntityType.Hypervisor)
			{
				cuHypervisorConnectionItem hyperFolder = folder.TreeItemConfiguration as cuHypervisorConnectionItem;
				if (hyperFolder != null && hyperFolder.eHypervisorType == cuHypervisorConnectionItem.HypervisorType.VmWare)
					SetHypeVisibility(true);
			}
			Load();
		}

		/// <summary>
		/// Rows 4 and 5 hold the exclusion filters; a height of 0 hides the row and its labels,
		/// while the text boxes and icons are also hidden.
		/// </summary>
		void SetHypeVisibility (bool e)
		{
			tblProperties.RowStyles[4].Height = e ? 26 : 0;
			tblProperties.RowStyles[5].Height = e ? 26 : 0;

			txtExcludedDatastores.Visible = e;
			txtExcludedVDisks.Visible = e;
			pictureBoxExcludedDatastores.Visible = e;
			pictureBoxExcludedVDisks.Visible = e;
		}

		private void Load ()
		{
			// Leaves every control at its designer state when there is nothing to show.
			if (m_Folders == null || m_Folders.Count == 0)
				return;

			if (m_Folders.Count == 1)
				m_Single = true;

			// Single selection hides the apply checkboxes and shrinks their column to 0 so the
			// labels shift left; multi-selection restores the 20 px column.
			cbExcludeFromMonitor.Visible = cbDescription.Visible = cbKeepConnected.Visible = !m_Single;
			if (m_Single)
				tblProperties.ColumnStyles[1].Width = 0;
			else
				tblProperties.ColumnStyles[1].Width = 20;

			if (m_Single)
			{
				paRepositoryRecord folder = m_Folders.First();

				txtName.Text = folder.GetDispalyName();
				txtPath.Text = folder.Path;
				// Filters load only when the configuration is a hypervisor connection item;
				// otherwise the boxes keep their designer text.
				cuHypervisorConnectionItem hyperFolder = folder.TreeItemConfiguration as cuHypervisorConnectionItem;
				if (hyperFolder != null)
				{
					txtExcludedDatastores.Text = hyperFolder.ExcludedDatastores;
					txtExcludedVDisks.Text = hyperFolder.ExcludedVDisks;
				}

				DescriptionText = txtName.Text + " Properties";
			}
			else DescriptionText = "Multiple Selected Folders";

			// The first record seeds the keep-connected state, the exclude state and the
			// description. Only the description is compared across records, so the combos always
			// show the first record's states.
			bool first = true;
			AutoConnectState foldersAutoConnect = AutoConnectState.Inherit, foldersExcludeFromMonitor = AutoConnectState.Inherit;
			string description = null;
			bool descriptionSame = true;

			bool linuxFolders = false;
			foreach (paRepositoryRecord folder in m_Folders)
			{
				if (first)
				{
					foldersAutoConnect = folder.eAutoConnect;
					foldersExcludeFromMonitor = folder.eExcludeFromMonitor;
					description = folder.Description;
					first = false;
				}

				if (description != folder.Description)
					descriptionSame = false;

				if (folder.EntityType == eEntityType.LinuxDC || folder.EntityType == eEntityType.LinuxDCFolder)
				{
					linuxFolders = true;
				}
			}

			// In multi-selection the combos start disabled and are enabled when their checkbox is
			// ticked. A state outside the three handled values leaves the selection unchanged.
			comboKeepConnected.Enabled = m_Single;
			if (foldersAutoConnect == AutoConnectState.False)
				comboKeepConnected.SelectedItem = comboItem2;
			else if (foldersAutoConnect == AutoConnectState.Inherit)
				comboKeepConnected.SelectedItem = comboItem3;
			else if (foldersAutoConnect == AutoConnectState.True)
				comboKeepConnected.SelectedItem = comboItem1;

			//Enable "exclude from monitor" combobox only for non-linux folders
			comboExcludeFromMonitor.Enabled = m_Single && !linuxFolders;
			// If any record is Linux, the apply checkbox is disabled, so the exclude combo cannot
			// be enabled in multi-selection.
			cbExcludeFromMonitor.Enabled = !linuxFolders;
			if (foldersExcludeFromMonitor == AutoConnectState.False)
				comboExcludeFromMonitor.SelectedItem = comboItemNo;
			else if (foldersExcludeFromMonitor == AutoConnectState.Inherit)
				comboExcludeFromMonitor.SelectedItem = comboItemInherit;
			else if (foldersExcludeFromMonitor == AutoConnectState.True)
				comboExcludeFromMonitor.SelectedItem = comboItemYes;

			txtDescription.Enabled = m_Single;
			// With mixed descriptions the box is left unset, so an empty box does not mean every
			// description is empty.
			if (descriptionSame || m_Single)
				txtDescription.Text = description;

			if (linuxFolders == true)
			{
				tooltipCuDescription.SetToolTip(pictureBoxExcludeFromBelmeZo, strLinuxAgentInstallationExplainText);
			}
			else
			{
				//Update with regular folder description
				tooltipCuDescription.SetToolTip(pictureBoxExcludeFromBelmeZo, strNotMonitoredExplainText);
			}

			tooltipdExcludeSpecificItems.SetToolTip(pictureBoxExcludedDatastores, strExcludedDatastoresExplainText);
			tooltipExcludedVDisks.SetToolTip(pictureBoxExcludedVDisks, strExcludedVDisksExplainText);
		}

		/// <summary>
		/// In multi-selection the apply checkbox enables its editor; Save and the getters also read
		/// these checkboxes.
		/// </summary>
		private void OnVMToolsCheckChanged (object sender, EventArgs e)
		{
			comboKeepConnected.Enabled = cbKeepConnected.Checked;
		}

		private void OnDescriptionCheckChanged (object sender, EventArgs e)
		{
			txtDescription.Enabled = cbDescription.Checked;
		}

		private void cbExcludeFromMonitor_CheckedChanged (object sender, EventArgs e)
		{
			comboExcludeFromMonitor.Enabled = cbExcludeFromMonitor.Checked;
		}

		/// <summary>
		/// Clicking a label toggles its checkbox only when the checkbox is visible, that is, in
		/// multi-selection.
		/// </summary>
		private void lblKeepConnected_Click (object sender, EventArgs e)
		{
			if (cbKeepConnected.Visible)
				cbKeepConnected.Checked = !cbKeepConnected.Checked;
		}

		private void lblDescription_Click (object sender, EventArgs e)
		{
			if (cbDescription.Visible)
				cbDescription.Checked = !cbDescription.Checked;
		}

		private void lblExcludeFromMonitor_Click (object sender, EventArgs e)
		{
			if (cbExcludeFromMonitor.Visible)
				cbExcludeFromMonitor.Checked = !cbExcludeFromMonitor.Checked;
		}

		/// <summary>
		/// Both paths build one updater and submit it once. In multi-selection, records whose
		/// SetDescription throws are collected and listed by sName after the submit, while the
		/// others are still submitted. The outer catch reports any other error, including a failed
		/// submit.
		/// </summary>
		public async Task Save ()
		{
			try
			{
				BatchFolderUpdate updater = TreeItemUpdateDispatcher.Instance.InitializeUpdate();

				if (m_Single)
				{
					paTreeContainerEntityRecord folder = m_Folders[0] as paTreeContainerEntityRecord;

					UpdateTreeItemDescription(folder, updater);
					UpdateHypervisorExclusionFilters(folder, updater);
					await TreeItemUpdateDispatcher.Instance.SubmitChanges(updater);
				}
				else
				{
					var recordsProcessFailed = new List<paRepositoryRecord>();
					foreach (var record in m_Folders)
					{
						// A record that is not a paTreeContainerEntityRecord gives null here; when
						// cbDescription is checked, the exception that follows puts it on the
						// failure list.
						var treeContainer = record as paTreeContainerEntityRecord;
						try
						{
							if (cbDescription.Checked)
								treeContainer.SetDescription(txtDescription.Text, updater);
						}
						catch (Exception)
						{
							recordsProcessFailed.Add(record);
						}
					}

					await TreeItemUpdateDispatcher.Instance.SubmitChanges(updater);
					if (recordsProcessFailed.Any())
					{
						var sbString = new StringBuilder();
						sbString.AppendLine("Failed to apply changes on the following folders:");
						foreach (var fail in recordsProcessFailed)
						{
							sbString.AppendLine(fail.sName);
						}

						MessageBoxEx.Show(sbString.ToString(), "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			catch (Exception e)
			{
				MessageBoxEx.Show($"Error during save folders properties. Error: {sxDebug.GetRecursiveException(e)}", "Multiple Selected Folders Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// If VerifyDescriptionUpdate throws EvaluationFailedException, a warning is shown and no
		/// description change is queued, but Save still queues the filters and submits.
		/// </summary>
		private void UpdateTreeItemDescription (paTreeContainerEntityRecord folder, BatchFolderUpdate updater)
		{
			try
			{
				folder.VerifyDescriptionUpdate();
				updater.UpdateItem<cuTreeItem>(folder.TreeItemConfiguration, item => item.Description = txtDescription.Text);
			}
			catch (EvaluationFailedException ex)
			{
				MessageBoxEx.Show(ex.Message, "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Non-hypervisor configurations are skipped. Both filters are trimmed before they are
		/// stored. An exception shows a warning, but it does not stop the later submit.
		/// </summary>
		private void UpdateHypervisorExclusionFilters (paTreeContainerEntityRecord folder, BatchFolderUpdate updater)
		{
			cuTreeItem treeItemConfiguration = folder.TreeItemConfiguration;

			try
			{
				if (treeItemConfiguration is cuHypervisorConnectionItem hypervisorConnectionItem)
					updater.UpdateItem<cuHypervisorConnectionItem>(hypervisorConnectionItem, item =>
					{
						item.ExcludedDatastores = txtExcludedDatastores.Text.Trim();
						item.ExcludedVDisks = txtExcludedVDisks.Text.Trim();
					});
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show($"Failed to save Exclusion Filters.\n{ex.Message}", "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// toSet is always true for a single record; otherwise it follows the apply checkbox. The
		/// Inherit item maps to Inherit and No maps to False; any other selection, including none,
		/// gives True.
		/// </summary>
		public AutoConnectState GetAutoConnectState (out bool toSet)
		{
			if (m_Single)
				toSet = true;
			else
				toSet = cbKeepConnected.Checked;
			if (comboKeepConnected.SelectedItem == comboItem3)
				return AutoConnectState.Inherit;
			if (comboKeepConnected.SelectedItem == comboItem2)
				return AutoConnectState.False;
			else return AutoConnectState.True;
		}

		/// <summary>
		/// Uses the same mapping and toSet rule as GetAutoConnectState, applied to the
		/// exclude-from-monitor combo.
		/// </summary>
		public AutoConnectState GetExcludeFromMonitorState (out bool toSet)
		{
			if (m_Single)
				toSet = true;
			else
				toSet = cbExcludeFromMonitor.Checked;
			if (comboExcludeFromMonitor.SelectedItem == comboItemInherit)
				return AutoConnectState.Inherit;
			if (comboExcludeFromMonitor.SelectedItem == comboItemNo)
				return AutoConnectState.False;
			else return AutoConnectState.True;
		}

		private void linkPresetSettings_LinkClicked (object sender, LinkLabelLinkClickedEventArgs e)
		{
			// When all settings are disabled by ADMFactory, the preset dialog is not opened.
			if (ADMFactory.IsAllSettingsDisabled())
				return;

			using (var dlg = new ZalriVioSettingsDialog())
			{
				// Opens preset settings for the first record, or for null when the selection is
				// empty.
				dlg.Init(m_Engine, SettingsType.PresetSettings, m_Folders.FirstOrDefault());
				dlg.ShowDialog();
			}
		}

		/// <summary>
		/// Disables the apply checkboxes and both combos; the description and filter text boxes
		/// keep their current state.
		/// </summary>
		public void Disable ()
		{
			cbDescription.Enabled = false;
			cbKeepConnected.Enabled = false;
			comboKeepConnected.Enabled = false;
			cbExcludeFromMonitor.Enabled = false;
			comboExcludeFromMonitor.Enabled = false;
		}
	}
}
