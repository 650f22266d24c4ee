using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.Controls.Credentials;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace paConsole.UI.Dialogs
{
    /// <summary>
    /// Lets the user choose, from the key chain, the credentials an action runs with; the hint's
    /// key is chosen first. SSH dialogs also offer key pairs and shared credentials, and the
    /// shared credentials the user adds meanwhile are kept in NewSharedCredentials even when the
    /// dialog is cancelled, since they are already in the key chain.
    /// </summary>
    public class ChooseCredentialsDialog : Form
    {
        private readonly ucKeyChainCombo _keyChainCombo = new ucKeyChainCombo { Dock = DockStyle.Top };
        private readonly List<KeyChainItem> _newSharedCredentials = new List<KeyChainItem>();

        public ChooseCredentialsDialog(string caption, string message, string hint, bool cloudCreds, bool sshCredentials = false)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(420, 130);
            Padding = new Padding(10);

            Button ok = new Button { Text = "OK" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += (sender, e) =>
            {
                // Nothing chosen, or the add-new entry, keeps the dialog open.
                SelectedItem = _keyChainCombo.GetSelectedKeyChainItem();
                if (SelectedItem != null)
                    DialogResult = DialogResult.OK;
            };
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.Add(_keyChainCombo);
            Controls.Add(new Label { Text = message, Dock = DockStyle.Top, AutoSize = true, MaximumSize = new System.Drawing.Size(400, 0) });
            Controls.Add(buttons);

            _keyChainCombo.SharedCredentialAdded += (sender, item) => _newSharedCredentials.Add(item);
            _keyChainCombo.Init(false, cloudCreds, false, false, null, sshCredentials, sshCredentials);
            if (!string.IsNullOrEmpty(hint))
                _keyChainCombo.SelectKeyChain(hint);
        }

        /// <summary>
        /// The credentials chosen with OK; null until then.
        /// </summary>
        public KeyChainItem SelectedItem { get; private set; }

        public List<KeyChainItem> NewSharedCredentials
        {
            get { return _newSharedCredentials; }
        }
    }
}
