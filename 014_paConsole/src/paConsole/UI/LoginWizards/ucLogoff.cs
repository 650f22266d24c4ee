/*
 * Sign-out screen that shows a spinner while the host runs service work and reports the close
 * button as ExitClicked. StartWaiting and StopWaiting only show or hide the spinner, and Init
 * takes no data and does nothing.
 */
using System;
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
	public partial class ucLogoff : UserControl, IWaitForService
	{			
		public ucLogoff()
		{
			InitializeComponent();
		}

		public void Init()
		{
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

		#region log in service related functions

		public void StartWaiting()
		{
			// A true result from the helper ends the call here, leaving the spinner unchanged.
			if (sxGeneralHelper.QueueSafeInvoke(this))
				return;

			waitControl.Visible = true;
			waitControl.IsRunning = true;
		}

		public void StopWaiting()
		{
			if (sxGeneralHelper.QueueSafeInvoke(this))
				return;

			waitControl.IsRunning = false;
			waitControl.Visible = false;
        }

		#endregion
	}
}
