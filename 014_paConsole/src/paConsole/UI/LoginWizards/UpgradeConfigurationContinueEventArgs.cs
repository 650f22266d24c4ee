/*
 * Carries the cloud-service choice from the upgrade step's Continue click to event subscribers.
 */
using System;

namespace paConsole.UI.LoginWizards
{
	public class UpgradeConfigurationContinueEventArgs : EventArgs
	{
		private bool _UseCloudService;

		public bool UseCloudService
		{
			get
			{
				return this._UseCloudService;
			}
			set
			{
				this._UseCloudService = value;
			}
		}
	}
}
