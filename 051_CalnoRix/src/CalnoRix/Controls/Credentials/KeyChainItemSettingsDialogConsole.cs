using System;
using System.Drawing;
using System.Windows.Forms;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Credentials;
using CalnoRix.Security;

namespace CalnoRix.Controls.Credentials
{
    /// <summary>
    /// The console's dialog for a new or an edited key chain item: a friendly name and the
    /// account (user, domain, password), or for cloud credentials the access key and secret.
    /// </summary>
    public class KeyChainItemSettingsDialogConsole : Form
    {
        private readonly TextBox txtFriendlyName = new TextBox();
        private readonly TextBox txtUserName = new TextBox();
        private readonly TextBox txtDomain = new TextBox();
        private readonly TextBox txtPassword = new TextBox { UseSystemPasswordChar = true };
        private readonly CheckBox chkLocalComputer = new CheckBox { Text = "Local computer account", AutoSize = true };
        private readonly CheckBox chkShared = new CheckBox { Text = "Shared credentials", AutoSize = true };
        private readonly CheckBox chkSSH = new CheckBox { Text = "SSH credentials", AutoSize = true };
        private readonly ucCloudCreds cloudCreds = new ucCloudCreds { Dock = DockStyle.Fill };
        private readonly LinkLabel lnkReadMore = new LinkLabel { Text = "Read more", AutoSize = true };
        private readonly ErrorProvider errorProvider = new ErrorProvider();
        private readonly System.Collections.Generic.List<Control> accountControls = new System.Collections.Generic.List<Control>();
        private KeyChainItem _item;
        private bool _isCloud;
        private bool _allowLocalComputerAccounts = true;

        public KeyChainItemSettingsDialogConsole()
        {
            this.Text = "Credentials";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = this.MaximizeBox = false;
            this.ClientSize = new Size(420, 260);

            TableLayoutPanel fields = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow(fields, "Friendly name:", txtFriendlyName);
            accountControls.AddRange(AddRow(fields, "User name:", txtUserName));
            accountControls.AddRange(AddRow(fields, "Domain:", txtDomain));
            accountControls.AddRange(AddRow(fields, "Password:", txtPassword));
            accountControls.Add(chkLocalComputer);
            fields.Controls.Add(chkLocalComputer, 1, 4);
            fields.Controls.Add(chkShared, 1, 5);
            fields.Controls.Add(chkSSH, 1, 6);
            fields.Controls.Add(lnkReadMore, 1, 7);

            Button btnOk = new Button { Text = "OK" };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;

            this.cloudCreds.Visible = false;
            this.cloudCreds.Dock = DockStyle.Bottom;
            this.Controls.Add(fields);
            this.Controls.Add(this.cloudCreds);
            this.Controls.Add(buttons);

            btnOk.Click += (s, e) =>
            {
                if (ValidateEntry())
                {
                    this.DialogResult = DialogResult.OK;
                }
            };
            chkLocalComputer.CheckedChanged += (s, e) =>
            {
                txtDomain.Enabled = !chkLocalComputer.Checked;
                if (chkLocalComputer.Checked)
                {
                    txtDomain.Text = ".";
                }
            };
            chkSSH.CheckedChanged += (s, e) => txtDomain.Enabled = !chkSSH.Checked && !chkLocalComputer.Checked;
            lnkReadMore.LinkClicked += (s, e) => LinkReadMoreClicked?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> LinkReadMoreClicked;

        /// <summary>
        /// Whether a local computer account (domain ".") may be chosen.
        /// </summary>
        public bool AllowLocalComputerAccounts
        {
            get { return _allowLocalComputerAccounts; }
            set
            {
                _allowLocalComputerAccounts = value;
                chkLocalComputer.Visible = value && !_isCloud;
            }
        }

        public void Init(KeyChainItem item, bool isCloud, bool readOnly, bool isSSH)
        {
            Init(item, readOnly, null, isCloud, item != null && item.IsShared, isSSH);
        }

        /// <summary>
        /// Opens the dialog on an item (null for a new one). siteId, when given, is the site a new
        /// item belongs to.
        /// </summary>
        public void Init(KeyChainItem item, bool readOnly, string siteId, bool isCloud, bool allowSharedCredentials, bool allowSSH)
        {
            _item = item;
            _isCloud = isCloud || (item != null && item.IsCloud);
            SiteId = siteId ?? item?.SiteId;

            chkShared.Visible = allowSharedCredentials;
            chkSSH.Visible = allowSSH && !_isCloud;
            cloudCreds.Visible = _isCloud;
            foreach (Control control in accountControls)
            {
                control.Visible = !_isCloud && (control != chkLocalComputer || AllowLocalComputerAccounts);
            }

            if (item != null)
            {
                txtFriendlyName.Text = item.FriendlyName;
                chkShared.Checked = item.IsShared;
                chkSSH.Checked = item.IsSSH;
                if (_isCloud)
                {
                    cloudCreds.InitializeCredentials(item, true);
                }
                else
                {
                    txtUserName.Text = item.UserName;
                    txtDomain.Text = item.UserDomain;
                    chkLocalComputer.Checked = item.UserDomain == ".";
                }
            }

            foreach (Control control in new Control[] { txtFriendlyName, txtUserName, txtDomain, txtPassword, chkLocalComputer, chkShared, chkSSH, cloudCreds })
            {
                control.Enabled = !readOnly && control.Enabled;
            }
        }

        public string SiteId { get; private set; }

        public void SetLocalComputerSelected()
        {
            chkLocalComputer.Checked = true;
        }

        /// <summary>
        /// The item as entered: an edited item keeps its key, and an empty password keeps the
        /// stored one.
        /// </summary>
        public KeyChainItem GetKeyChainItem()
        {
            IsxCredential creds;
            if (_isCloud)
            {
                cloudCreds.TryGetCreds(out creds);
            }
            else
            {
                creds = new sxCredentials { UserName = txtUserName.Text.Trim(), UserDomain = chkSSH.Checked ? string.Empty : txtDomain.Text.Trim() };
                if (txtPassword.Text.Length == 0 && _item != null)
                {
                    creds.SetPassword(_item.getClearTextPassword());
                }
                else
                {
                    creds.SetPassword(txtPassword.Text);
                }
            }

            return new KeyChainItem
            {
                Key = _item?.Key ?? Guid.NewGuid().ToString(),
                FriendlyName = string.IsNullOrWhiteSpace(txtFriendlyName.Text) ? null : txtFriendlyName.Text.Trim(),
                Creds = creds,
                IsCloud = _isCloud,
                CloudCredentialType = _isCloud ? cloudCreds.GetCloudCredentialType() : default(KeyChainCloudCredentialType),
                IsShared = chkShared.Checked,
                IsSSH = !_isCloud && chkSSH.Checked,
                MonitorId = _item?.MonitorId,
                SiteId = SiteId,
                SiteName = _item?.SiteName,
                TimeStamp = DateTime.UtcNow.Ticks
            };
        }

        private bool ValidateEntry()
        {
            errorProvider.Clear();
            if (_isCloud)
            {
                IsxCredential creds;
                return cloudCreds.TryGetCreds(out creds);
            }

            if (txtUserName.Text.Trim().Length == 0)
            {
                errorProvider.SetError(txtUserName, "Enter a user name");
                return false;
            }

            if (!chkSSH.Checked && txtDomain.Text.Trim().Length == 0)
            {
                errorProvider.SetError(txtDomain, "Enter a domain");
                return false;
            }

            if (txtDomain.Text.Trim() == "." && !AllowLocalComputerAccounts)
            {
                errorProvider.SetError(txtDomain, "Local computer accounts are not allowed here");
                return false;
            }

            if (txtPassword.Text.Length == 0 && _item == null)
            {
                errorProvider.SetError(txtPassword, "Enter a password");
                return false;
            }

            return true;
        }

        private static Control[] AddRow(TableLayoutPanel fields, string caption, Control field)
        {
            int row = fields.RowCount++;
            Label label = new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left };
            field.Dock = DockStyle.Fill;
            fields.Controls.Add(label, 0, row);
            fields.Controls.Add(field, 1, row);
            return new Control[] { label, field };
        }
    }
}
