/*
 * Edits a trigger action that exports chosen views to a folder. Each checkbox maps to a boolean
 * property name in the action's Properties, and the folder is kept as LocationPath. Init copies
 * stored values into the controls. GetAction writes every checkbox and the path back into the same
 * action object and returns it. ValidatePropertises requires at least one checked view and an
 * existing folder, and marks failures with the error provider; the change handlers clear those
 * marks as the user corrects them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
	public partial class ucFollwupExportTable : UserControl
	{
		private TriggerAction _action;

		public ucFollwupExportTable()
		{
			InitializeComponent();
		}

		public void Init (TriggerAction action)
		{
			_action = action;
			loadProperties();
		}

		private void loadProperties()
		{
			// A null action leaves every box unchecked, as set in the designer, and the path
			// empty.
			if (_action == null)
			{
				return;
			}

			// These names must match those in GetAction so that a saved action loads back into the
			// same boxes.
			loadProperty(cbxFolders, "HasFolders");
			loadProperty(cbxComputers, "HasComputers");
			loadProperty(cbxSessions, "HasSessions");
			loadProperty(cbxProcesses, "HasProcesses");
			loadProperty(cbxAccounts, "HasAccounts");
			loadProperty(cbxExecutables, "HasExecutables");
			loadProperty(cbxHosts, "HasHosts");
			loadProperty(cbxDataStores, "HasDatastores");
			loadProperty(cbxDSH, "HasDSHA");
			loadProperty(cbxVdisks, "HasVDisks");
			loadProperty(cbxLogicalDisk, "HasLogicalDisk");
			loadProperty(cbxFsLogicalDisk, "HasFsLogixDisk");
			loadProperty(cbNetScalers, "HasNetScalers");
			loadProperty(cbLoadBalancers, "HasLoadBalancers");
			loadProperty(cbLBServiceGroups, "HasLBServiceGroups");
			loadProperty(cbLBServices, "HasLBServices");
			loadProperty(cbHDXSessions, "HasHDXSessions");
			loadProperty(cbGateways, "HasGateways");
			loadProperty(cbSTAs, "HasSTAs");
			loadProperty(cbNICs, "HasNICs");
			TriggerActionProperty prop;
			if (_action.Properties.TryGetValue("LocationPath", out prop))
			{
				txtLocation.Text = prop.Value;
			}
		}

		private void loadProperty (CheckBox checkBox, string propName)
        {
			TriggerActionProperty prop;
			if (_action.Properties.TryGetValue(propName, out prop))
			{
				// A missing property leaves the box as it is. The "True"/"False" text written by
				// savePropertyValue parses back, but any other text makes Convert.ToBoolean throw.
				checkBox.Checked = Convert.ToBoolean(prop.Value);
			}
		}

		public TriggerAction GetAction()
		{
			// Unchecked boxes are written too, so a box the user cleared stores "False" instead of
			// keeping an older "True".
			savePropertyValue(cbxFolders, "HasFolders");
			savePropertyValue(cbxComputers, "HasComputers");
			savePropertyValue(cbxSessions, "HasSessions");
			savePropertyValue(cbxProcesses, "HasProcesses");
			savePropertyValue(cbxAccounts, "HasAccounts");
			savePropertyValue(cbxExecutables, "HasExecutables");
			savePropertyValue(cbxHosts, "HasHosts");
			savePropertyValue(cbxDataStores, "HasDatastores");
			savePropertyValue(cbxDSH, "HasDSHA");
			savePropertyValue(cbxVdisks, "HasVDisks");
			savePropertyValue(cbxLogicalDisk, "HasLogicalDisk");
			savePropertyValue(cbxFsLogicalDisk, "HasFsLogixDisk");
			savePropertyValue(cbNetScalers, "HasNetScalers");
			savePropertyValue(cbLoadBalancers, "HasLoadBalancers");
			savePropertyValue(cbLBServiceGroups, "HasLBServiceGroups");
			savePropertyValue(cbLBServices, "HasLBServices");
			savePropertyValue(cbHDXSessions, "HasHDXSessions");
			savePropertyValue(cbGateways, "HasGateways");
			savePropertyValue(cbSTAs, "HasSTAs");
			savePropertyValue(cbNICs, "HasNICs");

			TriggerActionProperty prop = new TriggerActionProperty();
			prop.Name = "LocationPath";
			// The path is saved as typed; the existence check happens only in ValidatePropertises.
			prop.Value = txtLocation.Text;
			_action.Properties[prop.GetKey()] = prop;

			return _action;
		}

		private void savePropertyValue (CheckBox checkBox, string propName)
        {
			TriggerActionProperty prop = new TriggerActionProperty();
			prop.Name = propName;
			prop.Value = checkBox.Checked.ToString();
			// Assigning through the indexer by GetKey() replaces an earlier entry instead of
			// adding a second one.
			_action.Properties[prop.GetKey()] = prop;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			try
			{
				DialogResult result = folderBrowserDialog1.ShowDialog();

				if (result == DialogResult.OK)
				{
					txtLocation.Text = folderBrowserDialog1.SelectedPath;
				}
			}
			catch (Exception ex)
			{
				// The message includes the whole exception chain.
				MessageBoxEx.Show("Unexpected error occurred during browse for location.\r\n" + CalnoRix.General.sxDebug.GetRecursiveException (ex));
			}
		}

		public bool ValidatePropertises ()
        {
			if (!cbxFolders.Checked && !cbxComputers.Checked && !cbxSessions.Checked && !cbxProcesses.Checked && !cbxAccounts.Checked && !cbxExecutables.Checked && !cbxHosts.Checked && 
				!cbxLogicalDisk.Checked && !cbxFsLogicalDisk.Checked && !cbxDataStores.Checked && !cbxDSH.Checked && !cbxVdisks.Checked && !cbNetScalers.Checked && !cbLoadBalancers.Checked 
				&& !cbLBServiceGroups.Checked && !cbLBServices.Checked && !cbHDXSessions.Checked && !cbGateways.Checked  && !cbSTAs.Checked && !cbNICs.Checked)
			{
				setValidationMessage(label1, "Must select at least one record type.");
				return false;
			}

			// An empty path fails before Directory.Exists is reached; a path to a folder that does
			// not exist on this machine also fails.
			if (string.IsNullOrEmpty(txtLocation.Text) || !Directory.Exists (txtLocation.Text))
			{
				setValidationMessage(txtLocation, "Must enter a valid location.");
				return false;
			}

			return true;
		}

		private void cbxCheckChanged(object sender, EventArgs e)
		{
			CheckBox cb = sender as CheckBox;
			// Unchecking never clears the message, because the remaining selection may be empty;
			// only a newly checked box shows that one is selected.
			if (cb == null || !cb.Checked)
			{
				return;
			}

			// An empty message removes the error icon from the control.
			setValidationMessage(label1, string.Empty);
		}

		private void txtLocation_TextChanged(object sender, EventArgs e)
		{
			setValidationMessage(txtLocation, string.Empty);
		}

		private void setValidationMessage(Control control, string message)
		{
			errorProvider1.SetIconAlignment(control, ErrorIconAlignment.MiddleRight);
			errorProvider1.SetError(control, message);
		}
	}
}
