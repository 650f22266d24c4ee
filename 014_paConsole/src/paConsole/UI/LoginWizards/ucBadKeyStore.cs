/*
 * Login-wizard panel offering to reset or manage the credential keychain, or to exit. Reset clears
 * the primary keychain and cached AD connections, then opens the keychain dialog; manage only
 * opens the dialog. Both raise FinishResetKeyChain after the modal dialog closes, and exit raises
 * ExitClicked for the host to handle.
 */
using CalnoRix.Core.CalnoRix.WinUI;
using System;
using System.Windows.Forms;

namespace paConsole.UI.LoginWizards
{
    public partial class ucBadKeyStore : System.Windows.Forms.UserControl
    {
        public ucBadKeyStore()
        {
            InitializeComponent();
        }

        public event EventHandler ExitClicked;


        public event EventHandler FinishResetKeyChain;

        private void btnReset_Click(object sender, EventArgs e)
        {
            CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.PrimaryChain.ClearKeyChain();
            CalnoRix.DS.Cache.dsCache.Domains.ClearADConnections();

            showFrmCredentialKeychain();
            FireFromFinishResetKeyChain();

        }

        private void btnManage_Click(object sender, EventArgs e)
        {
            showFrmCredentialKeychain();
            FireFromFinishResetKeyChain();
        }

        private void showFrmCredentialKeychain()
        {
            // Init is called before ShowDialog; using disposes the form afterwards, as a form
            // shown modally is not disposed on close.
            using (ZalriVio.MultiDomainSupport.frmCredentialKeychain fCredenceKeyStore = new ZalriVio.MultiDomainSupport.frmCredentialKeychain())
            {
                fCredenceKeyStore.Init();
                fCredenceKeyStore.ShowDialog();
            }
        }

        private void FireFromFinishResetKeyChain()
        {
            // With no subscribers, nothing is raised.
            if (this.FinishResetKeyChain != null)
            {
                this.FinishResetKeyChain(this, EventArgs.Empty);
            }


        }

        private void FireFromExitClicked()
        {
            if (this.ExitClicked != null)
            {
                this.ExitClicked(this, EventArgs.Empty);
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            FireFromExitClicked();
        }
    }
}
