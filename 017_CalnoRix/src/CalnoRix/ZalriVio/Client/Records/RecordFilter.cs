using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Base class for a threshold cross filter policy that checks if threshold crossed
    /// </summary>
    public abstract class BaseThresholdIncludeInActivityPolicy : IIncludeInActivityPolicy
    {
        protected static readonly ILog s_log = LogManager.GetLogger("BaseThresholdIncludeInActivityPolicy");
        protected readonly Streaming.FieldDataBuilders.IThresholdFilter _thresholdFilter;

        protected BaseThresholdIncludeInActivityPolicy(Streaming.FieldDataBuilders.IThresholdFilter thresholdFilter)
        {
            _thresholdFilter = thresholdFilter;
        }

        /// <summary>
        /// abstract property that defines the policy type
        /// </summary>
        public abstract Streaming.DataTypes.IncludeInActivityPolicyEnum PolicyType { get; }

        /// <summary>
        /// abstract method that determines if the event should be included in the activity
        /// </summary>
        /// <param name="recordEventArgs"></param>
        /// <returns></returns>
        public abstract bool ShouldIncludeEvent(Observables.DBEvents.IRecordEventArgs recordEventArgs);

        /// <summary>
        /// abstract method that determines if the record should be included in the activity
        /// </summary>
        /// <param name="paRecord"></param>
        /// <returns></returns>
        public abstract bool ShouldInclude(paRecord paRecord);

        /// <summary>
        /// calculates if the fields crossed the threshold
        /// </summary>
        /// <param name="fieldName2Data"></param>
        /// <returns></returns>
        protected bool IsThresholdCrossed(IReadOnlyDictionary<string, Streaming.Interfaces.IValueTypePair> fieldName2Data)
        {
            // Each field is flattened to its raw value so the filter sees the same object map that
            // the paRecord overload passes in.
            var dict = fieldName2Data.ToDictionary(fd => fd.Key, fd => (object)fd.Value.Value);
            return _thresholdFilter.IsCrossed(dict);
        }

        /// <summary>
        /// The properties are passed through unchanged, so key names must match the ones the
        /// threshold filter expects.
        /// </summary>
        protected bool IsThresholdCrossed(IReadOnlyDictionary<string, object> paRecordProperties)
        {
            return _thresholdFilter.IsCrossed(paRecordProperties);
        }
    }

    /// <summary>
    /// A composite policy that aggregates multiple IncludeInActivityPolicy instances and returns true if any of them return true.
    /// </summary>
    public class CompositeIncludeInActivityPolicy : IIncludeInActivityPolicy
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(CompositeIncludeInActivityPolicy));
        private readonly List<IIncludeInActivityPolicy> _policies;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeIncludeInActivityPolicy"/> class.
        /// </summary>
        /// <param name="policies">A list of policies to evaluate.</param>
        public CompositeIncludeInActivityPolicy(IEnumerable<IIncludeInActivityPolicy> policies)
        {
            // The input is copied, so later changes to the caller's sequence have no effect and
            // the list changes only through AddPolicy and RemovePolicy.
            _policies = new List<IIncludeInActivityPolicy>(policies);
            logger.Debug($"CompositeIncludeInActivityPolicy created with {_policies.Count} policies.");
        }

        /// <summary>
        /// Gets the combined policy type based on all included policies.
        /// </summary>
        public Streaming.DataTypes.IncludeInActivityPolicyEnum PolicyType =>
            _policies.Select(p => p.PolicyType)
                     .Aggregate((a, b) => a | b); // Bitwise OR to combine flags

        /// <summary>
        /// Evaluation is short-circuit OR in insertion order: policies after the first one
        /// returning true are not called. With no policies, the result is false.
        /// </summary>
        public bool ShouldInclude(paRecord paRecord)
        {
            logger.Debug($"function=ShouldIncludeEvent Evaluating ShouldInclude for paRecord {paRecord.GetRecordIdentifier()}");
            // Return true if any of the policies return true
            foreach (var policy in _policies)
            {
                if (policy.ShouldInclude(paRecord))
                {
                    logger.Debug($"Policy {policy.GetType().Name} returned true.");
                    return true;
                }
            }
            logger.Debug("All policies returned false.");
            return false;
        }

        /// <summary>
        /// Evaluates whether the event should be included based on the aggregated policies.
        /// Returns true if any of the policies return true.
        /// </summary>
        /// <param name="recordEventArgs">The arguments containing record event details.</param>
        /// <returns>True if any policy returns true, otherwise false.</returns>
        public bool ShouldIncludeEvent(Observables.DBEvents.IRecordEventArgs recordEventArgs)
        {
            logger.Debug($"function=ShouldIncludeEvent Evaluating ShouldInclude for recordEventArgs.");
            // Return true if any of the policies return true
            foreach (var policy in _policies)
            {
                if (policy.ShouldIncludeEvent(recordEventArgs))
                {
                    logger.Debug($"Policy {policy.GetType().Name} returned true.");
                    return true;
                }
            }
            logger.Debug("All policies returned false.");
            return false;
        }

        /// <summary>
        /// Adds a new policy to the composite list.
        /// </summary>
        /// <param name="policy">The policy to add.</param>
        public void AddPolicy(IIncludeInActivityPolicy policy)
        {
            _policies.Add(policy);
            logger.Debug($"Policy {policy.GetType().Name} added. Total policies: {_policies.Count}.");
        }

        /// <summary>
        /// Removes a policy from the composite list.
        /// </summary>
        /// <param name="policy">The policy to remove.</param>
        public void RemovePolicy(IIncludeInActivityPolicy policy)
        {
            // List.Remove takes out only the first equal instance and does nothing if the policy
            // is not present. The log line still runs in both cases.
            _policies.Remove(policy);
            logger.Debug($"Policy {policy.GetType().Name} removed. Total policies: {_policies.Count}.");
        }
    }

    /// <summary>
    /// this policy checks if the threshold crossed.
    /// </summary>
    public class ThresholdIncludeInActivityPolicy : BaseThresholdIncludeInActivityPolicy
    {
        public ThresholdIncludeInActivityPolicy(Streaming.FieldDataBuilders.IThresholdFilter thresholdFilter) : base(thresholdFilter)
        {
        }

        /// <summary>
        /// The combined PolicyType of a composite is built with bitwise OR, so this value needs to
        /// be a distinct flag.
        /// </summary>
        public override Streaming.DataTypes.IncludeInActivityPolicyEnum PolicyType => Streaming.DataTypes.IncludeInActivityPolicyEnum.Costume;

        /// <summary>
        /// this method checks if the threshold crossed for the EventArgsFields and the record properties.
        /// since we wanted to have the same logic as in the report builders, we took the event args fields and added them to the record properties.
        /// </summary>
        /// <param name="recordEventArgs"></param>
        /// <returns></returns>
        public override bool ShouldIncludeEvent(Observables.DBEvents.IRecordEventArgs recordEventArgs)
        {
            // These prefixed keys sit next to the record properties so one filter can test both
            // event data and record data. The prefix keeps them from clashing with property names.
            var fields = new Dictionary<string, object>
            {
                {"EventArgs_EventType", (int)recordEventArgs.EventType},
                {"EventArgs_Connectivity", recordEventArgs.Connectivity.ToString()},
                {"EventArgs_UpdateTime", recordEventArgs.UpdateTime},
                {"EventArgs_AffectedProperties", string.Join(",", recordEventArgs.AffectedProperties)}
            };
            // If the record holds a property with one of the EventArgs_ keys, AddMany sees a
            // duplicate key. How that is handled depends on AddMany, so record properties should
            // not use the prefix.
            fields.AddMany(recordEventArgs.Record.Properties.ToDictionary(kv => kv.Key, kv => (object)kv.Value.Value));
            if (IsThresholdCrossed(fields))
            {
                s_log.Debug($"function=ShouldIncludeEvent Record {recordEventArgs.Record.GetRecordIdentifier()} crossed threshold filter.");
                return true;
            }

            s_log.Debug($"function=ShouldIncludeEvent Record {recordEventArgs.Record.GetRecordIdentifier()} didn't crossed threshold filter.");
            return false;
        }

        /// <summary>
        /// this method checks if the threshold crossed for the paRecord
        /// we added this method since we wanted to use ShouldInclude and we did not wanted to update all the code
        /// (we wanted to use ShouldInclude since it's called many times, before inserting the record into the collection and the record activities list)
        /// </summary>
        /// <param name="paRecord">The activity to include in the activities list</param>
        /// <returns></returns>
        public override bool ShouldInclude(paRecord paRecord)
        {
            // No event fields are present here, so a filter rule that depends on an EventArgs_ key
            // gets no value for it on this path.
            var fields = paRecord.Properties.ToDictionary(kv => kv.Key, kv => (object)kv.Value.Value);
            if (IsThresholdCrossed(fields))
            {
                s_log.Debug($"function=ShouldInclude Record {paRecord.GetRecordIdentifier()} crossed threshold filter.");
                return true;
            }
            s_log.Debug($"function=ShouldInclude Record {paRecord.GetRecordIdentifier()} didn't crossed threshold filter.");
            return false;
        }
    }

    /// <summary>
    /// Policy that always includes the event.
    /// </summary>
    public class AlwaysIncludeInActivityPolicy : IIncludeInActivityPolicy
    {
        public AlwaysIncludeInActivityPolicy()
        {
        }

        public Streaming.DataTypes.IncludeInActivityPolicyEnum PolicyType => Streaming.DataTypes.IncludeInActivityPolicyEnum.Always;

        /// <summary>
        /// This policy ignores its arguments, so null input still returns true.
        /// </summary>
        public bool ShouldIncludeEvent(Observables.DBEvents.IRecordEventArgs recordEventArgs)
        {
            return true;
        }

        public bool ShouldInclude(paRecord paRecord)
        {
            return true;
        }
    }

    /// <summary>
    /// the goal of this policy is that start session activities may be duplicated
    /// 1. when the first sessions are inserted the LoginTime may be 1.1.1970 for several seconds
    /// 2. sessions with strange login time may appear 
    /// (i.e it might have a LoginTime of 2022 but still the user is not logged in)
    /// </summary>
    public class IncludeInActivityPolicySession : IIncludeInActivityPolicy
    {
        private static readonly ILog logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Records.IncludeInActivityPolicySession");
        /// <summary>
        /// Logon and logoff times at or before this value count as not set.
        /// </summary>
        private static readonly DateTime s_timeNotSet = new DateTime(1970, 1, 1);

        public IncludeInActivityPolicySession()
        {
        }

        public Streaming.DataTypes.IncludeInActivityPolicyEnum PolicyType => Streaming.DataTypes.IncludeInActivityPolicyEnum.SessionPolicy;

        /// <summary>
        /// Determines if the event should be included in the activity.
        /// </summary>
        /// <param name="recordEventArgs">The arguments containing record event details.</param>
        /// <returns>True if the event should be included; otherwise, false.</returns>
        public bool ShouldIncludeEvent(Observables.DBEvents.IRecordEventArgs recordEventArgs)
        {
            var paa_record = recordEventArgs.Record;

            return ShouldInclude(paa_record);
        }

        /// <summary>
        /// Determines if the record should be included in the activity.
        /// </summary>
        /// <param name="paRecord">The activity to include.</param>
        /// <returns>True if the record should be included; otherwise, false.</returns>
        public bool ShouldInclude(paRecord paRecord)
        {
            // Missing properties are read through GetPropertyData, so an unset time is expected to
            // come back at or before 1970-01-01.
            var loginTime = paRecord.GetPropertyData<DateTime>("dtLoginTime");
            var logoffTime = paRecord.GetPropertyData<DateTime>("dtLogoffTime");
            var userAccount = paRecord.GetPropertyData<string>("sUserAccount");

            // A session is included only when its login time is set and there is either a logoff
            // time or a user account. For example, login 1970-01-01 with any account gives false,
            // while login later with logoff later gives true.
            if (loginTime > s_timeNotSet)
            {
                if (logoffTime > s_timeNotSet || !string.IsNullOrEmpty(userAccount))
                {
                    return true;
                }
            }

            //make sure that start session is only included when login time was updated
            if (!string.IsNullOrEmpty(userAccount))
            {
                logger.Debug($"Logon time not updated yet for user {userAccount}");
            }

            var sessionId = paRecord.GetPropertyData<int>("iSessionID");
            var computerName = paRecord.GetPropertyData<string>("FQDN");

            // The guard avoids building the interpolated string when debug logging is off.
            if (logger.IsDebugEnabled)
            {
                logger.Debug($"ShouldInclude::computerName={computerName}, sessionId={sessionId}, loginTime={loginTime}, logoffTime={logoffTime}, userAccount={userAccount}");
            }

            return false;
        }
    }

    /// <summary>
    /// Policy that includes events except Close and Disconnect.
    /// </summary>
    public class SkipCloseDisconnectIncludeInActivityPolicy : IIncludeInActivityPolicy
    {
        public SkipCloseDisconnectIncludeInActivityPolicy()
        {
        }

        public Streaming.DataTypes.IncludeInActivityPolicyEnum PolicyType => Streaming.DataTypes.IncludeInActivityPolicyEnum.SkipCloseDisconnectPolicy;

        public bool ShouldIncludeEvent(Observables.DBEvents.IRecordEventArgs recordEventArgs)
        {
            // A null event is excluded and never throws.
            if (recordEventArgs == null)
                return false;

            // Every other event type is included, so new EventTypeEnum values are let through by
            // default.
            return recordEventArgs.EventType != Streaming.DataTypes.EventTypeEnum.Close &&
                   recordEventArgs.EventType != Streaming.DataTypes.EventTypeEnum.Disconnect;
        }

        /// <summary>
        /// Records are never filtered here, only events.
        /// </summary>
        public bool ShouldInclude(paRecord paRecord)
        {
            return true;
        }
    }
}
