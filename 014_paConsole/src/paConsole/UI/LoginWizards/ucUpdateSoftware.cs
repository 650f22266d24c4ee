/*
 * Asks the user whether to install a newer version, and reports the answer. Init fills the labels
 * from a LoginStateObject: a must-upgrade state gets stronger wording, picked by the previous
 * wizard page; otherwise the upgrade is offered as optional. Yes and No raise UpdateSoftwareResult
 * with true or false, and the exit button raises ExitClicked. StartWaiting and StopWaiting show a
 * spinner and lock or unlock the choices around a wait.
 */
using System;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Login;
using static CalnoRix.ZalriVio.Utils;
using paConsole.UI.WebService.GUI.LogInWizardEx;
using CalnoRix.General;

namespace paConsole.UI.LoginWizards
{
	/// <summary>
	/// Carries the user's choice: true after Yes, false after No.
	/// </summary>
	public class UpdateSoftwareEventArgs : EventArgs
	{
		bool m_updateSoftware;

		public UpdateSoftwareEventArgs()
		{ }  

		public bool UpdateSoftware
		{
			get { return m_updateSoftware; }
			set { m_updateSoftware = value; }
		}

	}

    public partial class ucUpdateSoftware : UserControl, IWaitForService
    {
		#region Members
		/// <summary>
		/// Set by Init. The release-notes link does nothing while this is null or empty.
		/// </summary>
		private string releaseNotesPath;
		private EventHandler exitClicked;
		private EventHandler<UpdateSoftwareEventArgs> updateSoftwareResult;
		#endregion Members

		public ucUpdateSoftware()
		{
			InitializeComponent();
		}

        private string _upperTextMustUpgrade = "A newer version of ZalriVio is available for download";
		private string _upperTextAvilableForUpgrade ="A new version is available";

		/// <summary>
		/// Shown for a forced upgrade when the previous page was Login.
		/// </summary>
		private string _midTextMustUpgradeNotOrgAdmin = "Your current version of ZalriVio is obsolete and can no longer be used. \r\n" +
                                                        "Would you like to upgrade now? \r\n"+
                                                        "Click Yes to update ZalriVio automatically. \r\n"+
                                                        "Click No to postpone the update. The application will then exit. ";
		/// <summary>
		/// Shown for a forced upgrade reached from any page other than Login.
		/// </summary>
		private string _midTextMustUpgrade =         "The selected organization required the newer version. \r\n" +
													 "Would you like to upgrade now? \r\n" +
													 "Click Yes to update ZalriVio automatically. \r\n" +
													 "Click No to postpone the update and select another organization.";
		private string _midTextAvilableForUpgrade =  "Would you like to upgrade your version now? ";

		public void Init(LoginStateObject loginState)
		{
			bool bMustUpgrade = loginState.MustUpgrade;
			// oNewVersionInfo is read with no null check, so it must be set before Init is called.
			releaseNotesPath = loginState.oNewVersionInfo.ReleaseNotes;

			if (bMustUpgrade)
			{
				this.lblUpper.Text = _upperTextMustUpgrade;

				// Example: MustUpgrade true and ePreviousPage Login gives the "obsolete,
				// application will then exit" wording. MustUpgrade true from another page gives
				// the "select another organization" wording.
				if (loginState.ePreviousPage == LoginStateObject.eWizardPageReturn.Login)
					lblDown.Text = _midTextMustUpgradeNotOrgAdmin;
				else
					lblDown.Text = _midTextMustUpgrade;
			}
			else
			{
				this.lblUpper.Text = _upperTextAvilableForUpgrade;
				this.lblDown.Text = _midTextAvilableForUpgrade;
			}

			// The current version comes from Utils.Version; the new version string is shown as
			// given.
			lblCurrentVersion.Text = CalnoRix.ZalriVio.Utils.Version.ToString();
			lblNewVersion.Text = loginState.oNewVersionInfo.NewVersion;
		}

		public event EventHandler ExitClicked
		{
			add { exitClicked += value; }
			remove { exitClicked -= value; }
		}

		public event EventHandler<UpdateSoftwareEventArgs> UpdateSoftwareResult
		{
			add { updateSoftwareResult += value; }
			remove { updateSoftwareResult -= value; }
		}

		private void FireExitClicked()
		{
			if (exitClicked != null)
				exitClicked(this, EventArgs.Empty);
		}

		public void StartWaiting()
		{
			// The UI changes only when QueueSafeInvoke returns false. Yes, No and the
			// release-notes link are disabled so no second answer can be given during the wait.
			if (!(this.QueueSafeInvoke(new object[] { })))
			{
				waitControl.Visible = true;
				waitControl.IsRunning = true;
				btnYes.Enabled = false;
				btnNo.Enabled = false;
				lblReleaseNotes.Enabled = false;
			}
		}

		public void StopWaiting()
		{
			if (!(this.QueueSafeInvoke(new object[] { })))
			{
				// Reverses each change made by StartWaiting, so the two calls should be paired.
				waitControl.IsRunning = false;
				waitControl.Visible = false;
				lblReleaseNotes.Enabled = true;
				btnYes.Enabled = true;
				btnNo.Enabled = true;
			}
		}
	
		private void btnExit_Click(object sender, EventArgs e)
		{
			FireExitClicked();
		}

		private void btnYes_Click(object sender, EventArgs e)
		{
			FireUpdateSoftwareResult(true);
		}

		private void btnNo_Click(object sender, EventArgs e)
		{
			FireUpdateSoftwareResult(false);
		}

		/// <summary>
		/// Public, so it can also be raised outside the button handlers. With no subscribers
		/// nothing happens.
		/// </summary>
		public void FireUpdateSoftwareResult(bool update)
		{
			if (updateSoftwareResult != null)
				updateSoftwareResult(this, new UpdateSoftwareEventArgs() { UpdateSoftware = update });
		}

		private void lblReleaseNotes_Click(object sender, EventArgs e)
		{
			// An empty or missing path is ignored rather than passed to LinksManager.
			if (!string.IsNullOrEmpty(releaseNotesPath))
				LinksManager.OpenLink(releaseNotesPath);
		}
	}
}
