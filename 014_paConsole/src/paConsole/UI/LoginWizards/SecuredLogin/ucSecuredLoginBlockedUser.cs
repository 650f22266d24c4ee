/*
 * Shows a screen telling the user they lack the role to upgrade, and turns its clicks into events
 * for the hosting wizard. The close and cancel buttons both raise ExitClicked, while the back
 * label and its arrow panel raise GoBacToSelectOrgClicked. The two link labels open pages through
 * LinksManager by key.
 */
using System;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.LoginWizards.SecuredLogin
{
    public partial class ucSecuredLoginBlockedUser : UserControl
    {
        public ucSecuredLoginBlockedUser()
        {
            InitializeComponent();
        }

        public event EventHandler ExitClicked;

        public event EventHandler GoBacToSelectOrgClicked;

        private void contactUs_Click(object sender, EventArgs e)
        {
            LinksManager.OpenURLByKey(LinksManager.SubmitATicketViaKb);
        }

        private void KBreferral_Click(object sender, EventArgs e)
        {
            LinksManager.OpenURLByKey(LinksManager.SecuredLoginGuide);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            OnExitClicked();
        }

        private void OnExitClicked()
        {
            // With no handler attached, the click does nothing.
            if (ExitClicked != null)
            {
                ExitClicked(this, EventArgs.Empty);
            }
        }

        private void lblGoBacToSelectOrg_Click(object sender, EventArgs e)
        {
            OnGoBacToSelectOrgClicked();
        }

        private void OnGoBacToSelectOrgClicked()
        {
            if (GoBacToSelectOrgClicked != null)
            {
                GoBacToSelectOrgClicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Cancel ends in the same event as the close button, so hosts handle both in one place.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            OnExitClicked();
        }
    }
}
