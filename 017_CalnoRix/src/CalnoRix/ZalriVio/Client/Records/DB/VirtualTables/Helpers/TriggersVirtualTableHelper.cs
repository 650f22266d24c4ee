/*
 * Turns incident trigger configurations and runtime trigger objects into the plain strings,
 * TimeSpans, DateTimes and counts that trigger virtual-table columns hold. Translation services,
 * the scheduled-triggers dictionary and the triggers observer sit in Lazy fields, so each is
 * fetched at most once per helper instance and only when a column that needs it is read. Enum
 * values pass through GetEnumDescription or GetValFromSet, which fall back to the member name or
 * the raw value's text. List settings are joined into comma- or semicolon-separated text, and
 * follow-up actions become a JSON array of strings. Schedule getters switch on the concrete
 * schedule-properties type and return an empty or default value for any type they don't handle.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using CalnoRix.Common;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers;
using ScheduledPropertiesModel = CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers.ScheduledPropertiesModel;
using CalnoRix.ZalriVio.Client.ScheduleElements;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Core;
using CalnoRix.Core.Auditing;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables.Helpers
{
    /// <summary>
    /// Helper functions to map and convert enums and Json objects
    /// into variables accepted by the virtual table columns
    /// </summary>
    public class TriggersVirtualTableHelper
    {
        /// <summary>
        /// Each Lazy field here runs its factory on the first read of Value and keeps that result,
        /// null included, for the life of this instance. The default Lazy mode lets only one thread
        /// run the factory, so concurrent column reads share one resolved service.
        /// </summary>
        private readonly Lazy<ScheduleTransletor> _scheduleTranslator =
            new Lazy<ScheduleTransletor>(() => ServiceDirector.TryGetService<IScheduleTranslator>() as ScheduleTransletor);

        private readonly Lazy<FollowUpActionTranslator> _followUpActionTranslator =
            new Lazy<FollowUpActionTranslator>(() => ServiceDirector.TryGetService<IFollowUpActionTranslator>() as FollowUpActionTranslator);

        private readonly Lazy<EntityTypeTranslator> _entityTypeTranslator =
            new Lazy<EntityTypeTranslator>(() => ServiceDirector.TryGetService<IEntityTypeTranslator>() as EntityTypeTranslator);

        private readonly Lazy<FolderPathTranslator> _folderPathTranslator =
            new Lazy<FolderPathTranslator>(() => ServiceDirector.TryGetService<IFolderPathTranslator>() as FolderPathTranslator);

        private readonly Lazy<FilterNodeDescriptorTranslator> _filterNodeTranslator =
            new Lazy<FilterNodeDescriptorTranslator>(() => ServiceDirector.TryGetService<IFilterNodeDescriptorTranslator>() as FilterNodeDescriptorTranslator);

        private readonly Lazy<TemplateIdTranslator> _templateIdTranslator =
            new Lazy<TemplateIdTranslator>(() => ServiceDirector.TryGetService<ITemplateIdTranslator>() as TemplateIdTranslator);

        /// <summary>
        /// Caches the dictionary object that the ScheduledTriggersManager singleton exposes on
        /// first access. GetInvocationTime reads that object by trigger id.
        /// </summary>
        private readonly Lazy<ConcurrentDictionary<string, ScheduledTrigger>> _scheduledTriggersCollection =
            new Lazy<ConcurrentDictionary<string, ScheduledTrigger>>(() => ScheduledTriggersManager.GetInstance().ScheduledTriggersCollection);

        /// <summary>
        /// Resolves the console engine's TriggersObserver. It yields null when the ISystem service
        /// is not a paConsoleEngine, and GetObservableForTrigger treats that null as "no
        /// observable".
        /// </summary>
        private readonly Lazy<TriggersObserver> _triggersObserver =
            new Lazy<TriggersObserver>(() =>
            {
                var console = ServiceDirector.GetService<ISystem>() as paConsoleEngine;
                return console?.TriggersObserver;
            });

        /// <summary>
        /// Used as string values to queries columns and display them in tables: events,timeLine,filter params
        /// </summary>
        /// <param name="enumType"> variable of enum type</param>
        /// <typeparam name="T"> Must be of type enum</typeparam>
        public string GetEnumDescription<T>(T enumType) where T : struct
        {
            // Looks up the enum member's field by its name and reads its DescriptionAttribute. A
            // member without the attribute falls back to its own name, so a month with no
            // description shows as its identifier.
            Type type = typeof(T);
            return
                (Attribute.GetCustomAttribute(type.GetField(enumType.ToString()),
                    typeof(DescriptionAttribute)) as DescriptionAttribute)?.Description
                    ?? enumType.ToString();
        }

        private List<string> GetActionProperties(List<TriggerAction> actions)
        {
            // Both translators are resolved once before the loop rather than per action.
            var followUpActionVals = _followUpActionTranslator.Value;
            var tempalteIDTranslatorVals = _templateIdTranslator.Value;

            var list = new List<string>();
            // Builds one line per action in the order the list yields them. For FriendlyName
            // "Mail", template text "T1", one property "To: ops" and a resend interval of 00:05:00
            // with 3 repetitions, the line is "Mail: Template - T1, Properties - To: ops Resend
            // Behaviour - interval - 00:05:00, max repetitions - 3".
            foreach (var action in actions)
            {
                var actionProperties = new List<string>();
                var propertyId = action.FriendlyName;
                var templateString = string.Empty;
                var resendBehaviourString = string.Empty;

                // The template translator is only consulted when a template id is set. Otherwise
                // templateString stays empty and the plain "Properties -" form is used.
                if (!String.IsNullOrEmpty(action.TemplateId))
                {
                    var templateId = action.TemplateId;
                    templateString = tempalteIDTranslatorVals.GetVal(templateId);
                }

                if (action.ResendBehavior != null)
                {
                    var resendObject = action.ResendBehavior;
                    var interval = resendObject.Interval;
                    var repetitions = resendObject.MaxRepettions;
                    resendBehaviourString = $"interval - {interval}, max repetitions - {repetitions}";

                }

                // Each property's display value comes from the follow-up translator, which
                // receives both the raw value and the whole property object. The line shows the
                // property's Name, not its dictionary key.
                foreach (var triggerActionProperty in action.Properties)
                {
                    var id = triggerActionProperty.Value.Name;
                    var value = followUpActionVals.GetVal(triggerActionProperty.Value.Value, triggerActionProperty.Value);
                    var actionPropertyVal = id + ": " + value;
                    actionProperties.Add(actionPropertyVal);
                }

                var actionString = propertyId + ": Properties - " + string.Join(", ", actionProperties);
                // The template form replaces the line built just above rather than extending it.
                // The resend text is appended afterwards, so it can follow either form.
                if (!string.IsNullOrEmpty(templateString))
                {
                    actionString = propertyId +
                                   ": Template - " + templateString +
                                   ", Properties - " + string.Join(", ", actionProperties);
                }
                if (!string.IsNullOrEmpty(resendBehaviourString))
                {
                    actionString += " Resend Behaviour - " + resendBehaviourString;
                }

                list.Add(actionString);
            }

            return list;
        }

        /// <summary>
        /// Used to display the fixed description of a value from a ... set,
        /// rather than the changing variable in the db 
        /// </summary>
        /// <param name="value"> variable set in the incident config from the set </param>
        /// <typeparam name="T"> enum type</typeparam>
        /// <returns> a string representation of the set value</returns>
        private string GetValFromSet<T>(object value) where T : struct
        {
            // Starts empty, so a null input yields an empty string rather than null.
            string val = String.Empty;

            try{
                if (value is null == false)
                {
                    // Enum.ToObject turns the boxed value into a member of T, and ToString gives
                    // its name. A boxed nullable arrives as its underlying enum or as null, which
                    // is why GetSessionState can pass e_SessionState? straight in.
                    val = Enum.ToObject(typeof(T), value).ToString();
                }
            }catch(Exception) {
                // If the value can't be converted to T, its own text is shown instead of the call
                // failing.
                val = value?.ToString();
            }

            return val;
        }
        public string GetFilter(IncidentTriggerConfig config, string filter)
        {
            var valueString = string.Empty;

            // A null or empty filter returns an empty string without resolving the filter
            // translator.
            if (!string.IsNullOrEmpty(filter))
            {
                valueString = _filterNodeTranslator.Value.GetVal(filter, config);
            }
            return valueString;
        }

        public string GetSchedule(string configIncidentScheduleId)
        {
            var result = _scheduleTranslator.Value.GetVal(configIncidentScheduleId);
            return result;
        }

        /// <summary>
        /// Folder paths are joined with ", ". A null collection gives an empty string.
        /// </summary>
        public string GetScopeFolders(KeyedConfigurationCollection<TriggerScopeFolder> scopeFolders)
        {
            var res = GetScopeFolderPaths(scopeFolders);
            return string.Join(", ", res);
        }
        private List<string> GetScopeFolderPaths(KeyedConfigurationCollection<TriggerScopeFolder> scopeFolders)
        {
            var resultList = new List<string>();
            // The folder translator is only resolved when there are folders to translate. Each
            // folder's GUID maps to one path, kept in the collection's order.
            if (scopeFolders != null)
            {
                var translator = _folderPathTranslator.Value;

                foreach (var folder in scopeFolders)
                {
                    var res = translator.GetVal(folder.Value.FolderGuid);
                    resultList.Add(res);
                }
            }

            return resultList;
        }
        public string GetFollowupActions(IncidentTriggerConfig config)
        {

            // Starts as an empty list, so a config without actions still serializes to "[]" and
            // the column never holds null.
            List<string> actionsList = new List<string>();
            var actions = config.Actions?.Values;
            if (actions != null)
            {
                actionsList = GetActionProperties(config.Actions.Values.ToList());
            }
            return JsonConvert.SerializeObject(actionsList);
        }
        /// <summary>
        /// Picks the minimum duration from whichever settings block matches the trigger type. Zero
        /// is returned when that block is missing or the type is not listed below.
        /// </summary>
        public TimeSpan GetMinimumDurationTime(IncidentTriggerConfig config)
        {
            // new TimeSpan() is zero and serves as the fallback for every path.
            var timespan = new TimeSpan();
            switch (config.TriggerTypeEnum)
            {
                case eIncidentType.CPUStress:
                case eIncidentType.MemoryStress:
                case eIncidentType.DiskStress:
                case eIncidentType.DatastoreUsage:
                case eIncidentType.SessionStress:
                case eIncidentType.MachineStress:
                case eIncidentType.FolderStress:
                case eIncidentType.IOPSNumberStress:
                case eIncidentType.IOPSPercentageStress:
                case eIncidentType.LatencyStress:
                case eIncidentType.InboundBandwidthStress:
                case eIncidentType.AverageInboundBandwidthStress:
                case eIncidentType.OutboundBandwidthStress:
                case eIncidentType.AverageOutboundBandwidthStress:
                case eIncidentType.ConnectionStress:
                case eIncidentType.ProcessCountStress:
                case eIncidentType.FilterCountStress:
                case eIncidentType.CredentialsCountStress:
                case eIncidentType.ScheduledTaskCountStress:
                case eIncidentType.StartupItemCountStress:
                case eIncidentType.EventLogSizeStress:
                case eIncidentType.ServiceCountStress:
                case eIncidentType.DriverCountStress:
                case eIncidentType.NetworkLatencyStress:
                case eIncidentType.CollectorStateStress:
                case eIncidentType.CollectorSyncLagStress:
                    {
                        // A missing settings object falls through to the break and then to the
                        // zero return after the switch.
                        if (config.TriggerStressRecordSettings != null)
                        {
                            return config.TriggerStressRecordSettings?.TriggerStressMDT ?? timespan;
                        }
                        break;
                    }
                case eIncidentType.SessionStateChanged:
                    {
                        if (config.SessionStateChangedProperties != null)
                        {
                            return config.SessionStateChangedProperties?.TriggerMDT ?? timespan;
                        }
                        break;
                    }
                case eIncidentType.ComputerDown:
                    {
                        if (config.ComputerDownProperties != null)
                        {
                            return config.ComputerDownProperties?.TriggerMDT ?? timespan;
                        }
                        break;
                    }
                case eIncidentType.AdvancedStress:
                    {
                        if (config.AdvancedTriggerSettings != null)
                        {
                            return (config.AdvancedTriggerSettings?.TriggerStressMDT ?? timespan);
                        }
                        break;
                    }
                // Scheduled triggers keep their minimum duration in TriggerScheduleSettings, under
                // the same TriggerStressMDT name the stress settings use.
                case eIncidentType.ScheduledTrigger:
                    {
                        if (config.TriggerScheduleSettings != null)
                        {
                            return (config.TriggerScheduleSettings?.TriggerStressMDT ?? timespan);
                        }
                        break;
                    }
                default:
                    {
                        return timespan;
                    }
            }

            return timespan;
        }
        /// <summary>
        /// Same mapping as GetMinimumDurationTime, but it reads the settings held on the runtime
        /// trigger. The type still comes from its ConfigElement.
        /// </summary>
        public TimeSpan GetRuntimeMinimumDurationTime(IncidentTrigger trigger)
        {
            var timespan = new TimeSpan();

            // AdvancedStress and ScheduledTrigger have no case here, so they reach default and
            // report zero from this method.
            switch (trigger.ConfigElement.TriggerTypeEnum)
            {
                case eIncidentType.CPUStress:
                case eIncidentType.MemoryStress:
                case eIncidentType.DiskStress:
                case eIncidentType.DatastoreUsage:
                case eIncidentType.SessionStress:
                case eIncidentType.MachineStress:
                case eIncidentType.FolderStress:
                case eIncidentType.IOPSNumberStress:
                case eIncidentType.IOPSPercentageStress:
                case eIncidentType.LatencyStress:
                case eIncidentType.InboundBandwidthStress:
                case eIncidentType.AverageInboundBandwidthStress:
                case eIncidentType.OutboundBandwidthStress:
                case eIncidentType.AverageOutboundBandwidthStress:
                case eIncidentType.ConnectionStress:
                case eIncidentType.ProcessCountStress:
                case eIncidentType.FilterCountStress:
                case eIncidentType.CredentialsCountStress:
                case eIncidentType.ScheduledTaskCountStress:
                case eIncidentType.StartupItemCountStress:
                case eIncidentType.EventLogSizeStress:
                case eIncidentType.ServiceCountStress:
                case eIncidentType.DriverCountStress:
                case eIncidentType.NetworkLatencyStress:
                case eIncidentType.CollectorStateStress:
                case eIncidentType.CollectorSyncLagStress:
                    {
                        if (trigger.StressRecordSettings != null)
                        {
                            return trigger.StressRecordSettings?.TriggerStressMDT ?? timespan;
                        }
                        break;
                    }
                case eIncidentType.SessionStateChanged:
                    {
                        if (trigger.SessionStateChangedProperties != null)
                        {
                            return trigger.SessionStateChangedProperties?.TriggerMDT ?? timespan;
                        }
                        break;
                    }
                case eIncidentType.ComputerDown:
                    {
                        if (trigger.ComputerDownProperties != null)
                        {
                            return trigger.ComputerDownProperties?.TriggerMDT ?? timespan;
                        }
                        break;
                    }
                default:
                    {
                        return timespan;
                    }
            }

            return timespan;
        }
        public string GetStressLevel(eRecordSeverityLevel stressLevelEnum)
        {
            // None maps to null rather than text, so the column stays empty when no severity is
            // set.
            if (stressLevelEnum == eRecordSeverityLevel.None )
                return null;

            return GetValFromSet<eRecordSeverityLevel>(stressLevelEnum);
        }
        public string GetRecordTypeFromEnum(eEntityType recordTypeEnum)
        {
            return _entityTypeTranslator.Value.GetVal(recordTypeEnum);
        }
        public string GetComputerDownReason(eComputerDownFlags reasonEnum)
        {
            return GetValFromSet<eComputerDownFlags>(reasonEnum);
        }

        public string GetSessionState(e_SessionState? state)
        {
            return GetValFromSet<e_SessionState>(state);
        }

        public TimeSpan GetInterval(IScheduleTriggerProperties scheduleProperties)
        {
            // Type patterns never match null, so a null argument reaches default. Monthly
            // properties also reach default and report a zero interval.
            switch (scheduleProperties)
            {
                case ScheduledPropertiesModel.WeeklyProperties weeklyProperties:
                    return weeklyProperties.Interval;
                case ScheduledPropertiesModel.HourlyProperties hourlyProperties:
                    return hourlyProperties.Interval;
                case ScheduledPropertiesModel.DailyProperties dailyProperties:
                    return dailyProperties.Interval;
                default:
                    return default(TimeSpan);
            }
        }

        public DateTime? GetEndTime(IScheduleTriggerProperties scheduleProperties)
        {
            // Only hourly schedules carry an end time. Every other schedule type, and null, gives
            // a null DateTime.
            switch (scheduleProperties)
            {
                case ScheduledPropertiesModel.HourlyProperties hourlyProperties:
                    return hourlyProperties.EndTime;
                default:
                    return default(DateTime?);
            }
        }
        public string GetWeekDays(IScheduleTriggerProperties scheduleProperties)
        {
            switch (scheduleProperties)
            {
                case ScheduledPropertiesModel.WeeklyProperties weeklyProperties:
                {
                    // Weekly days are formatted by the shared UI helper so the column text follows
                    // that helper's format.
                    var res = UIScheduledTriggersTriggerHelper.InitWeeklyDays(weeklyProperties.WeekDays, true);
                    return res;
                }
                default:
                    return String.Empty;
            }
        }
        public string GetWeeksNumbers(IScheduleTriggerProperties scheduleProperties)
        {
            switch (scheduleProperties)
            {
                case ScheduledPropertiesModel.MonthlyProperties monthlyProperties:
                    return WeeksEnumsToString(monthlyProperties.Weeks);
                default:
                    return String.Empty;
            }
        }
        public string GetMonthlyDays(IScheduleTriggerProperties scheduleProperties)
        {
            switch (scheduleProperties)
            {
                case ScheduledPropertiesModel.MonthlyProperties monthlyProperties:
                    return GetMonthlyDaysString(monthlyProperties.MonthlyDays);
                default:
                    return String.Empty;
            }
        }
        public string GetMonths(IScheduleTriggerProperties scheduleProperties)
        {
            switch (scheduleProperties)
            {
                case ScheduledPropertiesModel.MonthlyProperties monthlyProperties:
                    return GetMonthsString(monthlyProperties.Months);
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Collapses the day list into comma-separated text with no spaces. All, Last and None are
        /// written by name, and any other member is written as its integer enum value. An empty
        /// list gives an empty string.
        /// </summary>
        public string GetMonthlyDaysString(List< ScheduleTriggerSettings.eDateInternalEnum > monthlyDays)
        {
            var strings = new List<string>();
            foreach (var day in monthlyDays)
            {
                switch (day)
                {
                    case ScheduleTriggerSettings.eDateInternalEnum.All:
                        strings.Add("All");
                        break;
                    case ScheduleTriggerSettings.eDateInternalEnum.Last:
                        strings.Add("Last");
                        break;
                    case ScheduleTriggerSettings.eDateInternalEnum.None:
                        strings.Add("None");
                        break;
                    default:
                        // The cast writes the member's numeric value, not its name.
                        strings.Add( ( (int)day ).ToString());
                        break;
                }
            }
            return string.Join(",", strings);
        }
        /// <summary>
        /// Month names come from their Description attributes, or from member names where none
        /// exist. They are joined with "," and no space.
        /// </summary>
        public string GetMonthsString(List<ScheduleTriggerSettings.eMonthsEnum> months)
        {
            var strings = new List<string>();
            foreach (var month in months)
            {
                var monthass = GetEnumDescription(month);
                strings.Add(monthass);
            }
            return string.Join(",", strings);
        }
        /// <summary>
        /// Weeks are written as their integer enum values. For example, members with values 1 and 3
        /// give "1,3".
        /// </summary>
        public string WeeksEnumsToString(List< ScheduleTriggerSettings.eWeeksEnum> weeks)
        {
            var strings = new List<string>();
            foreach (var week in weeks)
            {
                strings.Add((int)week + "");
            }
            return string.Join(",", strings);
        }
        public string GetMonthlyMode(IScheduleTriggerProperties scheduleProperties)
        {
            switch (scheduleProperties)
            {
                case ScheduledPropertiesModel.MonthlyProperties monthlyProperties:
                    {
                        // Any MonthlyBy value other than Weeks is reported as "Days".
                        if (monthlyProperties.MonthlyBy != global::ZalriVio.Common.Enums.MonthlyBy.Weeks)
                        {
                            return "Days";
                        }

                        return "Weeks";
                    }
                default:
                    return String.Empty;
            }
        }
        public DateTime GetInvocationTime(string triggerId)
        {
            // The empty check comes first because ConcurrentDictionary.TryGetValue throws on a
            // null key. Both this and an unknown id give DateTime.MinValue.
            if(string.IsNullOrEmpty(triggerId))
                return default(DateTime);

            if (_scheduledTriggersCollection.Value.TryGetValue(triggerId, out var value))
            {
                return value.ScheduledNextInvocationDateTime;
            }
            return default(DateTime);
        }
        /// <summary>
        /// Returns the sample count of the trigger's IncidentsInvoked counter. The next method
        /// reads the same counter's last field for its update time.
        /// </summary>
        public long GetInvokedIncidents(IncidentTrigger trigger)
        {
            return trigger.IncidentsInvoked.SampleCount();
        }
        public DateTime GetInvokedIncidentsLastUpdate(IncidentTrigger trigger)
        {
            return trigger.IncidentsInvoked.last;
        }
        public string GetTriggerTypeDescription(IncidentTrigger trigger)
        {
            // The order of these checks decides the label: advanced settings win over the
            // scheduled flag, and only then is the trigger type's enum description used.
            if (trigger.ConfigElement.AdvancedTriggerSettings != null)
                return "Advanced";

            if (trigger.ConfigElement.IsScheduledTrigger)
                return "Scheduled";

            return GetEnumDescription(trigger.TriggerType);
        }
        /// <summary>
        /// Mirrors the invoked-incidents pair but reads the Inspections counter.
        /// </summary>
        public long GetInspectedIncidents(IncidentTrigger trigger)
        {
            return trigger.Inspections.SampleCount();
        }
        public DateTime GetLastInspection(IncidentTrigger trigger)
        {
            return trigger.Inspections.last;
        }
        /// <summary>
        /// Each of the three observable getters does its own lookup through
        /// GetObservableForTrigger. With no observable, the id and the property list are null and
        /// the activated flag is false.
        /// </summary>
        public string GetObservableId(IncidentTrigger trigger)
        {

            var observable = GetObservableForTrigger(trigger);

            return observable?.Uuid.ToString();
        }
        public string GetObservedProperties(IncidentTrigger trigger)
        {
            var observable = GetObservableForTrigger(trigger);
            if (observable == null)
                return null;

           // The observed property names are joined with ";".
           return string.Join(";", observable.InterstingPropertiesNames);
        }
        public bool GetIsObservableActivated(IncidentTrigger trigger)
        {
            var observable = GetObservableForTrigger(trigger);

            return observable?.Activated ?? false;
        }
        /// <summary>
        /// Only complex triggers have an observable. The trigger's table name is mapped to its view
        /// name, which is the key of the observer's complexTriggerObservables dictionary. Null is
        /// returned when the trigger isn't complex, no observer could be resolved, or the view has
        /// no entry.
        /// </summary>
        private CalnoRix.ZalriVio.Client.Observables.DBRecordFieldsObservable GetObservableForTrigger(IncidentTrigger trigger)
        {
            if (!trigger.IsComplexTrigger)
            {
                return null;
            }

            var triggersObserver = _triggersObserver.Value;

            if (triggersObserver == null)
            {
                return null;
            }

            var viewName = ConsoleSchemaFactory.GetTableViewName( trigger.TableName);

            if (triggersObserver.complexTriggerObservables.TryGetValue(viewName, out var observable))
            {
                return observable;
            }

            return null;
        }

    }

}
