/*
 * Turns a changeset of stress models into audit entries, one per changed counter stress setting.
 * Each set of models is flattened into a dictionary from (table, counter, filter) keys to the
 * owning model. Added models are compared against nothing, deleted models appear only on the
 * original side, and updated models are compared with their originals. Keys on one side only
 * become Add or Remove entries, keys on both sides become Edit entries, and settings the comparer
 * finds equal produce no entry. Each entry carries the folder name and path from the folder path
 * translator plus old/new pairs for every setting field.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Stress;
using FolderTreeSync;
using log4net;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.Core.Auditing;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.CoreComponents.Auditing
{
    public class StressAuditBuilder : IAuditDetailsBuilder<StressModel>
    {
        private static readonly ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreComponents.Auditing");
        /// <summary>
        /// Resolved from ServiceDirector on first read and cached; the setter replaces the cached
        /// instance, so a value set before first use means the service lookup never happens.
        /// </summary>
        internal IFolderPathTranslator FolderPathTranslator
        {
            get => _folderPathTranslator ?? (_folderPathTranslator = ServiceDirector.GetService<IFolderPathTranslator>());
            set => _folderPathTranslator = value;
        }
        private IFolderPathTranslator _folderPathTranslator;

        /// <summary>
        /// Decides whether a setting changed at all; when it reports equality, BuildAuditDetails
        /// returns null and no entry is produced for that key.
        /// </summary>
        private readonly IEqualityComparer<CounterStressDescriptorModel> _counterStressDescriptorComparer = new CounterStressDescriptorModelComparer();
        /// <summary>
        /// Splits each update pair so that modified models and original models go in as two
        /// parallel sequences.
        /// </summary>
        public IReadOnlyCollection<UpdateAuditDetails> BuildDetails(string moduleName, Changeset<StressModel> changeset)
        {
            var result = new List<UpdateAuditDetails>();
            result.AddRange(BuildDetails(changeset.Added, changeset.Updated.Select(x => x.Modified), changeset.Deleted, changeset.Updated.Select(x => x.Original)));
            return result;
        }
        public IReadOnlyCollection<UpdateAuditDetails> BuildDetails(IEnumerable<StressModel> added, IEnumerable<StressModel> updated, IEnumerable<StressModel> deleted, IEnumerable<StressModel> original)
        {

            var result = new List<UpdateAuditDetails>();
            // Any exception, including a duplicate key thrown by ToDictionary, is logged rather
            // than rethrown, and the list built up to that point is returned.
            try
            {
                var toCreate = BuildStressCounterList(added);
                var toUpdate = BuildStressCounterList(updated);
                var addedStressCounters = BuildStressCounterList(deleted);
                var updatedSourceList = BuildStressCounterList(original);

                result.AddRange(CheckIfUpdatedAndBuild(toCreate, null));
                // The deleted set is passed only as the original side, so every key in it takes
                // the Remove branch.
                result.AddRange(CheckIfUpdatedAndBuild(null, addedStressCounters));
                result.AddRange(CheckIfUpdatedAndBuild(toUpdate, updatedSourceList));

            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return result;
        }
        /// <summary>
        /// Flattens models into one entry per counter setting. A null input or null nested
        /// collection counts as empty. Settings are grouped per counter by filter name, and the
        /// group keeps the owning model. If two settings in a counter share a filter name, they
        /// collapse to one key. The same key appearing under another counter, table or model makes
        /// ToDictionary throw.
        /// </summary>
        private Dictionary<ReportTableNames, StressModel> BuildStressCounterList(IEnumerable<StressModel> added) => added?.SelectMany(stress => (stress?.TableDescriptors ?? Enumerable.Empty<TableStressDescriptorModel>())
                .SelectMany(table => (table?.CountersStress ?? Enumerable.Empty<CounterStressDescriptorExModel>())
                    .SelectMany(counter => (counter?.CountersStressSettings ?? Enumerable.Empty<CounterStressDescriptorModel>())
                        .GroupBy(settings => new ReportTableNames(table.TableName, counter.CounterName, settings.FilterName), settings => stress))))
                .ToDictionary(x => x.Key, x => x.FirstOrDefault()) ?? new Dictionary<ReportTableNames, StressModel>();

        /// <summary>
        /// Lazy iterator: nothing runs until AddRange enumerates it. Null arguments count as empty,
        /// so one call can cover pure additions or pure removals.
        /// </summary>
        private IEnumerable<UpdateAuditDetails> CheckIfUpdatedAndBuild(Dictionary<ReportTableNames, StressModel> updated, Dictionary<ReportTableNames, StressModel> original)
        {
            updated = updated ?? new Dictionary<ReportTableNames, StressModel>();
            original = original ?? new Dictionary<ReportTableNames, StressModel>();
            // Union yields each key once, even when it appears on both sides.
            var allKeys = updated.Keys.Union(original.Keys);
            foreach (var key in allKeys)
            {
                var gotFromUpdated = updated.TryGetValue(key, out var updatedValue);
                original.TryGetValue(key, out var originalValue);
                UpdateAuditDetails value = null;
                // The three conditions are mutually exclusive: both present gives Edit, only the
                // updated side gives Add, only the original side gives Remove.
                if (updatedValue != null && originalValue != null)
                {
                    var details = BuildAuditDetails("Edit Stress Settings", updatedValue, key, originalValue);
                    value = details;
                }

                if (updatedValue != null && originalValue == null)
                {
                    var details = BuildAuditDetails("Add Stress Settings", updatedValue, key);
                    value = details;
                }
                if (updatedValue == null && originalValue != null)
                {
                    var details = BuildAuditDetails("Remove Stress Settings", originalValue, key);
                    value = details;
                }
                // Reached when BuildAuditDetails found no difference and returned null.
                if (value == null)
                {
                    continue;
                }

                yield return value;
            }
        }
        /// <summary>
        /// Finds the setting by table, counter and filter name in both models and compares the two.
        /// For Remove, the removed model is passed as the current one with no original, so its
        /// values are reported with empty originals.
        /// </summary>
        private UpdateAuditDetails BuildAuditDetails(string eventName, StressModel stressDescriptor, ReportTableNames key, StressModel originalStressDescriptor = null)
        {
            var originalTableDescriptor = originalStressDescriptor?.TableDescriptors.FirstOrDefault(x => x.TableName == key.TableName);
            var originalDescriptor = originalTableDescriptor?.CountersStress.FirstOrDefault(x => x.CounterName == key.CounterName)?.CountersStressSettings.FirstOrDefault(x => x.FilterName == key.FilterName);

            var tableDescriptor = stressDescriptor.TableDescriptors.FirstOrDefault(x => x.TableName == key.TableName);
            var descriptor = tableDescriptor?.CountersStress.FirstOrDefault(x => x.CounterName == key.CounterName)
                ?.CountersStressSettings.FirstOrDefault(x => x.FilterName == key.FilterName);
            if (_counterStressDescriptorComparer.Equals(descriptor, originalDescriptor))
            {
                return null;
            }

            // Folder Path is stored in the details and also reused as the second constructor
            // argument below; GetFolderName queries the translator separately.
            var keyVal = new Dictionary<string, object>
            {
                ["Folder Name"] = GetFolderName(stressDescriptor.ParentId),
                ["Table Name"] = key.TableName,
                ["Counters Stress Settings"] = BuildStressDescriptorDetails(descriptor, originalDescriptor),
                ["Folder Path"] = FolderPathTranslator.GetVal(stressDescriptor.ParentId)
            };
            var result = new UpdateAuditDetails(eventName, keyVal["Folder Path"].ToString(), stressDescriptor.ParentId.ToString(), string.Empty, keyVal);
            return result;
        }
        /// <summary>
        /// Expects a non-null current descriptor. When there is no original, every old value passed
        /// to BuildProperty is null, because the null-conditional access skips the ToString call.
        /// </summary>
        private object BuildStressDescriptorDetails(CounterStressDescriptorModel stressDescriptor, CounterStressDescriptorModel originalDescriptor)
        {
            var details = new Dictionary<string, object>();
            details["Counter Name"] = AuditDetailsBuilder.BuildProperty(stressDescriptor.CounterName, originalDescriptor?.CounterName);
            details["Filter Name"] = AuditDetailsBuilder.BuildProperty(stressDescriptor.FilterName, originalDescriptor?.FilterName);
            details["Severity By"] = AuditDetailsBuilder.BuildProperty(stressDescriptor.SeverityBy.ToString(), originalDescriptor?.SeverityBy.ToString());
            // Mid and High thresholds nest one more dictionary level inside the settings details.
            details["Mid Value"] = BuildThresholdDetails(stressDescriptor.MidValue, originalDescriptor?.MidValue);
            details["High Value"] = BuildThresholdDetails(stressDescriptor.HighValue, originalDescriptor?.HighValue);

            details["Err Stress Level"] = AuditDetailsBuilder.BuildProperty(stressDescriptor.ErrStressLevel.ToString(), originalDescriptor?.ErrStressLevel.ToString());
            details["NA Stress Level"] = AuditDetailsBuilder.BuildProperty(stressDescriptor.NAStressLevel.ToString(), originalDescriptor?.NAStressLevel.ToString());
            return details;
        }
        /// <summary>
        /// Same pairing as for the settings, applied to the five fields of one threshold.
        /// </summary>
        private Dictionary<string, object> BuildThresholdDetails(CounterThresholdDescriptorModel stressDescriptor, CounterThresholdDescriptorModel originalDescriptor = null)
        {
            var details = new Dictionary<string, object>();
            details["Threshold"] = AuditDetailsBuilder.BuildProperty(stressDescriptor.Threshold.ToString(), originalDescriptor?.Threshold.ToString());
            details["Duration In Seconds"] = AuditDetailsBuilder.BuildProperty(stressDescriptor.DurationInSeconds.ToString(), originalDescriptor?.DurationInSeconds.ToString());
            details["Time Units"] = AuditDetailsBuilder.BuildProperty(stressDescriptor.TimeUnits.ToString(), originalDescriptor?.TimeUnits.ToString());
            details["Load Value"] = AuditDetailsBuilder.BuildProperty(stressDescriptor.LoadValue.ToString(), originalDescriptor?.LoadValue.ToString());
            details["Enabled"] = AuditDetailsBuilder.BuildProperty(stressDescriptor.Enabled.ToString(), originalDescriptor?.Enabled.ToString());
            return details;
        }
        /// <summary>
        /// Returns the last backslash-separated segment of the translated path, e.g.
        /// "Root\Team\Servers" gives "Servers". A path without a backslash is returned whole.
        /// </summary>
        private string GetFolderName(Guid folderId)
        {
            var parts = FolderPathTranslator.GetVal(folderId).ToString().Split('\\');
            return parts[parts.Length - 1];
        }
    }
}
