/*
 * Decides from recent connection outcomes whether a Citrix VDA behaves as a black hole and resets
 * a record's performance counters. Connection records are turned into (time, success) pairs by
 * GetTimedStatus and kept only within a window ending at the session update time.
 * GetBlackHoleSettings supplies that window and the failure threshold, falling back to defaults
 * when site configuration lacks them. IsBlackHole and CountRecentAttempts both take those settings
 * as input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.BLL;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Common.ZalriVioFramework;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.CTXMonitor;
using CalnoRix.ZalriVio.DisconnectReasonsReporting;

using CalnoRix.ZalriVio.HyperV.Client.InformationSource;
using CalnoRix.ZalriVio.HyperV.SendV.Senders;
using CalnoRix.ZalriVio.IDataAccess;
using CalnoRix.ZalriVio.Incidents.ActionsPool;
using CalnoRix.ZalriVio.Incidents.NotificationsPool;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

using CalnoRix.General;
using CalnoRix.SmartAudit;
using CalnoRix.SmartAudit.ZalriVioAudit;
using CalnoRix.ZalriVio.PACServiceSystem.Productivity;
using CalnoRix.ZalriVio.PAForSBC.QoE;
using CalnoRix.ZalriVio.UpdatesDataSender;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class XDSourceEventHandler:BackwardCompatibilitySupport , IExtensionSourceEventHandler
    {
        #region Class members

        private int CountRecentAttempts(IEnumerable<CitrixConnectionRecord> records, DateTime sessionUpdateTime, XDBlackHoleSettingsModel blackHoleSettings)
        {
            var timeStamp = sessionUpdateTime - blackHoleSettings.ConnectionAttemptsInterval;
            // The query is deferred, so it is evaluated again by each of the two calls below.
            var attempts = records.Select(r => GetTimedStatus(r)).Where(r => r.Item1 >= timeStamp)
                            .OrderByDescending(v => v.Item1);
            var lastSuccess = attempts.FirstOrDefault(v => v.Item2);
            // Counts only attempts newer than the most recent success. For example, attempts at
            // 9:50 failed, 9:52 succeeded, 9:55 failed and 9:58 failed give a result of 2.
            return attempts.Count(r => r.Item1 > lastSuccess.Item1);
        }

        private XDBlackHoleSettingsModel GetBlackHoleSettings()
        {
            int? failedAttempts = DefaultSite?.XDConfiguration?.BlackHoleSettings?.FailedConnectionAttemptsNumber;
            TimeSpan? connectionInterval = DefaultSite?.XDConfiguration?.BlackHoleSettings?.ConnectionAttemptsInterval;
            // A missing, zero or negative attempt count falls back to 4.
            if (failedAttempts == null || failedAttempts <= 0) failedAttempts = 4;
            // A missing or zero interval falls back to 15 minutes. Other values, including
            // negative ones, are kept as configured.
            if (connectionInterval == null || connectionInterval == TimeSpan.Zero) connectionInterval = TimeSpan.FromMinutes(15);

            return new XDBlackHoleSettingsModel(connectionInterval.Value, failedAttempts.Value);
        }

        private static bool IsBlackHole(string uid, IEnumerable<CitrixConnectionRecord> records, DateTime sessionUpdateTime, XDBlackHoleSettingsModel blackHoleSettings)
        {
            var timeStamp = sessionUpdateTime - blackHoleSettings.ConnectionAttemptsInterval;
            var failureExceededThreshold = blackHoleSettings.FailedConnectionAttemptsNumber;
            // Only the newest threshold-many attempts in the window are inspected. With a
            // threshold of 4, five recent attempts whose newest four failed count as a black hole,
            // even if the oldest one succeeded.
            var statuses = records.Select(r => GetTimedStatus(r)).Where(v => v.Item1 >= timeStamp)
                .OrderByDescending(v => v.Item1).Take(failureExceededThreshold).ToList();

            // Too few recent attempts can never mark a black hole, however many of them failed.
            if (statuses.Count < failureExceededThreshold)
            {
                log.VerboseFormat($"VDA '{uid}' is not black hole, because it has only {statuses.Count} recent connections (threshold: {failureExceededThreshold})");
                return false;
            }
            else if (statuses.Any(v => v.Item2))
            {
                log.VerboseFormat("VDA '" + uid + "' is not black hole, because it has successful recent connections");
                return false;
            }
            log.VerboseFormat("VDA '" + uid + "' is black hole");
            return true;
        }

        #endregion Class members

        #region Subclass CounterChecker

        private void ResetCounters(ZalriVioRecordData zalriVioRecordData)
        {
            // Fields are taken from the schema for the record's table, so only that table's
            // descriptors are considered.
            foreach (var counterDescriptor in ZalriVioSchemaFactory.Schema.GetFields(zalriVioRecordData.TableName))
            {
                // Non-counter, DB-ignored and internal fields keep their current values. Every
                // other counter is set to the reset marker.
                if (counterDescriptor.IsCounter && !counterDescriptor.DBIgnore && !counterDescriptor.InternalProperty)
                    zalriVioRecordData
                        .AddOrUpdateProperty(counterDescriptor.Name, Performance.PerfData.Reset);
            }
            log.Info("XDSourceEventHandler: Counters were reset");
        }

        #endregion Subclass CounterChecker
    }
}
