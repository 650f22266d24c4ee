/*
 * Reads the action double-buffer limits from named values under one fixed registry key in
 * HKEY_USERS, falling back to built-in defaults. Each registry-backed method opens the key again
 * on every call, checks that its value name exists, converts the value, and returns the default if
 * the name is absent or anything throws. Registry edits are therefore seen on the next call
 * without a restart. The batch size, insert rate and stats report interval are fixed and never
 * read from the registry. No state is shared between calls apart from the constant key path.
 */
using Microsoft.Win32;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    /// <summary>
    /// Retrieves settings for paActionDoubleBuffer tool from the registry, uses defaults if the registry keys are missing
    /// </summary>
    public class DoubleBufferConfigFromRegistry : IDoubleBufferConfig, IMaxJobsLimit
    {
        /// <summary>
        /// Value names looked up under the key path; note that MaxAutoExecJobsTotal is read by
        /// MaxAutoExecJobs and MaxAutoExecJobsTarget by MaxAutoExecJobsforTarget.
        /// </summary>
        private const string MaxAutoExecJobsTotal = "MaxAutoExecJobsTotal";
        private const string MaxAutoExecJobsTriggerKey = "MaxAutoExecJobsTrigger";
        private const string MaxAutoExecJobsTarget = "MaxAutoExecJobsTarget";
        private const string MaxAutoExecQueueSizeTotalKey = "MaxAutoExecQueueSizeTotal";
        private const string MaxAutoExecQueueSizeTargetKey = "MaxAutoExecQueueSizeTarget";
        private const string ReportActionStatsKey = "ReportActionStats";

        /// <summary>
        /// MaxActions is the fixed report batch size; each other constant is what its method
        /// returns when the registry value is missing, unreadable or not convertible to an integer.
        /// </summary>
        private const int MaxActions = 100;
        private const int MaxAutoExecJobsDefault = 1000;
        private const int MaxAutoExecJobsTriggerDefault = 5000;
        private const int MaxAutoExecJobsTargetDefault = 10;
        private const int MaxAutoExecQueueSizeTotalDefault = 10000;
        private const int MaxAutoExecQueueSizeTargetDefault = 1000;

        /// <summary>
        /// Path under HKEY_USERS made of four segments joined by backslashes; every method opens it
        /// with CreateSubKey, which creates the key if it does not exist yet.
        /// </summary>
        private readonly string _regKeyPath = string.Format(@"{0}\{1}\{2}\{3}", @"S-1-5-20", @"Software", @"CalnoRix", @"ZalriVio\MonitorSvc");

        /// <summary>
        /// Fixed values that GetInsertRate and GetActionsStatReport return as they are; nothing in
        /// this class reads them from the registry.
        /// </summary>
        private readonly TimeSpan _insertRate = TimeSpan.FromSeconds(10);
        private readonly int _totalActions = 300000;

        /// <summary>
        /// Max report events batch size
        /// </summary>
        public int GetReportEventBatchSize { get { return MaxActions; } }

        /// <summary>
        /// Get if we need to report action states or default
        /// </summary>
        /// <returns></returns>
        public bool ReportActionStats()
        {
            var reportActionStats = true;
            try
            {
                // CreateSubKey opens the key for writing and creates it when absent, so a new key
                // simply has no value names; the using block closes the handle on every path.
                using (RegistryKey regKey = Registry.Users.CreateSubKey(_regKeyPath))
                {                    
                    // Convert.ToBoolean maps a DWORD of 0 to false and any other number to true,
                    // and accepts the strings True or False; any other string throws
                    // FormatException, and the catch then returns true.
                    if (regKey.GetValueNames().Contains(ReportActionStatsKey))
                        reportActionStats = Convert.ToBoolean(regKey.GetValue(ReportActionStatsKey, true));
                }  
            }
            catch 
            {
                // Lack of access to the key or a bad stored value ends here, with reporting left
                // on.
                reportActionStats = true;
            }
            return reportActionStats;
        }

        /// <summary>
        /// Gets the max number of triggered actions for target
        /// </summary>
        /// <returns></returns>
        public int MaxAutoExecJobsforTarget()
        {
            var maxAutoExecJobs = MaxAutoExecJobsTargetDefault; 
            try
            {
                var defaultValue = MaxAutoExecJobsTargetDefault;
                using (RegistryKey regKey = Registry.Users.CreateSubKey(_regKeyPath))
                { 
                    if (regKey.GetValueNames().Contains(MaxAutoExecJobsTarget))
                    {
                        // The fallback passed to GetValue is used only if the name disappears
                        // between the Contains check and the read; a stored string "25" converts
                        // to 25, while a non-numeric string throws and lands in the catch.
                        maxAutoExecJobs = Convert.ToInt32(regKey.GetValue(MaxAutoExecJobsTarget, defaultValue));
                    }
                    else
                    {
                        maxAutoExecJobs = MaxAutoExecJobsTargetDefault;
                    }
                }
            }
            catch
            {  
                maxAutoExecJobs = MaxAutoExecJobsTargetDefault; 
            }
            return maxAutoExecJobs;
        }

        /// <summary>
        /// Gets the max queue size for total
        /// </summary>
        /// <returns></returns>
        public int MaxAutoExecQueueSizeTotal()
        {
            var actionsInTotal = MaxAutoExecQueueSizeTotalDefault; 
            try
            {
                // The GetValue fallback here is 0, unlike in MaxAutoExecJobsforTarget, and it is
                // reached only if the value name disappears after the Contains check.
                var defaultValue = 0;
                using (RegistryKey regKey = Registry.Users.CreateSubKey(_regKeyPath))
                {
                    if (regKey.GetValueNames().Contains(MaxAutoExecQueueSizeTotalKey))
                    {
                        actionsInTotal = Convert.ToInt32(regKey.GetValue(MaxAutoExecQueueSizeTotalKey, defaultValue));
                    }
                    else
                    {
                        actionsInTotal = MaxAutoExecQueueSizeTotalDefault;
                    }
                }
            }
            catch
            {
                // Any failure, including a QWORD outside the Int32 range making Convert.ToInt32
                // throw OverflowException, gives 10000.
                actionsInTotal = MaxAutoExecQueueSizeTotalDefault;
            }

            return actionsInTotal;
        }

        /// <summary>
        /// Gets the max queue size for target
        /// </summary>
        /// <returns></returns>
        public int MaxAutoExecQueueSizeTarget()
        {
            var actionsInTarget = MaxAutoExecQueueSizeTargetDefault; 
            try
            {
                var defaultValue = 0;
                using (RegistryKey regKey = Registry.Users.CreateSubKey(_regKeyPath))
                {
                    if (regKey.GetValueNames().Contains(MaxAutoExecQueueSizeTargetKey))
                    {
                        actionsInTarget = Convert.ToInt32(regKey.GetValue(MaxAutoExecQueueSizeTargetKey, defaultValue));
                    }
                    else
                    {
                        actionsInTarget = MaxAutoExecQueueSizeTargetDefault;
                    }
                }
            }
            catch
            {
                // Same pattern as MaxAutoExecQueueSizeTotal, with 1000 as the result on any
                // failure.
                actionsInTarget = MaxAutoExecQueueSizeTargetDefault;
            }

            return actionsInTarget;
        }

        /// <summary>
        /// Gets the time frame for total transaction count
        /// </summary>
        /// <returns></returns>
        public TimeSpan GetInsertRate()
        {
            return _insertRate;   
        }

        /// <summary>
        /// Gets the frequency for  reporting actions stats        
        /// </summary>
        /// <returns></returns>
        public int GetActionsStatReport()
        {
            return _totalActions;       
        }

        /// <summary>
        /// Gets the max number of triggered actions
        /// </summary>
        /// <returns></returns>
        public int MaxAutoExecJobsTrigger()
        {
            var maxAutoExecJobsTrigger = MaxAutoExecJobsTriggerDefault;
            try
            {
                var defaultValue = 0;
                using (RegistryKey regKey = Registry.Users.CreateSubKey(_regKeyPath))
                {
                    // The trigger default of 5000 is larger than the total jobs default of 1000;
                    // the registry can override each one on its own, and no method checks one
                    // limit against another.
                    if (regKey.GetValueNames().Contains(MaxAutoExecJobsTriggerKey))
                        maxAutoExecJobsTrigger = Convert.ToInt32(regKey.GetValue(MaxAutoExecJobsTriggerKey, defaultValue));
                    else
                        maxAutoExecJobsTrigger = MaxAutoExecJobsTriggerDefault;
                }
            }
            catch
            {
                maxAutoExecJobsTrigger = MaxAutoExecJobsTriggerDefault;
            }

            return maxAutoExecJobsTrigger;
        }

        /// <summary>
        /// Gets the max number of triggered actions
        /// </summary>
        /// <returns></returns>
        public int MaxAutoExecJobs()
        {
            var maxAutoExecJobs = MaxAutoExecJobsDefault;
            try
            {
                var defaultValue = 0;
                using (RegistryKey regKey = Registry.Users.CreateSubKey(_regKeyPath))
                {
                    if (regKey.GetValueNames().Contains(MaxAutoExecJobsTotal))
                        maxAutoExecJobs = Convert.ToInt32(regKey.GetValue(MaxAutoExecJobsTotal, defaultValue));
                    else
                        maxAutoExecJobs = MaxAutoExecJobsDefault;
                }
            }
            catch
            {
                maxAutoExecJobs = MaxAutoExecJobsDefault;
            }

            // Returns 1000 unless the MaxAutoExecJobsTotal value exists and converts; a stored 0
            // or negative number is returned as it is.
            return maxAutoExecJobs;
        }
    }
}
