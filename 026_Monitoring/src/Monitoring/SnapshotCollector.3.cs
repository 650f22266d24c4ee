/*
 * Derives usage figures for a monitoring snapshot from its raw sessions, connections and
 * application instances, and writes them onto delivery groups, applications, sessions and
 * machines. Each method groups the raw data with LINQ under a string key. It then passes the
 * grouped statistics to the Enrich helper, along with the target collection, a key selector and an
 * action that fills the target's Statistics or Usage object. The two delivery-group methods share
 * each group's Statistics object. The session pass creates that object, so it has to run before
 * the connection pass writes SessionStatistics into it. BuildUsers does not update source.Users;
 * it replaces it with a fresh dictionary.
 */
using Cloud.Obrotro.Monitor.Model;

using ObviNex.API;
using ObviNex.API.Model;

using ObviNex.Types.Model;

using System;
using System.Collections.Generic;
using System.Linq;
using static ObviNex.API.HelperExtensions;

namespace Monitoring
{
    internal partial class SnapshotCollector
    {
        private void EnrichDeliveryGroupsWithSessions(DeliverySnapshot deliverySnapshot, MonitorSnapshot monitorSnapshot, Dictionary<string, int> maintenanceModeSessions)
        {
            maintenanceModeSessions.Enrich(
                deliverySnapshot.DeliveryGroups,
                breakDown => breakDown.Key,
                (breakDown, deliveryGroup) =>
                {
                    // A new DeliveryGroupStatistics is created for each group that
                    // maintenanceModeSessions matches. The second Enrich below and
                    // EnrichDeliveryGroupsWithConnections both write into this object, so this
                    // call must come first.
                    deliveryGroup.Statistics = new DeliveryGroupStatistics();
                    deliveryGroup.Statistics.MaintenanceMode = breakDown.Value;
                }
            );

            (from s in monitorSnapshot.Sessions.Values
             group s by GetSessionDesktopGroupId(s) into g
             select new
             {
                 // Sessions are grouped by the id from GetSessionDesktopGroupId, and that id is
                 // the key matched against the delivery groups.
                 Name = g.Key,
                 ActiveSessions = g.Count(s => s.IsActive()),
                 DisconnectedSessions = g.Count(s => s.State == Cloud.Obrotro.Monitor.Model.SessionState.DISCONNECTED)
             }).Enrich
            (
                deliverySnapshot.DeliveryGroups,
                sessionStats => sessionStats.Name,
                (sessionStats, deliveryGroup) =>
                {
                    // These counts are set on the Statistics object created by the
                    // maintenance-mode pass above; nothing here creates it.
                    deliveryGroup.Statistics.ActiveSessions = sessionStats.ActiveSessions;
                    deliveryGroup.Statistics.DisconnectedSessions = sessionStats.DisconnectedSessions;
                }
            );
        }

        private void EnrichDeliveryGroupsWithConnections(DeliverySnapshot deliverySnapshot, MonitorSnapshot monitorSnapshot, DateTimeOffset timestamp)
        {
            // A connection keeps its DeliveryGroupName only when CloudInformation exists and
            // LastDiscoveryTime is not DateTime.MinValue. Other connections get null and are
            // dropped by the Where, so they never count toward any group.
            var sessionConnectionStatistics =
                (from c in monitorSnapshot.Connections.Values
                 select new
                 {
                     Connection = c,
                     DeliveryGroupName = c.CloudInformation != null && c.CloudInformation.LastDiscoveryTime != DateTime.MinValue ? c.DeliveryGroupName : null
                 })
                 .Where(c => c.DeliveryGroupName != null)
                 .GroupBy(c => c.DeliveryGroupName, c => c.Connection)
                 .Select(g =>
                 {
                     var group = new List<ObviNex.API.Model.ConnectionStatistics>(g.Select(c => new ObviNex.API.Model.ConnectionStatistics(c)));

                     // The five counters of every connection in the group are summed into one
                     // fresh ConnectionStatistics. For example, connections with Sessions 3 and 5
                     // in group A give group A Sessions 8.
                     var statistics = new ObviNex.API.Model.ConnectionStatistics();
                     
                     foreach (var client in group)
                     {
                         statistics.Sessions += client.Sessions;
                         statistics.AvailableSessions += client.AvailableSessions;
                         statistics.UnavailableSessions += client.UnavailableSessions;
                         statistics.DisconnectedSessions += client.DisconnectedSessions;
                         statistics.ActiveSessions += client.ActiveSessions;
                     }

                     return new
                     {
                         Name = g.Key,
                         Statistics = statistics
                     };
                 });

            sessionConnectionStatistics.Enrich
            (
                deliverySnapshot.DeliveryGroups,
                connectionStats => connectionStats.Name,
                (connectionStats, deliveryGroup) =>
                {
                    var stats = connectionStats.Statistics;
                    // Replaces SessionStatistics on the Statistics object that
                    // EnrichDeliveryGroupsWithSessions created.
                    deliveryGroup.Statistics.SessionStatistics = new SessionStatistics(stats.Sessions, stats.ActiveSessions, stats.AvailableSessions, stats.UnavailableSessions, stats.DisconnectedSessions);
                }
            );
        }

        /// <summary>
        /// Builds one UserDescriptor per distinct user SID, using only instances with no EndDate
        /// and a non-empty UserSid. The first instance of each group supplies the descriptor, and
        /// the resulting dictionary looks SIDs up ignoring letter case.
        /// </summary>
        private static void BuildUsers(MonitorSnapshot source)
        {
            Dictionary<long, ApplicationInstance>.ValueCollection appInstances = source.AppInstances.Values;

            source.Users = (from a in appInstances
                            where a.Data.EndDate == null
                            where !string.IsNullOrEmpty(a.Data.UserSid)
                            group a by a.Data.UserSid into g
                            select new UserDescriptor(g.First())).ToDictionary(d => d.Sid, StringComparer.OrdinalIgnoreCase);
        }

        private static void EnrichApplicationStatistics(MonitorSnapshot source)
        {
            Dictionary<long, ApplicationInstance>.ValueCollection appInstances = source.AppInstances.Values;

            (from a in appInstances
             where a.ApplicationId > 0
             group a by a.ApplicationId.ToString() into g
             select new
             {
                 // Application ids are turned into strings, so 42 becomes "42", because that
                 // string is the key matched against source.Applications. Instances with
                 // ApplicationId 0 or below are left out.
                 ApplicationId = g.Key,
                 TotalInstances = g.Count(),
                 Unique = g.Count(s => s.Data.InstanceType == ApplicationInstance.InstanceData.InstanceTypes.UNIQUE),
                 Seamless = g.Count(s => s.Data.InstanceType == ApplicationInstance.InstanceData.InstanceTypes.SEAMLESS),
                 Shadow = g.Count(s => s.Data.InstanceType == ApplicationInstance.InstanceData.InstanceTypes.SHADOW),
                 Prelaunch = g.Count(s => s.Data.InstanceType == ApplicationInstance.InstanceData.InstanceTypes.PRELAUNCH),
                 ActiveInstances = g.Count(s => s.Data.State == ApplicationInstance.StateTypes.ACTIVE),
                 AverageCpuProcessingUsage = g.Where(s => s.PerformanceStatistics != null).Average(s => (double?)s.PerformanceStatistics.ProcessorTimeRate),
                 UserSids = g.Select(i => i.Data.UserSid).ToList(),
                 MachineNames = g.Select(i => i.Data.MachineName).ToList()
             }).Enrich
            (
                source.Applications,
                a => a.ApplicationId,
                (a, snap) =>
                {
                    // Usage is a new CalculatedData each time, so anything previously set on a
                    // matched application's Usage is discarded.
                    snap.Usage = new CalculatedData();
                    snap.Usage.TotalInstances = a.TotalInstances;
                    snap.Usage.ActiveInstances = a.ActiveInstances;
                    snap.Usage.UserSids = a.UserSids;
                    snap.Usage.MachineNames = a.MachineNames;

                    // Only instances with PerformanceStatistics are averaged. The cast to double?
                    // makes Average return null rather than throw when none of the group's
                    // instances have them.
                    snap.Usage.AverageCpuProcessingUsage = a.AverageCpuProcessingUsage;

                    snap.Usage.UniqueInstances = a.Unique;
                    snap.Usage.PrelaunchInstances = a.Prelaunch;
                    snap.Usage.ShadowInstances = a.Shadow;
                    snap.Usage.SeamlessInstances = a.Seamless;
                }
            );
        }

        private static void EnrichSessionStatistics(MonitorSnapshot source)
        {
            Dictionary<long, ApplicationInstance>.ValueCollection appInstances = source.AppInstances.Values;

            // Only shadow instances with an Application are grouped, keyed by SessionKey. Each
            // group's instances are ordered by LaunchedSessionCreationPhaseEndTime, so the SID and
            // name lists come out in launch order.
            var sessions =
                (from a in appInstances
                 where a.Application != null
                 where a.Data.InstanceType == ApplicationInstance.InstanceData.InstanceTypes.SHADOW
                 group a by a.Data.SessionKey into g
                 select
                     (new
                     {
                         SessionKey = g.Key,
                         Instances = g.OrderBy(i => i.Data.LaunchedSessionCreationPhaseEndTime),
                         InstanceCount = g.Count()
                     }) into s
                 select
                     (new
                     {
                         SessionKey = s.SessionKey,
                         ConnectedUserSids = s.Instances.Where(i => i.Data.State == ApplicationInstance.StateTypes.CONNECTED).Select(i => i.Data.UserSid).ToList(),
                         ActiveUserSids = s.Instances.Where(i => i.Data.State == ApplicationInstance.StateTypes.ACTIVE).Select(i => i.Data.UserSid).ToList(),
                         ApplicationNames = s.Instances.Select(i => i.Application.Name).ToList()
                     }));

            sessions.Enrich
            (
                source.Sessions,
                s => s.SessionKey,
                (s, i) =>
                {
                    // Each CONNECTED or ACTIVE instance adds its own SID, so the same SID can
                    // appear more than once in either list.
                    i.Usage = new CalculatedData();
                    i.Usage.ConnectedUserSids = s.ConnectedUserSids;
                    i.Usage.ActiveUserSids = s.ActiveUserSids;
                    i.Usage.ApplicationNames = s.ApplicationNames;
                }
            );

        }

        private static void EnrichMachineStatistics(MonitorSnapshot source)
        {
            Dictionary<long, ApplicationInstance>.ValueCollection data = source.AppInstances.Values;

            // Open instances (no EndDate) are grouped by MachineId, and a null id falls into the
            // empty-string group. UserSids keeps one entry per instance, so a user with two
            // instances on a machine appears twice.
            var machines =
                (from i in data
                 where i.Data.EndDate == null
                 group i by i.Data.MachineId ?? string.Empty into g
                 select
                     (new
                     {
                         MachineId = g.Key,
                         TotalInstances = g.Count(),
                         ShadowInstances = g.Count(i => i.Data.InstanceType == ApplicationInstance.InstanceData.InstanceTypes.SHADOW),
                         UserSids = g.Select(i => i.Data.UserSid).ToList()
                     }));

            machines.Enrich
            (
                source.Machines,
                m => m.MachineId,
                (m, s) =>
                {
                    // Usage is replaced, not merged, on each matched machine, so earlier values on
                    // it are lost.
                    s.Usage = new CalculatedData();
                    s.Usage.TotalInstances = m.TotalInstances;
                    s.Usage.ShadowInstances = m.ShadowInstances;
                    s.Usage.UserSids = m.UserSids;
                }
            );
        }
    }
}
