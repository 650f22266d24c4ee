/*
 * Edits a notification follow-up action for an incident trigger: who receives it, an optional
 * re-send policy, and a schedule. Init stores the incident type, configuration, engine and
 * TriggerAction, then loads the action's stored properties into the user picker, the re-send
 * controls and the scheduler. The caller then uses ValidatePropertises and GetAction; GetAction
 * writes the control state back into the same TriggerAction it was given and returns it. Re-send
 * controls apply only when IsScheduled is false, which is the case for ComputerDown and stress
 * incident types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Incidents;
using UserManagement.DataContracts.ServiceUser;
using System.Xml.Serialization;
using DevComponents.DotNetBar;
using ZalriVio.Common.Enums;
using TimeUnits = ZalriVio.Common.Enums.TimeUnits;
using paConsole.UI.IncidentTriggers.IncidentsTriggersScheduler;

namespace paConsole.UI.IncidentTriggers.AddEditTrigger.FollowupActions
{
	public partial class ucFollwupNotification : UserControl
	{
		/// <summary>
		/// The action being edited. GetAction changes and returns this same instance.
		/// </summary>
		private TriggerAction m_action;

		private PublicConfiguration m_publicConfiguration;
		private eIncidentType _incidentType;
        paConsoleEngine engine;

        public ucFollwupNotification()
        {
            InitializeComponent();
        }

        /// <summary>
        /// False only for ComputerDown and stress incident types. Any other type counts as
        /// scheduled, which hides the re-send controls and leaves ResendBehavior untouched in
        /// GetAction.
        /// </summary>
        private bool IsScheduled
        {
            get { return _incidentType != eIncidentType.ComputerDown && !IncidentsSchema.IsStressIncident(_incidentType); }
        }

        /// <summary>
        /// The fields must be assigned before InitAction runs, because the helpers it calls read
        /// the engine, configuration and incident type.
        /// </summary>
        public void Init(eIncidentType incidentType, TriggerAction action, PublicConfiguration publicConfig,paConsoleEngine engine)
		{
            m_publicConfiguration = publicConfig;
            _incidentType = incidentType;
            this.engine = engine;

            this.m_action = action;
            InitAction();
            // When the action is not null, InitAction has already run ResendTabInit and
            // SchedulerInit, so they run a second time here. ResendTabInit clears the unit list
            // before refilling it, so the entries are not duplicated.
            ResendTabInit();
            SchedulerInit();
        }

        private void InitAction()
        {
            if (m_action == null)
                return;

            InitializeUsersSelectionControl();

            ResendTabInit();
            SchedulerInit();
        }

        private void InitializeUsersSelectionControl()
        {
            m_ucOrganizationUsersSelections1.Init(engine, true);

            TriggerActionProperty property;
            // If the NotificationTo property is missing, the picker starts with no users
            // preselected.
            if (m_action == null || !m_action.Properties.TryGetValue("NotificationTo", out property))
                return;

            // Recipients are stored as one ';'-joined string of user IDs, so "a;b" becomes
            // ["a","b"]. GetAction writes back in the same format.
            string[] ids = property.Value.Split(';');
            m_ucOrganizationUsersSelections1.SelectUsers(ids);
        }

        private void SchedulerInit()
        {
            TriggerActionProperty property;
            // If no ScheduleID is stored, the scheduler is initialized with an empty ID.
            string guid = string.Empty;
            if (m_action.Properties.TryGetValue("ScheduleID", out property))
            {
                guid = property.Value;
            }

            ucScheduler1.Init(guid, m_publicConfiguration, engine);
        }

        private void ResendTabInit()
        {
            if (IsScheduled)
            {
                DisableResendTab();
                return;
            }

            // The unit list is rebuilt from the TimeUnits enum. The first enum value is selected
            // as the default, and a stored interval can replace it below.
            Array timeUnits = Enum.GetValues(typeof(TimeUnits));
            cbxTimeUnits.Items.Clear();
            foreach (TimeUnits timeUnit in timeUnits)
            {
                cbxTimeUnits.Items.Add(timeUnit); 
            }
            cbxTimeUnits.SelectedIndex = 0;

            // A non-null ResendBehavior means re-sending is on. Setting Checked here also raises
            // cbxResend_CheckedChanged.
            if (m_action.ResendBehavior != null)
            {
                cbxResend.Checked = true;
                GetIntervalTimeUnitsAndValue(m_action.ResendBehavior.Interval);
                numericUpDownMaxResend.Value = Convert.ToDecimal(m_action.ResendBehavior.MaxRepettions);
                EnableResendTab(true);
            }
            else
            {
                EnableResendTab(false);
            }
        }

        private void GetIntervalTimeUnitsAndValue(TimeSpan interval)
        {

            // Picks the largest unit that gives a whole number. For example, 2 days shows as 2
            // Days; 90 minutes (1.5 hours) shows as 90 Minutes; 90 seconds (1.5 minutes) shows as
            // 90 Seconds. GetResendIntervalTimeSpan turns the value and unit back into the same
            // TimeSpan.
            if (interval.TotalDays >= 1 && interval.TotalDays % 1 == 0)
            {
                cbxTimeUnits.SelectedItem = TimeUnits.Days;
                numericUpDownResendValue.Value = Convert.ToDecimal(interval.TotalDays);
            }
            else if (interval.TotalHours >= 1 && interval.TotalHours % 1 == 0)
            {
                cbxTimeUnits.SelectedItem = TimeUnits.Hours;
                numericUpDownResendValue.Value = Convert.ToDecimal(interval.TotalHours);
            }
            else if (interval.TotalMinutes >= 1 && interval.TotalMinutes % 1 == 0)
            {
                cbxTimeUnits.SelectedItem = TimeUnits.Minutes;
                numericUpDownResendValue.Value = Convert.ToDecimal(interval.TotalMinutes);
            }
            else
            {
                cbxTimeUnits.SelectedItem = TimeUnits.Seconds;
                numericUpDownResendValue.Value = Convert.ToDecimal(interval.TotalSeconds);
            }
        }

        private void DisableResendTab()
        {

            // Only the re-send controls are hidden; the recipient picker, the schedule label and
            // the scheduler stay visible.
            cbxResend.Visible = lblTimes.Visible = lblUpTo.Visible = numericUpDownMaxResend.Visible = cbxTimeUnits.Visible = numericUpDownResendValue.Visible = false;
        }

        public TriggerAction GetAction()
        {
            TriggerActionProperty userIDs = new TriggerActionProperty();

            userIDs.Name = "NotificationTo";

            var resultedUsers = m_ucOrganizationUsersSelections1.Users;
            var Ids = new List<string>();
            // The keys of the picker's Users collection are taken as the user IDs.
            foreach (var resultedUser in resultedUsers.Keys)
            {
                Ids.Add(resultedUser.ToString());
            }

            userIDs.Value = string.Join(";", Ids.ToArray());

            // Indexing by GetKey replaces any earlier NotificationTo entry instead of adding a
            // second one.
            m_action.Properties[userIDs.GetKey()] = userIDs;

            if (!IsScheduled)
            {
                if (cbxResend.Checked)
                {
                    m_action.ResendBehavior = new TriggerActionResendBehavior();

                    // The spinner value is converted to int and scaled by the selected unit, so 3
                    // with Hours gives a three-hour interval.
                    m_action.ResendBehavior.Interval = GetResendIntervalTimeSpan(Convert.ToInt32(numericUpDownResendValue.Value));
                    m_action.ResendBehavior.MaxRepettions = Convert.ToInt32(numericUpDownMaxResend.Value);
                }
                else
                {
                    // A null ResendBehavior is how ResendTabInit later reads re-sending as off.
                    m_action.ResendBehavior = null;
                }
            }

            TriggerActionProperty property = new TriggerActionProperty();
            property.Name = "ScheduleID";
            // The schedule ID is written for every incident type, whether or not re-sending
            // applies.
            property.Value = ucScheduler1.ScheduleValue.ID;
            m_action.Properties[property.GetKey()] = property;

            return m_action;
        }

        private TimeSpan GetResendIntervalTimeSpan(int value)
        {
            // SelectedItem holds the TimeUnits values added in ResendTabInit, so the cast matches
            // them. Any unit not listed falls back to seconds.
            switch ((TimeUnits)cbxTimeUnits.SelectedItem)
            {
                case TimeUnits.Seconds:
                    return TimeSpan.FromSeconds(value);
                case TimeUnits.Minutes:
                    return TimeSpan.FromMinutes(value);
                case TimeUnits.Hours:
                    return TimeSpan.FromHours(value);
                case TimeUnits.Days:
                    return TimeSpan.FromDays(value);
                default:
                    return TimeSpan.FromSeconds(value);
                
            }
        }

        private void AddUserToLv(ListView lvUsers, UserMonitorInfo userMonitorInfo)
        {
            // The item's Name is the user name, so it can be found by key in the ListView. The Tag
            // keeps the full UserMonitorInfo.
            ListViewItem item = new ListViewItem(userMonitorInfo.UserName, 0);
            item.Name = userMonitorInfo.UserName;
            item.Tag = userMonitorInfo;
            lvUsers.Items.Add(item);
        }

        private void cbxResend_CheckedChanged(object sender, EventArgs e)
        {
            EnableResendTab(cbxResend.Checked);
        }

        private void EnableResendTab(bool enabled)
        {
            // cbxResend itself stays enabled, so the user can always switch re-sending back on.
            numericUpDownResendValue.Enabled = cbxTimeUnits.Enabled = numericUpDownMaxResend.Enabled = enabled;
        }

        public bool ValidatePropertises()
        {
            // The device warning is shown on every validation call, before the recipient check and
            // whatever its result.
            CheckAndWarnIfNoUsableDevicesFound();

            if (m_ucOrganizationUsersSelections1.SelectionCount <= 0)
            {
                SetError(m_ucOrganizationUsersSelections1, "Must select a recipient/s");
                return false;
            }
            // An empty error text clears an error icon left by an earlier failed validation.
            SetError(m_ucOrganizationUsersSelections1, string.Empty);
            return true;
        }

        private void CheckAndWarnIfNoUsableDevicesFound()
        {
            if (!OrganizationManagerAdapter.OrganizationManager.IsNotificationEnable)
            {
				MessageBoxEx.Show("None of the ZalriVio Users have activated their devices.\r\nPush notifications will not be sent until users will activate their devices.",
					"Members Validation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void SetError(Control control, string errorText)
        {
            this.errorProvider1.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
            errorProvider1.SetError(control, errorText);
        }
    }
}
