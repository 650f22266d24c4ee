/*
 * Converts trigger configuration between the console model types and the PowerShell contract
 * types, in both directions. Model-to-contract methods mostly copy values as stored, turning flag
 * enums into ordered lists and the stored filter string into filter nodes. Request-to-model
 * methods also normalise their input. Every duration is raised to a three-second floor, its time
 * unit is recomputed from the bounded value, missing intervals and end times get defaults, and
 * lists are folded into flag enums. Most small enum translators throw NotSupportedException for
 * unlisted values, so an unmapped member in a request surfaces as an exception from the top-level
 * mapping call. The class holds no mutable state; its only shared data are two readonly time
 * bounds and two name lookup tables.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using CalnoRix.Common;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using CalnoRix.ZalriVio.Incidents;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;


namespace FolderTreeSync
{
    /// <summary>
    /// Provides mapping functionality between Trigger DataObjects and AddTriggerRequests
    /// </summary>
    static class TriggerMapper
    {
        /// <summary>
        /// Lower bound that ToBoundedTimeSpan applies to every duration arriving on a request. A
        /// missing or shorter value is replaced by it, so a requested MDT of one second is stored
        /// as three seconds. The reverse, model-to-contract mappers never apply it, so callers read
        /// back whatever was stored.
        /// </summary>
        private static readonly TimeSpan _minRepetitionInterval = TimeSpan.FromSeconds(3);
        /// <summary>
        /// Used only as the default schedule Interval when a schedule request leaves Interval null.
        /// The code here compares no value against it and caps nothing at one day.
        /// </summary>
        private static readonly TimeSpan _maxInterval = TimeSpan.FromDays(1);

        /*  Add Trigger request */

        /// <summary>
        /// Add trigger request Data Dictionay for all the Dump to disk view types
        /// </summary>
        public static readonly IReadOnlyDictionary<DumpViewType, string> DumpViewTypeNames = new Dictionary<DumpViewType, string>
        {
            { DumpViewType.Folders , "HasFolders"           },
            { DumpViewType.Machines , "HasComputers"       },
            { DumpViewType.Sessions , "HasSessions"         },
            { DumpViewType.Processes , "HasProcesses"       },
            { DumpViewType.Accounts , "HasAccounts"         },
            { DumpViewType.Applications , "HasExecutables"   },
            { DumpViewType.Hosts , "HasHosts"               },
            { DumpViewType.Datastores , "HasDatastores"     },
            { DumpViewType.DatastoresOnHosts , "HasDSHA"           },
            { DumpViewType.VirtualDisks , "HasVDisks"             },
            { DumpViewType.LogicalDisks , "HasLogicalDisk"  },
            { DumpViewType.FsLogixDisks , "HasFsLogixDisk"  },
            { DumpViewType.NetScalers , "HasNetScalers"     },
            { DumpViewType.LoadBalancers , "HasLoadBalancers"},
            { DumpViewType.LbServiceGroups , "HasLBServiceGroups"},
            { DumpViewType.LbServices , "HasLBServices"},
            { DumpViewType.HdxSessions,"HasHDXSessions"},
            { DumpViewType.Gateways , "HasGateways"         },
            { DumpViewType.Nics , "HasNICs"                 },
            { DumpViewType.Stas , "HasSTAs"                 }
        };

        /// <summary>
        /// Add trigger request Data Dictionay for all HTTP methods
        /// </summary>
        public static readonly IReadOnlyDictionary<WebHookMethodType, string> WebHookMethodNames = new Dictionary<WebHookMethodType, string>
        {
            { WebHookMethodType.Post, "POST" },
            { WebHookMethodType.Get, "GET" },
            { WebHookMethodType.Put, "PUT" },
            { WebHookMethodType.Delete, "DELETE" }
        };

        #region Trigger Data Object Level Mapping


        /// <summary>
        /// Maps <see cref="TriggerActionModel"/>s to Powshell <see cref="TriggerAction"/>s
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<TriggerAction> ToPowerShell(this IEnumerable<TriggerActionModel> source) => source?.Select(s => s.ToTriggerActionContract()).ToList() ?? new List<TriggerAction>();

        /// <summary>
        /// Maps <see cref="AdvancedTriggerSettingsModel"/> (<paramref name="source"/>) to Powershell <see cref="ZalriVio.PowerShell.Common.Contract.Triggers.Data.AdvancedTriggerSettings"/>
        /// </summary>
        /// <param name="source"></param>
        /// <param name="organizationName"></param>
        /// <returns></returns>
        public static ZalriVio.PowerShell.Common.Contract.Triggers.Data.AdvancedTriggerSettings ToAdvancedTriggerSettingsContract(this AdvancedTriggerSettingsModel source, string organizationName)
        {
            // A null model yields a null contract rather than an exception. Every settings mapper
            // in this class follows this convention, so callers can map an optional settings block
            // without checking it first.
            if (source == null)
            {
                return null;
            }

            // The model keeps its filter as one string, which the request direction builds with
            // TriggerFilterConverter2.BuildFilterXml. Here that string is read back into a
            // descriptor so it can be expanded into the contract's filter nodes for the given
            // organization. The organization name therefore has to be supplied in both directions.
            FilterNodeDescriptor filterNodeDescriptor = FilterNodeDescriptor.FromXml(source.FromFilter);

            // Values are copied without re-bounding or recomputing. TimeUnits and TriggerStressMdt
            // go out exactly as stored, so the unit derived from the bounded MDT on input is what
            // callers see back.
            return new ZalriVio.PowerShell.Common.Contract.Triggers.Data.AdvancedTriggerSettings
            {
                TimeUnits = source.TimeUnits,
                FromFilterNodes = TriggerFilterConverter2.BuildFilterNodes(organizationName, filterNodeDescriptor),
                IncludeComputers = source.IncludeComputers,
                TriggerStressMdt = source.TriggerStressMdt,
                TriggerStressRecordType = source.TriggerStressRecordType
            };
        }

        /// <summary>
        /// Maps the <see cref="ZalriVio.PowerShell.Common.Contract.Triggers.AddAdvancedTriggerSettingsRequest"/> (<paramref name="source"/>) to console <see cref="AdvancedTriggerSettingsModel"/>
        /// </summary>
        /// <param name="source"></param>
        /// <param name="organizationName"></param>
        /// <returns></returns>
        public static AdvancedTriggerSettingsModel ToAdvancedTriggerSettingsModel(this ZalriVio.PowerShell.Common.Contract.Triggers.AddAdvancedTriggerSettingsRequest source, string organizationName)
        {
            // A null request maps to a null model, so a request without advanced settings leaves
            // the model's advanced settings empty.
            if (source == null)
            {
                return null;
            }

            // NicStates requests always get IncludeComputers set to true, whatever the request
            // says. For every other record type the request's own flag is kept as given.
            bool includeComputers = source.TriggerStressRecordType == IncidentTriggerRecordType.NicStates || source.IncludeComputers;
            // The bounded MDT is computed once and used both as the stored duration and as the
            // input to ToTimeUnits, so the stored value and its unit always agree. For example, a
            // null MDT becomes 3 seconds. Its TotalMinutes of 0.05 is not whole, so the unit is
            // Seconds.
            TimeSpan triggerStressMdt = ToBoundedTimeSpan(source.TriggerStressMdt);

            // The model constructor is positional: entity type, MDT, filter string, include flag,
            // units. ToEntityType is evaluated first among the arguments and throws
            // NotSupportedException for record types it has no case for, so an unsupported type
            // aborts the mapping before any model is built.
            var advancedTriggerSettings = new AdvancedTriggerSettingsModel(
                source.TriggerStressRecordType.ToEntityType(),
                triggerStressMdt,
                TriggerFilterConverter2.BuildFilterXml(organizationName, source.FromFilter),
                includeComputers,
                ToTimeUnits(triggerStressMdt));

            return advancedTriggerSettings;

        }

        /// <summary>
        /// Maps <see cref="ScheduleTriggerSettingsModel"/> (<paramref name="source"/>) to Powershell <see cref="ZalriVio.PowerShell.Common.Contract.Triggers.Data.ScheduleTriggerSettings"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static ZalriVio.PowerShell.Common.Contract.Triggers.Data.ScheduleTriggerSettings ToScheduleTriggerSettingsContract(this ScheduleTriggerSettingsModel source)
        {
            // Null model in, null contract out, matching the other contract mappers.
            if (source == null)
            {
                return null;
            }

            // Weeks, Months and MonthlyDays are flag enums that become lists in a fixed ascending
            // order: First to Last for weeks, January to December then Last for months, and One to
            // ThirtyOne then Last for days. WeeklyDays maps one day to one entry. A schedule
            // created with the Last weekday marker therefore comes back as all seven days, not as
            // Last.
            return new ZalriVio.PowerShell.Common.Contract.Triggers.Data.ScheduleTriggerSettings
            {
                Weeks = source.Weeks.ToPowerShell(),
                Months = source.Months.ToPowerShell(),
                EndTime = source.EndTime,
                Interval = source.Interval,
                MonthlyBy = source.MonthlyBy,
                StartTime = source.StartTime,
                TimeUnits = source.TimeUnits,
                WeeklyDays = source.WeeklyDays.ToPowerShell(),
                MonthlyDays = source.MonthlyDays.ToPowerShell(),
                ScheduleType = source.ScheduleType,
                TriggerStressMdt = source.TriggerStressMdt,
                TriggerRecordType = source.TriggerRecordType
            };
        }

        /// <summary>
        /// Maps the <see cref="ZalriVio.PowerShell.Common.Contract.Triggers.AddScheduleTriggerSettingsRequest"/> (<paramref name="source"/>) to console <see cref="ScheduleTriggerSettingsModel"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static ScheduleTriggerSettingsModel ToScheduleTriggerSettingsModel(this ZalriVio.PowerShell.Common.Contract.Triggers.AddScheduleTriggerSettingsRequest source)
        {
            // A null request gives a null model, like the other request mappers.
            if (source == null)
            {
                return null;
            }

            // Same floor and unit derivation as the advanced settings. For example, an MDT of 2
            // hours stays 2 hours. TotalDays is about 0.083, so Days is skipped; TotalHours is
            // exactly 2, so the unit is Hours.
            TimeSpan triggerStressMdt = ToBoundedTimeSpan(source.TriggerStressMdt);
            // A missing Interval defaults to one day. A supplied Interval is used as given, with
            // no floor or ceiling applied.
            TimeSpan interval = source.Interval ?? _maxInterval;

            // Arguments are positional: schedule type, units, MDT, entity type, start, end,
            // interval, weekdays, monthly-by, month days, weeks, months. A null EndTime is stored
            // as DateTime.MinValue. ScheduleType and TriggerRecordType throw NotSupportedException
            // for unlisted values. Null or empty week, month and day-of-month lists become the
            // enum's default value, and a null weekday list becomes an empty list.
            var scheduleTriggerSettings = new ScheduleTriggerSettingsModel(
                source.ScheduleType.ToSchedularType(),
                ToTimeUnits(triggerStressMdt),
                triggerStressMdt,
                source.TriggerRecordType.ToEntityType(),
                source.StartTime,
                source.EndTime ?? DateTime.MinValue,
                interval,
                source.WeeklyDays.ToScheduledDayModels(),
                source.MonthlyBy,
                source.MonthlyDays.ToDateFlags(),
                source.Weeks.ToWeeksFlags(),
                source.Months.ToMonthsFlags()
                );

            return scheduleTriggerSettings;
        }

        /// <summary>
        /// Maps <see cref="StressRecordTriggerSettingsModel"/> (<paramref name="source"/>) to Powershell <see cref="ZalriVio.PowerShell.Common.Contract.Triggers.Data.StressRecordTriggerSettings"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static ZalriVio.PowerShell.Common.Contract.Triggers.Data.StressRecordTriggerSettings ToStressRecordTriggerSettingsContract(this StressRecordTriggerSettingsModel source)
        {
            // Null model in, null contract out.
            if (source == null)
            {
                return null;
            }

            // MDT, stress level and record type pass through unchanged. Only the request direction
            // translates the level to a severity, translates the record type to an entity type and
            // bounds the MDT.
            return new ZalriVio.PowerShell.Common.Contract.Triggers.Data.StressRecordTriggerSettings
            {
                TriggerStressMdt = source.TriggerStressMdt,
                TriggerStressLevel = source.TriggerStressLevel,
                TriggerStressRecordType = source.TriggerStressRecordType
            };
        }

        /// <summary>
        /// Maps the <see cref="ZalriVio.PowerShell.Common.Contract.Triggers.AddStressRecordTriggerSettingsRequest"/> (<paramref name="source"/>) to console <see cref="StressRecordTriggerSettingsModel"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static StressRecordTriggerSettingsModel ToStressRecordTriggerSettingsModel(this ZalriVio.PowerShell.Common.Contract.Triggers.AddStressRecordTriggerSettingsRequest source)
        {
            // The null check is inverted compared with the contract mappers, but the outcome is
            // the same: null in, null out.
            if (source != null)
            {
                // ToSeverityLevel accepts only Low, Medium, High and Critical and throws for
                // anything else. The MDT is floored at three seconds. The record type goes through
                // ToEntityType, which can also throw, so either translator can abort the mapping.
                var triggerStressRecordTriggerSettingsModel = new StressRecordTriggerSettingsModel(
                    source.TriggerStressLevel.ToSeverityLevel(),
                    ToBoundedTimeSpan(source.TriggerStressMdt),
                    source.TriggerStressRecordType.ToEntityType());

                return triggerStressRecordTriggerSettingsModel;
            }

            return null;
        }

        /// <summary>
        /// Maps <see cref="ComputerDownSettingsModel"/> (<paramref name="source"/>) to Powershell <see cref="ZalriVio.PowerShell.Common.Contract.Triggers.Data.ComputerDownProperties"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static ZalriVio.PowerShell.Common.Contract.Triggers.Data.ComputerDownProperties ToComputerDownPropertiesContract(this ComputerDownSettingsModel source)
        {
            // Null model in, null contract out.
            if (source == null)
            {
                return null;
            }

            // The stored reason flags are expanded by ToComputerDownReasons into a list in fixed
            // order. TriggerMdt is copied as stored, without bounding.
            return new ZalriVio.PowerShell.Common.Contract.Triggers.Data.ComputerDownProperties
            {
                Reasons = source.Reason.ToComputerDownReasons(),
                TriggerMdt = source.TriggerMdt
            };
        }

        /// <summary>
        /// Maps the <see cref="ZalriVio.PowerShell.Common.Contract.Triggers.AddComputerDownPropertiesRequest"/> (<paramref name="source"/>) to console <see cref="ComputerDownSettingsModel"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static ComputerDownSettingsModel ToComputerDownSettingsModel(this ZalriVio.PowerShell.Common.Contract.Triggers.AddComputerDownPropertiesRequest source)
        {
            // Null request in, null model out.
            if (source != null)
            {
                // The reasons are folded into one flags value, with a null list giving the default
                // value, and TriggerMdt is floored at three seconds. For example, reasons
                // [NoTCPConnect, IcmpFailure, NoTCPConnect] with an MDT of 2 seconds become
                // IcmpFailure | NoTCPConnect with 3 seconds.
                var addComputerDownSettingsModel = new ComputerDownSettingsModel(
                    source.Reasons.ToComputerDownFlags(),
                    ToBoundedTimeSpan(source.TriggerMdt)
                    );
                return addComputerDownSettingsModel;
            }

            return null;
        }

        /// <summary>
        /// Maps <see cref="SessionStateChangedSettingsModel"/> (<paramref name="source"/>) to Powershell <see cref="ZalriVio.PowerShell.Common.Contract.Triggers.Data.SessionStateChangedProperties"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static ZalriVio.PowerShell.Common.Contract.Triggers.Data.SessionStateChangedProperties ToSessionStateChangedPropertiesContract(this SessionStateChangedSettingsModel source)
        {
            // Null model in, null contract out.
            if (source == null)
            {
                return null;
            }

            // Both states and the MDT are copied exactly as stored.
            return new ZalriVio.PowerShell.Common.Contract.Triggers.Data.SessionStateChangedProperties
            {
                FromState = source.FromState,
                ToState = source.ToState,
                TriggerMdt = source.TriggerMdt
            };
        }

        /// <summary>
        /// Maps the enumerable <see cref="ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownReason"/> to <see cref="eComputerDownFlags"/>
        /// </summary>
        /// <param name="computerDownReasons"></param>
        /// <returns></returns>
        public static eComputerDownFlags ToComputerDownFlags(this List<ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownReason> computerDownReasons)
        {
            // The result starts from the enum's default value, and each recognised reason ORs its
            // own flag into it.
            var consoleComputerDownFlags = default(eComputerDownFlags);

            // A null list gives the default value instead of throwing, so a request with no
            // reasons produces an empty flag set.
            if (computerDownReasons == null)
            {
                return consoleComputerDownFlags;
            }

            // ORing the same flag twice changes nothing, so duplicates could not double-count
            // either way; Distinct just visits each reason once.
            foreach (var computerDownReason in computerDownReasons.Distinct())
            {
                // Reasons without a case here are skipped silently rather than throwing, so an
                // unrecognised reason adds no flag. For example, [IcmpFailure, NoValidCert] gives
                // IcmpFailure | NoValidCert.
                switch (computerDownReason)
                {
                    case ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownReason.IcmpFailure:
                        consoleComputerDownFlags |= eComputerDownFlags.IcmpFailure;
                        break;
                    case ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownReason.NoValidCert:
                        consoleComputerDownFlags |= eComputerDownFlags.NoValidCert;
                        break;
                    case ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownReason.NoTCPConnect:
                        consoleComputerDownFlags |= eComputerDownFlags.NoTCPConnect;
                        break;
                }
            }

            return consoleComputerDownFlags;
        }

        /// <summary>
        /// Maps the <see cref="eComputerDownFlags"/> (<paramref name="computerDownReasons"/>) to <see cref="ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownReason"/>
        /// </summary>
        /// <param name="computerDownReasons"></param>
        /// <returns></returns>
        public static List<ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownReason> ToComputerDownReasons(this eComputerDownFlags computerDownReasons)
        {
            // Each flag is tested on its own, so the list always holds the set reasons in the
            // order IcmpFailure, NoValidCert, NoTCPConnect, whatever order they were given in. A
            // round trip through ToComputerDownFlags therefore both sorts and de-duplicates the
            // reasons.
            var computerDownFlags = new List<ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownReason>();
            if (computerDownReasons.HasFlag(eComputerDownFlags.IcmpFailure))
            {
                computerDownFlags.Add(ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownReason.IcmpFailure);
            }
            if (computerDownReasons.HasFlag(eComputerDownFlags.NoValidCert))
            {
                computerDownFlags.Add(ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownReason.NoValidCert);
            }
            if (computerDownReasons.HasFlag(eComputerDownFlags.NoTCPConnect))
            {
                computerDownFlags.Add(ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownReason.NoTCPConnect);
            }
            return computerDownFlags;
        }


        /// <summary>
        /// Maps the <see cref="ZalriVio.PowerShell.Common.Contract.Triggers.AddSessionStateChangedPropertiesRequest"/> (<paramref name="source"/>) to console <see cref="SessionStateChangedSettingsModel"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static SessionStateChangedSettingsModel ToSessionStateChangedSettingsModel(this ZalriVio.PowerShell.Common.Contract.Triggers.AddSessionStateChangedPropertiesRequest source)
        {
            // Null request in, null model out.
            if (source != null)
            {
                // FromState and ToState are passed through untranslated. Only TriggerMdt is
                // changed, being floored at three seconds by ToBoundedTimeSpan.
                var sessionStateChangedTriggerContent = new SessionStateChangedSettingsModel(
                    source.FromState,
                    source.ToState,
                    ToBoundedTimeSpan(source.TriggerMdt)
                    );

                return sessionStateChangedTriggerContent;
            }

            return null;
        }

        /// <summary>
        /// Maps <see cref="TriggerActionResendBehavior"/> to <see cref="TriggerActionResendBehaviorModel"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TriggerActionResendBehaviorModel ToResendBehaviorModel(this TriggerActionResendBehavior source)
        {
            // Null request in, null model out, so an action without resend behaviour keeps none.
            if (source == null)
            {
                return null;
            }

            // Interval and MaxRepetitions are copied as given. Unlike trigger MDTs, the resend
            // interval is not raised to the three-second floor here.
            var triggerActionResendBehaviorModel = new TriggerActionResendBehaviorModel(
                source.Interval,
                source.MaxRepetitions);

            return triggerActionResendBehaviorModel;
        }

        /// <summary>
        /// Maps the <see cref="IncidentTriggerRecordType"/> (<paramref name="source"/>) to <see cref="eIncidentType"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static eIncidentType ToIncidentType(this IncidentTriggerRecordType source)
        {
            // Translates a record type to the console incident type, and some record types share a
            // target; both Utilization and NicStates become UtilizationSnapshot. LogonHealth,
            // which ToEntityType accepts, has no case here and falls into the throwing default, as
            // does any other unlisted value.
            switch (source)
            {
                case IncidentTriggerRecordType.Alerts:
                    return eIncidentType.Alert;
                case IncidentTriggerRecordType.Utilization:
                    return eIncidentType.UtilizationSnapshot;
                case IncidentTriggerRecordType.EventLog:
                    return eIncidentType.EventLog;
                case IncidentTriggerRecordType.Triggers:
                    return eIncidentType.PredefinedTrigger;
                case IncidentTriggerRecordType.NicStates:
                    return eIncidentType.UtilizationSnapshot;
                case IncidentTriggerRecordType.PoolHealthRule:
                    return eIncidentType.PoolHealthRule;
                case IncidentTriggerRecordType.CitrixLbServicesStateChanged:
                    return eIncidentType.CitrixLbServicesStateChanged;
                case IncidentTriggerRecordType.VirtualServerStateMismatch:
                    return eIncidentType.LoadBalancerMismatch;
                case IncidentTriggerRecordType.RawSessionState:
                    return eIncidentType.RawSessionState;
                case IncidentTriggerRecordType.DuplicatedHdxSessions:
                    return eIncidentType.DuplicatedHdxSessions;
                case IncidentTriggerRecordType.DuplicatedHostedSessions:
                    return eIncidentType.DuplicatedHostedSessions;
                case IncidentTriggerRecordType.UserTransactionSuccess:
                    return eIncidentType.UserTransactionFailureEnd;
                case IncidentTriggerRecordType.UserTransactionCrash:
                    return eIncidentType.UserTransactionFailureCrash;
                case IncidentTriggerRecordType.UserTransactionFailures:
                    return eIncidentType.UserTransactionFailureFail;
                case IncidentTriggerRecordType.UserTransactionCustomFailures:
                    return eIncidentType.UserTransactionFailureCustom;
                case IncidentTriggerRecordType.UserTransactionExecutionTooLong:
                    return eIncidentType.UserTransactionFailureExecutionTooLong;
                case IncidentTriggerRecordType.StateYellow:
                    return eIncidentType.StateTransition2;
                case IncidentTriggerRecordType.StateRed:
                    return eIncidentType.StateTransition3;
                case IncidentTriggerRecordType.StateGreen:
                    return eIncidentType.StateTransition1;
                case IncidentTriggerRecordType.Uniaction:
                    return eIncidentType.UniActionEntity;
                case IncidentTriggerRecordType.Computer:
                    return eIncidentType.ComputerStateChanged;
                case IncidentTriggerRecordType.ObviNexEventLog:
                    return eIncidentType.ObviNexEventLog;
                case IncidentTriggerRecordType.AzureVMInsightsLogAnalytics:
                    return eIncidentType.AzureVMInsightsLogAnalytics;
                case IncidentTriggerRecordType.AzureEventGridEvent:
                    return eIncidentType.CloudTrigger;
                case IncidentTriggerRecordType.ApplicationStartFailures:
                    return eIncidentType.ApplicationStartFailure;
                case IncidentTriggerRecordType.LogonDuration:
                    return eIncidentType.UserLogonDuration;
                case IncidentTriggerRecordType.AppLoadTime:
                    return eIncidentType.AppLoadTime;
                case IncidentTriggerRecordType.Anr:
                    return eIncidentType.Anr;
                default:
                    // The exception message carries the enum value's name, so the unsupported
                    // record type can be identified from the message.
                    throw new System.NotSupportedException($"{source} record type is not supported");

            }
        }

        /// <summary>
        /// Maps <see cref="CalnoRix.ZalriVio.Client.IncidentTriggerConfig"/> to Powershell <see cref="IncidentTriggerType"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static IncidentTriggerType ToIncidentTriggerType(this CalnoRix.ZalriVio.Client.IncidentTriggerConfig source)
        {
            // The branch is chosen from the stored TriggerTypeEnum. The first group of cases
            // covers every incident type that ToIncidentType can produce, plus
            // ComputerUnIdentified.
            switch (source.TriggerTypeEnum)
            {
                case eIncidentType.Alert:
                case eIncidentType.UtilizationSnapshot:
                case eIncidentType.EventLog:
                case eIncidentType.PredefinedTrigger:
                case eIncidentType.ComputerUnIdentified:
                case eIncidentType.PoolHealthRule:
                case eIncidentType.CitrixLbServicesStateChanged:
                case eIncidentType.LoadBalancerMismatch:
                case eIncidentType.RawSessionState:
                case eIncidentType.DuplicatedHdxSessions:
                case eIncidentType.DuplicatedHostedSessions:
                case eIncidentType.UserTransactionFailureEnd:
                case eIncidentType.UserTransactionFailureCrash:
                case eIncidentType.UserTransactionFailureFail:
                case eIncidentType.UserTransactionFailureCustom:
                case eIncidentType.UserTransactionFailureExecutionTooLong:
                case eIncidentType.StateTransition2:
                case eIncidentType.StateTransition3:
                case eIncidentType.StateTransition1:
                case eIncidentType.UniActionEntity:
                case eIncidentType.ComputerStateChanged:
                case eIncidentType.ObviNexEventLog:
                case eIncidentType.AzureVMInsightsLogAnalytics:
                case eIncidentType.CloudTrigger:
                case eIncidentType.ApplicationStartFailure:
                case eIncidentType.UserLogonDuration:
                case eIncidentType.AppLoadTime:
                case eIncidentType.Anr:
                    // All of these incident types share one rule: the result is Advanced
                    // when the config has advanced settings, and StressLevel when it does not.
                    return source.AdvancedTriggerSettings != null ? IncidentTriggerType.Advanced : IncidentTriggerType.StressLevel;
                // The remaining incident types each map to a dedicated trigger kind and ignore
                // AdvancedTriggerSettings. For example, ComputerDown gives MachineDown and
                // ProcessExited gives ProcessEnded.
                case eIncidentType.ComputerDown:
                    return IncidentTriggerType.MachineDown;
                case eIncidentType.SessionStateChanged:
                    return IncidentTriggerType.SessionStateChanged;
                case eIncidentType.ProcessStarted:
                    return IncidentTriggerType.ProcessStarted;
                case eIncidentType.ProcessExited:
                    return IncidentTriggerType.ProcessEnded;
                case eIncidentType.ScheduleStateYellow:
                    return IncidentTriggerType.ScheduleStateYellow;
                case eIncidentType.ScheduleStateRed:
                    return IncidentTriggerType.ScheduleStateRed;
                case eIncidentType.ScheduleStateGreen:
                    return IncidentTriggerType.ScheduleStateGreen;
                case eIncidentType.IncidentRemoved:
                    return IncidentTriggerType.IncidentRemoved;
                // Any incident type not listed above falls back to StressLevel instead of throwing an
                // exception.
                default:
                    return IncidentTriggerType.StressLevel;
            }
        }

        /// <summary>
        /// Maps the Powershell <see cref="IncidentTriggerRecordType"/> (<paramref name="source"/>) to console <see cref="eEntityType"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static eEntityType ToEntityType(this IncidentTriggerRecordType source)
        {
            // Translates a record type to the entity type the console stores records under.
            // NicStates gets its own entity, Nics, rather than sharing one as in ToIncidentType.
            // Every request-to-model mapper that carries a record type calls this, so its
            // NotSupportedException propagates out of all of them.
            switch (source)
            {

                case IncidentTriggerRecordType.RawSessionState:
                    return eEntityType.Sessions;

                case IncidentTriggerRecordType.NicStates:
                    return eEntityType.Nics;

                case IncidentTriggerRecordType.Alerts:
                    return eEntityType.Alerts;

                case IncidentTriggerRecordType.Triggers:
                    return eEntityType.Triggers;

                case IncidentTriggerRecordType.EventLog:
                    return eEntityType.EventLog;

                case IncidentTriggerRecordType.Utilization:
                    return eEntityType.Snapshots;

                case IncidentTriggerRecordType.Computer:
                    return eEntityType.Computers;

                case IncidentTriggerRecordType.PoolHealthRule:
                    return eEntityType.PoolHealthCheckData;

                case IncidentTriggerRecordType.CitrixLbServicesStateChanged:
                    return eEntityType.LoadBalancerServices;

                case IncidentTriggerRecordType.VirtualServerStateMismatch:
                    return eEntityType.LoadBalancerMismatch;

                case IncidentTriggerRecordType.DuplicatedHdxSessions:
                    return eEntityType.HDXSession;

                case IncidentTriggerRecordType.DuplicatedHostedSessions:
                    return eEntityType.HostedSession;

                case IncidentTriggerRecordType.UserTransactionSuccess:
                    return eEntityType.UserTransactionEnd;

                case IncidentTriggerRecordType.UserTransactionCrash:
                    return eEntityType.UserTransactionCrash;

                case IncidentTriggerRecordType.UserTransactionFailures:
                    return eEntityType.UserTransactionFailure;

                case IncidentTriggerRecordType.UserTransactionCustomFailures:
                    return eEntityType.UserTransactionCustom;

                case IncidentTriggerRecordType.UserTransactionExecutionTooLong:
                    return eEntityType.UserTransactionExecutionTooLong;

                case IncidentTriggerRecordType.StateYellow:
                    return eEntityType.StateTransition2;

                case IncidentTriggerRecordType.StateRed:
                    return eEntityType.StateTransition3;

                case IncidentTriggerRecordType.StateGreen:
                    return eEntityType.StateTransition1;

                case IncidentTriggerRecordType.Uniaction:
                    return eEntityType.UniActionEntity;

                case IncidentTriggerRecordType.ObviNexEventLog:
                    return eEntityType.ObviNex;

                case IncidentTriggerRecordType.AzureVMInsightsLogAnalytics:
                    return eEntityType.AzureInsights;

                case IncidentTriggerRecordType.AzureEventGridEvent:
                    return eEntityType.CloudEvent;

                case IncidentTriggerRecordType.ApplicationStartFailures:
                    return eEntityType.ApplicationStartFailure;

                case IncidentTriggerRecordType.LogonDuration:
                    return eEntityType.LogonDuration;

                case IncidentTriggerRecordType.AppLoadTime:
                    return eEntityType.AppLoadTime;

                case IncidentTriggerRecordType.Anr:
                    return eEntityType.Anr;

                case IncidentTriggerRecordType.LogonHealth:
                    return eEntityType.LogonHealth;

                // Any record type without a case above, including values cast from numbers outside
                // the enum, ends up here.
                default:
                    throw new System.NotSupportedException($"{source} record type is not supported");
            }
        }

        /// <summary>
        /// Calculates the largest whole <see cref="TimeUnits"/> that represents <paramref name="time"/>
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static TimeUnits ToTimeUnits(TimeSpan time)
        {
            // The largest unit is checked first, so the coarsest whole unit wins. One day has
            // TotalDays 1 and gives Days, even though it is also a whole 24 hours. A zero span has
            // TotalDays 0, which counts as whole, so it also gives Days.
            if (time.TotalDays.EqualsToRoundDouble())
            {
                return TimeUnits.Days;
            }

            // Reached only when the span is not a whole number of days. For example, 2 hours gives
            // TotalDays of about 0.083 and TotalHours of 2, so the unit is Hours.
            if (time.TotalHours.EqualsToRoundDouble())
            {
                return TimeUnits.Hours;
            }

            // For example, 90 seconds has fractional days and hours and TotalMinutes of 1.5, so it
            // falls through to Seconds, while 120 seconds gives Minutes.
            if (time.TotalMinutes.EqualsToRoundDouble())
            {
                return TimeUnits.Minutes;
            }

            // Reached for any span that is not a whole number of minutes, including one with a
            // fractional second such as 3.5 seconds. Only the unit is chosen here; the span itself
            // is never rounded.
            return TimeUnits.Seconds;
        }

        /// <summary>
        /// Maps the Powershell <see cref="ComparisonOperator"/> (<paramref name="source"/>) to <see cref="eComparationOperator"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static eComparationOperator ToComparationOperator(this ComparisonOperator source)
        {
            // Translates the PowerShell operator to the console operator one to one. Unlisted
            // values throw rather than guessing.
            switch (source)
            {
                case ComparisonOperator.Equal:
                    return eComparationOperator.Equal;
                case ComparisonOperator.GreaterThanOrEqual:
                    return eComparationOperator.GreaterThanOrEqual;
                case ComparisonOperator.LessThanOrEqual:
                    return eComparationOperator.LessThanOrEqual;
                case ComparisonOperator.GreaterThan:
                    return eComparationOperator.GreaterThan;
                case ComparisonOperator.LessThan:
                    return eComparationOperator.LessThan;
                default:
                    throw new System.NotSupportedException($"{source} comparison operator is not supported");
            }
        }

        /// <summary>
        /// Maps the Console <see cref="eComparationOperator"/> (<paramref name="source"/>) to Powershell <see cref="ComparisonOperator"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static ComparisonOperator ToComparisonOperator(this eComparationOperator source)
        {
            switch (source)
            {
                case eComparationOperator.Equal:
                    return ComparisonOperator.Equal;
                case eComparationOperator.GreaterThanOrEqual:
                    return ComparisonOperator.GreaterThanOrEqual;
                case eComparationOperator.LessThanOrEqual:
                    return ComparisonOperator.LessThanOrEqual;
                case eComparationOperator.GreaterThan:
                    return ComparisonOperator.GreaterThan;
                case eComparationOperator.LessThan:
                    return ComparisonOperator.LessThan;
                // Unlike ToComparationOperator, an unlisted console operator does not throw and
                // falls back to Equal.
                default:
                    return ComparisonOperator.Equal;
            }
        }

        #endregion

        #region Months

        /// <summary>
        /// Maps an enumerable <see cref="Month"/> Powershell value to console <see cref="eMonthsFlags"/> (<paramref name="monthsSource"/>)
        /// </summary>
        /// <param name="monthsSource"></param>
        /// <returns></returns>
        public static eMonthsFlags ToMonthsFlags(this List<Month> monthsSource)
        {
            // The result starts from the enum's default value, which is also what a null or empty
            // list returns.
            var monthsTarget = default(eMonthsFlags);

            if (monthsSource == null || !monthsSource.Any())
            {
                return monthsTarget;
            }

            // Each distinct month ORs its flag in. ToConsole throws on an unlisted month, which
            // aborts the whole conversion. For example, [March, January, March] gives January |
            // March.
            foreach (var month in monthsSource.Distinct())
            {
                var result = month.ToConsole();
                monthsTarget |= result;
            }

            return monthsTarget;
        }

        /// <summary>
        /// Maps the Powershell <see cref="Month"/> value to console <see cref="eMonthsFlags"/> (<paramref name="month"/>)
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        private static eMonthsFlags ToConsole(this Month month)
        {
            // Last is a flag of its own beside the twelve months, and it maps one to one like
            // them.
            switch (month)
            {
                case Month.January: return eMonthsFlags.January;
                case Month.February: return eMonthsFlags.February;
                case Month.March: return eMonthsFlags.March;
                case Month.April: return eMonthsFlags.April;
                case Month.May: return eMonthsFlags.May;
                case Month.June: return eMonthsFlags.June;
                case Month.July: return eMonthsFlags.July;
                case Month.August: return eMonthsFlags.August;
                case Month.September: return eMonthsFlags.September;
                case Month.October: return eMonthsFlags.October;
                case Month.November: return eMonthsFlags.November;
                case Month.December: return eMonthsFlags.December;
                case Month.Last: return eMonthsFlags.Last;
                default:
                    throw new NotSupportedException($"'{month}' month is not supported");
            }
        }

        /// <summary>
        /// Maps the Console <see cref="eMonthsFlags"/> (<paramref name="monthsSource"/>) to enumerable <see cref="Month"/> Powershell values
        /// </summary>
        /// <param name="monthsSource"></param>
        /// <returns></returns>
        private static List<Month> ToPowerShell(this eMonthsFlags monthsSource)
        {
            // Flags are tested from January to December and then Last, so the list is always in
            // that order whatever order the months were originally given in.
            var monthsTarget = new List<Month>();

            if (monthsSource.HasFlag(eMonthsFlags.January))
            {
                monthsTarget.Add(Month.January);
            }

            if (monthsSource.HasFlag(eMonthsFlags.February))
            {
                monthsTarget.Add(Month.February);
            }

            if (monthsSource.HasFlag(eMonthsFlags.March))
            {
                monthsTarget.Add(Month.March);
            }

            if (monthsSource.HasFlag(eMonthsFlags.April))
            {
                monthsTarget.Add(Month.April);
            }

            if (monthsSource.HasFlag(eMonthsFlags.May))
            {
                monthsTarget.Add(Month.May);
            }

            if (monthsSource.HasFlag(eMonthsFlags.June))
            {
                monthsTarget.Add(Month.June);
            }

            if (monthsSource.HasFlag(eMonthsFlags.July))
            {
                monthsTarget.Add(Month.July);
            }

            if (monthsSource.HasFlag(eMonthsFlags.August))
            {
                monthsTarget.Add(Month.August);
            }

            if (monthsSource.HasFlag(eMonthsFlags.September))
            {
                monthsTarget.Add(Month.September);
            }

            if (monthsSource.HasFlag(eMonthsFlags.October))
            {
                monthsTarget.Add(Month.October);
            }

            if (monthsSource.HasFlag(eMonthsFlags.November))
            {
                monthsTarget.Add(Month.November);
            }

            if (monthsSource.HasFlag(eMonthsFlags.December))
            {
                monthsTarget.Add(Month.December);
            }

            if (monthsSource.HasFlag(eMonthsFlags.Last))
            {
                monthsTarget.Add(Month.Last);
            }

            return monthsTarget;
        }

        #endregion

        #region MonthlyDays

        /// <summary>
        /// Maps an enumerable <see cref="DayOfMonth"/> Powershell values to console <see cref="eDateInternalFlags"/> (<paramref name="dayOfMonthSource"/>)
        /// </summary>
        /// <param name="dayOfMonthSource"></param>
        /// <returns></returns>
        public static eDateInternalFlags ToDateFlags(this List<DayOfMonth> dayOfMonthSource)
        {
            // A null or empty list returns the enum's default value.
            var dayOfMonthTarget = default(eDateInternalFlags);

            if (dayOfMonthSource == null || !dayOfMonthSource.Any())
            {
                return dayOfMonthTarget;
            }

            // Each distinct day ORs its flag in, and an unlisted day throws from ToConsole. For
            // example, [Fifteen, One, Last] gives One | Fifteen | Last.
            foreach (var dayOfMonth in dayOfMonthSource.Distinct())
            {
                var result = dayOfMonth.ToConsole();
                dayOfMonthTarget |= result;
            }

            return dayOfMonthTarget;
        }

        /// <summary>
        ///  Maps the powershell <see cref="DayOfMonth"/> value to console <see cref="eDateInternalFlags"/> (<paramref name="dayOfMonth"/>)
        /// </summary>
        /// <param name="dayOfMonth"></param>
        /// <returns></returns>
        private static eDateInternalFlags ToConsole(this DayOfMonth dayOfMonth)
        {
            // One case per calendar day from One to ThirtyOne, plus Last, each mapped to the
            // same-named flag.
            switch (dayOfMonth)
            {
                case DayOfMonth.One:
                    return eDateInternalFlags.One;
                case DayOfMonth.Two:
                    return eDateInternalFlags.Two;
                case DayOfMonth.Three:
                    return eDateInternalFlags.Three;
                case DayOfMonth.Four:
                    return eDateInternalFlags.Four;
                case DayOfMonth.Five:
                    return eDateInternalFlags.Five;
                case DayOfMonth.Six:
                    return eDateInternalFlags.Six;
                case DayOfMonth.Seven:
                    return eDateInternalFlags.Seven;
                case DayOfMonth.Eight:
                    return eDateInternalFlags.Eight;
                case DayOfMonth.Nine:
                    return eDateInternalFlags.Nine;
                case DayOfMonth.Ten:
                    return eDateInternalFlags.Ten;
                case DayOfMonth.Eleven:
                    return eDateInternalFlags.Eleven;
                case DayOfMonth.Twelve:
                    return eDateInternalFlags.Twelve;
                case DayOfMonth.Thirteen:
                    return eDateInternalFlags.Thirteen;
                case DayOfMonth.Fourteen:
                    return eDateInternalFlags.Fourteen;
                case DayOfMonth.Fifteen:
                    return eDateInternalFlags.Fifteen;
                case DayOfMonth.Sixteen:
                    return eDateInternalFlags.Sixteen;
                case DayOfMonth.Seventeen:
                    return eDateInternalFlags.Seventeen;
                case DayOfMonth.Eighteen:
                    return eDateInternalFlags.Eighteen;
                case DayOfMonth.Nineteen:
                    return eDateInternalFlags.Nineteen;
                case DayOfMonth.Twenty:
                    return eDateInternalFlags.Twenty;
                case DayOfMonth.TwentyOne:
                    return eDateInternalFlags.TwentyOne;
                case DayOfMonth.TwentyTwo:
                    return eDateInternalFlags.TwentyTwo;
                case DayOfMonth.TwentyThree:
                    return eDateInternalFlags.TwentyThree;
                case DayOfMonth.TwentyFour:
                    return eDateInternalFlags.TwentyFour;
                case DayOfMonth.TwentyFive:
                    return eDateInternalFlags.TwentyFive;
                case DayOfMonth.TwentySix:
                    return eDateInternalFlags.TwentySix;
                case DayOfMonth.TwentySeven:
                    return eDateInternalFlags.TwentySeven;
                case DayOfMonth.TwentyEight:
                    return eDateInternalFlags.TwentyEight;
                case DayOfMonth.TwentyNine:
                    return eDateInternalFlags.TwentyNine;
                case DayOfMonth.Thirty:
                    return eDateInternalFlags.Thirty;
                case DayOfMonth.ThirtyOne:
                    return eDateInternalFlags.ThirtyOne;
                case DayOfMonth.Last:
                    return eDateInternalFlags.Last;
                default:
                    throw new NotSupportedException($"'{dayOfMonth}' day of month not supported");
            }
        }

        /// <summary>
        /// Maps the console <see cref="eDateInternalFlags"/> (<paramref name="dayOfMonthSource"/>) to an enumerable <see cref="DayOfMonth"/> Powershell values
        /// </summary>
        /// <param name="dayOfMonthSource"></param>
        /// <returns></returns>
        private static List<DayOfMonth> ToPowerShell(this eDateInternalFlags dayOfMonthSource)
        {
            // Days are tested from One to ThirtyOne and then Last, so the output list is in
            // ascending order regardless of the order the days were originally supplied in.
            var dayOfMonthTarget = new List<DayOfMonth>();

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.One))
            {
                dayOfMonthTarget.Add(DayOfMonth.One);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Two))
            {
                dayOfMonthTarget.Add(DayOfMonth.Two);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Three))
            {
                dayOfMonthTarget.Add(DayOfMonth.Three);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Four))
            {
                dayOfMonthTarget.Add(DayOfMonth.Four);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Five))
            {
                dayOfMonthTarget.Add(DayOfMonth.Five);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Six))
            {
                dayOfMonthTarget.Add(DayOfMonth.Six);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Seven))
            {
                dayOfMonthTarget.Add(DayOfMonth.Seven);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Eight))
            {
                dayOfMonthTarget.Add(DayOfMonth.Eight);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Nine))
            {
                dayOfMonthTarget.Add(DayOfMonth.Nine);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Ten))
            {
                dayOfMonthTarget.Add(DayOfMonth.Ten);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Eleven))
            {
                dayOfMonthTarget.Add(DayOfMonth.Eleven);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Twelve))
            {
                dayOfMonthTarget.Add(DayOfMonth.Twelve);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Thirteen))
            {
                dayOfMonthTarget.Add(DayOfMonth.Thirteen);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Fourteen))
            {
                dayOfMonthTarget.Add(DayOfMonth.Fourteen);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Fifteen))
            {
                dayOfMonthTarget.Add(DayOfMonth.Fifteen);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Sixteen))
            {
                dayOfMonthTarget.Add(DayOfMonth.Sixteen);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Seventeen))
            {
                dayOfMonthTarget.Add(DayOfMonth.Seventeen);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Eighteen))
            {
                dayOfMonthTarget.Add(DayOfMonth.Eighteen);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Nineteen))
            {
                dayOfMonthTarget.Add(DayOfMonth.Nineteen);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Twenty))
            {
                dayOfMonthTarget.Add(DayOfMonth.Twenty);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.TwentyOne))
            {
                dayOfMonthTarget.Add(DayOfMonth.TwentyOne);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.TwentyTwo))
            {
                dayOfMonthTarget.Add(DayOfMonth.TwentyTwo);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.TwentyThree))
            {
                dayOfMonthTarget.Add(DayOfMonth.TwentyThree);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.TwentyFour))
            {
                dayOfMonthTarget.Add(DayOfMonth.TwentyFour);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.TwentyFive))
            {
                dayOfMonthTarget.Add(DayOfMonth.TwentyFive);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.TwentySix))
            {
                dayOfMonthTarget.Add(DayOfMonth.TwentySix);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.TwentySeven))
            {
                dayOfMonthTarget.Add(DayOfMonth.TwentySeven);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.TwentyEight))
            {
                dayOfMonthTarget.Add(DayOfMonth.TwentyEight);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.TwentyNine))
            {
                dayOfMonthTarget.Add(DayOfMonth.TwentyNine);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Thirty))
            {
                dayOfMonthTarget.Add(DayOfMonth.Thirty);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.ThirtyOne))
            {
                dayOfMonthTarget.Add(DayOfMonth.ThirtyOne);
            }

            if (dayOfMonthSource.HasFlag(eDateInternalFlags.Last))
            {
                dayOfMonthTarget.Add(DayOfMonth.Last);
            }

            return dayOfMonthTarget;
        }

        #endregion

        #region WeeksOfMonth

        /// <summary>
        /// Maps an enumerable <see cref="WeekOfMonth"/> Powershel values to console <see cref="eWeeksFlags"/> (<paramref name="weekOfMonthSource"/>)
        /// </summary>
        /// <param name="weekOfMonthSource"></param>
        /// <returns></returns>
        public static eWeeksFlags ToWeeksFlags(this List<WeekOfMonth> weekOfMonthSource)
        {
            // A null or empty list returns the enum's default value.
            var weekOfMonthTarget = default(eWeeksFlags);

            if (weekOfMonthSource == null || !weekOfMonthSource.Any())
            {
                return weekOfMonthTarget;
            }

            // Each distinct week ORs its flag in, and an unlisted week throws from ToConsole. For
            // example, [Last, First] gives First | Last.
            foreach (var weekOfMonth in weekOfMonthSource.Distinct())
            {
                var result = weekOfMonth.ToConsole();
                weekOfMonthTarget |= result;
            }

            return weekOfMonthTarget;
        }

        /// <summary>
        /// Maps the Powershell <see cref="WeekOfMonth"/> value to <see cref="eWeeksFlags"/> (<paramref name="weekOfMonth"/>)
        /// </summary>
        /// <param name="weekOfMonth"></param>
        /// <returns></returns>
        private static eWeeksFlags ToConsole(this WeekOfMonth weekOfMonth)
        {
            // Only First to Fourth and Last exist; there is no fifth-week value to map.
            switch (weekOfMonth)
            {
                case WeekOfMonth.First:
                    return eWeeksFlags.First;
                case WeekOfMonth.Second:
                    return eWeeksFlags.Second;
                case WeekOfMonth.Third:
                    return eWeeksFlags.Third;
                case WeekOfMonth.Fourth:
                    return eWeeksFlags.Fourth;
                case WeekOfMonth.Last:
                    return eWeeksFlags.Last;
                default:
                    throw new NotSupportedException($"'{weekOfMonth}' week is not supported");
            }
        }

        /// <summary>
        /// Maps the console <see cref="eWeeksFlags"/> (<paramref name="weekOfMonthSource"/>) to Powershell <see cref="WeekOfMonth"/> values
        /// </summary>
        /// <param name="weekOfMonthSource"></param>
        /// <returns></returns>
        private static List<WeekOfMonth> ToPowerShell(this eWeeksFlags weekOfMonthSource)
        {
            // Weeks are tested from First to Last in that order, so the list is always ordered
            // that way.
            var weekOfMonthTarget = new List<WeekOfMonth>();

            if (weekOfMonthSource.HasFlag(eWeeksFlags.First))
            {
                weekOfMonthTarget.Add(WeekOfMonth.First);
            }

            if (weekOfMonthSource.HasFlag(eWeeksFlags.Second))
            {
                weekOfMonthTarget.Add(WeekOfMonth.Second);
            }

            if (weekOfMonthSource.HasFlag(eWeeksFlags.Third))
            {
                weekOfMonthTarget.Add(WeekOfMonth.Third);
            }

            if (weekOfMonthSource.HasFlag(eWeeksFlags.Fourth))
            {
                weekOfMonthTarget.Add(WeekOfMonth.Fourth);
            }

            if (weekOfMonthSource.HasFlag(eWeeksFlags.Last))
            {
                weekOfMonthTarget.Add(WeekOfMonth.Last);
            }

            return weekOfMonthTarget;
        }

        #endregion

        #region TriggerAction


        /// <summary>
        /// Maps the <see cref="TriggerActionModel"/> (<paramref name="source"/>) to Powershell <see cref="TriggerAction"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TriggerAction ToTriggerActionContract(this TriggerActionModel source)
        {
            // A null action gives null, so the collection overload keeps null entries as null in
            // its output list.
            if (source == null)
            {
                return null;
            }

            // The fields shared by every action type are copied first. ResendBehavior goes through
            // the private overload, which gives null when the model has none.
            var triggerAction = new TriggerAction
            {
                TemplateId = source.TemplateId,
                FriendlyName = source.FriendlyName,
                ResendBehavior = source.ResendBehavior.ToPowerShell(),
                TriggerActionId = source.TriggerActionId,
                TriggerActionType = source.TriggerActionType,
                AddObjectNameToSubject = source.IsAddObjectNameToSubject,
                AddTriggerNameToSubject = source.IsAddTriggerNameToSubject
            };

            // Type-specific settings live on the model as a flat list of name/value properties.
            // Flattening them into a dictionary lets each case below look up only the keys it
            // needs. Lookups use the default case-sensitive string comparer, so a key must match
            // the spelling used here exactly. Two properties with the same name make ToDictionary
            // throw.
            var propertiesDictionary = source.Properties.ToDictionary(descriptor => descriptor.Name, descriptor => descriptor.Value);

            // Only the settings object that matches the action type is created, and the others
            // stay unset. An action type with no case here gets none of them.
            switch (triggerAction.TriggerActionType)
            {
                case eIncidentTaskType.Email:

                    // The email settings object is created even when no "EmailTo" property exists,
                    // in which case EmailTo is left unset.
                    triggerAction.CloudEmail = new CloudEmailTriggerActionSettings();
                    if (propertiesDictionary.TryGetValue("EmailTo", out var emailTo))
                    {
                        triggerAction.CloudEmail.EmailTo = CalnoRix.ZalriVio.Client.TriggerAction.GetMemberEmails(emailTo);
                    }
                    break;

                case eIncidentTaskType.DumpToDisk:
                    triggerAction.DumpToDisk = new DumpToDiskTriggerActionSettings();

                    if (propertiesDictionary.TryGetValue("LocationPath", out var dumpLocationPath))
                    {
                        triggerAction.DumpToDisk.LocationPath = dumpLocationPath;
                    }

                    // Each view type's property name from DumpViewTypeNames is looked up. A view
                    // type is added only when its property exists and parses as true, which
                    // bool.TryParse accepts in any letter case. For example, HasHosts="True" and
                    // HasNICs="yes" add only Hosts.
                    foreach (var dumpToDiskSettingsModelViewType in DumpViewTypeNames)
                    {
                        if (propertiesDictionary.TryGetValue(dumpToDiskSettingsModelViewType.Value, out var val) &&
                            bool.TryParse(val, out var boolVal) && boolVal)
                        {
                            triggerAction.DumpToDisk.Types.Add(dumpToDiskSettingsModelViewType.Key);
                        }
                    }
                    break;

                case eIncidentTaskType.EventLogEntry:
                    triggerAction.RecordEventLog = new RecordEventLogTriggerActionSettings();

                    if (propertiesDictionary.TryGetValue("EventType", out var eventType))
                    {
                        // The event type is stored as numeric text and cast to EventLogEntryType.
                        // Convert.ToInt32 throws FormatException for non-numeric text, and the
                        // cast does not check that the number is a defined member.
                        triggerAction.RecordEventLog.EventType = (EventLogEntryType)Convert.ToInt32(eventType);
                    }

                    if (propertiesDictionary.TryGetValue("EventId", out var id))
                    {
                        // EventId is copied as the raw string without numeric parsing.
                        triggerAction.RecordEventLog.EventId = id;
                    }

                    break;

                case eIncidentTaskType.SendSMTP:
                    triggerAction.SmtpEmail = new SmtpEmailTriggerActionSettings();

                    if (propertiesDictionary.TryGetValue("To", out var to))
                    {
                        // The recipient strings are copied as they are, with no splitting or
                        // checking of the address lists.
                        triggerAction.SmtpEmail.To = to;
                    }

                    if (propertiesDictionary.TryGetValue("CC", out var cc))
                    {
                        triggerAction.SmtpEmail.Cc = cc;
                    }
                    break;

                case eIncidentTaskType.RunAction:
                    triggerAction.ScriptAction = new ScriptActionTriggerActionSettings();

                    if (propertiesDictionary.TryGetValue("ActionID", out var actionId))
                    {
                        triggerAction.ScriptAction.ActionId = actionId;
                    }

                    if (propertiesDictionary.TryGetValue("ActionType", out var actionType))
                    {
                        triggerAction.ScriptAction.ActionType = actionType;
                    }

                    if (propertiesDictionary.TryGetValue("ActionName", out var actionName))
                    {
                        triggerAction.ScriptAction.ActionName = actionName;
                    }

                    if (propertiesDictionary.TryGetValue("SendOutPut", out var sendOutput))
                    {
                        // Only a value that parses to true gives true, so "false", an empty string
                        // or unparsable text all give false. A missing key leaves SendOutPut at
                        // whatever the new settings object starts with.
                        triggerAction.ScriptAction.SendOutPut = bool.TryParse(sendOutput, out var isTrue) && isTrue;
                    }

                    if (propertiesDictionary.TryGetValue("Modifier", out var modifier))
                    {
                        triggerAction.ScriptAction.Modifier = modifier;
                    }
                    break;
                case eIncidentTaskType.WebHook:
                    triggerAction.WebHook = new WebHookTriggerActionSettings();
                    if (propertiesDictionary.TryGetValue("webHookHttpMethod", out var httpMethod))
                    {
                        // This is a reverse lookup by display name, comparing with case-sensitive
                        // ==, so "PUT" gives Put. A value such as "put" matches no entry,
                        // FirstOrDefault returns a default pair, and the method becomes the enum's
                        // default value.
                        triggerAction.WebHook.WebHookHttpMethod = WebHookMethodNames.FirstOrDefault(s => s.Value == httpMethod).Key;
                    }

                    if (propertiesDictionary.TryGetValue("webHookUri", out var uri))
                    {
                        // The URI is copied as a plain string; no parsing or format check happens
                        // here.
                        triggerAction.WebHook.WebHookUri = uri;
                    }
                    break;
            }

            return triggerAction;
        }

        /// <summary>
        /// Maps <see cref="TriggerActionResendBehaviorModel"/> (<paramref name="source"/>) to <see cref="TriggerActionResendBehavior"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static TriggerActionResendBehavior ToPowerShell(this TriggerActionResendBehaviorModel source)
        {
            // A missing resend behaviour stays null in the contract instead of becoming an empty
            // object.
            if (source == null)
            {
                return null;
            }

            var triggerActionResendBehavior = new TriggerActionResendBehavior
            {
                Interval = source.Interval,
                MaxRepetitions = source.MaxRepetitions
            };

            return triggerActionResendBehavior;
        }

        #endregion

        #region Schedule Trigger Data Object

        /// <summary>
        /// Maps an enumerable <see cref="ScheduledDayModel"/> (<paramref name="source"/>) to <see cref="ScheduledDay"/> Powershell values
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static List<ScheduledDay> ToPowerShell(this IEnumerable<ScheduledDayModel> source)
        {
            // A null sequence gives an empty list, and each element maps one to one, with null
            // elements becoming null entries.
            return source?.Select(s => s.ToPowerShell()).ToList() ?? new List<ScheduledDay>();
        }

        /// <summary>
        /// Maps an enumerable <see cref="ScheduledDay"/> (<paramref name="source"/>) to <see cref="ScheduledDayModel"/>  console values
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<ScheduledDayModel> ToScheduledDayModels(this List<ScheduledDay> source)
        {
            // A null list gives an empty list, which the schedule model receives as "no weekdays".
            if (source == null)
            {
                return new List<ScheduledDayModel>();
            }

            var scheduleDays = new List<ScheduledDayModel>();

            // Any Last entry overrides all other entries, and the result is all seven DayOfWeek
            // values from Sunday to Saturday. For example, [Monday, Last] gives seven models. The
            // contract mapper later returns these as seven separate days.
            if (source.Any(scheduled => scheduled.Day == IncidentDayOfWeek.Last))
            {
                foreach (var day in (DayOfWeek[])Enum.GetValues(typeof(DayOfWeek)))
                {
                    scheduleDays.Add(new ScheduledDayModel(day));
                }

                return scheduleDays;
            }

            // Otherwise each entry maps one to one in input order, and duplicates are kept.
            return source.Select(s => s.ToConsole()).ToList();
        }

        /// <summary>
        /// Maps <see cref="ScheduledDayModel"/> (<paramref name="source"/>) to Powershell <see cref="ScheduledDay"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static ScheduledDay ToPowerShell(this ScheduledDayModel source)
        {
            // A null model gives a null contract day.
            if (source == null)
            {
                return null;
            }

            IncidentDayOfWeek flag;
            // The seven DayOfWeek members all have cases, so the default is reached only by a
            // value cast from a number outside that range.
            switch (source.Day)
            {
                case DayOfWeek.Sunday:
                    flag = IncidentDayOfWeek.Sunday;
                    break;
                case DayOfWeek.Monday:
                    flag = IncidentDayOfWeek.Monday;
                    break;
                case DayOfWeek.Tuesday:
                    flag = IncidentDayOfWeek.Tuesday;
                    break;
                case DayOfWeek.Wednesday:
                    flag = IncidentDayOfWeek.Wednesday;
                    break;
                case DayOfWeek.Thursday:
                    flag = IncidentDayOfWeek.Thursday;
                    break;
                case DayOfWeek.Friday:
                    flag = IncidentDayOfWeek.Friday;
                    break;
                case DayOfWeek.Saturday:
                    flag = IncidentDayOfWeek.Saturday;
                    break;
                default:
                    throw new NotSupportedException($"'{source.Day}' day of week is not supported");

            }

            var ps = new ScheduledDay
            {
                Day = flag
            };

            return ps;
        }

        /// <summary>
        /// Maps <see cref="ScheduledDay"/> (<paramref name="source"/>) to Console <see cref="ScheduledDayModel"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static ScheduledDayModel ToConsole(this ScheduledDay source)
        {
            // A null contract day gives a null model day.
            if (source == null)
            {
                return null;
            }

            DayOfWeek flag;

            // Last has no case here and would throw. ToScheduledDayModels deals with Last before
            // it calls this method.
            switch (source.Day)
            {
                case IncidentDayOfWeek.Sunday:
                    flag = DayOfWeek.Sunday;
                    break;
                case IncidentDayOfWeek.Monday:
                    flag = DayOfWeek.Monday;
                    break;
                case IncidentDayOfWeek.Tuesday:
                    flag = DayOfWeek.Tuesday;
                    break;
                case IncidentDayOfWeek.Wednesday:
                    flag = DayOfWeek.Wednesday;
                    break;
                case IncidentDayOfWeek.Thursday:
                    flag = DayOfWeek.Thursday;
                    break;
                case IncidentDayOfWeek.Friday:
                    flag = DayOfWeek.Friday;
                    break;
                case IncidentDayOfWeek.Saturday:
                    flag = DayOfWeek.Saturday;
                    break;
                default:
                    throw new NotSupportedException($"'{source.Day}' day of week is not supported");

            }

            return new ScheduledDayModel(flag);
        }

        #endregion

        /// <summary>
        /// Maps the Powershell <see cref="IncidentTriggerStressLevel"/> (<paramref name="triggerStressLevel"/>) to <see cref="eRecordSeverityLevel"/>
        /// </summary>
        /// <param name="triggerStressLevel"></param>
        /// <returns></returns>
        public static eRecordSeverityLevel ToSeverityLevel(this IncidentTriggerStressLevel triggerStressLevel)
        {
            // Only the four named stress levels map to a severity, and any other value throws.
            switch (triggerStressLevel)
            {
                case IncidentTriggerStressLevel.Low:
                    return eRecordSeverityLevel.Low;
                case IncidentTriggerStressLevel.Medium:
                    return eRecordSeverityLevel.Medium;
                case IncidentTriggerStressLevel.High:
                    return eRecordSeverityLevel.High;
                case IncidentTriggerStressLevel.Critical:
                    return eRecordSeverityLevel.Critical ;
                default:
                    throw new NotSupportedException($"{triggerStressLevel} stress level is not supported");
            }
        }

        /// <summary>
        /// Maps the Powershell <see cref="IncidentTriggerScheduleType"/> (<paramref name="source"/>) to  <see  cref="SchedulerType"/>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static SchedulerType ToSchedularType(this IncidentTriggerScheduleType source)
        {
            // Five schedule kinds map one to one, and an unlisted kind throws, which aborts
            // ToScheduleTriggerSettingsModel.
            switch (source)
            {
                case IncidentTriggerScheduleType.Daily:
                    return SchedulerType.Daily;
                case IncidentTriggerScheduleType.CustomDays:
                    return SchedulerType.CustomDays;
                case IncidentTriggerScheduleType.Weekly:
                    return SchedulerType.Weekly;
                case IncidentTriggerScheduleType.Monthly:
                    return SchedulerType.Monthly;
                case IncidentTriggerScheduleType.OneTime:
                    return SchedulerType.OneTime;
                default:
                    throw new NotSupportedException($"{source} schedule type is not supported");
            }
        }
        


        /// <summary>
        /// Returns <paramref name="triggerStressMdt"/>, or the minimal repetition interval when it is missing or shorter than that interval
        /// </summary>
        /// <param name="triggerStressMdt"></param>
        /// <returns></returns>
        public static TimeSpan ToBoundedTimeSpan(TimeSpan? triggerStressMdt)
        {
            // HasValue is checked first so that Value is read only when present. A null value or
            // one of 1 second gives 3 seconds, 3 seconds stays 3 seconds, and 5 minutes passes
            // through unchanged. A negative span is also below the floor and becomes 3 seconds. No
            // upper limit is applied.
            return !triggerStressMdt.HasValue || triggerStressMdt < _minRepetitionInterval ? _minRepetitionInterval : triggerStressMdt.Value;
        }

        /// <summary>
        /// Validates if <paramref name="d"/> is round and represents a whole value
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        private static bool EqualsToRoundDouble(this double d)
        {
            // The remainder after dividing by 1 is zero only for whole numbers, so 2.0 gives 0 and
            // counts as whole while 1.5 gives 0.5 and does not. The comparison is exact, with no
            // tolerance.
            return d % 1 == 0;
        }
    }
}
