/*
 * Shows a license-not-found panel whose buttons only raise OnRetryClick or OnExitClick for the
 * host to act on. StartWaiting shows a spinning progress dot and disables Retry and Exit, and
 * StopWaiting undoes both.
 */
using System;
using System.Windows.Forms;

namespace paConsole.UI.PrivateCloud
{
    public partial class ucLicenseMissing : UserControl, paConsole.UI.WebService.GUI.LogInWizardEx.IWaitForService
    {
        public ucLicenseMissing()
        {
            // Must run first: it loads lblInfo1.Text from resources, and the next line uses that
            // text as a format string filled with the support email.
            InitializeComponent();
            // Custumize the support link email
            lblInfo1.Text = string.Format(lblInfo1.Text, CalnoRix.ZalriVio.ConsoleEdition.GetSupportLicensingLinkEmail());
        }

        public event EventHandler OnRetryClick;
        public event EventHandler OnExitClick;

        #region ---EventHandlers---

        private void btnRetry_Click(object sender, EventArgs e)
        {
            // With no subscriber the click does nothing.
            if (OnRetryClick != null)
                OnRetryClick(this, EventArgs.Empty);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            if (OnExitClick != null)
                OnExitClick(this, EventArgs.Empty);
        }

        /// <summary>
        /// Wired to the upper close button, so it raises OnExitClick, the same event as Exit.
        /// </summary>
        private void btnMinimize_Click(object sender, EventArgs e)
        {
            if (OnExitClick != null)
                OnExitClick(this, EventArgs.Empty);
        }
        #endregion

        #region ---IWaitForService---

        public void StartWaiting()
        {
            if (CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this)) return;
            {
                waitControl.Visible = true;
                waitControl.IsRunning = true;

                // btnExitUpper stays enabled, so OnExitClick can still be raised during a wait.
                btnExit.Enabled = btnRetry.Enabled = false;
            }
        }


        public void StopWaiting()
        {
            if (CalnoRix.General.sxGeneralHelper.QueueSafeInvoke(this)) return;
            {
                waitControl.Visible = false;
                waitControl.IsRunning = false;

                btnExit.Enabled = btnRetry.Enabled = true;
            }
        }

        #endregion ---IWaitForService---
    }
}
