/*
 * Edits the access settings for the Insights portal: two-factor methods, limits on email domain
 * and source IP, and single sign-on. Init loads a clone of the organization's HR permissions into
 * the checkboxes and the two list boxes, and mirrors each list in a dictionary used for duplicate
 * checks. It then disables the editing panels when access management isn't allowed or the
 * configuration server can't be reached. Every user edit goes through SetDirtyStatus, which
 * reports to the shared DirtyManager. Save, called after Init, checks the domain restriction,
 * writes the control state back into the clone and sends it to UpdateHRPermissions, clearing the
 * dirty flag only when that succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using paConsole.UI.Dialogs.DeploymentRules;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using UserManagement.DataContracts.Organization;

namespace paConsole.UI.Dialogs.GalriRa
{
    public partial class ucHRPermissions : UserControl
    {
        private static readonly ILog m_log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Bit flags stored as an int in MFAMethod. Both is Mail | App, so 1 | 16 = 17, and Init
        /// tests each bit separately.
        /// </summary>
        [FlagsAttribute]
        public enum eMfaMethod
        {
            None = 0,
            Mail = 1,
            App = 16,
            Both = 17
        }
        private bool m_bIsDirty;
        /// <summary>
        /// The setter pushes the value to the DirtyManager first, when Init was given one, so the
        /// host sees changes made in this control.
        /// </summary>
        public bool bIsDirty
        {
            get
            {
                return m_bIsDirty;
            }
            private set
            {
                if (m_oDirtyManager != null)
                {
                    m_oDirtyManager.SetIsDirty(value);
                }
                m_bIsDirty = value;
            }
        }
        /// <summary>
        /// Marks the control dirty unless Init is running. Init assigns Checked on several
        /// checkboxes, which fires their CheckedChanged handlers, and without this guard loading
        /// the stored values would look like a user edit.
        /// </summary>
        private void SetDirtyStatus()
        {
            if (!m_bIsInInitializationState)
            {
                this.bIsDirty = true;
            }
        }
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool HideCaret(IntPtr hWnd);
        private DirtyManager m_oDirtyManager;
        private HistoricalReportingPermissions m_oHRPermissions;
        private bool m_bIsInInitializationState;
        /// <summary>
        /// Each suffix maps to itself, so the dictionary works as a set for duplicate lookups. It
        /// uses the default case-sensitive comparer, so "Example.com" and "example.com" count as
        /// different. Save sends the keys.
        /// </summary>
        private Dictionary<string, string> m_allowedSuffixes;
        /// <summary>
        /// Set when the domain restriction is switched on or a domain is added.
        /// IsValidMailSuffixesRestriction checks existing users' domains only when this is true.
        /// </summary>
        private bool m_resetAllowEmailDomainsPermission;
        public ucHRPermissions()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The same self-mapping set as the suffix dictionary, holding addresses, ranges and
        /// subnets exactly as typed.
        /// </summary>
        private Dictionary<string, string> m_allowedIps;

        /// <summary>
        /// Must run before any user edit or call to Save, because it creates both dictionaries and
        /// the permission object. When OrganizationManager returns null, the controls keep their
        /// designer defaults.
        /// </summary>
        public void Init(DirtyManager oDirtyManager,CalnoRix.ZalriVio.Client.paConsoleEngine consoleEngine)
        {
            m_allowedSuffixes = new Dictionary<string, string>();
            m_allowedIps= new Dictionary<string, string>();
            // Raised before any checkbox is assigned so the handlers fired here don't mark the
            // control dirty; it is cleared at the end.
            m_bIsInInitializationState = true;
            m_oDirtyManager = oDirtyManager;
            var hrPermissions = OrganizationManagerAdapter.OrganizationManager.HRPermissions;
            if (hrPermissions != null)
            {
                // Edits go to the result of Clone(), and this control never writes to the object
                // returned by OrganizationManager.
                m_oHRPermissions = hrPermissions.Clone();
                // Example: MFAMethod 17 checks both boxes and 1 checks only email. With 16 the app
                // box is checked, but RestrictMobile then clears it because email is off.
                ckbByEmail.Checked = (m_oHRPermissions.MFAMethod & (int)eMfaMethod.Mail) != 0;
                ckbMobile.Checked = (m_oHRPermissions.MFAMethod & (int)eMfaMethod.App) != 0;
                ckbRestrictBySuffixes.Checked = m_oHRPermissions.IsRestrictedBySuffixes;
                ckbRestrictByIps.Checked = m_oHRPermissions.IsRestrictedByIps;
                this.RestrictMobile();
                // Each list box and its dictionary are filled together, so the duplicate checks in
                // the Add handlers match what is shown.
                foreach (string suffix in m_oHRPermissions.AllowedInviteesSuffixes)
                {
                    listBoxMailSuffixes.Items.Add(suffix);
                    m_allowedSuffixes[suffix] = suffix;
                }
                foreach (string ip in m_oHRPermissions.AllowedIps)
                {
                    listBoxIPs.Items.Add(ip);
                    m_allowedIps[ip] = ip;
                }
                // Called after the lists are filled, to set the enabled and read-only state of the
                // list controls to match the checkboxes. When the domain restriction is on, this
                // also sets the reset flag.
                this.RestrictBySuffixes();
                this.RestrictByIp();
                ckbSSO.Checked = hrPermissions.EnableSingleSignOn;
            }
            // Starts from the security policy result, then is forced to false when configuration
            // can't be reached.
            bool toActivityEmailDomainRelease = SecurityPolicyFactory.Instance.IsAllowManageZalriVioInsightsAccessSettings();

            // In the two modes with configuration online, a disconnected configuration server
            // shows the red banner and blocks editing. In LicenseOffline, editing is blocked
            // without the banner. Other modes keep the policy result.
            if (consoleEngine.LoginMode == UserManagement.DataContracts.OnlineStatus.LicenseOnlineWithConfigurationOnline ||
                consoleEngine.LoginMode == UserManagement.DataContracts.OnlineStatus.LicenseOfflineWithConfigurationOnline)
            {
                if (consoleEngine.ConfigurationAdapter.ConnectionStatus == CalnoRix.Configuration.Communicaton.ConfigurationConnectionStatus.Disconnected)
                {
                    panelDisconnected.Visible = true;
                    toActivityEmailDomainRelease = false;
                }
            }
            else if (consoleEngine.LoginMode == UserManagement.DataContracts.OnlineStatus.LicenseOffline)
            {
                toActivityEmailDomainRelease = false;
            }


            if (!toActivityEmailDomainRelease)
            {
                // Disabling the three group panels disables their child controls, so the loaded
                // values stay visible but can't be edited.
                gpSSO.Enabled = groupPanel2.Enabled = groupPanel1.Enabled = false;
            }

            m_bIsInInitializationState = false;
        }

        private void ckbByEmail_CheckedChanged(object sender, EventArgs e)
        {
            this.RestrictMobile();
        }

        /// <summary>
        /// The app option depends on email. Turning email off unchecks and disables it, so Save
        /// does not send the App bit without Mail.
        /// </summary>
        private void RestrictMobile()
        {
            ckbMobile.Enabled = ckbByEmail.Checked;
            if (!ckbByEmail.Checked)
            {
                ckbMobile.Checked = false;
            }
            this.SetDirtyStatus();
        }

        private void ckbMobile_CheckedChanged(object sender, EventArgs e)
        {
            this.SetDirtyStatus();
        }

        private void ckbRestrictBySuffixes_CheckedChanged(object sender, EventArgs e)
        {
            this.RestrictBySuffixes();
        }

        /// <summary>
        /// Turning the restriction off greys out the list and buttons and empties the entry box.
        /// The listed domains are kept, and Save still sends them.
        /// </summary>
        private void RestrictBySuffixes()
        {
            var isRestrictedBySuffixes = ckbRestrictBySuffixes.Checked;
            btnAddSuffix.Enabled = btnRemoveSuffix.Enabled = listBoxMailSuffixes.Enabled = isRestrictedBySuffixes;
            txtAddDomain.ReadOnly = !isRestrictedBySuffixes;
            if (!isRestrictedBySuffixes)
            {
                txtAddDomain.Clear();
            }
            else
            {
                m_resetAllowEmailDomainsPermission = true;
            }
            this.SetDirtyStatus();
        }

        /// <summary>
        /// Empty text and domains already in the list are ignored without an error. Only a value
        /// that fails IsValidMailSuffix shows the error icon, and txtAddSuffix_TextChanged clears
        /// it on the next keystroke.
        /// </summary>
        private void btnAddSuffix_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(this.txtAddDomain.Text))
            {
                return;
            }
            string value;
            if (m_allowedSuffixes.TryGetValue(this.txtAddDomain.Text, out value))
            {
                return;
            }
            if (!CalnoRix.General.sxCommonRegex.IsValidMailSuffix(this.txtAddDomain.Text))
            {
                errorProvider.SetError(this.txtAddDomain, "Enter a valid DNS domain name in the format example.com");
                return;
            }
            // The text is added exactly as typed, so the list, the dictionary and the saved values
            // all hold the same string.
            listBoxMailSuffixes.Items.Add(this.txtAddDomain.Text);
            m_allowedSuffixes[this.txtAddDomain.Text] = this.txtAddDomain.Text;
            this.txtAddDomain.Clear();
            m_resetAllowEmailDomainsPermission = true;
            this.SetDirtyStatus();
        }

        private void txtAddSuffix_TextChanged(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.txtAddDomain, null);
        }

        /// <summary>
        /// Moves the selected domain back into the entry box so it can be corrected and added
        /// again. Setting Text also clears any error through TextChanged.
        /// </summary>
        private void btnRemoveSuffix_Click(object sender, EventArgs e)
        {
            if (this.listBoxMailSuffixes.SelectedItem == null)
            {
                return;
            }
            string suffix = (string)this.listBoxMailSuffixes.SelectedItem;
            this.txtAddDomain.Text = suffix;
            this.listBoxMailSuffixes.Items.Remove(suffix);
            m_allowedSuffixes.Remove(suffix);

            this.SetDirtyStatus();
        }

        private void ckbRestrictByIps_CheckedChanged(object sender, EventArgs e)
        {
            this.RestrictByIp();
        }

        /// <summary>
        /// Same pattern as RestrictBySuffixes, but it doesn't touch the reset flag. Listed entries
        /// are dropped at save time when this box is off.
        /// </summary>
        private void RestrictByIp()
        {
            var isRestrictedByIps = ckbRestrictByIps.Checked;
            btnAddIp.Enabled = btnRemoveIp.Enabled = listBoxIPs.Enabled = isRestrictedByIps;
            txtAddIp.ReadOnly = !isRestrictedByIps;
            if (!isRestrictedByIps)
            {
                txtAddIp.Clear();
            }
            this.SetDirtyStatus();
        }

        /// <summary>
        /// Accepts a plain address, a range or a subnet. The whole text is first validated as an
        /// address and is split only if that fails. A '-' takes precedence over a '/'.
        /// </summary>
        private void btnAddIP_Click(object sender, EventArgs e)
        {
            string txt = this.txtAddIp.Text;
            
            if (String.IsNullOrEmpty(txt))
            {
                return;
            }
            string value;
            if (m_allowedIps.TryGetValue(txt, out value))
            {
                return;
            }

            bool validationResult = CalnoRix.WebServices.Security.InputValidator.ValidateIPAddress(txt,false);
            if (!validationResult)
            {
                if (txt.Contains('-'))
                {
                    string[] arrRange = txt.Split('-');
                    if (arrRange != null && arrRange.Length == 2)
                    {
                        validationResult = CalnoRix.WebServices.Security.InputValidator.ValidateIPAddress(arrRange[0],false) && 
                                           CalnoRix.WebServices.Security.InputValidator.ValidateIPAddress(arrRange[1],false);
                    }
                }
                else if (txt.Contains('/'))
                {
                    var arrSubnet = txt.Split('/');
                    if (arrSubnet != null && arrSubnet.Length == 2)
                    {
                        validationResult = CalnoRix.WebServices.Security.InputValidator.ValidateIPAddress(arrSubnet[0],false);
                        try
                        {
                            var mask = Convert.ToInt32(arrSubnet[1]);
                            m_log.DebugFormat("User added IP subnet mask with ip {0} and mask {1}",arrSubnet[0],mask);
                        }
                        catch (Exception)
                        {
                           validationResult = false;
                        }
                    }
                }

                if (!validationResult)
                {
                    errorProvider.SetError(this.txtAddIp, "Enter a valid IP address or range in one of the following formats:\r\n10.1.1.0, 10.1.1.1-10.1.1.5, 10.1.1.0/24");
                    return;
                }
            }
            // The accepted text is stored as typed, so the duplicate check compares raw strings.
            listBoxIPs.Items.Add(txt);
            m_allowedIps[txt] = txt;
            this.txtAddIp.Clear();
            this.SetDirtyStatus();
        }

        private void txtAddIP_TextChanged(object sender, EventArgs e)
        {
            this.errorProvider.SetError(this.txtAddIp, null);
        }

        /// <summary>
        /// Like the domain remove handler, this returns the selected entry to the entry box for
        /// editing.
        /// </summary>
        private void btnRemoveIP_Click(object sender, EventArgs e)
        {
            if (this.listBoxIPs.SelectedItem == null)
            {
                return;
            }
            string ipAddress = (string)this.listBoxIPs.SelectedItem;
            this.txtAddIp.Text = ipAddress;
            this.listBoxIPs.Items.Remove(ipAddress);
            m_allowedIps.Remove(ipAddress);

            this.SetDirtyStatus();
        }

        /// <summary>
        /// Returns true without calling the server when nothing changed. Returns false, leaving the
        /// control dirty, when the user declines a validation prompt or the server rejects the
        /// update. Any exception is wrapped with a fixed message.
        /// </summary>
        public bool Save()
        {
            try
            {
                if (!this.bIsDirty)
                {
                    return true;
                }
                // The domain checks run before any field is written, so a refusal here leaves the
                // clone unchanged by this call.
                if (ckbRestrictBySuffixes.Checked)
                {
                    if (listBoxMailSuffixes.Items.Count == 0)
                    {
                        MessageBox.Show("You choose to restrict by email and no mail suffixes were added.\r\nPlease add at least one suffix to the email list.",
                            "Mail suffixes restricted", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    if (!IsValidMailSuffixesRestriction())
                    {
                        return false;
                    }
                }
                // Example: both boxes checked gives Mail | App = 1 | 16 = 17; email alone gives 1.
                eMfaMethod mfa = eMfaMethod.None;
                if (ckbByEmail.Checked)
                {
                    mfa |= eMfaMethod.Mail;
                }
                if (ckbMobile.Checked)
                {
                    mfa |= eMfaMethod.App;
                }
                m_oHRPermissions.MFAMethod = (int)mfa;
                m_oHRPermissions.IsRestrictedBySuffixes = ckbRestrictBySuffixes.Checked;
                m_oHRPermissions.AllowedInviteesSuffixes = m_allowedSuffixes.Keys.ToList();
                // An IP restriction with an empty list is saved as unrestricted, and the stored
                // address list is emptied whenever the restriction isn't in effect.
                m_oHRPermissions.IsRestrictedByIps = ckbRestrictByIps.Checked && m_allowedIps.Count > 0;
                if (m_oHRPermissions.IsRestrictedByIps)
                {
                    m_oHRPermissions.AllowedIps = m_allowedIps.Keys.ToList();
                }
                else
                {
                    m_oHRPermissions.AllowedIps.Clear();
                }
                m_oHRPermissions.EnableSingleSignOn = ckbSSO.Checked;
                // The clone now also carries any member removals made by
                // InformUsersWithAccessPermissionReleased.
                var response = OrganizationManagerAdapter.OrganizationManager.UpdateHRPermissions(m_oHRPermissions);
                var success = CheckResponse(response);
                if (success)
                {
                    this.bIsDirty = false;
                }
                return success;
            }
            catch (Exception exc)
            {
                throw new Exception("Unexpected error from Insights access settings", exc);
            }
        }

        /// <summary>
        /// When the reset flag is set, compares the domains from GetSuffixesOfAllowedUsers against
        /// the list. At the first domain missing from the list, it asks once for confirmation.
        /// Cancel returns false so Save stops; OK removes the affected members and returns true
        /// without checking the rest. With no missing domain, or with the flag unset, it returns
        /// true.
        /// </summary>
        private bool IsValidMailSuffixesRestriction()
        {
            var onlineStatusUsersEmails = OrganizationManagerAdapter.OrganizationManager.GetSuffixesOfAllowedUsers();
            if (m_resetAllowEmailDomainsPermission)
            {
                foreach (var onlineTuple in onlineStatusUsersEmails)
                {
                    string val;
                    if (!m_allowedSuffixes.TryGetValue(onlineTuple.Key, out val))
                    {
                        var dialogResult = DevComponents.DotNetBar.MessageBoxEx.Show("You have chosen to activate the email domain access limitation.\r\nSome of the email domains of the permmited users to login ZalriVio Insights\r\nhaven't included in the email domains list.\r\nBy approving this message, the permission of these users will be removed.\r\nWould you like to proceed?"
                            , "Insights Access Settings"
                            , MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                        
                        if (dialogResult == DialogResult.Cancel)
                        {
                            return false;
                        }
                        InformUsersWithAccessPermissionReleased();
                        return true;
                    }
                }
            }
            return true;
        }


        private void InformUsersWithAccessPermissionReleased()
        {
            var orgUsers = OrganizationManagerAdapter.OrganizationManager.GetOrgMembers();
            foreach (var user in orgUsers)
            {
                var arr = user.Mail.Split('@');
                if (arr.Length > 1)
                {
                    var emailDomain = arr[1];
                    string val = null;
                    if (!m_allowedSuffixes.TryGetValue(emailDomain, out val))
                    {
                        m_oHRPermissions.HistoricalReportingMembers.Remove(user.UserId);
                    }
                }
            }
        }

        /// <summary>
        /// An InvalidArgument error shows the server's own description. Any other failure is
        /// reported as the configuration server being unreachable. Both cases return false, so Save
        /// keeps the dirty flag.
        /// </summary>
        private bool CheckResponse(ZalriVio.WCFConnector.Engines.OperationResponse response)
        {
            var hrPermissions = response.Response;
            if (!response.Success)
            {
                string errorMessage = null;
                if (response.ErrorType == UserManagement.Exceptions.UserManagementErrors.InvalidArgument)
                {
                    errorMessage = response.ErrorDescription;
                }
                else
                {
                    errorMessage = "Your changes could not be committed because your ZalriVio configuration server is currently inaccessible.\r\nPlease try again later.";
                }
                DevComponents.DotNetBar.MessageBoxEx.Show(errorMessage, "Error during update insights access settings",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A read-only entry box passes focus to its restriction checkbox, so the box can't be
        /// entered while the restriction is off.
        /// </summary>
        private void txtAddDomain_Enter(object sender, EventArgs e)
        {
            if (this.txtAddDomain.ReadOnly)
            {
                ckbRestrictBySuffixes.Focus();
            }
        }


        private void txtAddIp_Enter(object sender, EventArgs e)
        {
            if (this.txtAddIp.ReadOnly)
            {
                this.ckbRestrictByIps.Focus();
            }
        }

        /// <summary>
        /// Only marks the change; Save reads the value from the checkbox.
        /// </summary>
        private void ckbSSO_CheckedChanged(object sender, EventArgs e)
        {
            this.SetDirtyStatus();
        }
    }
}
