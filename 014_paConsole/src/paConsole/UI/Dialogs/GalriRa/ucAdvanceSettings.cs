/*
 * Wraps an inner advanced-settings control beneath a header panel and forwards most properties and
 * calls to it. One of two init methods must run first: the cluster variant or the plain one. Each
 * stores the UI manager and dirty manager, resets the dirty flag and picks the header description.
 * Save has the inner control save, then persists the private configuration through the UI
 * manager's engine. Change notifications from the inner control are re-raised to this control's
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using paConsole.UI;
using Common;
using System.ComponentModel;
using CalnoRix.ZalriVio.Client;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;

namespace paConsole.UI.Dialogs.GalriRa
{
	public partial class ucAdvanceSettings : UserControl
	{
		#region --- Members---
		private bool m_bIsDirty;
		private DirtyManager mDirtyManager;
		private ZalriVioUIManager muiManager;
		#endregion
		#region --- Properties ---
		/// <summary>
		/// Each assignment is pushed to the dirty manager when one is set, then kept locally, so
		/// with no manager only the local flag changes.
		/// </summary>
		public bool bIsDirty 
		{
			get { return m_bIsDirty; }
			private set 
			{
				if (mDirtyManager != null)
					mDirtyManager.SetIsDirty(value);
				m_bIsDirty = value; 
			} 
		}
		#endregion
		#region --- Functions ---
		public ucAdvanceSettings()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The null-conditional read yields null if the inner control is missing; the other
		/// forwarding members do not guard this way.
		/// </summary>
		public AgentAdvancedSettings AdvancedSettings
		{
			get { return agentAdvancedSettings?.AgentAdvancedSettings; }
		}

		public Func<IEnumerable<ZalriVio.ConfigurationModels.Models.SharedCredentials.SharedCredentialsItemModel>> GetPendingSharedCredentials
		{
			get { return agentAdvancedSettings.GetPendingSharedCredentials; }
			set { agentAdvancedSettings.GetPendingSharedCredentials = value; }
		}

		public Func<IEnumerable<ADConnectionModel>> GetPendingAdConnections
		{
			get { return agentAdvancedSettings.GetPendingAdConnections; }
			set { agentAdvancedSettings.GetPendingAdConnections = value; }
		}

		public bool PendingIsIndependentSiteMode
		{
			get { return agentAdvancedSettings.PendingIsIndependentSiteMode; }
		}

		public void ReevaluateIndependentSitesState()
		{
			agentAdvancedSettings.ReevaluateIndependentSitesState();
		}

		public bool HasChanged
		{
			get { return agentAdvancedSettings.hasChanged; }
		}

		#endregion
		#region --- Events ---
		
		public event EventHandler ChangesOccurredEvent;
		/// <summary>
		/// Re-raises with this control as sender, so subscribers never see the inner control; with
		/// no subscribers it does nothing.
		/// </summary>
		private void ChangesOccured()
		{
			if (ChangesOccurredEvent != null)
				ChangesOccurredEvent(this, EventArgs.Empty);
		}
		#endregion
		/// <summary>
		/// The inner control receives the dirty manager before the flag reset, and the header gets
		/// the cluster (monitor service) description.
		/// </summary>
		public void InitClusterAdvancedSettings(ZalriVioUIManager cuUIManager, DirtyManager dirtyManager, AgentAdvancedSettings agentAdvancedSettings)
		{
			this.muiManager = cuUIManager;
			this.mDirtyManager = dirtyManager;
			this.agentAdvancedSettings.InitClusterAdvancedSettings(muiManager, mDirtyManager, agentAdvancedSettings);
			bIsDirty = false;
			SetLabelDescription(isClusterMode: true);
		}
		/// <summary>
		/// Hides MSP Mode panel on the Settings->Advanced tab
		/// </summary>
		public void HideMspModePanel()
		{
			agentAdvancedSettings.HideMspModePanel();
		}

		private void SetLabelDescription(bool isClusterMode)
		{
			if (isClusterMode)
			{
				this.ucLabelHeader1.Description = "The following settings determine the number of resources consumed by the monitor service.\r\nIt is recommended to consult ZalriVio Support before modifying these settings";
			}
			else
			{
				this.ucLabelHeader1.Description = "The following settings determine the amount of resources consumed by the console executable. It is recommended to consult ZalriVio Support before modifying these settings";
			}
		}

		#region --- Public  ---
		/// <summary>
		/// Sets the console-executable description instead of the cluster one.
		/// </summary>
		public void Init(ZalriVioUIManager cuUIManager, DirtyManager oDirtyManager)
		{
			this.muiManager = cuUIManager;
			agentAdvancedSettings.Init(this.muiManager, mDirtyManager);
			bIsDirty = false;
			mDirtyManager = oDirtyManager;
			SetLabelDescription(isClusterMode: false);
		}
		/// <summary>
		/// The UI manager used here is assigned only by the two init methods, so one of them must
		/// have run first.
		/// </summary>
		public void Save()
		{
			agentAdvancedSettings.Save();
			muiManager.Engine.ConfigurationManager.SavePrivateConfiguration();
			bIsDirty = false;
		}

		/// <summary>
		/// Reads the inner control's own dirty flag, which is kept apart from bIsDirty on this
		/// control.
		/// </summary>
		public bool AdvanceIsDirty { get { return agentAdvancedSettings.bIsDirty; } }
		#endregion
		#region --- Private ---
		private void agentAdvanceSettings_ChangesOccurrEvent(object sender, EventArgs e)
		{
			ChangesOccured();
		}

        #endregion

        public void UpdateAdvancedSettings()
        {
            agentAdvancedSettings.UpdateAdvancedSettings();
        }
    }
}
