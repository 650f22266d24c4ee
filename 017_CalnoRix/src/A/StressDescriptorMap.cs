using System;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.Stress;
using CalnoRix.ZalriVio.Client;

namespace A
{
    /// <summary>
    /// Extension methods that turn stored stress descriptors into stress models. Null sub-objects
    /// are passed on as null and are never replaced with empty ones.
    /// </summary>
    internal static class StressDescriptorMap
    {
        /// <summary>
        ///     Converts recording stress descriptor definition to recording stress model
        /// </summary>
        /// <param name="uiDescriptor">Recording stress descriptor</param>
        /// <param name="uiPanelItemId">UI panel item ID as string</param>
        /// <returns>Stress model</returns>
        public static StressModel ToModel(this RecordStressDescriptor uiDescriptor, string uiPanelItemId)
        {
            // Throws FormatException if the id is not a GUID string and ArgumentNullException if
            // it is null, so the panel item id has to be a valid GUID.
            var uiPanelItemIdGuid = new Guid(uiPanelItemId);

            // The Select is deferred, so the table conversions run when the model enumerates them,
            // not here. A null ByTable gives a null sequence, not an empty one.
            var tablesStress = uiDescriptor.ByTable?.Values.Select(x => x.ToModel());
            var folderAlertSettingsModel = uiDescriptor.AlertSettings?.ToModel();

            return new StressModel(uiPanelItemIdGuid, tablesStress, folderAlertSettingsModel);
        }

        /// <summary>
        ///     Converts table stress descriptor definition to table stress model
        /// </summary>
        /// <param name="uiDescriptor">Table stress descriptor</param>
        /// <returns>Table stress model</returns>
        private static TableStressDescriptorModel ToModel(this TableStressDescriptor uiDescriptor)
        {
            string tableName = uiDescriptor.TableName;
            // Only the dictionary values are converted, and their order is the dictionary's
            // enumeration order.
            var countersStress = uiDescriptor.CountersStress?.Values.Select(x => x.ToModel());

            return new TableStressDescriptorModel(tableName, countersStress);
        }

        /// <summary>
        ///     Converts table counter stress descriptor definition to table counter stress model
        /// </summary>
        /// <param name="uiDescriptor">Table counter stress descriptor</param>
        /// <returns>Table counter stress model</returns>
        private static CounterStressDescriptorExModel ToModel(this CounterStressDescriptorEx uiDescriptor)
        {
            string counterName = uiDescriptor.CounterName;
            // This is deferred as well. If CountersStressSettings changes before the model
            // enumerates it, the model sees the change.
            var setting = uiDescriptor.CountersStressSettings?.Values.Select(x => x.ToModel());

            return new CounterStressDescriptorExModel(counterName, setting);
        }

        /// <summary>
        ///     Converts counter stress descriptor definition to counter stress model
        /// </summary>
        /// <param name="uiDescriptor">Counter stress descriptor</param>
        /// <returns>Counter stress model</returns>
        private static CounterStressDescriptorModel ToModel(this CounterStressDescriptor uiDescriptor)
        {
            string counterName = uiDescriptor.CounterName;
            string filterName = uiDescriptor.FilterName;
            var severityBy = uiDescriptor.SeverityBy;
            // HighValue and MidValue may each be null, and the model then gets a null threshold
            // for that level.
            var high = uiDescriptor.HighValue?.ToModel();
            var medium = uiDescriptor.MidValue?.ToModel();

            // The constructor takes medium before high, which is the reverse of the order of the
            // locals above. Keep this order if the argument list is edited.
            return new CounterStressDescriptorModel(counterName, filterName, severityBy, medium, high, uiDescriptor.ErrStressLevel, uiDescriptor.NAStressLevel);
        }

        /// <summary>
        ///     Converts counter threshold descriptor definition to counter threshold model
        /// </summary>
        /// <param name="uiDescriptor">Counter threshold descriptor</param>
        /// <returns>Counter threshold model</returns>
        private static CounterThresholdDescriptorModel ToModel(this CounterThresholdDescriptor uiDescriptor)
        {
            return new CounterThresholdDescriptorModel(uiDescriptor.Threshold, uiDescriptor.DurationInSeconds, (ZalriVio.Common.Enums.TimeUnits)uiDescriptor.TimeUnits, uiDescriptor.LoadValue, uiDescriptor.Enabled);
        }

        /// <summary>
        ///     Converts folder alert settings definition to folder alert settings model
        /// </summary>
        /// <param name="uiSetting">Folder alert settings</param>
        /// <returns>Folder alert settings model</returns>
        private static FolderAlertSettingsModel ToModel(this FolderAlertSettings uiSetting)
        {
            // Each alert level is optional, and a missing level stays null in the model.
            var uiSettingLow = uiSetting.Low?.ToModel();
            var uiSettingMed = uiSetting.Medium?.ToModel();
            var uiSettingHigh = uiSetting.High?.ToModel();
            var uiSettingCritical = uiSetting.Critical?.ToModel();

            return new FolderAlertSettingsModel(uiSettingLow, uiSettingMed, uiSettingHigh, uiSettingCritical);
        }

        /// <summary>
        ///     Converts folder stress level settings definition to folder stress level settings model
        /// </summary>
        /// <param name="uiSetting">Folder stress level settings</param>
        /// <returns>Folder stress level settings model</returns>
        private static FolderStressLevelSettingsModel ToModel(this FolderStressLevelSettings uiSetting)
        {
            return new FolderStressLevelSettingsModel(uiSetting.LoadValue, uiSetting.SMSActionId, uiSetting.MailActionId);
        }
    }
}
