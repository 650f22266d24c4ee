/*
 * Edits one invitee email as a prefix text box and a suffix combo joined by "@". Init stores the
 * reporting permissions and fills the combo from the allowed suffixes. Prefix and suffix edits
 * raise ValueChanged, and the remove button raises RemoveClicked, so a host can revalidate or drop
 * the row. InviteeMail builds the address on demand.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using System;
using System.Linq;
using System.Windows.Forms;
using UserManagement.DataContracts.Organization;

namespace paConsole.UI.Dialogs.HistoricalReporting
{
    public partial class ucAddMailToHR : UserControl
    {
        /// <summary>
        /// Set by Init; FillSuffixes reads it and fails if Init was not called first.
        /// </summary>
        private UserManagement.DataContracts.Organization.HistoricalReportingPermissions _hrPermissions;

        public event EventHandler RemoveClicked;
        public event EventHandler ValueChanged;

        public bool RemoveEnabled
        {
            get { return btnRemove.Enabled ; }
            set { btnRemove.Enabled = value; }
        }

        public void Init(HistoricalReportingPermissions hrPermissions)
        {
            _hrPermissions = hrPermissions;
            FillSuffixes();
        }

        private void FillSuffixes()
        {
            // DropDownList limits the choice to the listed suffixes; DropDown lets the user type
            // any suffix, with the list only as suggestions.
            comboBoxSuffixes.DropDownStyle = _hrPermissions.IsRestrictedBySuffixes ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;

            foreach (string suffix in _hrPermissions.AllowedInviteesSuffixes)
            {
                comboBoxSuffixes.Items.Add(suffix);
            }

            // Only restricted mode preselects, so an unrestricted row starts with an empty suffix.
            // Items are appended, so a second Init duplicates them.
            if (_hrPermissions.IsRestrictedBySuffixes && comboBoxSuffixes.Items.Count > 0)
            {
                comboBoxSuffixes.SelectedIndex = 0;
            }
        }

        public string MailPrefix
        {
            get { return txtPrefix.Text; }
            set { txtPrefix.Text = value; }
        }

        public string MailSuffix
        {
            get { return comboBoxSuffixes.Text; }
        }

        public string InviteeMail
        {
            get { return string.Format("{0}@{1}", MailPrefix, MailSuffix); }
        }

        private void OnBtnRemoveClicked(object sender, EventArgs e)
        {
            if (RemoveClicked != null)
            {
                RemoveClicked(this, EventArgs.Empty);
            }
        }

        private void OntextBoxPrefixTextChanged(object sender, EventArgs e)
        {
            // TrimEnd removes only trailing '@': "ann@" becomes "ann", but "a@b" stays unchanged.
            // The assignment raises TextChanged again.
            if (this.txtPrefix.Text.Contains('@'))
            {
                this.txtPrefix.Text = this.txtPrefix.Text.TrimEnd('@');
            }

            OnValueChanged();
        }

        private void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        private void OncomboBoxSuffixesSelectedValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        /// <summary>
        /// Typing in the editable combo is reported here, not by SelectedValueChanged.
        /// </summary>
        private void OncomboBoxSuffixesTextUpdate(object sender, EventArgs e)
        {
            OnValueChanged();
        }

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
