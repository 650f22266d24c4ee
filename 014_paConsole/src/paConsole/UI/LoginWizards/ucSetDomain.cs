/*
 * Shows a fixed message that the current account is not a domain member and offers only a way out,
 * because the close button and btnContinue both raise ExitClicked. Init puts _defaultText into
 * lblText; until it is called, the label keeps its designer resource text. StartWaiting shows and
 * runs the circular progress control and disables btnContinue, and StopWaiting reverses both, each
 * behind a QueueSafeInvoke guard.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using CalnoRix.General;
using paConsole.UI.WebService.GUI.LogInWizardEx;

namespace paConsole.UI.LoginWizards
{
    public partial class ucSetDomain : UserControl, IWaitForService
    {
        /// <summary>
        /// Joined with Environment.NewLine so the label breaks its lines at these fixed points.
        /// </summary>
        string _defaultText = @"ZalriVio has detected that your current user account is not a domain member." +
                                Environment.NewLine +
                                @"ZalriVio only manages domain-joined machines." +
                                Environment.NewLine +
                                @"Launching the console on a non-domain computer is not supported in this version" +
                                Environment.NewLine +
                                @"of ZalriVio Console";
       
        public ucSetDomain()
        {
            InitializeComponent();
        }

        #region event handlers

        public event EventHandler ExitClicked;

        #endregion

        #region public methods

        public void Init()
        {
            lblText.Text = _defaultText;
        }
        #endregion


        #region event handlers


        private void DispatchExitClicked()
        {
            ExitClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            DispatchExitClicked();
        }

        #endregion

        #region IWaitForService
            
        /// <summary>
        /// The spinner is made visible before it is started; StopWaiting stops it before hiding it
        /// and re-enables btnContinue.
        /// </summary>
        public void StartWaiting()
        {
            // Queue safe calls
            if (sxGeneralHelper.QueueSafeInvoke(this)) { return; }

            //-- Execute code

            waitControl.Visible = true;
            waitControl.IsRunning = true;
            btnContinue.Enabled = false;
        }


        
        public void StopWaiting()
        {
            // Queue safe calls
            if (sxGeneralHelper.QueueSafeInvoke(this)) { return; }

            //-- Execute code

            waitControl.IsRunning = false;
            waitControl.Visible = false;
            btnContinue.Enabled = true;
        }
      

        #endregion

        /// <summary>
        /// Continue does not move the wizard on; it raises the same ExitClicked as the close
        /// button.
        /// </summary>
        private void btnContinue_Click(object sender, EventArgs e)
        {
            DispatchExitClicked();
        }
    }

   
}
