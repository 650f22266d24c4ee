/*
 * Shows progress while a configuration is published or imported. Init sets the header text and
 * sets the bar back to zero. Each WaitForVersionEventArgs passed to UpdatePublishConfigProgress
 * then moves the bar to its progress value. Clicks on the exit button are passed on to ExitClicked
 * subscribers.
 */
using System;
using System.Windows.Forms;
using static CalnoRix.ZalriVio.Utils;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Events;
using CalnoRix.General;

namespace paConsole.UI.LoginWizards
{
    public partial class ucPublishConfig : UserControl
    {
        /// <summary>
        /// Init(bool) picks between the first two headers. The others can be passed to
        /// Init(string).
        /// </summary>
        public const string HeaderText_ExistingOrg = "Importing Configuration";
        public const string HeaderText_ResetConfig = "Reset Configuration";
        public const string HeaderText_NewOrg = "Creating Organization Configuration";
        public const string HeaderText_Upgrading = "Upgrading Configuration";

        private EventHandler exitClicked;

        public ucPublishConfig()
        {
            InitializeComponent();
        }

        public void Init(bool bResetConfig)
        {
            lblHeaderText.Text = bResetConfig ? HeaderText_ResetConfig : HeaderText_ExistingOrg;
            progressBarX1.Value = 0;
        }

        public void Init(string headerText)
        {
            lblHeaderText.Text = headerText;
            progressBarX1.Value = 0;
        }

        private void UpdateProgress(int progress)
        {
            // When QueueSafeInvoke returns true, the progress value is handed over with the call
            // and the bar is not set on this pass.
            if (this.QueueSafeInvoke(new object[] { progress })) return;

            progressBarX1.Value = progress;
        }

        public event EventHandler ExitClicked
        {
            add { exitClicked += value; }
            remove { exitClicked -= value; }
        }

        private void FireExitClicked()
        {
            // With no subscribers, an exit click has no effect.
            if (exitClicked != null)
                exitClicked(this, EventArgs.Empty);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            FireExitClicked();
        }

        public void UpdatePublishConfigProgress(WaitForVersionEventArgs e)
        {
            UpdateProgress(e.AsyncInfo.Progress);
        }
    }
}
