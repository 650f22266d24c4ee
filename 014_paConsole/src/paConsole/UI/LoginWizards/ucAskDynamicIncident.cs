/*
 * Login wizard page that asks whether to keep the default triggers. It shows a checkbox that
 * starts checked, a read-more link, an exit button and a busy indicator. Clicking Continue raises
 * KeepDefaultTriggersDecision with the checkbox state, and clicking exit raises ExitClicked; the
 * host decides what happens next. StartWaiting and StopWaiting switch the page between its busy
 * and ready states.
 */
using paConsole.UI.Wizards;
using System;
using System.Windows.Forms;
using CalnoRix.General;
using paConsole.UI.WebService.GUI.LogInWizardEx;
using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// The responsibility of this control is to ask 
    /// the user about his decision to keep the default triggers.
    /// </summary>
    public partial class ucAskDynamicIncident : UserControl, IWaitForService
    {
        #region .ctor
        public ucAskDynamicIncident()
        {
            InitializeComponent();
        }
        #endregion

        #region Events

        public event EventHandler<KeepDefaultTriggersEventArgs> KeepDefaultTriggersDecision;

        /// <summary>
        /// Raises the event only when there is a subscriber; the argument copies the checkbox state
        /// at click time.
        /// </summary>
        private void OnKeepDefaultTriggersDecision(bool keepDefaultTriggers)
        {
            if (KeepDefaultTriggersDecision != null)
            {
                KeepDefaultTriggersDecision(this, new KeepDefaultTriggersEventArgs
                {
                    KeepDefaultTriggers = keepDefaultTriggers
                });
            }
        }

        /// <summary>
        /// Occurs when user click the exit button
        /// </summary>
        public event EventHandler ExitClicked;
        #endregion //EVENTS

        #region Methods

        /// <summary>
        /// Invokes if user click the exit button
        /// </summary>
        private void OnExitClicked()
        {
            if (ExitClicked != null)
                ExitClicked(this, EventArgs.Empty);
        }
        #endregion //METHODS

        #region IWaitForService Members

        /// <summary>
        /// Returns at once when QueueSafeInvoke reports true. Otherwise it shows and runs the
        /// spinner and disables Continue, so the decision cannot be sent again while busy.
        /// </summary>
        public void StartWaiting()
        {
            if (this.QueueSafeInvoke())
            {
                return;
            }
            this.waitControl.Visible = true;
            this.waitControl.IsRunning = true;
            this.btnContinue.Enabled = false;

        }

        /// <summary>
        /// Reverses StartWaiting with the same QueueSafeInvoke check, re-enabling Continue.
        /// </summary>
        public void StopWaiting()
        {
            if (this.QueueSafeInvoke())
            {
                return;
            }
            this.waitControl.IsRunning = false;
            this.waitControl.Visible = false;
            this.btnContinue.Enabled = true;
        }
        #endregion

        #region Event Handlers

        private void btnExit_Click(object sender, System.EventArgs e)
        {
            this.OnExitClicked();
        }

        /// <summary>
        /// Wired to btnContinue in the designer.
        /// </summary>
        private void btnOptions_Click(object sender, System.EventArgs e)
        {
            OnKeepDefaultTriggersDecision(cbWantThisFeature.Checked);
        }

        private void lblReadMore_Click(object sender, EventArgs e)
        {
            // Opens the link registered under WelcomeReadMoreKey through LinksManager.
            LinksManager.OpenURLByKey(LinksManager.WelcomeReadMoreKey);
        }
        #endregion
    }
}
