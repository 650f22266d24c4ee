/*
 * Edits the schedule part of an incident trigger. Init fills defaults into the trigger's
 * ScheduleTriggerSettings, sets the start picker, puts a child control for the schedule type into
 * mainPanel, then fills and selects the record-type and schedule-type combo boxes. Event handlers
 * write user changes back into the same shared settings object, while _isInitializing stops the
 * start-time and schedule handlers from writing during Init. InputValidate and
 * InitializeProperties read the combo selection and the first control in mainPanel, so they need
 * Init to have run.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using log4net;
using CalnoRix.ZalriVio.Incidents;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using System.ComponentModel.DataAnnotations;
using CalnoRix.ZalriVio.Client.Incidents;
using System.Reflection;

namespace paConsole.UI.IncidentTriggers.ScheduledTriggersUI
{
    public partial class ucScheduleTrigger : UserControl
    {
        private readonly string UnsupportedMessage = "Supported only on machines running agent version 8.8 onwards.";

        public ucScheduleTrigger()
        {
            InitializeComponent();
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Bound to cbxScheduleType; the record-type handler removes or re-adds the Hourly entry,
        /// so the offered schedule types depend on the chosen record type.
        /// </summary>
        private BindingList<SchedulerTypeDisplayItem> _schedulerOptions;
        private IncidentTriggerManageItem _triggerItem = null;
        private bool _isEditMode = false;
        private bool _isInitializing = false;
        /// <summary>
        /// Passed to the hourly and daily child controls; true only for a new trigger with
        /// useDefaultInterval, and set to true again whenever the user commits a new schedule type.
        /// </summary>
        private bool _isDefaultInterval = false;

        private const string _apiRestrictedVersion = "8.8";

        public void Init(IncidentTriggerManageItem triggerItem, bool isEditMode = false, bool useDefaultInterval = true)
        {
            try
            {
                _schedulerOptions = GetScheduleOptions();
                _isInitializing = true;
                // In edit mode this is always false, whatever useDefaultInterval says, so stored
                // intervals are not replaced by defaults.
                _isDefaultInterval = useDefaultInterval && !isEditMode;
                _triggerItem = triggerItem;
                _isEditMode = isEditMode;

                // A trigger with no schedule settings starts as a one-time schedule, which leaves
                // mainPanel empty.
                if (_triggerItem.ConfigElement.TriggerScheduleSettings == null)
                {
                    _triggerItem.ConfigElement.TriggerScheduleSettings = new ScheduleTriggerSettings() { ScheduleType = (int)SchedulerType.OneTime };
                }

                if (string.IsNullOrEmpty(_triggerItem.ConfigElement.TableName))
                {
                    _triggerItem.ConfigElement.TableName = "Folders";
                }

                ScheduleTriggerSettings triggerScheduleSettings = _triggerItem.ConfigElement.TriggerScheduleSettings;

                InitStartDate(triggerScheduleSettings);

                // The child control is built from the stored settings before the combo boxes are
                // filled.
                ProceedSetupZalriViodate(triggerScheduleSettings);

                // This binds the schedule combo before the record type is selected, because
                // selecting a record type raises cbxRecordType_SelectedIndexChanged, which reads
                // cbxScheduleType.SelectedItem.
                InitEntitySupportedCbx();

                IntitiateScheduleCbx();

            }
            catch (Exception ex)
            {
                // Failures are only logged, so the control may be left partly set up; the finally
                // block still clears the flag.
                log.Error(ex);
            }
            finally
            {
                _isInitializing = false;
            }
        }

        /// <summary>
        /// Lists every SchedulerType except None, labelled by its DescriptionAttribute or, without
        /// one, the enum name, and sorted by enum value.
        /// </summary>
        private static BindingList<SchedulerTypeDisplayItem> GetScheduleOptions()
        {
            return new BindingList<SchedulerTypeDisplayItem>(
                Enum.GetValues(typeof(SchedulerType))
                    .Cast<SchedulerType>()
                    .Where(x => x != SchedulerType.None)
                    .Select(x => new SchedulerTypeDisplayItem()
                    {
                        Description = (x.GetType().GetField(x.ToString()).GetCustomAttribute(typeof(DescriptionAttribute)) as DescriptionAttribute)?.Description ?? x.ToString(),
                        Value = x
                    }).OrderBy(x => x.Value).ToList());

        }

        /// <summary>
        /// One-time schedules are always valid; other types defer to the child control if it
        /// implements IScheduleUserControl, else count as valid. Any exception, such as Controls[0]
        /// on an empty panel, is logged and gives false.
        /// </summary>
        public bool InputValidate(ScheduleTriggerSettings settings)
        {
            try
            {
                var scheduleSelected = (SchedulerTypeDisplayItem)cbxScheduleType.SelectedItem;
                if (scheduleSelected.Value == SchedulerType.OneTime)
                    return true;

                var schedulerControl = mainPanel.Controls[0] as IScheduleUserControl;

                if (schedulerControl != null)
                    return schedulerControl.InputValid(settings);

                return true;
            }
            catch (Exception ex)
            {
                log.Error($"InputValidate - {ex}");
                return false;
            }

        }

        /// <summary>
        /// The start time is copied before the type check, so one-time schedules get it too; other
        /// types let the child control fill its own fields.
        /// </summary>
        public bool InitializeProperties(ScheduleTriggerSettings settings)
        {
            try
            {
                settings.StartTime = startTimePicker.Value;
                var scheduleSelected = (SchedulerTypeDisplayItem)cbxScheduleType.SelectedItem;

                if (scheduleSelected.Value == SchedulerType.OneTime)
                    return true;

                var schedulerControl = mainPanel.Controls[0] as IScheduleUserControl;

                schedulerControl?.FillSettingsFields(settings);

                return true;
            }
            catch (Exception ex)
            {
                log.Error($"InputValidate - {ex}");
                return false;
            }

        }

        /// <summary>
        /// DateTime.MinValue marks an unset start; DateTime.Today is already midnight, so adding
        /// one day gives the start of the next day.
        /// </summary>
        private void InitStartDate(ScheduleTriggerSettings sts)
        {
            if (sts.StartTime.Equals(DateTime.MinValue))
            {
                var defaultTriggerTime = DateTime.Today.AddDays(1);

                var timeToInit = new DateTime(defaultTriggerTime.Year, defaultTriggerTime.Month, defaultTriggerTime.Day, 0, 0, 0);

                startTimePicker.Value = timeToInit;
            }
            else
            {
                startTimePicker.Value = sts.StartTime;
            }

            // Written back because startTimePicker_ValueChanged is ignored during Init, so this
            // keeps the settings equal to what the picker shows.
            sts.StartTime = startTimePicker.Value;
        }

        private void InitEntitySupportedCbx()
        {
            cbxRecordType.Items.Clear();

            var entityCollection = IncidentsEntitiesCollection.Current;

            // The set of record types offered depends on whether an existing trigger is being
            // edited.
            foreach (var item in entityCollection.GetSupportedEntityTypesForTriggers(_isEditMode))
            {
                cbxRecordType.Items.Add(item);
            }

            cbxRecordType.DisplayMember = nameof(InternalEntityType.ViewString);

            // Record type and schedule type are both locked when editing.
            cbxRecordType.Enabled = !_isEditMode;

            this.ProceedAgentCheck();
        }

        private void ProceedAgentCheck()
        {
            // Items.Clear is not allowed while a DataSource is set, so the binding is removed
            // first and then restored.
            cbxScheduleType.DataSource = null;

            cbxScheduleType.Items.Clear();

            cbxScheduleType.DataSource = _schedulerOptions;
            cbxScheduleType.DisplayMember = "Description";
            cbxScheduleType.ValueMember = "Value";

            cbxScheduleType.Enabled = !_isEditMode;

            return;
        }

        /// <summary>
        /// Selects the stored record type, falling back to Folder for a type not in the dictionary.
        /// </summary>
        private void IntitiateScheduleCbx()
        {
            var entityCollection = IncidentsEntitiesCollection.Current;

            if (_triggerItem.ConfigElement.TriggerScheduleSettings == null)
            {
                _triggerItem.ConfigElement.TriggerScheduleSettings = new ScheduleTriggerSettings();
            }

            var selectedEntityType = (eEntityType)_triggerItem.ConfigElement.TriggerScheduleSettings.TriggerRecordType;

            // This assignment raises cbxRecordType_SelectedIndexChanged, which is not guarded by
            // _isInitializing, so it updates the record type, table name and schedule options
            // during Init.
            cbxRecordType.SelectedItem = entityCollection.EntitiesDictionary.TryGetValue(selectedEntityType, out var entityValue)
                ? entityValue
                : entityCollection.EntitiesDictionary[eEntityType.Folder];

            PreserveScheduleCbx();
        }

        /// <summary>
        /// Selects the stored schedule type in the combo, treating None as Daily; if no item
        /// matches, for example Hourly after it was removed for Process, the current selection
        /// stays.
        /// </summary>
        private void PreserveScheduleCbx()
        {
            var SchedulerTypeDisplayItems = cbxScheduleType.Items;

            var selectedSchedulerType = _triggerItem.ConfigElement.TriggerScheduleSettings.ConvertScheduleTypeToEnum(_triggerItem.ConfigElement);


            if (selectedSchedulerType == SchedulerType.None)
            {
                selectedSchedulerType = SchedulerType.Daily;
            }

            SchedulerTypeDisplayItem item = null;

            foreach (var scheduler in SchedulerTypeDisplayItems)
            {
                if (((SchedulerTypeDisplayItem)scheduler).Value == selectedSchedulerType)
                {
                    item = (SchedulerTypeDisplayItem)scheduler;
                    break;
                }
            }

            if (item != null)
            {
                cbxScheduleType.SelectedItem = item;
            }

        }

        /// <summary>
        /// SelectionChangeCommitted is raised by user choices, not by code setting the selection,
        /// so programmatic rebinding does not rebuild the child control here.
        /// </summary>
        private void cbxScheduleType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (_isInitializing) return;

            // A schedule type picked by the user gets default intervals in the new child control.
            _isDefaultInterval = true;

            var selectedSchedulerType = ((SchedulerTypeDisplayItem)cbxScheduleType.SelectedItem).Value;

            if (_triggerItem.ConfigElement.TriggerScheduleSettings == null)
            {
                _triggerItem.ConfigElement.TriggerScheduleSettings = new ScheduleTriggerSettings();
            }

            if (selectedSchedulerType == SchedulerType.None)
            {
                selectedSchedulerType = SchedulerType.Daily;
            }

            _triggerItem.ConfigElement.TriggerScheduleSettings.ScheduleType = (int)selectedSchedulerType;

            ProceedSetupZalriViodate(_triggerItem.ConfigElement.TriggerScheduleSettings);
        }

        /// <summary>
        /// Replaces the child control with one for the settings' type; one-time leaves the panel
        /// empty and an unmatched type gets the daily control. Each child receives the settings
        /// object itself.
        /// </summary>
        private void ProceedSetupZalriViodate(ScheduleTriggerSettings schedulerTypeUserControl)
        {
            mainPanel.Controls.Clear();

            switch (schedulerTypeUserControl.ConvertScheduleTypeToEnum(_triggerItem.ConfigElement))
            {
                case SchedulerType.Hourly:
                    mainPanel.Controls.Add(new ucHourlyScheduleTrigger(schedulerTypeUserControl, _isDefaultInterval));
                    break;
                case SchedulerType.Weekly:
                    mainPanel.Controls.Add(new ucWeeklyScheduleTrigger(schedulerTypeUserControl));
                    break;
                case SchedulerType.Daily:
                    mainPanel.Controls.Add(new ucDailyScheduledTrigger(schedulerTypeUserControl, _isDefaultInterval));
                    break;
                case SchedulerType.Monthly:
                    mainPanel.Controls.Add(new ucMonthlyScheduleTrigger(schedulerTypeUserControl));
                    break;
                case SchedulerType.OneTime:
                    break;
                default:
                    mainPanel.Controls.Add(new ucDailyScheduledTrigger(schedulerTypeUserControl, _isDefaultInterval));
                    break;
            }
        }

        private void startTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // Ignored during Init; InitStartDate writes the start time itself.
            if (_isInitializing) return;

            _triggerItem.ConfigElement.TriggerScheduleSettings.StartTime = startTimePicker.Value;
        }

        /// <summary>
        /// An empty string hides the info icon; any other text shows it with that text as its
        /// tooltip.
        /// </summary>
        private void UpdateVersionWarnning(string content)
        {
            if (content is string && content == string.Empty)
            {
                pbInfo1.Visible = false;

                return;
            }

            pbInfo1.Visible = true;

            toolTip.SetToolTip(pbInfo1, content);
        }

        /// <summary>
        /// Stores the chosen record type and its table name, and keeps the Hourly option only for
        /// record types other than Process.
        /// </summary>
        private void cbxRecordType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedType = (InternalEntityType)cbxRecordType.SelectedItem;

            UpdateVersionWarnning(string.Empty);

            var selectedEntityType = selectedType.EntityType;

            _triggerItem.ConfigElement.TriggerScheduleSettings.TriggerRecordType = (long)selectedEntityType;

            var selectedScheduler = ((SchedulerTypeDisplayItem)cbxScheduleType.SelectedItem).Value;

            if (selectedEntityType == eEntityType.Process)
            {
                var hourlySchedulerOption = this.GetHourlyScheduleOption();

                if (hourlySchedulerOption != null)
                {
                    this._schedulerOptions.Remove(hourlySchedulerOption);
                }

                // If Hourly was selected for Process, the panel is cleared, the first remaining
                // option is selected, and the settings are switched to one-time before the child
                // control is rebuilt.
                if (selectedScheduler == SchedulerType.Hourly)
                {
                    mainPanel.Controls.Clear();

                    cbxScheduleType.DataSource = _schedulerOptions;

                    cbxScheduleType.SelectedIndex = 0;

                    _triggerItem.ConfigElement.TriggerScheduleSettings.ScheduleType = (int)SchedulerType.OneTime;

                    ProceedSetupZalriViodate(_triggerItem.ConfigElement.TriggerScheduleSettings);
                }
            }

            if (selectedEntityType != eEntityType.Process && GetHourlyScheduleOption() == null)
            {
                // Hourly is re-added with the label "Per Minute", then the list is rebuilt in enum
                // order and rebound, so the field always refers to the list the combo shows.
                _schedulerOptions.Add(new SchedulerTypeDisplayItem { Description = "Per Minute", Value = SchedulerType.Hourly });

                _schedulerOptions = new BindingList<SchedulerTypeDisplayItem>(_schedulerOptions.OrderBy(x => x.Value).ToList());

                cbxScheduleType.DataSource = _schedulerOptions;
            }

            var entityTableName = IncidentsEntitiesCollection.Current.GetTableNameByEntityType(selectedEntityType);

            _triggerItem.ConfigElement.ChangeTableName(entityTableName);
        }

        /// <summary>
        /// Returns the last Hourly entry in the options, or null when there is none.
        /// </summary>
        private SchedulerTypeDisplayItem GetHourlyScheduleOption()
        {
            SchedulerTypeDisplayItem option = null;
            foreach (var scheduler in _schedulerOptions)
            {
                if (scheduler.Value.Equals(SchedulerType.Hourly))
                {
                    option = scheduler;
                }
            }
            return option;
        }
    }
}
