/*
 * Carries the fields of one activity event, which ActivityLogger.Log reads by reflection and logs
 * as named properties.
 */
using System;

namespace CalnoRix.Core.WebServices.Logger
{
    public class ActivityLoggerInfo
    {
        eActivityLogLevel _level;
        /// <summary>
        /// Left out of the log while it stays at DateTime.MinValue.
        /// </summary>
        DateTime _time;
        string _org_id;
        string _activity_type;
        string _event_name;
        ActivityErrorInfo _ActivityErrorInfo;
        public eActivityLogLevel level { get { return _level; } set { _level = value; } }
        public DateTime time { get { return _time; } set { _time = value; } }
        public string org_id { get { return _org_id; } set { _org_id = value; } }
        public string activity_type { get { return _activity_type; } set { _activity_type = value; } }
        public string event_name { get { return _event_name; } set { _event_name = value; } }
        public ActivityErrorInfo ErrorInfo { get { return _ActivityErrorInfo; } set { _ActivityErrorInfo = value; } }
        /// <summary>
        /// Returns false, so Log merges nothing from the WCF context for a plain info; subclasses
        /// override this to accept keys.
        /// </summary>
        public virtual bool IsLogAppenderKey(string key)
        {
            return false;
        }

    }
}
