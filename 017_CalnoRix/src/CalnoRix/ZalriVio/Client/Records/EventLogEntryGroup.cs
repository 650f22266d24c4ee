/*
 * Tracks a group of event log entries that share a key built from log name, source, instance id
 * and numeric entry type. It counts how many instances have been added against a limit that the
 * caller passes on each call, and flags when that limit is reached. EventLogEntryGroupEventArgs
 * carries one such group in an event.
 */
using CalnoRix.ZalriVio.Common;
using System;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Client.Records
{
    #region Classes

    public class EventLogEntryGroup
    {
        /// <summary>
        /// Only Key is set here; the log name, source, entry type and IDs stay at their defaults.
        /// </summary>
        public EventLogEntryGroup(paEventLogInfo elInfo)
        {
            Key = GetEventLogInfoStringKey(elInfo);
        }

        /// <summary>
        /// Reads the Log, Source, EntryType, EventID and InstanceId properties, then builds the key
        /// from the same fields as the paEventLogInfo overload.
        /// </summary>
        public EventLogEntryGroup(paEventRecord info)
        {
            sLogName = info.Properties["Log"].GetStringValue();
            Source = info.Properties["Source"].GetStringValue();
            EntryType = info.Properties["EntryType"].GetProeprtyData<paEventLogEntryType>();
            EventID = info.Properties["EventID"].GetProeprtyData<int>();
            InstanceId = info.Properties["InstanceId"].GetProeprtyData<Int64>();
            Key = GetEventLogInfoStringKey(info);
        }

        public string Key { get; private set; }
        object _sync = new object();

        CalnoRix.ZalriVio.Common.paEventLogEntryType _EntryType;
        int _EventID { get; set; }
        Int64 _InstanceId { get; set; }
        string _Source { get; set; }

        public bool NotifiedToUser { get; set; }
        public int Instances { get; private set; }

        public bool IsOverTheLimit { get; private set; }

        public static string GetEventLogInfoStringKey(paEventLogInfo info)
        {
            if (info == null)
                return string.Empty;

            // EventID is left out, so entries differing only in EventID share a group. For
            // example, log "Application", source "App", instance 1000 and a type whose integer is
            // 1 give "applicationapp10001".
            return string.Format("{0}{1}{2}{3}", info.sLogName, info.Source, info.InstanceId, (int)info.EntryType).ToLower();
        }

        public static string GetEventLogInfoStringKey(paEventRecord info)
        {
            if (info == null)
                return string.Empty;

            return string.Format("{0}{1}{2}{3}", info.Properties["Log"].GetStringValue(),
                info.Properties["Source"].GetStringValue(),
                info.Properties["InstanceId"].GetProeprtyData<Int64>(),
                (int)info.Properties["EntryType"].GetProeprtyData<paEventLogEntryType>()).ToLower();
        }

        /// <summary>
        /// When the count already equals or exceeds limit, returns true and leaves the count
        /// unchanged; otherwise adds one and returns false. With limit 3, counts 0, 1 and 2 rise to
        /// 3 returning false, and the fourth call returns true while Instances stays 3.
        /// </summary>
        public bool AddInstance(int limit)
        {
            IsOverTheLimit = Instances >= limit;
            if (IsOverTheLimit)
                return true;

            Instances++;
            return false;
        }

        /// <summary>
        /// Always decrements first, then returns true when the new count is at or below limit.
        /// </summary>
        public bool RemoveInstance(int limit)
        {
            Instances--;
            IsOverTheLimit = Instances > limit;
            return !IsOverTheLimit;
        }


        public string sLogName { get; set; }
        public paEventLogEntryType EntryType { get { return _EntryType; } set { _EntryType = value; } }
        public int EventID { get { return _EventID; } set { _EventID = value; } }
        public Int64 InstanceId { get { return _InstanceId; } set { _InstanceId = value; } }
        public string Source { get { return _Source; } set { _Source = value; } }
    }

    public class EventLogEntryGroupEventArgs : EventArgs
    {

        public EventLogEntryGroupEventArgs()
        {

        }

        public EventLogEntryGroup EventLogEntryGroup { get; set; }

    }

    #endregion
}
