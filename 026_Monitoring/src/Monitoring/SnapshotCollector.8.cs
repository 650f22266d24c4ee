/*
 * Holds the small projection, predicate and assignment methods used to roll monitoring data up
 * onto delivery groups, applications and machines. The Build methods fold one LINQ grouping into a
 * count record: distinct application names per delivery group id, summed computer and available
 * counts per application id, machine pool totals, or desktop and active session counts. Each
 * Get…Key or Get…Id method returns the value a record or source item is matched on. Each Apply
 * method copies a record's fields onto its matched DeliveryGroup, Application or Machine. The
 * single-field getters and predicates repeat the lambdas used inside the builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObviNex.API.Model;
using ObviNex.Types;
using Cloud.Obrotro.Monitor.Model;

namespace Monitoring
{
	partial class SnapshotCollector
	{
		private sealed partial class DelegateCache
		{
			internal void CopyStatisticsToMachine(ConnectionGroup<string, ObviNex.API.Model.ConnectionStatistics> group, Cloud.Obrotro.Monitor.Model.Machine machine)
			{
				// Assigns the group's statistics object itself to the machine rather than copying
				// its values.
				machine.ConnectionStatistics = group.ConnectionStatistics;
			}
			internal string GetDeliveryGroupId(AppGroupRecord<string, Cloud.Obrotro.Monitor.Model.Application, string, ObviNex.API.Model.DeliveryGroup> record) => record.dgid;
			internal DeliveryGroupCount<string, int> BuildDistinctAppCount(IGrouping<string, AppGroupRecord<string, Cloud.Obrotro.Monitor.Model.Application, string, ObviNex.API.Model.DeliveryGroup>> group)
			{
				string e = group.Key;
				// Counts application names, not records, so duplicates collapse: records named A,
				// A and B under one delivery group id give 2.
				return new DeliveryGroupCount<string, int>(e, group.Select(record => record.app.Name).Distinct().Count());
			}
			internal string GetAppName(AppGroupRecord<string, Cloud.Obrotro.Monitor.Model.Application, string, ObviNex.API.Model.DeliveryGroup> record) => record.app.Name;
			internal string GetGroupDgId(DeliveryGroupCount<string, int> count) => count.DGId;
			internal void ApplyDistinctAppCount(DeliveryGroupCount<string, int> count, ObviNex.API.Model.DeliveryGroup deliveryGroup)
			{
				// Overwrites any earlier value on the delivery group with the distinct count built
				// above.
				deliveryGroup.DistinctCountPublishedApplications = count.DistinctApplicationCount;
			}
			internal string GetAppId(AppGroupRecord<string, Cloud.Obrotro.Monitor.Model.Application, string, ObviNex.API.Model.DeliveryGroup> record) => record.aid;
			internal AppPublishInfo<string, System.Nullable<int>, System.Nullable<int>, System.Collections.Generic.List<ObviNex.API.Model.DeliveryGroup>> BuildPublishSummary(IGrouping<string, AppGroupRecord<string, Cloud.Obrotro.Monitor.Model.Application, string, ObviNex.API.Model.DeliveryGroup>> group)
			{
				string e = group.Key;
				// Enumerable.Sum over nullable ints skips nulls and yields 0 when every value is
				// null: ComputerCounts 3, null (no delivery group) and 5 sum to 8. The list keeps
				// only non-null delivery groups, so an application with no groups gets an empty
				// list.
				return new AppPublishInfo<string, System.Nullable<int>, System.Nullable<int>, System.Collections.Generic.List<ObviNex.API.Model.DeliveryGroup>>(e, group.Sum(record => record.dg?.ComputerCount), group.Sum(record => (record.dg == null) ? default(System.Nullable<int>) : record.dg.AvaialableMachineCount), group.Select(record => record.dg).Where(deliveryGroup => deliveryGroup != null).ToList());
			}
			internal System.Nullable<int> GetComputerCount(AppGroupRecord<string, Cloud.Obrotro.Monitor.Model.Application, string, ObviNex.API.Model.DeliveryGroup> record) => record.dg?.ComputerCount;
			internal System.Nullable<int> GetAvailableMachineCount(AppGroupRecord<string, Cloud.Obrotro.Monitor.Model.Application, string, ObviNex.API.Model.DeliveryGroup> record)
			{
				// The explicit null test yields null instead of throwing when the record has no
				// delivery group, matching the null-conditional form used for ComputerCount.
				return (record.dg == null) ? default(System.Nullable<int>) : record.dg.AvaialableMachineCount;
			}
			internal ObviNex.API.Model.DeliveryGroup GetDeliveryGroup(AppGroupRecord<string, Cloud.Obrotro.Monitor.Model.Application, string, ObviNex.API.Model.DeliveryGroup> record) => record.dg;
			internal bool HasDeliveryGroup(ObviNex.API.Model.DeliveryGroup deliveryGroup) => deliveryGroup != null;
			internal string GetPublishedAppId(AppPublishInfo<string, System.Nullable<int>, System.Nullable<int>, System.Collections.Generic.List<ObviNex.API.Model.DeliveryGroup>> info) => info.AppId;
			internal void ApplyPublishSummary(AppPublishInfo<string, System.Nullable<int>, System.Nullable<int>, System.Collections.Generic.List<ObviNex.API.Model.DeliveryGroup>> info, Cloud.Obrotro.Monitor.Model.Application application)
			{
				// GetValueOrDefault turns a null sum into 0, so the application's counts are never
				// left null.
				application.PublishedOnComputerCount = info.PublishedOn.GetValueOrDefault();
				application.PublishedOnAvaiableComputerCount = info.PublishedOnAvaillable.GetValueOrDefault();
				// Replaces the application's delivery group list with the filtered list from
				// BuildPublishSummary.
				application.DeliveryGroups = info.DGs;
			}
			internal MachinePoolStatus<string, int, int, int, int, int, int, int> BuildMachineSummary(IGrouping<string, Cloud.Obrotro.Monitor.Model.Machine> group)
			{
				string e = group.Key;
				int v = group.Sum(machine => machine.AppInstanceCount);
				// A null NamesOfAppsInUse counts as an empty list, and names are made distinct
				// across the whole group: machines using {A, B} and {B} give 2 applications in
				// use. The final argument is every machine in the group, whatever its state.
				return new MachinePoolStatus<string, int, int, int, int, int, int, int>(e, v, group.SelectMany(machine => machine.NamesOfAppsInUse ?? new List<string>()).Distinct().Count(), group.Where(machine => machine.IsAvailable()).Count(), group.Where(machine => machine.IsNeverRegistered()).Count(), group.Where(machine => machine.IsPreparing).Count(), group.Where(machine => machine.FaultState != Desktop_MachineDetails_Fault_DesktopFault.NONE).Count(), group.Count());
			}
			internal int GetAppInstanceCount(Cloud.Obrotro.Monitor.Model.Machine machine) => machine.AppInstanceCount;
			/// <summary>
			/// Uses the same empty-list fallback as BuildMachineSummary, so callers of this getter
			/// see the same names the builder counted.
			/// </summary>
			internal IEnumerable<string> GetNamesOfAppsInUse(Cloud.Obrotro.Monitor.Model.Machine machine) => machine.NamesOfAppsInUse ?? new List<string>();
			internal bool IsMachineAvailable(Cloud.Obrotro.Monitor.Model.Machine machine) => machine.IsAvailable();
			internal bool IsMachineNeverRegistered(Cloud.Obrotro.Monitor.Model.Machine machine) => machine.IsNeverRegistered();
			internal bool IsMachinePreparing(Cloud.Obrotro.Monitor.Model.Machine machine) => machine.IsPreparing;
			internal bool IsMachineNotFaulted(Cloud.Obrotro.Monitor.Model.Machine machine) => machine.FaultState != Desktop_MachineDetails_Fault_DesktopFault.NONE;
			internal string GetMachineSummaryKey(MachinePoolStatus<string, int, int, int, int, int, int, int> status) => status.Key;
			internal void ApplyMachineSummary(MachinePoolStatus<string, int, int, int, int, int, int, int> status, ObviNex.API.Model.DeliveryGroup deliveryGroup)
			{
				// Every listed DeliveryGroup field is overwritten from the summary. ComputerCount
				// receives the total machine count, not only the available machines.
				deliveryGroup.ApplicationInstanceCount = status.InstanceCount;
				deliveryGroup.AvaialableMachineCount = status.AvailableMachines;
				deliveryGroup.DistinctCountApplicationInUse = status.ApplicationsInUse;
				deliveryGroup.ComputerCount = status.ComputersCount;
				deliveryGroup.PreparingDesktops = status.PreparingMachines;
				deliveryGroup.NeverRegisteredDesktops = status.NeverRegisteredMachines;
				deliveryGroup.DesktopsFaulted = status.FaultedMachines;
			}
			internal string GetFailedSessionKey(KeyValuePair<string, int> entry) => entry.Key;
			internal void ApplyFailedSessions(KeyValuePair<string, int> entry, ObviNex.API.Model.DeliveryGroup deliveryGroup)
			{
				// The failed session count replaces the delivery group's previous value rather
				// than adding to it.
				deliveryGroup.FailedSessions = entry.Value;
			}
			internal SessionCountGroup<string, int, int> BuildSessionSummary(IGrouping<string, Cloud.Obrotro.Monitor.Model.Session> group)
			{
				string e = group.Key;
				// The two counts are taken independently: of three sessions where two are desktop
				// sessions and one is active, DesktopSessions is 2 and Sessions is 1. Sessions
				// counts only active sessions, not all sessions in the group.
				return new SessionCountGroup<string, int, int>(e, group.Count(session => session.IsDesktopSession), group.Count(session => session.IsSessionActive));
			}
			internal bool IsDesktopSession(Cloud.Obrotro.Monitor.Model.Session session) => session.IsDesktopSession;
			internal bool IsActiveSession(Cloud.Obrotro.Monitor.Model.Session session) => session.IsSessionActive;
			internal string GetSessionSummaryKey(SessionCountGroup<string, int, int> counts) => counts.Key;
			internal void ApplySessionSummary(SessionCountGroup<string, int, int> counts, ObviNex.API.Model.DeliveryGroup deliveryGroup)
			{
				deliveryGroup.PublishedDesktopsInUse = counts.DesktopSessions;
				// UserSessions is set from the active-session count built above.
				deliveryGroup.UserSessions = counts.Sessions;
			}
			/// <summary>
			/// Pairs with a null delivery group id fail this test and can be dropped before
			/// grouping by GetConnectionGroupId.
			/// </summary>
			internal bool HasDeliveryGroupId(ConnectionDesktopGroup<Cloud.Obrotro.Monitor.Model.Connection, string> pair) => pair.DeliveryGroupId != null;
			internal string GetConnectionGroupId(ConnectionDesktopGroup<Cloud.Obrotro.Monitor.Model.Connection, string> pair) => pair.DeliveryGroupId;
			internal Cloud.Obrotro.Monitor.Model.Connection GetConnection(ConnectionDesktopGroup<Cloud.Obrotro.Monitor.Model.Connection, string> pair) => pair.Connection;
			internal string GetConnectionStatsKey(ConnectionGroup<string, ObviNex.API.Model.ConnectionStatistics> group) => group.Key;
			internal void ApplyConnectionStatistics(ConnectionGroup<string, ObviNex.API.Model.ConnectionStatistics> group, ObviNex.API.Model.DeliveryGroup deliveryGroup)
			{
				// Shares the same statistics object as CopyStatisticsToMachine, so a machine and a
				// delivery group with equal keys can end up pointing at one instance.
				deliveryGroup.ConnectionStatistics = group.ConnectionStatistics;
			}
			/// <summary>
			/// True for instances whose EndDate has no value.
			/// </summary>
			internal bool HasNoEndDate(Cloud.Obrotro.Monitor.Model.ApplicationInstance instance) => !instance.EndDate.HasValue;
			/// <summary>
			/// Both User and Session must be non-null, so an instance with only one of them fails
			/// this test.
			/// </summary>
			internal bool HasUserAndSession(Cloud.Obrotro.Monitor.Model.ApplicationInstance instance) => instance.User != null && instance.Session != null;
			internal string GetUserIdentifier(Cloud.Obrotro.Monitor.Model.ApplicationInstance instance) => instance.UserIdentifier;
		}
	}
}
