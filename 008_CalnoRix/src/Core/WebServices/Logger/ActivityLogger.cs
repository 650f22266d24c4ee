/*
 * Turns an ActivityLoggerInfo into one log4net event. Log reads the info's public properties by
 * reflection, flattens ErrorInfo, and puts each non-null value into the log4net thread context. It
 * then merges incoming WCF message properties whose keys the info accepts, and writes an empty
 * message at a level mapped from info.level. SetData is the way to feed such message properties,
 * so it must run in the same operation before Log. TypeUtilities supplies the constant lookup that
 * UploaderActivityLoggerInfo uses to decide which keys to accept.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;


namespace CalnoRix.Core.WebServices.Logger
{
    public class ActivityLogger
    {
        public const string Const_ActivityError = "ActivityError";

        /// <summary>
        /// Receives the activity events; the message is always empty, so all data travels in the
        /// thread context properties.
        /// </summary>
        private static ILog s_activityLogger = log4net.LogManager.GetLogger("ActivityLogger");
        /// <summary>
        /// Used only to report failures inside Log.
        /// </summary>
        private static ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public static void Log(ActivityLoggerInfo info)
        {
            try
            {
                Dictionary<string, object> logInfo = new Dictionary<string, object>();
                // GetProperties also returns derived-class properties, so an
                // UploaderActivityLoggerInfo contributes ticket_id, chain_type and monitor_id as
                // well.
                foreach (System.Reflection.PropertyInfo pp in info.GetType().GetProperties())
                {
                    // Unwraps Nullable<T> so that a DateTime? is tested the same way as a
                    // DateTime.
                    Type underlyType = Nullable.GetUnderlyingType(pp.PropertyType);
                    if (underlyType == null)
                    {
                        underlyType = pp.PropertyType;
                    }
                    object value = pp.GetValue(info, null);
                    // A DateTime still at DateTime.MinValue, such as a time that was never set,
                    // counts as unset and is left out of the log.
                    if (underlyType == typeof(DateTime) && (DateTime)value == DateTime.MinValue)
                    {
                        continue;
                    }
                    // A non-null error object is flattened: its own property names become
                    // top-level keys, and no ErrorInfo key is stored. A null ErrorInfo is stored
                    // as null and then dropped by the null filter below.
                    if (pp.PropertyType == typeof(ActivityErrorInfo) && value != null)
                    {
                        foreach (System.Reflection.PropertyInfo value_p in pp.PropertyType.GetProperties())
                        {
                            Type underlyType2 = Nullable.GetUnderlyingType(value_p.PropertyType);
                            if (underlyType2 == null)
                            {
                                underlyType2 = value_p.PropertyType;
                            }
                            object value_value = value_p.GetValue(value, null);
                            if (underlyType2 == typeof(DateTime) && (DateTime)value_value == DateTime.MinValue)
                            {
                                continue;
                            }
                            logInfo[value_p.Name] = value_value;
                        }
                        continue;
                    }
                    logInfo[pp.Name] = value;
                }
              
                // Null values add no key, so unset strings do not appear in the thread context.
                foreach (KeyValuePair<string, object> item in logInfo)
                {
                    if (item.Value != null)
                    {
                        log4net.ThreadContext.Properties[item.Key] = item.Value;
                    }
                }
                // Outside a WCF operation there are no message properties to merge, so only the
                // info's own properties are logged.
                if (OperationContext.Current != null)
                {
                    MessageProperties prop = OperationContext.Current.IncomingMessageProperties;
                    // Only keys the info accepts are copied, and the base class accepts none.
                    // Because this runs after the properties are set, a message value overwrites a
                    // same-named property. For example, a ticket_id stored with SetData replaces
                    // the info's ticket_id.
                    foreach (string key in prop.Keys)
                    {
                        if (info.IsLogAppenderKey(key))
                        {
                            log4net.ThreadContext.Properties[key] = prop[key];
                        }
                    }
                }

                // Info is written at Debug rather than Info. A level not listed here writes no
                // event, even though the context properties have already been set.
                switch (info.level)
                {
                    case eActivityLogLevel.Info:
                        s_activityLogger.Debug("");
                        break;
                    case eActivityLogLevel.Warning:
                        s_activityLogger.Warn("");
                        break;
                    case eActivityLogLevel.Error:
                        s_activityLogger.Error("");
                        break;
                }
            }
            catch (Exception e)
            {
                // Any reflection or context failure is logged and swallowed, so callers of Log
                // never see an exception.
                log.Error("Failed during Log in ActivityLogger.", e);
            }
        }

        /// <summary>
        /// Removes from the current operation's message properties every key the info accepts. Keys
        /// are gathered first so the collection is not changed while it is being enumerated.
        /// Requires OperationContext.Current to be non-null.
        /// </summary>
        private static void LogActivityContext(ActivityLoggerInfo info)
        {
            List<string> RemoveHeadersKeys = new List<string>();
            foreach (string key in OperationContext.Current.IncomingMessageProperties.Keys)
            {
                if (info.IsLogAppenderKey(key))
                {
                    RemoveHeadersKeys.Add(key);
                }
            }
            foreach (string key in RemoveHeadersKeys)
            {
                OperationContext.Current.IncomingMessageProperties.Remove(key);
            }
        }



        /// <summary>
        /// Stores a value where Log later picks it up, provided its key passes IsLogAppenderKey.
        /// Outside an operation, Current is null and the exception is swallowed, so the value is
        /// dropped silently.
        /// </summary>
        public static void SetData(string key, object val)
        {
            try
            {
                OperationContext.Current.IncomingMessageProperties[key] = val;
            }
            catch (Exception)
            {
            }
        }
    }


    public static class TypeUtilities
    {
        /// <summary>
        /// Returns the values of public const fields of type T, including inherited ones through
        /// FlattenHierarchy. The IsLiteral and !IsInitOnly checks leave out static readonly fields.
        /// </summary>
        public static List<T> GetAllPublicConstantValues<T>(this Type type)
        {
            return type
                .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy)
                .Where(fi => fi.IsLiteral && !fi.IsInitOnly && fi.FieldType == typeof(T))
                .Select(x => (T)x.GetRawConstantValue())
                .ToList();
        }
    }

}
