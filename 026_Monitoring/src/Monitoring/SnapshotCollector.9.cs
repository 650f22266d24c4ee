/*
 * Builds per-user, per-application and per-session rollups from groups of ApplicationInstance
 * records. BuildUserDescriptor, SummarizeApplication and BuildSessionGroup each take one
 * string-keyed group. They project the group's instances through the small selector methods of
 * this class. Each selector is wrapped in a delegate field that is created on first use and then
 * reused across calls. BuildSessionDetails takes the SessionSummary that BuildSessionGroup
 * returns. CopySummaryToApplication and CopyApplicationsToSession then write a finished rollup
 * onto an Application or a Session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObviNex.API;
using Cloud.Obrotro.Monitor.Model;
using UserDescriptor = ObviNex.API.Model.UserDescriptor;

namespace Monitoring
{
    internal partial class SnapshotCollector
    {
        private sealed partial class DelegateCache
        {
            internal UserDescriptor BuildUserDescriptor(IGrouping<string, ApplicationInstance> group)
            {
                // The UPN is taken from the first instance of the group only; the User values of
                // the other instances are not compared.
                User user = group.First().User;
                UserDescriptor descriptor = new UserDescriptor() { Sid = group.Key, Upn = user.Upn };
                // Each "field ?? (field = ...)" expression creates the delegate on the first call
                // and stores it, so later calls reuse the same delegate. Session keys are turned
                // into strings before Distinct, so duplicates are compared as strings.
                descriptor.SessionsKeys = group
                    .Select(ApplicationInstanceMachineName ?? (ApplicationInstanceMachineName = Instance.SessionKeyText))
                    .Distinct()
                    .ToList();
                // Null and empty machine IDs are dropped before de-duplication, so an instance
                // without a machine adds nothing to this list.
                descriptor.ComputersIds = group
                    .Select(ApplicationInstanceAppName ?? (ApplicationInstanceAppName = Instance.MachineIdOf))
                    .Where(NonEmptyComputerIdFilter ?? (NonEmptyComputerIdFilter = Instance.IsNotEmpty))
                    .Distinct()
                    .ToList();
                // The Where runs before the Select so that ApplicationNameOf is only called on
                // instances whose Application is non-null.
                descriptor.NamesOfAppInUse = group
                    .Where(ApplicationInstanceIsVisible ?? (ApplicationInstanceIsVisible = Instance.HasApplication))
                    .Select(ApplicationInstanceSessionKey ?? (ApplicationInstanceSessionKey = Instance.ApplicationNameOf))
                    .Distinct()
                    .ToList();
                return descriptor;
            }

            internal string SessionKeyText(ApplicationInstance instance)
            {
                return instance.SessionKey.ToString();
            }

            internal string MachineIdOf(ApplicationInstance instance)
            {
                return instance.MachineId;
            }

            internal bool IsNotEmpty(string value)
            {
                return !string.IsNullOrEmpty(value);
            }

            internal bool HasApplication(ApplicationInstance instance)
            {
                return instance.Application != null;
            }

            internal string ApplicationNameOf(ApplicationInstance instance)
            {
                return instance.Application.Name;
            }

            internal string SidOf(UserDescriptor descriptor)
            {
                return descriptor.Sid;
            }

            /// <summary>
            /// An instance counts as active for as long as it has no end date.
            /// </summary>
            internal bool IsActive(ApplicationInstance instance)
            {
                return !instance.EndDate.HasValue;
            }

            internal string ApplicationIdText(ApplicationInstance instance)
            {
                // Yields an empty string rather than null when no application ID is set.
                return instance.ApplicationId?.ToString() ?? string.Empty;
            }

            internal SessionStatistics<string, int, int, int, int, int, int, double?, List<string>, List<string>> SummarizeApplication(IGrouping<string, ApplicationInstance> group)
            {
                // Buckets the instances by ConnectionState and maps each state value to its
                // instance count. For example, states 5, 5 and 2 give {5: 2, 2: 1}.
                Dictionary<int, int> countsByState = group
                    .GroupBy(ApplicationInstanceCountSelector ?? (ApplicationInstanceCountSelector = Instance.ConnectionStateOf))
                    .ToDictionary(
                        ApplicationInstanceGroupCountSelector ?? (ApplicationInstanceGroupCountSelector = Instance.GroupKeyOf),
                        ApplicationInstanceGroupTotalSelector ?? (ApplicationInstanceGroupTotalSelector = Instance.GroupCountOf));
                List<string> sessionIds = group
                    .Select(ApplicationInstanceProcessName ?? (ApplicationInstanceProcessName = Instance.SessionKeyString))
                    .Distinct()
                    .ToList();
                List<string> computerIds = group
                    .Select(ApplicationInstanceFileName ?? (ApplicationInstanceFileName = Instance.MachineIdText))
                    .Where(NonEmptyMachineIdFilter ?? (NonEmptyMachineIdFilter = Instance.IsMachineIdSet))
                    .Distinct()
                    .ToList();
                // Counts distinct non-empty user identifiers. Instances without an identifier are
                // ignored rather than counted as one extra user.
                int userCount = group
                    .Select(ApplicationInstanceHostName ?? (ApplicationInstanceHostName = Instance.UserIdentifierOf))
                    .Where(NonEmptyUserIdentifierFilter ?? (NonEmptyUserIdentifierFilter = Instance.IsUserIdentifierSet))
                    .Distinct()
                    .Count();
                // The nullable Average skips nulls. For example, durations 10, null and 20 give
                // 15. A group in which no instance has a duration gives null rather than 0.
                double? avgLogonDuration = group
                    .Select(ApplicationInstanceSlotSelector ?? (ApplicationInstanceSlotSelector = Instance.LogOnDurationOf))
                    .Average();
                // Lookup returns 0 for a state that never occurs in the group, so a missing state
                // becomes a zero count. group.Count() is the raw number of instances, whereas the
                // session and computer counts come from the de-duplicated lists.
                return new SessionStatistics<string, int, int, int, int, int, int, double?, List<string>, List<string>>(
                    group.Key,
                    countsByState.Lookup(5),
                    countsByState.Lookup(2),
                    sessionIds.Count,
                    computerIds.Count,
                    group.Count(),
                    userCount,
                    avgLogonDuration,
                    sessionIds,
                    computerIds);
            }

            internal int ConnectionStateOf(ApplicationInstance instance)
            {
                return instance.ConnectionState;
            }

            internal int GroupKeyOf(IGrouping<int, ApplicationInstance> group)
            {
                return group.Key;
            }

            internal int GroupCountOf(IGrouping<int, ApplicationInstance> group)
            {
                return group.Count();
            }

            internal string SessionKeyString(ApplicationInstance instance)
            {
                return instance.SessionKey.ToString();
            }

            internal string MachineIdText(ApplicationInstance instance)
            {
                return instance.MachineId;
            }

            internal bool IsMachineIdSet(string machineId)
            {
                return !string.IsNullOrEmpty(machineId);
            }

            internal string UserIdentifierOf(ApplicationInstance instance)
            {
                return instance.UserIdentifier;
            }

            internal bool IsUserIdentifierSet(string userIdentifier)
            {
                return !string.IsNullOrEmpty(userIdentifier);
            }

            internal int? LogOnDurationOf(ApplicationInstance instance)
            {
                Session session = instance.Session;
                // An instance without a session yields null, which the average in
                // SummarizeApplication then leaves out.
                if (session == null)
                {
                    return null;
                }
                return session.LogOnDuration;
            }

            internal string ApplicationIdOfSummary(SessionStatistics<string, int, int, int, int, int, int, double?, List<string>, List<string>> summary)
            {
                return summary.ApplicationId;
            }

            /// <summary>
            /// Overwrites the nine statistic properties of the application with the summary's
            /// values. Properties of the application that are not listed here are left as they
            /// were.
            /// </summary>
            internal void CopySummaryToApplication(SessionStatistics<string, int, int, int, int, int, int, double?, List<string>, List<string>> summary, Application application)
            {
                application.ActiveSessionsCount = summary.ActiveSessionsCount;
                application.DisconnectedSessionsCount = summary.DisconnectedSessionsCount;
                application.SessionCount = summary.SessionCount;
                application.RunningOnComputerCount = summary.ComputerCount;
                application.InstanceCount = summary.InstanceCount;
                application.UserCount = summary.UserCount;
                application.AvgLogonDuration = summary.AvgLogonDuration;
                application.SessionIds = summary.SessionIds;
                application.RunningOnComputerIds = summary.ComputerIds;
            }

            /// <summary>
            /// True only when both the application ID and the Application reference are set; an ID
            /// without a loaded Application gives false.
            /// </summary>
            internal bool HasLinkedApplication(ApplicationInstance instance)
            {
                if (instance.ApplicationId.HasValue)
                {
                    return instance.Application != null;
                }
                return false;
            }

            internal bool IsOpen(ApplicationInstance instance)
            {
                return !instance.EndDate.HasValue;
            }

            internal string SessionKeyValue(ApplicationInstance instance)
            {
                return instance.SessionKey.ToString();
            }

            internal SessionSummary<string, IOrderedEnumerable<ApplicationInstance>, int> BuildSessionGroup(IGrouping<string, ApplicationInstance> group)
            {
                string sessionKey = group.Key;
                // All instances with no application ID fall into one shared group under the null
                // key.
                IEnumerable<IGrouping<Guid?, ApplicationInstance>> byApplication = group
                    .GroupBy(ApplicationIdSelector2 ?? (ApplicationIdSelector2 = Instance.ApplicationIdOf));
                // Keeps one representative per application, the first instance in group order,
                // then sorts by application name with the default string comparer. The result is
                // lazy and runs again each time it is enumerated.
                IOrderedEnumerable<ApplicationInstance> distinctApplications = byApplication
                    .Select(ApplicationInstanceLatestSelector ?? (ApplicationInstanceLatestSelector = Instance.FirstInstanceOf))
                    .OrderBy(ApplicationInstanceLabel ?? (ApplicationInstanceLabel = Instance.ApplicationNameValue));
                // The third value is the number of instances in the session, not the number of
                // distinct applications.
                return new SessionSummary<string, IOrderedEnumerable<ApplicationInstance>, int>(sessionKey, distinctApplications, group.Count());
            }

            internal Guid? ApplicationIdOf(ApplicationInstance instance)
            {
                return instance.ApplicationId;
            }

            internal ApplicationInstance FirstInstanceOf(IGrouping<Guid?, ApplicationInstance> group)
            {
                return group.First();
            }

            internal string ApplicationNameValue(ApplicationInstance instance)
            {
                return instance.Application.Name;
            }

            internal SessionUsage<string, List<string>, List<string>, List<string>> BuildSessionDetails(SessionSummary<string, IOrderedEnumerable<ApplicationInstance>, int> summary)
            {
                string sessionKey = summary.SessionKey;
                // The three lists come from separate enumerations of the same ordered sequence
                // over the same group, so entry i of each list refers to the same application.
                List<string> applicationIds = summary.DistinctApplications
                    .Select(ApplicationIdStringSelector ?? (ApplicationIdStringSelector = Instance.ApplicationIdString))
                    .ToList();
                List<string> applicationNames = summary.DistinctApplications
                    .Select(ApplicationInstanceVersion ?? (ApplicationInstanceVersion = Instance.ApplicationNameText))
                    .ToList();
                List<string> applicationPaths = summary.DistinctApplications
                    .Select(ApplicationInstanceDescription ?? (ApplicationInstanceDescription = Instance.ApplicationPathOf))
                    .ToList();
                return new SessionUsage<string, List<string>, List<string>, List<string>>(sessionKey, applicationIds, applicationNames, applicationPaths);
            }

            internal string ApplicationIdString(ApplicationInstance instance)
            {
                // A null ApplicationId produces an empty string, because ToString on an empty
                // nullable returns an empty string.
                return instance.ApplicationId.ToString();
            }

            internal string ApplicationNameText(ApplicationInstance instance)
            {
                return instance.Application.Name;
            }

            internal string ApplicationPathOf(ApplicationInstance instance)
            {
                return instance.Application.Path;
            }

            internal string SessionKeyFrom(SessionUsage<string, List<string>, List<string>, List<string>> usage)
            {
                return usage.SessionKey;
            }

            /// <summary>
            /// Replaces the session's three application lists with those of the usage record. Any
            /// values the session held before are discarded.
            /// </summary>
            internal void CopyApplicationsToSession(SessionUsage<string, List<string>, List<string>, List<string>> usage, Session session)
            {
                session.ApplicationIds = usage.ApplicationIds;
                session.NamesOfAppInUse = usage.NamesOfAppInUse;
                session.PathsOfAppsInUse = usage.PathsOfAppsInUse;
            }

            internal bool IsStillOpen(ApplicationInstance instance)
            {
                return !instance.EndDate.HasValue;
            }

            internal string MachineIdOrEmpty(ApplicationInstance instance)
            {
                // Maps a missing machine ID to an empty string instead of null.
                return instance.MachineId ?? string.Empty;
            }
        }
    }
}
