/*
 * Builds the client RecordStressDescriptor tree from a configuration StressModel. The public
 * Create walks tables, then per-counter groups, then individual counter stress settings with their
 * mid and high thresholds, and also builds the four-level folder alert settings. Each level has a
 * private Create overload chosen by the model type, so only the public entry point is reachable
 * from outside. Child collections become configuration dictionaries through
 * ToConfigurationDictionaryNullable.
 */
using System.Linq;
using ZalriVio.ConfigurationModels.Models.Stress;
using CalnoRix.ZalriVio.Client;
using FolderTreeSync;

namespace __Namespace__
{
    internal static class RecordStressDescriptorFactory
    {
        public static RecordStressDescriptor Create(this StressModel model)
        {
            return new RecordStressDescriptor
            {
                ByTable = model.TableDescriptors?.Select(itm => itm.Create()).ToConfigurationDictionaryNullable(),
                AlertSettings = model.AlertSettings?.Create()
            };
        }

        private static TableStressDescriptor Create(this TableStressDescriptorModel model)
        {
            // Unlike the table-level call, this call gives the collection and element types
            // explicitly.
            return new TableStressDescriptor {TableName = model.TableName, CountersStress = model.CountersStress?.Select(itm => itm.Create()).ToConfigurationDictionaryNullable<CounterStressDescriptorExCollection, CounterStressDescriptorEx>()};
        }

        private static CounterStressDescriptorEx Create(this CounterStressDescriptorExModel model)
        {
            return new CounterStressDescriptorEx {CounterName = model.CounterName,
                                                  CountersStressSettings = model.CountersStressSettings?.Select(itm => itm.Create()).ToConfigurationDictionaryNullable<CounterStressDescriptorCollection, CounterStressDescriptor>()};
        }

        private static CounterStressDescriptor Create(this CounterStressDescriptorModel model)
        {
            return new CounterStressDescriptor {CounterName = model.CounterName, FilterName = model.FilterName, SeverityBy = model.SeverityBy,
                MidValue = model.MidValue?.Create(), HighValue = model.HighValue?.Create(), ErrStressLevel = model.ErrStressLevel, NAStressLevel = model.NAStressLevel};
        }

        private static CounterThresholdDescriptor Create(this CounterThresholdDescriptorModel model)
        {
            return new CounterThresholdDescriptor {
                Threshold = model.Threshold,
                DurationInSeconds = model.DurationInSeconds,
                TimeUnits = (TimeUnits)model.TimeUnits,
                LoadValue = model.LoadValue,
                Enabled = model.Enabled,
            };
        }

        private static FolderAlertSettings Create(this FolderAlertSettingsModel model)
        {
            // Each missing level stays null in the result.
            return new FolderAlertSettings {Low = model.Low?.Create(), Medium = model.Medium?.Create(), High = model.High?.Create(), Critical = model.Critical?.Create()};
        }

        private static FolderStressLevelSettings Create(this FolderStressLevelSettingsModel model)
        {
            return new FolderStressLevelSettings {LoadValue = model.LoadValue, SMSActionId = model.SmsActionId, MailActionId = model.MailActionId};
        }
    }
}
