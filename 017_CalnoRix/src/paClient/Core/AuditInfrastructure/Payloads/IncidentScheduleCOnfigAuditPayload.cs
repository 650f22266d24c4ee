/*
 * Sets up auditing for incident schedule models. Id and name are tracked as plain properties, and
 * a custom appender handles the per-day schedule dictionary. Get registers
 * BuildCustomAuditDetails, which compares the before and after IncidentSchedules through
 * ReflectionUtilities.CompareTypes. ResolveDayScheduleCollection turns each dictionary into an
 * ordered list of day and hour entries. Day and hour values are rendered through enum translators
 * that are fetched from the resolver only when first needed.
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

namespace paClient.Core.AuditInfrastructure.Payloads
{
    internal class IncidentScheduleCOnfigAuditPayload
    {
        /// <summary>
        /// Wrapped in Lazy so the resolver is consulted on the first translation, not at
        /// construction. Both translators are used only from ResolveDayScheduleItem.
        /// </summary>
        private readonly Lazy<EnumValTranslator<IncidentScheduleHour>> IncidentScheduleHourEnumTranslator;
        private readonly Lazy<EnumValTranslator<DayOfWeek>> IncidentScheduleDayEnumTranslator;

        public IncidentScheduleCOnfigAuditPayload(ITranslatorResolver translatorResolver)
        {
            IncidentScheduleHourEnumTranslator = new Lazy<EnumValTranslator<IncidentScheduleHour>>(() => (EnumValTranslator<IncidentScheduleHour>)translatorResolver.Resolve(typeof(EnumValTranslator<IncidentScheduleHour>)));
            IncidentScheduleDayEnumTranslator = new Lazy<EnumValTranslator<DayOfWeek>>(() => (EnumValTranslator<DayOfWeek>)translatorResolver.Resolve(typeof(EnumValTranslator<DayOfWeek>)));
        }

        public AuditDetailsBuilderConfig<IncidentScheduleConfigModel> Get()
        {
            var builder = new AuditDetailsBuilderConfig<IncidentScheduleConfigModel>()
                    .ClearDefaultAuditProperties()
                    .WithEntityName("Schedule")
                        .WithCustomAuditProperty(x => x.Id, "Id")
                        .WithCustomAuditProperty(x => x.FriendlyName, "Name")
                        .WithCustomAuditDetailsAppender(new CustomAuditDetailsAppender<IncidentScheduleConfigModel>(BuildCustomAuditDetails))
                ;

            return builder;
        }

        /// <summary>
        /// Adds the schedule change under the key "Day Schedule" only when CompareTypes sets
        /// diffExists; otherwise it returns an empty dictionary.
        /// </summary>
        private IDictionary<string, object> BuildCustomAuditDetails(
            IncidentScheduleConfigModel before,
            IncidentScheduleConfigModel after,
            out bool diffExists)
        {
            var customAuditDetails = new Dictionary<string, object>();

            var dayScheduleCollectionChange = ReflectionUtilities.CompareTypes(before,
                                                                               after,
                                                                               x => x.IncidentSchedules,
                                                                               ResolveDayScheduleCollection,
                                                                               out diffExists,
                                                                               (beforeValue, afterValue) => {
                                                                                   // The comparer lambda treats a value that is null,
                                                                                   // or is not a read-only day dictionary, as an empty
                                                                                   // one. A null schedule on one side therefore
                                                                                   // compares like a schedule with no days.
                                                                                   var beforeDayOfWeekSchedules = beforeValue as IReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel> ?? new ReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel>(new Dictionary<DayOfWeek, IncidentScheduleItemModel>());
                                                                                   var afterDayOfWeekSchedules = afterValue as IReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel> ?? new ReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel>(new Dictionary<DayOfWeek, IncidentScheduleItemModel>());

                                                                                   // Build lists from each dictionary
                                                                                   var beforeCollection = beforeDayOfWeekSchedules.Values.ToList();
                                                                                   var afterCollection = afterDayOfWeekSchedules.Values.ToList();

                                                                                   // Take the collection difference by comparing the day of week schedules
                                                                                   var diff = CollectionComparer<IncidentScheduleItemModel>.CompareCollections(beforeCollection, afterCollection, x => x.Day);
                                                                                   // The lambda yields true only when all three result
                                                                                   // sets from CompareCollections, which matches items
                                                                                   // by their Day, are empty.
                                                                                   return !diff.Item1.Any() && !diff.Item2.Any() && !diff.Item3.Any();
                                                                               });

            if (diffExists)
            {
                customAuditDetails.Add("Day Schedule", dayScheduleCollectionChange);
            }

            return customAuditDetails;
        }
        /// <summary>
        /// Turns one entry into a Day/Hour pair of translated values. The day comes from the item's
        /// own Day, not from the dictionary key.
        /// </summary>
        private Dictionary<string, object> ResolveDayScheduleItem(KeyValuePair<DayOfWeek, IncidentScheduleItemModel> dayScheduleItem)
        {
            return new Dictionary<string, object>()
            {
                ["Day"] = IncidentScheduleDayEnumTranslator.Value.GetVal(dayScheduleItem.Value.Day),
                ["Hour"] = IncidentScheduleHourEnumTranslator.Value.GetVal(dayScheduleItem.Value.Hour),
            };
        }

        /// <summary>
        /// Entries are ordered by their DayOfWeek key, so Sunday (0) comes before Monday (1)
        /// whatever the dictionary's order. For example, keys {Monday, Sunday} produce the Sunday
        /// entry first.
        /// </summary>
        private object ResolveDayScheduleCollection(IReadOnlyDictionary<DayOfWeek, IncidentScheduleItemModel> incidentSchedules, object state)
        {
            // If the collection is null, return null.
            if (incidentSchedules == null)
            {
                return null;

            }
            // Select is deferred, so the translators, and through Lazy the resolver, are touched
            // only when the result is enumerated.
            return incidentSchedules.OrderBy(x => x.Key).Select(ResolveDayScheduleItem);
        }
    }
}
