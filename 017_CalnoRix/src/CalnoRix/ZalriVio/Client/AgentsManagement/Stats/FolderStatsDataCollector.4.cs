/*
 * Builds stats records from session and registration-incident data. Session stats are averages
 * that take a per-column limit from the columns-limit configuration service. Registration stats
 * read the incident store twice, once for active incidents and once for incidents created in the
 * last 15 minutes. Both lists are then grouped by machine id into one record per id, and
 * machine-less records come last with excluded fields marked.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    using global::ZalriVio.ConfigurationModels.Abstractions.Models;
    using global::ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.CoreComponents;
    using CalnoRix.ZalriVio.CoreComponents.Extensions;
    using CalnoRix.ZalriVio.Performance;
    using CalnoRix.ZalriVio.Schema;
    using CalnoRix.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class FolderStatsDataCollector
    {
        private ZalriVioRecordData BuildSessionStatsRecord(IEnumerable<paRecord> sessionRecords)
        {
            var data = new ZalriVioRecordData(STATS, string.Empty);

            // Each average gets the limit configured for its Sessions column, while bandwidth has
            // no configured column and passes 0.
            data.AddOrUpdateProperty("SessionsAvgProtocolLatency", sessionRecords.Avg(r => r.Performance, GetColumnLimit("Sessions", "SessionLatency")).Stat());
            data.AddOrUpdateProperty("LogonDurationAvg", sessionRecords.Avg(r => r.Performance, GetColumnLimit("Sessions", "LogonDuration")).Stat());
            data.AddOrUpdateProperty("UserInputDelayAvg", sessionRecords.Avg(r => r.Performance, GetColumnLimit("Sessions", "UserInputDelay")).Stat());
            data.AddOrUpdateProperty("SessionsAvgProtocolBandwidth", sessionRecords.Avg(r => r.Performance, 0).Stat());

            // Counts records whose Items contain the client-errors key, and an empty sequence
            // gives 0.
            var clientSessionsErrorCount = sessionRecords.Where(a => a.Items.Contains(SessionRecord.CLIENT_ERRORS)).Count();
            data.AddOrUpdateProperty("ClientSessionsErrorCount", clientSessionsErrorCount.Stat());

            return data;
        }

        private int GetColumnLimit(string columnGroup, string columnName)
        {
            var configurationComponent = ServiceDirector.GetService<IColumnsLimitConfigurationComponent>();
            var key = ColumnLimitConfigElement.GetColumnLimitKey(columnGroup, columnName);
            // TryGetValue leaves serverItem null when the key is absent, so a missing entry yields
            // 0 instead of throwing.
            configurationComponent.Objects.TryGetValue(key, out ColumnsLimitConfigurationItemModel serverItem);
            return serverItem?.Limit ?? 0;
        }

        public IEnumerable<ZalriVioRecordData> GetRegistrationFailureStats()
        {
            // An incident created 20 minutes ago counts here only if still active, and one created
            // 5 minutes ago but already closed counts only as a failure.
            var timeLimit = DateTime.UtcNow - TimeSpan.FromMinutes(15);
            var active = recordsDB.Query("RegistrationFailureIncidents").Where(r => r.IsActive).ToList();
            var failures = recordsDB.Query("RegistrationFailureIncidents").Where(r => r.Data.CreatedOn > timeLimit).ToList();

            var stats = new List<ZalriVioRecordData>();
            // Union already drops duplicates, so an id found in both lists gets one record, and
            // null or empty ids are left for the loop below.
            foreach (var vda in active.Select(a => a.Data.VdaMachineId).Union(failures.Select(r => r.Data.VdaMachineId)).Distinct().Where(i => !string.IsNullOrEmpty(i)).ToList())
            {
                var vdaStats = BuildRegistrationStatsRecord(
                    vda,
                    active.Where(r => r.Data.VdaMachineId == vda).ToArray(),
                    failures.Where(r => r.Data.VdaMachineId == vda).ToArray());

                stats.Add(vdaStats);
            }

            // Null and the empty string are different values, so up to two machine-less groups can
            // appear, and each is matched by equality below.
            var catalogs = active
                .Select(a => a.Data.VdaMachineId)
                .Union(failures.Select(r => r.Data.VdaMachineId))
                .Distinct()
                .Where(i => string.IsNullOrEmpty(i)).ToList();

            var noVdaRecords = new List<ZalriVioRecordData>();
            foreach (var vda in catalogs)
            {
                var vdaStats = BuildRegistrationStatsRecord(vda, active.Where(r => r.Data.VdaMachineId == vda).ToArray(), failures.Where(r => r.Data.VdaMachineId == vda).ToArray());
                noVdaRecords.Add(vdaStats);
            }

            // Only the machine-less records get excluded fields marked, and they are appended
            // after the per-machine records.
            MarkExcludedFields(noVdaRecords);
            stats.AddRange(noVdaRecords);

            return stats;
        }
        private ZalriVioRecordData BuildRegistrationStatsRecord(string vda, ICollection<paRecord> active, ICollection<paRecord> failures)
        {
            var data = new ZalriVioRecordData(STATS, string.Empty);

            var activeIncidentsCount = active.Count();
            data.AddOrUpdateProperty("CVADActiveRegistrationIncidentsCount", activeIncidentsCount.Stat());
            var registrationFailures15min = failures.Count();
            data.AddOrUpdateProperty("CVADRegistrationFailures15min", registrationFailures15min.Stat());
            // The fallback to machine id happens only when the DNS name is null, while an empty
            // DNS name is filtered out. For example, DNS names x, x and null with machine id m
            // count 2.
            var vdaCount15min = failures.Select(r=>r.Data.VdaDnsName?? r.Data.VdaMachineId).Where(i=> !string.IsNullOrEmpty(i)).Distinct().Count();
            data.AddOrUpdateProperty("CVADImpactedVdaCount15min", vdaCount15min.Stat());
            // For machine-less groups the id written is null or empty.
            data.WriteId(vda);

            return data;
        }
    }
}
