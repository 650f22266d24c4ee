using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.ScheduleElements;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Component that maintains the incident-schedule-configs object.
    /// </summary>
    internal class IncidentScheduleConfigsComponent : MultipleObjectsComponent<IncidentScheduleConfigModel>
    {
        /// <summary>
        /// Returned as the display name whenever a schedule cannot be resolved.
        /// </summary>
        private static readonly string UnknownValueString = "<Unknown>";

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="IncidentScheduleConfigsComponent" /> class.
        /// </summary>
        /// <param name="publicConfiguration">Reference to the public configuration maintained by the Core.</param>
        /// <param name="legacyConfigurationAdapter">Adapter fo the legacy configuration.</param>
        /// <param name="coreConfigurationClient">Client for writing Core config objects.</param>
        /// <param name="jsonSerializer">Json serializer.</param>
        public IncidentScheduleConfigsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = "incident-schedule-configs",
                Priority = IndexSequence.MinIndex
            };
        }

        /// <summary>
        /// The earliest Rev this component supports.
        /// </summary>
        public override long MinSupportedRevision => 4;
        #endregion

        #region IConfigurationComponent
        /// <summary>
        /// The model descriptor for the component models.
        /// </summary>
        public override ModelDescriptor ModelDescriptor { get; }

        public override int ConfigurationVersion => IncidentScheduleConfigModel.ConfigurationVersion;
        #endregion

        #region API
        /// <summary>
        /// Gets a value indicating whether the specified schedule ID corresponds to an in-schedule period or not.
        /// </summary>
        /// <param name="scheduleId">The schedule identifier of the schedule.</param>
        /// <returns>
        ///     <c>true</c> if it's in schedule; otherwise, <c>false</c>.
        /// </returns>
        public bool IsInSchedule(string scheduleId)
        {
            // An empty or null ID is treated as not in schedule, unlike an unknown ID, which
            // counts as in schedule below.
            if (string.IsNullOrEmpty(scheduleId))
            {
                return false;
            }

            IncidentSchedule schedule;

            // Core schedule configs take precedence over the alerts factory and the built-in
            // special schedules.
            if (TryGetValue(scheduleId, out var scheduleConfig))
            {
                // The Core model is converted to the legacy form because the schedule evaluation
                // works on the legacy config.
                var legacyModel = new IncidentScheduleConfig();
                legacyModel.FillFromLegacyModel(scheduleConfig);

                schedule = new IncidentSchedule(legacyModel);
            }
            else if (AlertsFactory.Current.TryGetSchedule(scheduleId, out schedule) == false)
            {
                // Check ID of special schedules
                if (string.Compare(IncidentSchedule.AllDays.ID, scheduleId, true) == 0)
                {
                    schedule = IncidentSchedule.AllDays;
                }
                else if (string.Compare(IncidentSchedule.Weekdays.ID, scheduleId, true) == 0)
                {
                    schedule = IncidentSchedule.Weekdays;
                }
                else if (string.Compare(IncidentSchedule.Weekends.ID, scheduleId, true) == 0)
                {
                    schedule = IncidentSchedule.Weekends;
                }
            }

            // A schedule that cannot be found at all is treated as always active, so alerts tied
            // to an unknown ID are not suppressed. The check uses local time.
            return schedule == null || schedule.InSchedule(DateTime.Now);
        }

        /// <summary>
        /// Gets the display name of the specified schedule.
        /// </summary>
        /// <param name="scheduleId">The schedule identifier of the schedule.</param>
        /// <returns>The name of the schedule, if it exists; otherwise, <c>Unknown</c>.</returns>
        public string GetScheduleDisplayName(string scheduleId)
        {
            if (string.IsNullOrEmpty(scheduleId))
            {
                return UnknownValueString;
            }

            // Core configs are checked before the special schedules, so a stored config with a
            // special ID supplies its own name.
            if (TryGetValue(scheduleId, out var scheduleConfig))
            {
                return scheduleConfig.FriendlyName;
            }

            // Check ID of special schedules
            if (string.Compare(IncidentSchedule.AllDays.ID, scheduleId, true) == 0)
            {
                return IncidentSchedule.AllDays.FriendlyName;
            }

            if (string.Compare(IncidentSchedule.Weekdays.ID, scheduleId, true) == 0)
            {
                return IncidentSchedule.Weekdays.FriendlyName;
            }

            if (string.Compare(IncidentSchedule.Weekends.ID, scheduleId, true) == 0)
            {
                return IncidentSchedule.Weekends.FriendlyName;
            }

            // The non-working-hours schedule is named here but is not among the special IDs that
            // the in-schedule check recognises.
            if (string.Compare(IncidentSchedule.NonWorkingHours.ID, scheduleId, true) == 0)
            {
                return IncidentSchedule.NonWorkingHours.FriendlyName;
            }

            return UnknownValueString;
        }

        /// <summary>
        /// Gets the min total hours from all the time ranges of a specified schedule.
        /// </summary>
        /// <param name="scheduleId">The schedule identifier of the schedule.</param>
        /// <returns>The (inclusive) min time (in hours) of the specified schedule.</returns>
        public int GetMinHoursInDay(string scheduleId)
        {
            // Empty IDs, and IDs with no Core config, including the special schedules, give 0
            // hours.
            if (string.IsNullOrEmpty(scheduleId))
            {
                return 0;
            }

            if (TryGetValue(scheduleId, out var scheduleConfig))
            {
                var legacyModel = new IncidentScheduleConfig();
                legacyModel.FillFromLegacyModel(scheduleConfig);

                var schedule = new IncidentSchedule(legacyModel);

                return schedule.GetMinimumSetHourCount();
            }

            return 0;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// The legacy schedule manager holds all schedules, so every direction of sync goes through
        /// this one object.
        /// </summary>
        private Func<PublicConfiguration, ScheduleElementsManager> MapFromConfiguration => p => p.ScheduleManager;

        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<IncidentScheduleConfigModel> changeset)
        {
            var scheduleManager = MapFromConfiguration(PublicConfiguration);

            // Applies only the changeset to the existing keyed collection and reassigns it, so
            // legacy schedules not in the changeset stay as they are.
            scheduleManager.Schedules = ChangesetMerger.ApplyChangesetByKey<KeyedConfigurationCollection<IncidentScheduleConfig>, IncidentScheduleConfig, IncidentScheduleConfigModel>(scheduleManager.Schedules, changeset, (legacyModel, _, coreModel) => legacyModel.FillFromLegacyModel(coreModel));
        }

        protected override IEnumerable<IncidentScheduleConfigModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            var scheduleElementsManager = MapFromConfiguration(publicConfig);

            // Every legacy schedule is converted; the collection keys are not carried over
            // separately.
            return scheduleElementsManager.Schedules.Select(x => x.Value.ToCoreModel());
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // Legacy updates in this category are the ones that trigger a reload of the schedules.
            return new List<string>() { "ScheduleElements" };
        }

        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            var scheduleElementsManager = MapFromConfiguration(publicConfig);

            return new List<object>() { scheduleElementsManager };
        }
        #endregion
    }
}
