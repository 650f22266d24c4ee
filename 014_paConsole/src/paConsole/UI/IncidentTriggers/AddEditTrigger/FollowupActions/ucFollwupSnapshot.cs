/*
 * Edits a snapshot follow-up action by mapping seven checkboxes to seven Boolean properties,
 * HasFolders through HasEventLog, on a TriggerAction. Init loads the stored values into the boxes.
 * ValidatePropertises requires at least one box to be checked. GetAction writes every box back
 * into the same action and returns it. Checking any box clears the validation error shown beside
 * the caption label.
 */
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
	public partial class ucFollwupSnapshot : UserControl
    {
		private TriggerAction m_action;

        public ucFollwupSnapshot()
        {
            InitializeComponent();
        }

        public void Init(TriggerAction action)
        {
			m_action = action;
			InitAction();
        }

		private void InitAction()
		{
			// An absent property leaves its checkbox unchecked, as the designer creates it. Stored
			// values are parsed with Convert.ToBoolean, which accepts the "True"/"False" text that
			// GetAction writes.
			if (m_action == null)
				return;

			TriggerActionProperty property;
			if (m_action.Properties.TryGetValue("HasFolders", out property))
				cbxFolders.Checked = System.Convert.ToBoolean(property.Value);
			if (m_action.Properties.TryGetValue("HasComputers", out property))
				cbxComputers.Checked = System.Convert.ToBoolean(property.Value);
			if (m_action.Properties.TryGetValue("HasSessions", out property))
				cbxSessions.Checked = System.Convert.ToBoolean(property.Value);
			if (m_action.Properties.TryGetValue("HasProcesses", out property))
				cbxProcesses.Checked = System.Convert.ToBoolean(property.Value);
			if (m_action.Properties.TryGetValue("HasAccounts", out property))
				cbxAccounts.Checked = System.Convert.ToBoolean(property.Value);
			if (m_action.Properties.TryGetValue("HasExecutables", out property))
				cbxExecutables.Checked = System.Convert.ToBoolean(property.Value);
			if (m_action.Properties.TryGetValue("HasEventLog", out property))
				cbxEventLog.Checked = System.Convert.ToBoolean(property.Value);
		}

		public TriggerAction GetAction()
		{
			// All seven properties are written every time, so an unchecked box is saved as "False"
			// rather than left out. Indexing by GetKey overwrites earlier values.
			TriggerActionProperty property = new TriggerActionProperty();
			property.Name = "HasFolders";
			property.Value = cbxFolders.Checked.ToString();
			m_action.Properties[property.GetKey()] = property;

			property = new TriggerActionProperty();
			property.Name = "HasComputers";
			property.Value = cbxComputers.Checked.ToString();
			m_action.Properties[property.GetKey()] = property;

			property = new TriggerActionProperty();
			property.Name = "HasSessions";
			property.Value = cbxSessions.Checked.ToString();
			m_action.Properties[property.GetKey()] = property;

			property = new TriggerActionProperty();
			property.Name = "HasProcesses";
			property.Value = cbxProcesses.Checked.ToString();
			m_action.Properties[property.GetKey()] = property;

			property = new TriggerActionProperty();
			property.Name = "HasAccounts";
			property.Value = cbxAccounts.Checked.ToString();
			m_action.Properties[property.GetKey()] = property;

			property = new TriggerActionProperty();
			property.Name = "HasExecutables";
			property.Value = cbxExecutables.Checked.ToString();
			m_action.Properties[property.GetKey()] = property;

			property = new TriggerActionProperty();
			property.Name = "HasEventLog";
			property.Value = cbxEventLog.Checked.ToString();
			m_action.Properties[property.GetKey()] = property;
			return m_action;
		}


        public bool ValidatePropertises()
        {
            if (!cbxFolders.Checked
                && !cbxComputers.Checked
                && !cbxSessions.Checked
                && !cbxProcesses.Checked
                && !cbxAccounts.Checked
                && !cbxExecutables.Checked
                && !cbxEventLog.Checked)
            {
                // The error is attached to the caption label rather than to one checkbox, because
                // the rule covers the whole group.
                SetError(lbError, "Must select at least one record type.");
                return false;
            }

            return true;
        }

        private void cb_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox cb = sender as CheckBox;

            // Only a box that becomes checked clears the error. Unchecking a box never brings the
            // error back; that waits for the next ValidatePropertises call.
            if (cb == null || !cb.Checked)
                return;

            SetError(lbError, string.Empty);
        }

        private void SetError(Control control, string errorText)
        {
            this.errorProvider1.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
            errorProvider1.SetError(control, errorText);
        }
    }
}
