/*
 * Shows a failed configuration import with its error text and lets the user retry, work offline or
 * exit, each reported to the host as an event. The host calls Init with the error, then
 * StartWaiting and StopWaiting around service work to toggle the spinner and the enabled state of
 * child input controls. TryAgain records the last choice: retry sets it true and the offline path
 * sets it false before its event fires.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Win32;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

using CalnoRix;
using CalnoRix.General;
using CalnoRix.Messengers;
using CalnoRix.Controls.Transparent;

using paConsole.UI.Wizards;
using paConsole.UI.WebService.GUI.LogInWizardEx;

namespace paConsole.UI.LoginWizards
{
	public partial class ucConfigurationImportFailed : UserControl, IWaitForService
	{			
		public ucConfigurationImportFailed()
		{
			InitializeComponent();
		}
		
		public bool TryAgain
		{
			get { return _tryAgain; }
			private set { _tryAgain = value; }
		} bool _tryAgain;
		
		public void Init(string errDescription)
		{
			txtError.Text = errDescription;
			txtError.ForeColor = Color.Red;
		}

		#region events

		public void StartWaiting()
		{
			// A true result from the helper ends the call here, without changing the spinner or
			// any control.
			if (sxGeneralHelper.QueueSafeInvoke(this))
				return;

			waitControl.Visible = true;
			waitControl.IsRunning = true;

			SetControlTabStop(btnWorkOffline, false);
			SetControlTabStop(btnRetry, false);
			SetControlTabStop(txtError, false);
		}

		public void StopWaiting()
		{
			if (sxGeneralHelper.QueueSafeInvoke(this))
				return;

			waitControl.IsRunning = false;
			waitControl.Visible = false;

			SetControlTabStop(btnWorkOffline, true);
			SetControlTabStop(btnRetry, true);
			SetControlTabStop(txtError, true);
        }
        
        /// <summary>
        /// Only the children of ctrl are changed, never ctrl itself; children with TabStop false
        /// and TransparentRichTextBox children are skipped.
        /// </summary>
        private void SetControlTabStop(Control ctrl, bool enabled)
        {
	        foreach (Control c in ctrl.Controls)
				if (c.TabStop && c as TransparentRichTextBox == null)
					c.Enabled = enabled;
		}
        
        public event EventHandler ExitClicked;
		void RaiseExitClicked()
		{
			if (ExitClicked != null)
				ExitClicked(this, EventArgs.Empty);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			RaiseExitClicked();
		}
		
		public event EventHandler RetryClicked;
		void RaiseRetryClicked()
		{
			if (RetryClicked != null)
				RetryClicked(this, EventArgs.Empty);
		}

		private void btnRetry_Click(object sender, EventArgs e)
		{
			// Set before raising the event so RetryClicked handlers already read TryAgain as true.
			TryAgain = true;
			RaiseRetryClicked();
		}
		
		public event EventHandler WorkOfflineClicked;
		void RaiseWorkOfflineClicked()
		{
			TryAgain = false;
			if (WorkOfflineClicked != null)
				WorkOfflineClicked(this, EventArgs.Empty);
		}

		private void btnWorkOffline_Click(object sender, EventArgs e)
		{
			RaiseWorkOfflineClicked();
		}
		#endregion
	}
}
