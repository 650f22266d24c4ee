/*
 * Holds notification settings for each record type in a keyed configuration collection. Default
 * builds eleven entries, and each pairs a name with a record code and a notification stress level.
 * Only the Computers entry has a level other than -1; its level is 4.
 */
using System;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Control mail notification settings for records
    /// </summary>
    public class RecordSeverityNotificationSettingsCollection : KeyedConfigurationCollection<RecordSeverityNotificationSettings>
    {
        public RecordSeverityNotificationSettingsCollection()
        {
        }

        /// <summary>
        /// Each read builds a new collection with new entries, so a caller that edits the defaults
        /// leaves later reads unaffected.
        /// </summary>
        public static RecordSeverityNotificationSettingsCollection Default
        {
            get
            {
                RecordSeverityNotificationSettingsCollection recordSeverityNotificationSettingsCollection = new RecordSeverityNotificationSettingsCollection();
                // Convert.ToUInt64(0x100) gives 256, and the cast to long keeps it at 256. Every
                // code in this list is small enough that the cast to long cannot overflow.
                RecordSeverityNotificationSettings recordSeverityNotificationSettings = new RecordSeverityNotificationSettings() { Name = "Computers", RecordCode = (long)Convert.ToUInt64(0x100), NotificationStressLevel = 4 };//DO NOT LOCALIZE
                RecordSeverityNotificationSettings recordSeverityNotificationSetting = new RecordSeverityNotificationSettings() { Name = "Sessions", NotificationStressLevel = -1, RecordCode = (long)Convert.ToUInt64(0x1000) };//DO NOT LOCALIZE
                RecordSeverityNotificationSettings recordSeverityNotificationSetting1 = new RecordSeverityNotificationSettings() { Name = "Processes", NotificationStressLevel = -1, RecordCode = (long)Convert.ToUInt64(0x10000) };//DO NOT LOCALIZE
                RecordSeverityNotificationSettings recordSeverityNotificationSetting2 = new RecordSeverityNotificationSettings() { Name = "Accounts", NotificationStressLevel = -1, RecordCode = (long)Convert.ToUInt64(0x100000) };//DO NOT LOCALIZE
                RecordSeverityNotificationSettings recordSeverityNotificationSetting3 = new RecordSeverityNotificationSettings() { Name = "ProcessGroups", NotificationStressLevel = -1, RecordCode = (long)Convert.ToUInt64(0x1000000) };//DO NOT LOCALIZE
                // These two entries go through Convert.ToUInt32 instead of ToUInt64, but the
                // result is the same: 0x10 becomes 16 and 2 stays 2.
                RecordSeverityNotificationSettings recordSeverityNotificationSetting4 = new RecordSeverityNotificationSettings() { Name = "Folders", NotificationStressLevel = -1, RecordCode = (long)Convert.ToUInt32(0x10) };//DO NOT LOCALIZE
                RecordSeverityNotificationSettings recordSeverityNotificationSetting5 = new RecordSeverityNotificationSettings() { Name = "Hosts", NotificationStressLevel = -1, RecordCode = (long)Convert.ToUInt32(2) };//DO NOT LOCALIZE
                RecordSeverityNotificationSettings recordSeverityNotificationSetting6 = new RecordSeverityNotificationSettings() { Name = "Datastores", NotificationStressLevel = -1, RecordCode = (long)Convert.ToUInt64(0x200000) };//DO NOT LOCALIZE
                RecordSeverityNotificationSettings recordSeverityNotificationSetting7 = new RecordSeverityNotificationSettings() { Name = "Datastores on Hosts", NotificationStressLevel = -1, RecordCode = (long)Convert.ToUInt64(0x400000) };//DO NOT LOCALIZE
                // The record codes are distinct powers of two, from 2 (Hosts) up to 0x2000000,
                // which is 33554432 (LogicalDisks). No two entries share a bit.
                RecordSeverityNotificationSettings recordSeverityNotificationSetting8 = new RecordSeverityNotificationSettings() { Name = "vDisks", NotificationStressLevel = -1, RecordCode = (long)Convert.ToUInt64(0x800000) };//DO NOT LOCALIZE
                RecordSeverityNotificationSettings recordSeverityNotificationSetting9 = new RecordSeverityNotificationSettings() { Name = "LogicalDisks", NotificationStressLevel = -1, RecordCode = (long)Convert.ToUInt64(0x2000000) };//DO NOT LOCALIZE
                // Entries are added in the order they were declared above, with Computers first.
                recordSeverityNotificationSettingsCollection.Add(recordSeverityNotificationSettings);
                recordSeverityNotificationSettingsCollection.Add(recordSeverityNotificationSetting);
                recordSeverityNotificationSettingsCollection.Add(recordSeverityNotificationSetting1);
                recordSeverityNotificationSettingsCollection.Add(recordSeverityNotificationSetting2);
                recordSeverityNotificationSettingsCollection.Add(recordSeverityNotificationSetting3);
                recordSeverityNotificationSettingsCollection.Add(recordSeverityNotificationSetting4);
                recordSeverityNotificationSettingsCollection.Add(recordSeverityNotificationSetting5);
                recordSeverityNotificationSettingsCollection.Add(recordSeverityNotificationSetting6);
                recordSeverityNotificationSettingsCollection.Add(recordSeverityNotificationSetting7);
                recordSeverityNotificationSettingsCollection.Add(recordSeverityNotificationSetting8);
                recordSeverityNotificationSettingsCollection.Add(recordSeverityNotificationSetting9);
                return recordSeverityNotificationSettingsCollection;
            }
        }
    }
}
