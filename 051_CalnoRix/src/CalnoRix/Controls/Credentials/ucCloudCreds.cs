/*
 * Lets the user pick a cloud credential type, enter an access key and secret, and turn them into
 * an IsxCredential. The constructor binds the type combo to the KeyChainCloudCredentialType
 * values, with friendlier display text, and selects ServicePrincipal. InitializeCredentials loads
 * an existing KeyChainItem, locks the type and may hide the secret box behind a password button.
 * TryGetCreds clears old errors, validates, then builds the credential. _KeyChainItem and
 * UsePasswordButton are shared state that steer validation and password reuse, so
 * InitializeCredentials must run before TryGetCreds for a stored password to be reused.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Security;
using CalnoRix.Credentials;

namespace CalnoRix.Controls.Credentials
{
    /// <summary>
    /// A control to enter credentials for a cloud provider
    /// </summary>
    public partial class ucCloudCreds : UserControl, IucCreds
    {

        /// <summary>
        /// Set only by InitializeCredentials; when it is non-null, CreateCreds compares its
        /// DisplayPassword with the secret box to decide whether to reuse the stored clear-text
        /// password.
        /// </summary>
        private KeyChainItem _KeyChainItem;

        public ucCloudCreds()
        {
            InitializeComponent();

            // Starts in plain entry mode: toggling with false collapses the button panel and shows
            // the secret box.
            UsePasswordButton = false;
            ToggleUseOfPasswordButton(UsePasswordButton);

            ((ComboBox)cbCredentialType).DataSource = Enum.GetValues(typeof(KeyChainCloudCredentialType));
            ((ComboBox)cbCredentialType).Format += (o, e) =>
            {
                // set the custom text to display
                var item = e.ListItem;
                // Format fires for each list item; enum values without a case keep their default
                // text.
                if (item is KeyChainCloudCredentialType)
                {
                    switch ((KeyChainCloudCredentialType)item)
                    {
                        case KeyChainCloudCredentialType.ServicePrincipal:
                            e.Value = "Service Principal";
                            break;

                        case KeyChainCloudCredentialType.SystemIdManagedIdentity:
                            e.Value = "User-assigned MI";
                            break;
                    }
                }
            };
            ((ComboBox) cbCredentialType).SelectedItem = KeyChainCloudCredentialType.ServicePrincipal;
        }
        
        private string AccessKeyText
        {
            get { return AccessKeyTextbox.Text; }
            set { AccessKeyTextbox.Text = value; }
        }

        private string SecretKeyText
        {
            get { return SecretKeyTextBox.Text; }
            set { SecretKeyTextBox.Text = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // SelectedIndexChanged may fire before the control is shown, so the display is brought
            // in line with the selection again at load.
            if (cbCredentialType.SelectedItem != null)
            {
                UpdateFormDisplay((KeyChainCloudCredentialType)cbCredentialType.SelectedItem);
            }
        }

        /// <summary>
        /// In button mode an empty secret means the user kept the stored one, so the secret is not
        /// required. For example, whitespace returns false and ValidateUserEntry skips the secret
        /// check.
        /// </summary>
        public bool ValidationRequired()
        {
            if (UsePasswordButton)
            {
                return !String.IsNullOrWhiteSpace(SecretKeyText);
            }
            return true;
        }

        private void UpdateFormDisplay(KeyChainCloudCredentialType credentialType)
        {
            // Managed identity takes no secret, so the box is emptied and locked, and any typed
            // text is discarded.
            if (credentialType == KeyChainCloudCredentialType.SystemIdManagedIdentity)
            {
                SecretKeyTextBox.Text = string.Empty;
                SecretKeyTextBox.ReadOnly = true;
                SecretKeyTextBox.BackColor = SystemColors.Control;
                SecretKeyTextBox.DisabledBackColor = SystemColors.Control;
                SecretKeyTextBox.Enabled = false;
            }
            else
            {
                // Re-enabling restores editing and colours but not text cleared by an earlier
                // managed-identity pass.
                SecretKeyTextBox.ReadOnly = false;
                SecretKeyTextBox.Enabled = true;
                SecretKeyTextBox.BackColor = SystemColors.Window;
                SecretKeyTextBox.DisabledBackColor = Color.White;
            }
        }

        public void InitializeCredentials(KeyChainItem keyChainItem, bool usePasswordButton = false)
        {
            AccessKeyText = keyChainItem.UserName;
            _KeyChainItem = keyChainItem;
            
            // A managed identity has no secret to update, so button mode is never offered for it.
            if (keyChainItem.CloudCredentialType == KeyChainCloudCredentialType.SystemIdManagedIdentity)
            {
                usePasswordButton = false;
            }
            
            UsePasswordButton = usePasswordButton;
            ToggleUseOfPasswordButton(UsePasswordButton);

            ((ComboBox) cbCredentialType).SelectedItem = keyChainItem.CloudCredentialType;
            ((ComboBox) cbCredentialType).Enabled = false;

            // Called directly as well as through SelectedIndexChanged, which does not fire when
            // the selected value is unchanged.
            UpdateFormDisplay(keyChainItem.CloudCredentialType);

            // Loaded after the display update so the box is editable; managed identity keeps the
            // box empty.
            if (keyChainItem.CloudCredentialType != KeyChainCloudCredentialType.SystemIdManagedIdentity)
            {
                this.SecretKeyText = keyChainItem.DisplayPassword;
            }

        }

        public bool IsShared { get; set; }
        public bool UsePasswordButton { get; set; }  

        public bool TryGetCreds(out IsxCredential creds)
        {
            ClearErrors();

            // default
            creds = null;
            
            if (ValidateUserEntry())
            {
                // make some creds
                creds = CreateCreds();
                // In button mode, a credential without a password is marked to keep the stored
                // password instead of clearing it.
                if (UsePasswordButton)
                {
                    if (!creds.HasPassword())
                    {
                        creds.KeepOriginalPassword = true;
                    }
                }
                return true;
            }
            return false;
        }

        public KeyChainCloudCredentialType GetCloudCredentialType()
        {
            // Unboxing the selection requires an item to be selected.
            return (KeyChainCloudCredentialType)((ComboBox)this.cbCredentialType).SelectedItem;
        }

        private void ToggleUseOfPasswordButton(bool usePasswordButton)
        {
            // Exactly one panel is collapsed: true shows only the button, and false shows only the
            // secret box.
            splitContainer1.Panel1Collapsed = usePasswordButton;
            splitContainer1.Panel2Collapsed = !usePasswordButton;
        }

        private IsxCredential CreateCreds()
        {
            var creds = new sxCredentials
            {
                UserName = AccessKeyText,
                UserDomain = "."
            };

            // Managed identity still gets a fixed placeholder password so the credential carries
            // one.
            if ((KeyChainCloudCredentialType)cbCredentialType.SelectedItem == KeyChainCloudCredentialType.SystemIdManagedIdentity)
            {
                //Set a dummy value to avoid password validation
                creds.SetPassword("user-assigned-managed-credentials");
            }
            else
            {
                if (_KeyChainItem != null)
                {
                    // Text equal to the displayed password means the user did not edit it. For
                    // example, DisplayPassword "****" with the box still showing "****" sends the
                    // stored clear-text password, not the mask.
                    if (_KeyChainItem.DisplayPassword == SecretKeyText)
                    {
                        // Use the previous clear text password to preserve the state in KeyChainItem.
                        creds.SetPassword(_KeyChainItem.getClearTextPassword());
                        return creds;
                    }
                }
                creds.SetPassword(SecretKeyText);
            }

            return creds;
        }

        private bool ValidateUserEntry()
        {
            // The access key is checked first, and the method returns on the first error, so at
            // most one field is flagged.
            if (string.IsNullOrEmpty(AccessKeyText))
            {
                ShowValidationError(AccessKeyTextbox, "Enter Access Key");
                return false;
            }

            // The secret is required only for types other than managed identity and when
            // ValidationRequired agrees.
            if ((KeyChainCloudCredentialType)cbCredentialType.SelectedItem != KeyChainCloudCredentialType.SystemIdManagedIdentity && ValidationRequired())
            {
                if (string.IsNullOrEmpty(SecretKeyText))
                {
                    ShowValidationError(splitContainer1, "Enter Secret Key");
                    return false;
                }
            }

            return true;
        }

        private void ShowValidationError(Control form, string message)
        {
            // An empty message removes both the highlight and the error icon.
            this.validator1.SetHighlightColor(form, String.IsNullOrEmpty(message)  ? DevComponents.DotNetBar.Validator.eHighlightColor.None : DevComponents.DotNetBar.Validator.eHighlightColor.Red);
            this.errorProvider.SetIconAlignment(form, ErrorIconAlignment.MiddleLeft);
            this.errorProvider.SetError(form, message);
        }
        
        internal void ClearErrors()
        {
            // Resets both fields that ValidateUserEntry can flag.
            ShowValidationError(AccessKeyTextbox, string.Empty);
            ShowValidationError(splitContainer1, string.Empty);
        }

        private void cbCredentialType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var credentialType = (KeyChainCloudCredentialType)cbCredentialType.SelectedItem;
            UpdateFormDisplay(credentialType);
        }

        private void AccessKeyTextbox_TextChanged(object sender, EventArgs e)
        {
        }


        public bool ValidateCredentials(bool isNow)
        {
            return true;
        }

        private void btnPassword_Click(object sender, EventArgs e)
        {
            // Reveals the secret box and hides the button. UsePasswordButton stays true, so
            // whether the secret is required now depends on whether anything was typed.
            ToggleUseOfPasswordButton(false);
        }
    }
}
