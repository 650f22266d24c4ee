/*
 * Keeps application usage time on a DirectoryEntry through five custom attributes. The getters
 * read the stored value, convert it, and on any failure log it and return 0, or the current time
 * for LastCheckIn. CheckIn adds 5 to the usage counter, stamps the last check-in time, then adds 5
 * to the total and to either the foreground or the idle counter. Every write commits on its own,
 * so one check-in makes four commits. Setter errors are not caught here and propagate out of
 * CheckIn. Each increment is a read, add and write, with no lock around it.
 */
using System;
using System.DirectoryServices;
using CalnoRix.General;
using System.Runtime.Serialization;

namespace UserManagement
{
    [DataContract]
    public class cuManageCheckIn
    {
        public const string CONST_PROP_ApplicationUsageTime = "sx-paum-ApplicationUsageTime";
        public const string CONST_PROP_LastCheckIn = "sx-paum-LastCheckIn";
        public const string CONST_PROP_ApplicationIdleUsageTime = "sx-paum-ApplicationIdleUsageTime";
        public const string CONST_PROP_ApplicationForegroundUsageTime = "sx-paum-ApplicationForegroundUsageTime";
        public const string CONST_PROP_ApplicationTotalUsageTime = "sx-paum-ApplicationTotalUsageTime";
        /// <summary>
        /// All reads and writes go through this entry; if it is null, the getters return their
        /// fallbacks and CheckIn throws.
        /// </summary>
        public DirectoryEntry oDE { get; set; }

        public int ApplicationUsageTime
        {
            get
            {
                try
                {
                    // A missing attribute gives a null Value, which Convert.ToInt32 turns into 0,
                    // so an unset counter starts from 0.
                    return Convert.ToInt32(GetPropertyValue(CONST_PROP_ApplicationUsageTime));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error during Get AppliationUsageTime. " + sxDebug.GetRecursiveException(ex));
                    return default(int);
                }
            }
        }


        public int ApplicationTotalUsageTime
        {
            get
            {
                try
                {
                    return Convert.ToInt32(GetPropertyValue(CONST_PROP_ApplicationTotalUsageTime));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error during Get ApplicationTotalUsageTime. " + sxDebug.GetRecursiveException(ex));
                    return default(int);
                }
            }
        }


        public int ApplicationForegroundUsageTime
        {
            get
            {
                try
                {
                    return Convert.ToInt32(GetPropertyValue(CONST_PROP_ApplicationForegroundUsageTime));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error during Get ApplicationForegroundUsageTime. " + sxDebug.GetRecursiveException(ex));
                    return default(int);
                }
            }
        }


        public int ApplicationIdleUsageTime
        {
            get
            {
                try
                {
                    return Convert.ToInt32(GetPropertyValue(CONST_PROP_ApplicationIdleUsageTime));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error during Get ApplicationIdleUsageTime. " + sxDebug.GetRecursiveException(ex));
                    return default(int);
                }
            }
        }


        public DateTime LastCheckIn
        {
            get
            {
                try
                {
                    // A missing value converts to DateTime.MinValue; only an exception yields the
                    // current time.
                    return Convert.ToDateTime(GetPropertyValue(CONST_PROP_LastCheckIn));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Error during Get LastCheckIn. " + sxDebug.GetRecursiveException(ex));
                    return DateTime.Now;
                }
            }
        }

        public cuManageCheckIn(DirectoryEntry de)
        {
            this.oDE = de;
        }

        /// <summary>
        /// For example, with usage 100, total 200, foreground 50 and isCheckInOnForeground true,
        /// the result is usage 105, total 205 and foreground 55, with idle unchanged.
        /// </summary>
        public void CheckIn(bool isCheckInOnForeground)
        {
            AddToAppliationUsageTime(5);
            SetPropertyValue(CONST_PROP_LastCheckIn,DateTime.Now);
            AddToAppliationUsageTimeIdleOrForeground(5, isCheckInOnForeground);
        }


        private void AddToAppliationUsageTime(int toAdd)
        {
            // Increments above 10 are dropped without any message; zero and negative values pass
            // through.
            if (toAdd > 10)
            {
                return;
            }

            int newValue = ApplicationUsageTime;
            newValue = newValue + toAdd;
            SetPropertyValue(CONST_PROP_ApplicationUsageTime, newValue);
        }

        private void AddToAppliationUsageTimeIdleOrForeground(int toAdd, bool isCheckInOnForeground)
        {
            if (toAdd > 10)
            {
                return;
            }

            int newTotalValue = ApplicationTotalUsageTime;
            newTotalValue = newTotalValue + toAdd;
            SetPropertyValue(CONST_PROP_ApplicationTotalUsageTime, newTotalValue);

            // Total always grows; exactly one of foreground or idle grows with it.
            if (isCheckInOnForeground)
            {
                int newForegorundValue = ApplicationForegroundUsageTime + toAdd;
                SetPropertyValue(CONST_PROP_ApplicationForegroundUsageTime, newForegorundValue);
            }
            else
            {
                int newIdleValue = ApplicationIdleUsageTime + toAdd;
                SetPropertyValue(CONST_PROP_ApplicationIdleUsageTime, newIdleValue);
            }
            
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
                // The original exception survives only as text in the message, not as
                // InnerException.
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
                // Committing after each write means a failure partway through CheckIn leaves the
                // earlier values already saved.
                oDE.CommitChanges();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error while setting value.\r\nField {0}\r\nValue {1}\r\nError: {2}", prop, value, sxDebug.GetRecursiveException(ex)));
            }
        }
    }
}
