/*
 * Stores a connected-session limit and the date it starts on a DirectoryEntry through two custom
 * attributes. The getters log errors and fall back to 0 and DateTime.MaxValue. Unlike in
 * cuManageCheckIn, the setters here catch and log errors instead of throwing. Set applies a
 * SessionsLimit only when both its day count and its session count are positive.
 */
using System;
using System.DirectoryServices;
using CalnoRix.General;
using System.Runtime.Serialization;

namespace UserManagement
{
    [DataContract]
    public class cuMaxSessions
    {
        public const string CONST_PROP_MaxConnectedSessions = "sx-paum-MaxConnectedSessions";

        public const string CONST_PROP_StartLimitSessionsDate = "sx-paum-StartLimitSessionsDate";
        /// <summary>
        /// The entry is set only by the constructor and is never replaced.
        /// </summary>
        private DirectoryEntry oDE { get; set; }

        public int MaxConnectedSessions
        {
            get
            {
                try
                {
                    // A missing attribute converts to 0.
                    return Convert.ToInt32(GetPropertyValue(CONST_PROP_MaxConnectedSessions));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error during Get MaxConnectedSessions. " + sxDebug.GetRecursiveException(ex));
                    return default(int);
                }
            }
            set
            {
                try
                {
                    SetPropertyValue(CONST_PROP_MaxConnectedSessions, value);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error during Set MaxConnectedSessions. " + sxDebug.GetRecursiveException(ex));
                }
            }
        }

        public DateTime StartLimitSessionsDate
        {
            get
            {
                try
                {
                    // A missing attribute converts to DateTime.MinValue; only an exception gives
                    // DateTime.MaxValue.
                    return Convert.ToDateTime(GetPropertyValue(CONST_PROP_StartLimitSessionsDate));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error during Get StartLimitSessionsDate. " + sxDebug.GetRecursiveException(ex));
                    return DateTime.MaxValue;
                }
            }
            set
            {
                try
                {
                    SetPropertyValue(CONST_PROP_StartLimitSessionsDate, value);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error during Set StartLimitSessionsDate. " + sxDebug.GetRecursiveException(ex));
                }
            }
        }

        public cuMaxSessions(DirectoryEntry de)
        {
            this.oDE = de;
        }

        private Object GetPropertyValue(string prop)
        {
            try
            {

                if (string.IsNullOrEmpty(prop))
                {
                    return null;
                }
                return this.oDE.Properties[prop].Value;


            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error while getting value.\r\nField {0}\r\nError: {1}", prop, sxDebug.GetRecursiveException(ex)));
            }
        }

        private void SetPropertyValue(string prop, object value)
        {
            try
            {
                if (string.IsNullOrEmpty(prop))
                {
                    return;
                }
                this.oDE.Properties[prop].Value = value;
                // Each setter commits at once, so the two values are saved in separate commits.
                oDE.CommitChanges();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error while setting value.\r\nField {0}\r\nValue {1}\r\nError: {2}", prop, value, sxDebug.GetRecursiveException(ex)));
            }
        }

        /// <summary>
        /// For example, StartLimitInDays 30 and MaxConnectedSessions 5 store 5 and now plus 30
        /// days. A null limit, or a zero or negative value, leaves both stored values untouched. If
        /// the first write fails and the second succeeds, only the date changes, since each setter
        /// logs and continues.
        /// </summary>
        public void Set(Configuration.SessionsLimit limit)
        {

            if (limit != null && limit.StartLimitInDays > 0 && limit.MaxConnectedSessions > 0)
            {
                this.MaxConnectedSessions = limit.MaxConnectedSessions;
                this.StartLimitSessionsDate = DateTime.Now.AddDays(limit.StartLimitInDays);
            }
        }
    }
}
