/*
 * Event data for a record stress alert: the record, its folder alert settings, severity and load,
 * and a snapshot of the counters stressed when the event was built. GetStressedCounters merges
 * that snapshot with the counters the record reports as stressed now. GetDescription turns all of
 * this into a multi-line alert text, including the record filter category and the folder that
 * holds explicit settings for each counter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Client
{
    public class RecordStressNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Snapshot taken in the constructor, so counters stressed when the alert was raised are
        /// still reported after the record has recovered.
        /// </summary>
        Dictionary<string, StressedCounterInfo> initialStress = null;

        public RecordStressNotificationEventArgs(Records.paRecord record, FolderStressLevelSettings alertSettings, eRecordSeverityLevel sev)
        {
            Record = record;
            AlertsSettings = alertSettings;
            RecordSeverity = sev;
            // Captured once; later changes to the record's StressLoadValue are not reflected
            // unless the setter is used.
            RecordLoad = record.StressLoadValue;
            initialStress = record.GetActualStressedCounters();
        }

        public Records.paRecord Record
        {
            get;
            set;
        }

        public FolderStressLevelSettings AlertsSettings
        {
            get;
            set;
        }

        public eRecordSeverityLevel RecordSeverity
        {
            get;
            set;
        }

        public int RecordLoad
        {
            get;
            set;
        }

        /// <summary>
        /// Initial entries win when a key is in both sets; current entries only add keys not seen
        /// before. Example: initial {cpu}, current {cpu, mem} gives cpu from the snapshot and mem
        /// from the record now. Record must not be null, since its current counters are always
        /// read.
        /// </summary>
        public Dictionary<string, StressedCounterInfo> GetStressedCounters()
        {
            Dictionary<string, StressedCounterInfo> retVal = new Dictionary<string, StressedCounterInfo>();
            if (initialStress != null)
            {
                foreach (KeyValuePair<string, StressedCounterInfo> pair in initialStress)
                {
                    retVal[pair.Key] = pair.Value;
                }
            }
            {
                Dictionary<string, StressedCounterInfo> currentStress = Record.GetActualStressedCounters();
                foreach (KeyValuePair<string, StressedCounterInfo> pair in currentStress)
                {
                    if (!retVal.ContainsKey(pair.Key))
                    {
                        retVal[pair.Key] = pair.Value;
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Any exception ends the text where it stands; the catch is empty, so the caller gets
        /// whatever was appended before the failure, possibly an empty string.
        /// </summary>
        public string GetDescription()
        {
            System.Text.StringBuilder retVal = new System.Text.StringBuilder();


            try
            {
                retVal.AppendFormat("ZalriVio detected an alert on the following record:\r\n");
                retVal.AppendFormat("{0}\r\n", Record.Identity);
                retVal.AppendFormat("Severity level: {0} (record load {1})\r\n", RecordSeverity, RecordLoad);
                // The category line is left out when the filter is All, compared
                // case-insensitively.
                string sCategory = AlertsFactory.Current.GetRecordFilter(Record);
                if (string.Compare(sCategory, "All", true) != 0)
                {
                    retVal.AppendFormat("Record stress category - '{0}'\r\n\r\n", sCategory);
                }

                Dictionary<string, StressedCounterInfo> stressCounters = GetStressedCounters();

                if (stressCounters.Count > 0)
                {
                    retVal.AppendLine();
                    retVal.AppendFormat("More information:\r\n");
                    retVal.AppendLine("----------------");

                    foreach (StressedCounterInfo countInfo in stressCounters.Values)
                    {
                        retVal.AppendFormat("[{0}] {1} (weight {2})\r\n", countInfo.CounterDescription, countInfo.SeverityType, countInfo.LoadValue);
                        retVal.AppendFormat("Threshold crossed: {0} (Time: {1})\r\n", countInfo.FormatedCrossedValue, countInfo.CrossTimestamp);
                        // The settings folder line is written only when a folder is found for the
                        // counter's SettingsFolderGuid.
                        CalnoRix.ZalriVio.Client.Records.paFolderRecord folder = AlertsFactory.Current.FindFolder(countInfo.SettingsFolderGuid);
                        if (folder != null)
                        {
                            retVal.AppendFormat("Explicit settings on '{0}'", folder.RetrieveFullPath()); retVal.AppendLine();
                        }
                        retVal.AppendLine();
                    }
                }
            }
            catch (Exception)
            {
            }

            return retVal.ToString();
        }
    }
}
