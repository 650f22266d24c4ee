/*
 * Converts a client RecordStressDescriptor tree into the configuration StressModel for one folder.
 * Mapping descends from tables to counters to counter filters to thresholds. Folder alert settings
 * are mapped alongside, level by level. C# picks each private ToModel overload by the descriptor's
 * type. Null child collections or objects are passed on as null rather than replaced with empty
 * values.
 */
using System;
using System.Linq;

using ZalriVio.ConfigurationModels.Models.Stress;

using CalnoRix.ZalriVio.Client;

namespace FolderTreeSync
{
    internal static class StressModelMapper2
    {
        public static StressModel ToStressModel(this RecordStressDescriptor descriptor, string folderIdText)
        {
            // The Guid constructor throws on null or malformed text, so a bad folder id fails
            // before anything else is mapped.
            var folderId = new Guid(folderIdText);
            // Only dictionary values are mapped and the keys are dropped. Select is deferred, so
            // the table conversions run only when StressModel enumerates the sequence.
            var tables = descriptor.ByTable?.Values.Select(c => c.ToModel());

            // A missing AlertSettings gives a null alert model.
            FolderAlertSettingsModel alertSettings = descriptor.AlertSettings?.ToModel();

            return new StressModel(folderId, tables, alertSettings);
        }

        private static TableStressDescriptorModel ToModel(this TableStressDescriptor descriptor)
        {
            var tableName = descriptor.TableName;
            var counterStressDescriptors = descriptor.CountersStress?.Values.Select(c => c.ToModel());

            return new TableStressDescriptorModel(
                tableName,
                counterStressDescriptors);
        }

        private static CounterStressDescriptorExModel ToModel(this CounterStressDescriptorEx descriptor)
        {
            var counterName = descriptor.CounterName;
            // Maps each filter-level CounterStressDescriptor under this counter. A null
            // CountersStressSettings gives null, not an empty sequence.
            var counterStressDescriptors = descriptor.CountersStressSettings?.Values.Select(c => c.ToModel());

            return new CounterStressDescriptorExModel(
                counterName,
                counterStressDescriptors);
        }

        private static CounterStressDescriptorModel ToModel(this CounterStressDescriptor descriptor)
        {
            var counterName = descriptor.CounterName;
            var filterName = descriptor.FilterName;
            // SeverityBy is passed through unchanged, with no conversion.
            var severityByName = descriptor.SeverityBy;
            CounterThresholdDescriptorModel midValue = descriptor.MidValue?.ToModel();
            CounterThresholdDescriptorModel highValue = descriptor.HighValue?.ToModel();

            return new CounterStressDescriptorModel(
                counterName,
                filterName,
                severityByName,
                midValue,
                highValue,
                descriptor.ErrStressLevel,
                descriptor.NAStressLevel);
        }


        private static CounterThresholdDescriptorModel ToModel(this CounterThresholdDescriptor descriptor)
        {
            // TimeUnits is converted by numeric cast. The client and configuration enums therefore
            // have to give the same numbers to the same units.
            return new CounterThresholdDescriptorModel(
                descriptor.Threshold,
                descriptor.DurationInSeconds,
                (global::ZalriVio.Common.Enums.TimeUnits)descriptor.TimeUnits,
                descriptor.LoadValue,
                descriptor.Enabled);
        }

        private static FolderAlertSettingsModel ToModel(this FolderAlertSettings settings)
        {
            // Each level is mapped on its own, so a missing level stays null in the model while
            // the levels that are present are still converted.
            FolderStressLevelSettingsModel low = settings.Low?.ToModel();
            FolderStressLevelSettingsModel medium = settings.Medium?.ToModel();
            FolderStressLevelSettingsModel high = settings.High?.ToModel();
            FolderStressLevelSettingsModel
             critical = settings.Critical?.ToModel();

            return new FolderAlertSettingsModel(low, medium, high, critical);
        }

        private static FolderStressLevelSettingsModel ToModel(this FolderStressLevelSettings settings)
        {
            // SMSActionId and MailActionId are copied as they are, without any lookup.
            return new FolderStressLevelSettingsModel(settings.LoadValue, settings.SMSActionId, settings.MailActionId);
        }
    }
}
