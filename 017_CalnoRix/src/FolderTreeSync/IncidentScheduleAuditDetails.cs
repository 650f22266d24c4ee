/*
 * Produces the audit settings for incident schedule configurations. The resulting builder config
 * drops the default audit properties, records the schedule's Id and name, and adds a "Day
 * Schedule" detail through a custom appender. The appender passes the old and new per-day schedule
 * dictionaries to a change detector. The detector uses CompareSchedules to decide equality and
 * OrderCollectionForAudit to format the values. Day and hour values are rendered through enum
 * translators. These are resolved from the injected resolver only when the first schedule entry is
 * formatted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriVio.Auditing.Interfaces;
using ZalriVio.Auditing.Models;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.Core.Auditing;

namespace FolderTreeSync
{ 
    internal class IncidentScheduleAuditDetails
    {
        private ITranslatorResolver _translatorResolver;
        /// <summary>
        /// Wrapped in Lazy so construction never touches the resolver; each translator is resolved
        /// once, on first use in ToDetailDict, and cast to its concrete type.
        /// </summary>
        private readonly Lazy<EnumValTranslator<IncidentScheduleHour>> IncidentScheduleHourEnumTranslator;
        private readonly Lazy<EnumValTranslator<DayOfWeek>> IncidentScheduleDayEnumTranslator;

        public IncidentScheduleAuditDetails(ITranslatorResolver translatorResolver)
        {
            _translatorResolver = translatorResolver;
            IncidentScheduleHourEnumTranslator = new Lazy<EnumValTranslator<IncidentScheduleHour>>(
                () => (EnumValTranslator<IncidentScheduleHour>)_translatorResolver.Resolve(typeof(EnumValTranslator<IncidentScheduleHour>)));
            IncidentScheduleDayEnumTranslator = new Lazy<EnumValTranslator<DayOfWeek>>(
                () => (EnumValTranslator<DayOfWeek>)_translatorResolver.Resolve(typeof(EnumValTranslator<DayOfWeek>)));
        }

        public AuditDetailsBuilderConfig<IncidentScheduleConfigModel> BuildScheduleAuditConfig()
        {
            return new AuditDetailsBuilderConfig<IncidentScheduleConfigModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Schedule")
                .WithCustomAuditProperty(x => x.Id, "Id")
                .WithCustomAuditProperty(x => x.FriendlyName, "Name")
                .WithCustomAuditDetailsAppender(AuditDetailsAppender);
        }

        /// <summary>
        /// IsUpdated is set by the change detector through the out argument, and the returned
        /// dictionary is empty unless a schedule difference was found.
        /// </summary>
        private IDictionary<string, object> AuditDetailsAppender(IncidentScheduleConfigModel oldConfig, IncidentScheduleConfigModel newConfig, out bool IsUpdated)
        {
            Dictionary<string, object> details = new Dictionary<string, object>();
            var oldScheduleValue = oldConfig;
            var newScheduleValue = newConfig;

            // Local selector that the change detector applies to both the old and the new config
            // to pull out the day-to-item schedule map.
            IReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel> GetIncidentSchedules(IncidentScheduleConfigModel value) => value.IncidentSchedules;

            var daysSchedule = ChangeDetector.CompareValues(oldScheduleValue, newScheduleValue, GetIncidentSchedules,
                OrderCollectionForAudit, out IsUpdated, CompareSchedules);

            if (IsUpdated)
            {
                details.Add("Day Schedule", daysSchedule);
            }

            return details;
        }

        /// <summary>
        /// Reads Day from the item itself rather than the dictionary key, so the audited day is
        /// whatever the item carries.
        /// </summary>
        private Dictionary<string, object> ToDetailDict(KeyValuePair<DayOfWeek, IncidentScheduleItemModel> val)
            => new Dictionary<string, object>()
            {
                ["Day"] = IncidentScheduleDayEnumTranslator.Value.GetVal(val.Value.Day),
                ["Hour"] = IncidentScheduleHourEnumTranslator.Value.GetVal(val.Value.Hour)
            };

        /// <summary>
        /// Sorts entries by DayOfWeek key, so Sunday (value 0) comes first and Saturday (6) last,
        /// and maps each entry to a translated Day/Hour pair. A null map yields null, and the
        /// second argument is ignored.
        /// </summary>
        private object OrderCollectionForAudit(IReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel> value, object unused)
            => value?.OrderBy(kv => kv.Key)?.Select(ToDetailDict);

        private static bool CompareSchedules(object o, object n)
        {
            // A null or non-dictionary argument is treated as an empty schedule, so comparing null
            // with an empty map counts as equal.
            var oldSchedule = o as IReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel> ??
                              new ReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel>(
                                            new Dictionary<DayOfWeek,IncidentScheduleItemModel>());
            var newSchedule = n as IReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel> ??
                              new ReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel>(
                                  new Dictionary<DayOfWeek, IncidentScheduleItemModel>());

            // Items are matched by their own Day property, and the values are compared as lists
            // with new passed first.
            var comparison = CollectionComparer<
                IncidentScheduleItemModel>.CompareCollections(newSchedule.Values.ToList(),
                oldSchedule.Values.ToList(), val => val.Day);
            // Returns true, meaning unchanged, only when all three result collections of the
            // comparison are empty.
            return !comparison.Item1.Any() && !comparison.Item2.Any() && !comparison.Item3.Any();
        }
    }
}
