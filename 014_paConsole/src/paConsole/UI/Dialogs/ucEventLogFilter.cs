/*
 * Shows the agent's event-log collection settings as three check boxes, for error, warning and
 * audit-failure events. Init fetches the settings component from ServiceDirector and copies its
 * three flags into the boxes. Any later change to a box raises the dirty flag, which is passed on
 * to the DirtyManager once Init has stored it. Callers read the current choices through the three
 * bSend properties, and SetAsClean clears the flag.
 */
using System;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Common;

namespace paConsole.UI.Dialogs
{
    public partial class ucEventLogFilter : System.Windows.Forms.UserControl
    {
        private static System.Drawing.Image s_imgError;
        private static System.Drawing.Image s_imgWarning;
        private static System.Drawing.Image s_imgAuditFailure;

        IAgentEventLogSettingsComponent m_oAgentEventLogSettingsComponent;
        DirtyManager m_oDirtyManager;
        private bool m_bIsDirty = false;
        public ucEventLogFilter()
        {
            InitializeComponent();
        }

        static ucEventLogFilter()
        {
            s_imgError = global::paConsole.UI.Properties.Resources.Deny2_16;
            s_imgWarning = global::paConsole.UI.Properties.Resources.events_warnings_16;
            s_imgAuditFailure = global::paConsole.UI.Properties.Resources.Winnet_16;
        }

        public bool IsDirty
        {
            get
            {
                return m_bIsDirty;
            }
            private set
            {
                // The manager stays null until Init stores it, so changes to the flag before then
                // stay local to this control.
                if (m_oDirtyManager != null)
                {
                    this.m_oDirtyManager.SetIsDirty(value);
                }
                m_bIsDirty = value;
            }
        }

        /// <summary>
        /// Reads the live check state, so the value includes edits that have not been saved, not
        /// only the stored settings.
        /// </summary>
        public bool bSendErrorEvents { get { return ckbError.Checked; } }

        public bool bSendWarningEvents { get { return ckbWarnings.Checked; } }

        public bool bSendAuditFailureEvents { get { return ckbAuditFailure.Checked; } }

        public void Init(DirtyManager oDirtyManager)
        {
            m_oAgentEventLogSettingsComponent = ServiceDirector.GetService<IAgentEventLogSettingsComponent>();
            AgentEventLogSettingsModel settings = m_oAgentEventLogSettingsComponent.Object;
            ckbError.Checked = settings.SendErrorEvents;
            ckbWarnings.Checked = settings.SendWarningEvents;
            ckbAuditFailure.Checked = settings.SendAuditFailureEvents;

            // The Checked assignments above can fire Dirty_Changed. Resetting the flag here,
            // before the manager is stored, keeps the loaded values from counting as an edit and
            // keeps a first-time manager from being told.
            IsDirty = false;
            this.m_oDirtyManager = oDirtyManager;
        }

        private void picError_Click(object sender, EventArgs e)
        {

        }

        private void Dirty_Changed(object sender, EventArgs e)
        {
            // Every check box's CheckedChanged is wired here, so toggling a box back to its loaded
            // value still leaves the control dirty.
            IsDirty = true;
        }

        internal void SetAsClean()
        {
            IsDirty = false;
        }
    }
}
