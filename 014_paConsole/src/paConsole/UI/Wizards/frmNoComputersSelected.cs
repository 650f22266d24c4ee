/*
 * Shows a survey dialog asking why the user is leaving without adding machines, and turns the
 * answers into a NoComputersReasonRequest. The static ShowNoComputersSelectedDialog checks a
 * per-user registry counter, creates the form and calls Init, which shuffles four reasons onto
 * cbReason1–cbReason4; after an OK it reads the request back. Init must run before
 * GetNoComputersReasonRequest because the reason-to-checkbox links exist only after it. Check
 * enables Send as answers change, and a flag set on Alt+F4 makes FormClosing cancel until Send
 * clears it. AddToGetLoginCountForShowNoComputersForm raises the counter that later stops the
 * dialog from appearing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Microsoft.Win32;
using UserManagement.DataContracts;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using static CalnoRix.ZalriVio.Utils;
using libSecureStream;
using paConsole.UI.LoginWizards;
using CalnoRix.General;

namespace paConsole.UI.Wizards
{
    public partial class frmNoComputersSelected : Form
    {
        /// <summary>
        /// Keyed by reason; Init builds five entries and links each one to the checkbox that shows
        /// it.
        /// </summary>
        public Dictionary<ReasonsForNoComputers, NoComputersReasonInfo> ReasonsInfo { get; set; }
        private string _userName;
        /// <summary>
        /// Name of the registry value that holds the counter under ZalriVioKey in
        /// HKEY_CURRENT_USER.
        /// </summary>
        public const string Const_LoginCountForShowNoComputersForm = "LoginCountForShowNoComputersForm";
	    /// <summary>
	    /// Set by Alt+F4 on the form or a reason checkbox; while it is true FormClosing cancels the
	    /// close, and only btnSend_Click resets it.
	    /// </summary>
	    private bool _bCloseFrmClicked = false;
        /// <summary>
        /// Subkey path relative to HKEY_CURRENT_USER, joined with that hive name when it is read or
        /// written through Registry.GetValue and SetValue.
        /// </summary>
        static string ZalriVioKey = string.Format(@"SOFTWARE\CalnoRix\{0}\Console", "ZalriVio");

        public frmNoComputersSelected() {
	        InitializeComponent();
	    }

	    public void Init()
	    {
            // Recreated on every call, so a second Init discards earlier checkbox links.
            ReasonsInfo = new Dictionary<ReasonsForNoComputers, NoComputersReasonInfo>();
            ReasonsInfo[ReasonsForNoComputers.ZalriVioNotForMe] = new NoComputersReasonInfo
            {
                DisplayText = "I just don’t think ZalriVio is for me.",
                ReasonsForNoComputers = ReasonsForNoComputers.ZalriVioNotForMe
            };
            ReasonsInfo[ReasonsForNoComputers.DeployLater] = new NoComputersReasonInfo
            {
                DisplayText = "I will deploy ZalriVio agents at a later time.",
                ReasonsForNoComputers = ReasonsForNoComputers.DeployLater
            };
            ReasonsInfo[ReasonsForNoComputers.ErrorsOnDeployingAgents] = new NoComputersReasonInfo
            {
                DisplayText = "I have encountered errors while deploying ZalriVio agents.",
                ReasonsForNoComputers = ReasonsForNoComputers.ErrorsOnDeployingAgents
            };
            ReasonsInfo[ReasonsForNoComputers.NoAdministrativeRights] = new NoComputersReasonInfo
            {
                DisplayText = "I have no administrative rights on this network.",
                ReasonsForNoComputers = ReasonsForNoComputers.NoAdministrativeRights
            };
            ReasonsInfo[ReasonsForNoComputers.MyOwnReson] = new NoComputersReasonInfo
            {
                DisplayText = "My own reason:",
                ReasonsForNoComputers = ReasonsForNoComputers.MyOwnReson
            };

		    // Sorting by a fresh random key per element yields a random permutation of 0–3, e.g.
		    // {2,0,3,1}; each value is cast to a reason key, so the four fixed reasons appear in
		    // shuffled order.
		    int[] randNums = new[] {0, 1, 2, 3}.OrderBy(x => SecureRandom.RandomNumber()).ToArray();
            // With {2,0,3,1}, the reason cast from 2 goes to cbReason1 with DisplayOrder 0, the
            // one from 0 goes to cbReason2 with DisplayOrder 1, and so on.
            cbReason1.Text = ReasonsInfo[(ReasonsForNoComputers)randNums[0]].DisplayText;
            ReasonsInfo[(ReasonsForNoComputers)randNums[0]].cbReason = cbReason1;
		    ReasonsInfo[(ReasonsForNoComputers)randNums[0]].DisplayOrder = 0;
            cbReason2.Text = ReasonsInfo[(ReasonsForNoComputers)randNums[1]].DisplayText;
            ReasonsInfo[(ReasonsForNoComputers)randNums[1]].cbReason = cbReason2;
		    ReasonsInfo[(ReasonsForNoComputers)randNums[1]].DisplayOrder = 1;
            cbReason3.Text = ReasonsInfo[(ReasonsForNoComputers)randNums[2]].DisplayText;
            ReasonsInfo[(ReasonsForNoComputers)randNums[2]].cbReason = cbReason3;
		    ReasonsInfo[(ReasonsForNoComputers)randNums[2]].DisplayOrder = 2;
            cbReason4.Text = ReasonsInfo[(ReasonsForNoComputers)randNums[3]].DisplayText;
            ReasonsInfo[(ReasonsForNoComputers)randNums[3]].cbReason = cbReason4;
		    ReasonsInfo[(ReasonsForNoComputers)randNums[3]].DisplayOrder = 3;
            // The own-reason entry is left out of the shuffle: it stays on cbMyReason, whose text
            // comes from the designer.
            ReasonsInfo[ReasonsForNoComputers.MyOwnReson].cbReason = cbMyReason;
		    ReasonsInfo[ReasonsForNoComputers.MyOwnReson].DisplayOrder = 4;
	    }

	    public NoComputersReasonRequest GetNoComputersReasonRequest()
	    {
	        // Any failure, including a missing checkbox link when Init has not run, is rethrown
	        // wrapped, with the original as the inner exception.
	        try
	        {
	            var noComputersReasonRequest =
	                new NoComputersReasonRequest
	                {
	                    DRID = FileComment.HashId,
	                    MyOwnReasonText = txtReason.Text
	                };
	            // Email is sent only while the contact box is ticked; otherwise it is an empty
	            // string, even if text remains in txtMail.
	            noComputersReasonRequest.UserEmail = cbMail.Checked ? txtMail.Text : "";
	            // Uses the property, so when no name was set this is the email if the contact box
	            // is ticked, else "Anonymous".
	            noComputersReasonRequest.UserName = UserName;
                noComputersReasonRequest.Reasons = GetReasons();
                noComputersReasonRequest.ReasonsOrder = GetReasonsOrder();
                // Called last so it receives the fully filled request.
                ZalriVioSession.SetOrganizationAndUser(noComputersReasonRequest);
                return noComputersReasonRequest;
            }
            catch (Exception ex)
	        {
	            throw new Exception("Error during GetNoComputersReasonRequest.", ex);
	        }

	    }

	    private string GetReasonsOrder()
	    {
	        string order = "";

	        // Builds one entry per reason in on-screen order, e.g.
	        // "DeployLater;ZalriVioNotForMe;NoAdministrativeRights;ErrorsOnDeployingAgents;MyOwnReson;",
	        // with a trailing separator.
	        foreach (var reasonInfo in ReasonsInfo.Values.OrderBy(x => x.DisplayOrder))
	            order = order + reasonInfo.ReasonsForNoComputers.ToString() + ";";

	        return order;
	    }

	    /// <summary>
	    /// Lists ticked reasons in dictionary enumeration order, not screen order, since
	    /// ReasonsOrder carries the screen order; returns an empty list when nothing is ticked.
	    /// </summary>
	    private List<ReasonsForNoComputers> GetReasons()
	    {
            var re = new List<ReasonsForNoComputers>();
	        foreach (var reasonInfo in ReasonsInfo.Values)
	        {
	            // cbReason is assigned only in Init, so this needs Init to have run.
	            if (reasonInfo.cbReason.Checked)
	            {
	                re.Add(reasonInfo.ReasonsForNoComputers);
	            }
	        }
		
	        return re;
	    }

        /// <summary>
        /// Shows the spinner and disables Send, clears the Alt+F4 flag so FormClosing lets the
        /// close proceed, and closes with OK so the caller of ShowDialog reads the request.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e)
	    {
            StartWaiting();
            _bCloseFrmClicked = false;
            DialogResult = DialogResult.OK;
            Close();
        }
       
        /// <summary>
        /// Returns false when the counter skips the dialog or an exception is traced; returns true
        /// once the dialog has run, even if it closed without OK, in which case the out request
        /// stays null.
        /// </summary>
        public static bool ShowNoComputersSelectedDialog(out NoComputersReasonRequest oNoComputersReasonRequest, string sUserName)
        {
            oNoComputersReasonRequest = null;
            try
            {
                // A stored count of 3 still shows the dialog; 4 or more skips it.
                if (GetLoginCountForShowNoComputersForm() > 3)
                    return false;

                using (var frm = new frmNoComputersSelected())
                {
                    frm.Init();
                    frm.UserName = sUserName;
                    // Without a parent form the dialog is centred on the screen instead of using
                    // the designer's CenterParent.
                    if (frm.ParentForm == null)
                        frm.StartPosition = FormStartPosition.CenterScreen;

                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        oNoComputersReasonRequest = frm.GetNoComputersReasonRequest();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error during set ShowFirstAddComputersDialog. " + sxDebug.GetRecursiveException(e));
                return false;
            }
        }

        public string UserName
        {
            get
            {
                // An explicitly set name wins; an empty or null name falls through to the contact
                // fields.
                if (!string.IsNullOrEmpty(_userName))
                    return _userName;

                return cbMail.Checked ?  txtMail.Text : "Anonymous";
            }
            set
            {
                _userName = value;
            }
        }


        /// <summary>
        /// Returns 0 when the key or value is missing or the read fails; errors are only traced.
        /// </summary>
        private static int GetLoginCountForShowNoComputersForm()
        {
            var loginCountForShowNoComputersForm = 0;
            try
            {
                // The OpenSubKey check covers a missing key, and the default 0 passed to GetValue
                // covers a missing value inside an existing key.
                if (Registry.CurrentUser.OpenSubKey(ZalriVioKey) != null)
                    loginCountForShowNoComputersForm = Convert.ToInt32(Registry.GetValue(@"HKEY_CURRENT_USER\" + ZalriVioKey,
                    Const_LoginCountForShowNoComputersForm, 0));
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error during get GetLoginCountForShowNoComputersForm. " + sxDebug.GetRecursiveException(e));
            }

            return loginCountForShowNoComputersForm;
        }

        public static void AddToGetLoginCountForShowNoComputersForm()
        {
            try
            {
                var loginCountForShowNoComputersForm = GetLoginCountForShowNoComputersForm();
                // Increments only while the stored count is 6 or less, so it caps at 7: 6 becomes
                // 7, and 7 stays 7.
                if (loginCountForShowNoComputersForm <= 6)
                {
                    // Creates the subkey first when it is absent.
                    if (Registry.CurrentUser.OpenSubKey(ZalriVioKey) == null)
                        Registry.CurrentUser.CreateSubKey(ZalriVioKey);

                    Registry.SetValue(@"HKEY_CURRENT_USER\" + ZalriVioKey,
                        Const_LoginCountForShowNoComputersForm, loginCountForShowNoComputersForm + 1);
                }

            }
            catch (Exception e)
            {
                Trace.WriteLine("Error during get AddToGetLoginCountForShowNoComputersForm. " + sxDebug.GetRecursiveException(e));
            }
        }

        private void cbMyReason_CheckedChanged(object sender, EventArgs e)
        {
            txtReason.Enabled = cbMyReason.Checked;
            Check();
        }

        private void cbMail_CheckedChanged(object sender, EventArgs e)
        {
            txtMail.Enabled = cbMail.Checked;
            Check();
        }

        /// <summary>
        /// Also wired to TextChanged of txtReason and txtMail, so typing re-evaluates Send.
        /// </summary>
        private void cbReason_CheckedChanged(object sender, EventArgs e)
        {
            Check();
        }

        /// <summary>
        /// Send is enabled if any of cbReason1–cbReason4 is ticked, or My own reason is ticked with
        /// non-empty text, or the contact box is ticked with a non-empty email; e.g. only cbMail
        /// ticked with an empty txtMail leaves it disabled.
        /// </summary>
        private void Check()
        {
            if ( (cbReason3.Checked || cbReason4.Checked ||
                 ( (cbMyReason.Checked &&  !string.IsNullOrEmpty(txtReason.Text) ) ||
                   (cbReason1.Checked || cbReason2.Checked ||
                   ( cbMail.Checked && !string.IsNullOrEmpty(txtMail.Text)))))) 
                btnSend.Enabled = true;
            else
                btnSend.Enabled = false;
        }

        public void StartWaiting()
        {
            // If QueueSafeInvoke returns true, the rest of this call is skipped.
            if (this.QueueSafeInvoke())
                return;

            waitControl.Visible = true;
            waitControl.IsRunning = true;
            btnSend.Enabled = false;
        }

        /// <summary>
        /// Reverses StartWaiting and re-enables Send without consulting Check's rules.
        /// </summary>
        public void StopWaiting()
        {
            if (this.QueueSafeInvoke())
                return;

            waitControl.IsRunning = false;
            waitControl.Visible = false;
            btnSend.Enabled = true;
        }

        /// <summary>
        /// Handles KeyDown of the form and of the reason checkboxes; only Alt+F4 sets the flag.
        /// </summary>
        private void txtMail_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F4 && e.Alt)
            {
                _bCloseFrmClicked = true;
            }
        }

        private void frmNoComputersSelected_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_bCloseFrmClicked)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Enter acts as a Send click only while Send is enabled, so the same Check rules apply.
        /// </summary>
        private void frmNoComputersSelected_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (btnSend.Enabled && e.KeyChar == (char)Keys.Enter)
            {
                btnSend_Click(this, EventArgs.Empty);
            }
        }
    }
}
