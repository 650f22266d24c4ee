/*
 * Shows an out-of-date console notice and raises OnExitClick when either exit button is clicked.
 * Through IWaitForService, callers show a spinning progress indicator and disable the main exit
 * button while they wait, then reverse both.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar;
using CalnoRix.General;
using CalnoRix.ZalriVio;
using paConsole.UI.WebService.GUI.LogInWizardEx;

namespace paConsole.UI.PrivateCloud
{
    public partial class ucApplicationExpired: UserControl, IWaitForService
    {
        public ucApplicationExpired()
        { 
            InitializeComponent();
            // The label's resource text serves as a format string: Utils.Version fills the first
            // placeholder and the support email fills the second.
            information1Lable.Text = string.Format(information1Lable.Text, Utils.Version, ConsoleEdition.GetSupportLinkEmail());
        }

        #region IWaitForService

        public void StopWaiting()
        {
            // When QueueSafeInvoke returns true, this call changes no controls.
            if (sxGeneralHelper.QueueSafeInvoke(this))
            {
                return;
            }

            WaitControl.Visible = false;
            WaitControl.IsRunning = false;
            btnExit.Enabled = true;
        }

        public void StartWaiting()
        {
            if (sxGeneralHelper.QueueSafeInvoke(this))
            {
                return;
            }

            WaitControl.Visible = true;
            WaitControl.IsRunning = true;
            // Only btnExit is disabled, so btnExitUpper can still raise OnExitClick while waiting.
            btnExit.Enabled = false;
        }

        #endregion // IWaitForService

        #region Public Events

        public event EventHandler OnExitClick;

        #endregion // Public Events

        //_______________________________________________________________________________________

        #region Event Handlers

        private void btnExit_Click(object sender, EventArgs e)
        {
            // With no subscriber, a click does nothing.
            if (OnExitClick != null)
            {
                OnExitClick(this, EventArgs.Empty);
            }
        }

        private void btnExitUpper_Click(object sender, EventArgs e)
        {
            if (OnExitClick != null)
            {
                OnExitClick(this, EventArgs.Empty);
            }
        }

        #endregion // Event Handlers
    }
}
