/*
 * Edits the computer-down part of an incident trigger: the Reason bit flags, through three reason
 * check boxes and an any-of-the-above box, and the minimum duration, through the embedded duration
 * control. Init must be called first; it stores the trigger item, creates the settings object if
 * it is absent, and loads the duration and the check boxes while a flag keeps the change handlers
 * from writing back. After that, user clicks on the check boxes rewrite Reason at once, but the
 * duration is copied back only when SyncTriggerMDTValue is called.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Incidents;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger
{
    public partial class ucComputerDown : UserControl
    {
        private readonly static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set only while Init runs, so boxes checked during loading do not edit Reason.
        /// </summary>
        private bool duringInit = false;

        private IncidentTriggerManageItem m_triggerItem;

        public ucComputerDown()
        {
            InitializeComponent();
        }

        public void Init(IncidentTriggerManageItem TriggerItem)
        {
            try
            {
                duringInit = true;

                m_triggerItem = TriggerItem;

                // Must come before the duration init, which reads TriggerMDT from the settings
                // object and would fail if that object were null.
                SetDefaultPropertyObjectIfNeeded();

                ucDuration1.Init(m_triggerItem.ConfigElement.ComputerDownProperties.TriggerMDT, "Minimum duration:", cbxAny.Left, 0);

                InitSettings();
            }

            finally
            {
                // Reset in finally, so an exception during loading does not leave every handler
                // muted.
                duringInit = false;
            }
        }

        /// <summary>
        /// The duration control keeps its own value, so callers must call this to copy it into the
        /// settings before saving. It does nothing before Init.
        /// </summary>
        public void SyncTriggerMDTValue()
        {
            if (m_triggerItem != null)
            {
                m_triggerItem.ConfigElement.ComputerDownProperties.TriggerMDT = ucDuration1.TriggerMDT;
            }
        }

        public void RePositionControls()
        {
            ucDuration1.RePositionControls();
        }

        private void SetDefaultPropertyObjectIfNeeded()
        {
            ComputerDownSettings prop = m_triggerItem.ConfigElement.ComputerDownProperties;

            if (prop == null)
            {
                m_triggerItem.ConfigElement.ComputerDownProperties = new ComputerDownSettings();
            }
        }

        private void InitSettings()
        {
            try
            {
                // Boxes are only checked here, never cleared, and cbxAny is left untouched. For
                // example, a Reason holding the AgentGoingDown and MachineShutingDown bits checks
                // those two boxes and leaves the unreachable box unchecked.
                if ((m_triggerItem.ConfigElement.ComputerDownProperties.Reason & (int)eComputerDownFlags.AgentGoingDown) != 0)
                {
                    cbxAgentGoingDown.Checked = true;
                }

                if ((m_triggerItem.ConfigElement.ComputerDownProperties.Reason & (int)eComputerDownFlags.ConnectionDissmised) != 0)
                {
                    cbxConnectionDissmised.Checked = true;
                }

                if ((m_triggerItem.ConfigElement.ComputerDownProperties.Reason & (int)eComputerDownFlags.MachineShutingDown) != 0)
                {
                    cbxShutDown.Checked = true;
                }
            }
            catch (Exception exc)
            {
                // The error is logged and swallowed, so any box whose test comes after the failure
                // stays unchecked.
                logger.Error(exc);
            }
        }

        private void cbx_All_CheckedChangedEx(object sender, CheckBoxXChangeEventArgs e)
        {
            // Skips loading and changes reported as made by code, so only user clicks change
            // Reason.
            if (duringInit || e.EventSource == DevComponents.DotNetBar.eEventSource.Code)
            {
                return;
            }

            // Reason gets all three flags whether cbxAny was just checked or unchecked. Checking
            // it clears and locks the three boxes, and unchecking it ticks and unlocks them, so
            // both states mean every reason.
            SetAllConditionsFlag();

            this.cbxAgentGoingDown.Checked = this.cbxConnectionDissmised.Checked = this.cbxShutDown.Checked =
                    !this.cbxAny.Checked;

            this.cbxShutDown.Enabled = this.cbxConnectionDissmised.Enabled = this.cbxAgentGoingDown.Enabled = !this.cbxAny.Checked;
        }

        private void SetAllConditionsFlag()
        {
            m_triggerItem.ConfigElement.ComputerDownProperties.Reason = Convert.ToInt32(eComputerDownFlags.AgentGoingDown
                                                                                        | eComputerDownFlags.MachineShutingDown
                                                                                        | eComputerDownFlags.ConnectionDissmised);
        }

        private void cbxConnectionDissmised_CheckedChangedEx(object sender, CheckBoxXChangeEventArgs e)
        {
            SetConditionFlagAccordingCheckBox(e, eComputerDownFlags.ConnectionDissmised, this.cbxConnectionDissmised);
        }

        private void cbxAgentGoingDown_CheckedChangedEx(object sender, CheckBoxXChangeEventArgs e)
        {
            SetConditionFlagAccordingCheckBox(e, eComputerDownFlags.AgentGoingDown, this.cbxAgentGoingDown);
        }
        private void cbxShutDown_CheckedChangedEx(object sender, CheckBoxXChangeEventArgs e)
        {
            SetConditionFlagAccordingCheckBox(e, eComputerDownFlags.MachineShutingDown, this.cbxShutDown);
        }

        private void SetConditionFlagAccordingCheckBox(CheckBoxXChangeEventArgs e, eComputerDownFlags ComputerDownAttribute, CheckBoxX cbxComputerDownAttribute)
        {
            if (duringInit || e.EventSource == DevComponents.DotNetBar.eEventSource.Code)
            {
                return;
            }

            // The helper gets the current flags, this box's flag and its new state, and its result
            // replaces Reason.
            eComputerDownFlags newAttributes = ComputerDownFlagsHelper.GetChangedConfigurationFlag(
                                                  (eComputerDownFlags)m_triggerItem.ConfigElement.ComputerDownProperties.Reason,
                                                  ComputerDownAttribute,
                                                  cbxComputerDownAttribute.Checked);

            m_triggerItem.ConfigElement.ComputerDownProperties.Reason = Convert.ToInt32(newAttributes);
            SetAllCheckBox();
        }

        private void SetAllCheckBox()
        {
            // When the user clears the last reason box, the control falls back to
            // any-of-the-above: the boxes are locked, cbxAny is checked and all flags are set, so
            // clearing every box leaves all flags set rather than none.
            if (!cbxAgentGoingDown.Checked && !cbxConnectionDissmised.Checked && !cbxShutDown.Checked)
            {
                this.cbxAgentGoingDown.Enabled = this.cbxConnectionDissmised.Enabled = this.cbxShutDown.Enabled = false;
                this.cbxAny.Checked = true;
                SetAllConditionsFlag();
            }
        }
    }
}
