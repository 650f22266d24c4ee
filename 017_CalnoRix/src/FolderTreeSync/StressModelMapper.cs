/*
 * Converts a StressModel configuration tree into the client stress descriptors one level at a
 * time. The record holds tables, each table holds counters, and each counter holds per-filter
 * settings with mid and high thresholds; the record also carries folder alert settings.
 * ToRecordDescriptor is the only public method, and each private extension below it builds one
 * level and calls the next. A null collection or child in the model stays null in the result
 * rather than becoming empty.
 */
using System.Linq;
using ZalriVio.ConfigurationModels.Models.Stress;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Configuration;

namespace FolderTreeSync
{
    internal static class StressModelMapper
    {
        public static RecordStressDescriptor ToRecordDescriptor(this StressModel stressModel)
        {
            // Tables are projected and then gathered by ToKeyedCollection; with no
            // TableDescriptors, ByTable stays null, and with no AlertSettings, so does
            // AlertSettings.
            var recordStressDescriptor = new RecordStressDescriptor
            {
                ByTable = stressModel.TableDescriptors?.Select(_ => _.ToTableStressDescriptor())
                    .ToKeyedCollection<TableStressDescriptor>(),
                AlertSettings = stressModel.AlertSettings?.ToFolderAlertSettings()
            };

            return recordStressDescriptor;
        }

        /// <summary>
        /// Reached only through the Select lambda, so a null element in TableDescriptors arrives as
        /// a null this and throws when TableName is read.
        /// </summary>
        private static TableStressDescriptor ToTableStressDescriptor(this TableStressDescriptorModel tableModel)
        {
            var tableStressDescriptor = new TableStressDescriptor
            {
                TableName = tableModel.TableName,
                CountersStress = tableModel.CountersStress?
                    .Select(_ => _.ToCounterStressDescriptorEx()).ToKeyedCollection<CounterStressDescriptorExCollection, CounterStressDescriptorEx>()
            };

            return tableStressDescriptor;
        }

        private static CounterStressDescriptorEx ToCounterStressDescriptorEx(this CounterStressDescriptorExModel counterModel)
        {
            var counterStressDescriptorEx = new CounterStressDescriptorEx
            {
                CounterName = counterModel.CounterName,
                CountersStressSettings = counterModel.CountersStressSettings?
                    .Select(_ => _.ToCounterStressDescriptor())
                    .ToKeyedCollection<CounterStressDescriptorCollection, CounterStressDescriptor>()
            };

            return counterStressDescriptorEx;
        }

        /// <summary>
        /// Copies names, severity and both stress levels directly; each threshold is mapped on its
        /// own and stays null when absent.
        /// </summary>
        private static CounterStressDescriptor ToCounterStressDescriptor(this CounterStressDescriptorModel counterModel)
        {
            var counterStressDescriptor = new CounterStressDescriptor
            {
                CounterName = counterModel.CounterName,
                FilterName = counterModel.FilterName,
                SeverityBy = counterModel.SeverityBy,
                MidValue = counterModel.MidValue?.ToCounterThresholdDescriptor(),
                HighValue = counterModel.HighValue?.ToCounterThresholdDescriptor(),
                ErrStressLevel = counterModel.ErrStressLevel,
                NAStressLevel = counterModel.NAStressLevel
            };

            return counterStressDescriptor;
        }

        private static CounterThresholdDescriptor ToCounterThresholdDescriptor(this CounterThresholdDescriptorModel thresholdModel)
        {
            // Enabled is carried over here alongside the four values the threshold comparers look
            // at.
            var counterThresholdDescriptor = new CounterThresholdDescriptor
            {
                Threshold = thresholdModel.Threshold,
                DurationInSeconds = thresholdModel.DurationInSeconds,
                TimeUnits = thresholdModel.TimeUnits,
                LoadValue = thresholdModel.LoadValue,
                Enabled = thresholdModel.Enabled
            };

            return counterThresholdDescriptor;
        }

        /// <summary>
        /// Each of the four levels is mapped independently, so a model with only some levels set
        /// yields settings with the rest null.
        /// </summary>
        private static FolderAlertSettings ToFolderAlertSettings(this FolderAlertSettingsModel settingsModel)
        {
            var folderAlertSettings = new FolderAlertSettings
            {
                Low = settingsModel.Low?.ToFolderStressLevelSettings(),
                Medium = settingsModel.Medium?.ToFolderStressLevelSettings(),
                High = settingsModel.High?.ToFolderStressLevelSettings(),
                Critical = settingsModel.Critical?.ToFolderStressLevelSettings()
            };

            return folderAlertSettings;
        }

        private static FolderStressLevelSettings ToFolderStressLevelSettings(this FolderStressLevelSettingsModel settingsModel)
        {
            // The model's SmsActionId feeds SMSActionId; only the casing of the names differs.
            var folderStressLevelSettings = new FolderStressLevelSettings
            {
                LoadValue = settingsModel.LoadValue,
                SMSActionId = settingsModel.SmsActionId,
                MailActionId = settingsModel.MailActionId
            };

            return folderStressLevelSettings;
        }
    }
}
