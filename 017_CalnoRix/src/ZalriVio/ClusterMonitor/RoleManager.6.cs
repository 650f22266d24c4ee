/*
 * Holds small helper objects nested in RoleManager that carry the values a predicate or callback
 * compares against, so that their instance methods can be passed as delegates over role, node and
 * record collections. The caller sets the public fields before a method is used, and none of these
 * classes checks its fields for null. Role records are read by wrapping a paRecord in a new
 * RoleDataAccessor. Site ids are compared case-insensitively, while node ids and keys are compared
 * exactly. Several helpers reach back into RoleManager through an Owner field to schedule
 * remediations, stop assigners, demote the local coordinator or process site mode switches.
 */
#pragma warning disable OPT1000
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using CalnoRix.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Configuration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Observables.DataStructure;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.RecordAttributes;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using System.Diagnostics.CodeAnalysis;
using ZalriVio.ClusterMonitor.Shared.ClusterMonitor.DTO.Responses.Abstractions;

namespace ZalriVio.ClusterMonitor
{
    public partial class RoleManager : ClusterComponent, IRoleManager, IClusterComponent, IDisposable, IClusterControllerComponent, IHealthCheckReporter, IRoleManagerTestService
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Shared instance whose StopRoleAssigner method backs the cached StopAssigner
            /// delegate.
            /// </summary>
            internal static readonly DelegateCache Instance = new DelegateCache();

            /// <summary>
            /// Stays null until CoordinatorStateScope.NotifyAssigners first needs it, then is
            /// reused so later calls build no new delegate.
            /// </summary>
            internal static Action<IRoleAssigner> StopAssigner;

            internal void StopRoleAssigner(IRoleAssigner assigner)
            {
                assigner.Stop();
            }

            internal NodeDataAccessor CreateNodeAccessor2(paRecord record)
            {
                return new NodeDataAccessor(record);
            }

            internal string GetNodeId(NodeDataAccessor node)
            {
                return node.Id;
            }
        }

        private sealed class SiteRoleFilter
        {
            public ClusterSiteModel Site;

            public eRole Role;

            internal bool IsSiteRoleAccepted(RoleDataAccessor roleData)
            {
                // Returns true only when the site id (ignoring case), the role and the Accepted
                // status all match. For example, a matching record whose status is not Accepted
                // gives false.
                if (roleData.SiteId.Equals(Site.SiteId, StringComparison.OrdinalIgnoreCase))
                {
                    if (roleData.Role == Role)
                    {
                        return roleData.Status == eRoleStatus.Accepted;
                    }
                }
                return false;
            }
        }

        private sealed class RoleNameFilter
        {
            public IEnumerable<string> RoleNames;

            internal bool HasMatchingRoleName(RoleDataAccessor roleData)
            {
                // Matches by substring on the role's enum name, so a listed name that is part of
                // several role names matches all of them. An empty RoleNames always gives false.
                return RoleNames.Any(roleData.Role.ToString().Contains);
            }
        }

        private sealed class AssignerTypeFilter
        {
            public Type AssignerType;

            internal bool IsAssignable(KeyValuePair<string, IRoleAssigner> entry)
            {
                // Null assigners give false instead of reaching GetType, which would throw on
                // null.
                if (entry.Value != null)
                {
                    // IsAssignableFrom accepts the exact type and also any subclass or implementer
                    // of AssignerType.
                    return AssignerType.IsAssignableFrom(entry.Value.GetType());
                }
                return false;
            }
        }

        private sealed class HealthReportFilter
        {
            public RoleHealthCheckSingleReport HealthReport;

            internal bool IsHealthReportMatch(RoleDataAccessor roleData)
            {
                // Applies the same test as SiteRoleFilter, but takes the role and site from the
                // health report instead of a site model.
                if (roleData.Role == HealthReport.Role)
                {
                    if (roleData.SiteId.Equals(HealthReport.SiteID, StringComparison.OrdinalIgnoreCase))
                    {
                        return roleData.Status == eRoleStatus.Accepted;
                    }
                }
                return false;
            }
        }

        private sealed class RoleFlagAccumulator
        {
            /// <summary>
            /// Starts at the enum's zero value and gathers roles by bitwise OR, so adding the same
            /// role twice leaves Flags unchanged.
            /// </summary>
            public eRole Flags;

            internal void AddFlag(eRole role)
            {
                Flags |= role;
            }
        }

        private sealed class KeyMatcher
        {
            public string Key;

            internal bool IsKeyMatch(KeyValuePair<string, int> entry)
            {
                // Ordinal, case-sensitive string equality on the key only; the int value is
                // ignored.
                return entry.Key == Key;
            }
        }

        private sealed class AssignRoleClosure
        {
            public eRole Role;

            internal bool IsRoleMatch(paRecord record)
            {
                // Wraps the raw record only to read its role, so a new accessor is built for every
                // record tested.
                return new RoleDataAccessor(record).Role == Role;
            }
        }

        private sealed class RecordRoleFilter
        {
            public eRole Role;

            internal bool MatchesRole(paRecord record)
            {
                // Applies the same role test as AssignRoleClosure.
                return new RoleDataAccessor(record).Role == Role;
            }
        }

        private sealed class FreeRoleClosure
        {
            public FreeRoleRequest Request;

            internal bool IsNodeGuidMatch(NodeDataAccessor node)
            {
                // Compares the node's record GUID in its default string form with the request's
                // NodeId. A NodeId written in another GUID format or letter case does not match
                // here.
                return node.RecordGuid.ToString() == Request.NodeId;
            }

            internal bool IsNodeIdMatch(RoleDataAccessor roleData)
            {
                // Exact string comparison, unlike the site id checks elsewhere, which ignore case.
                return roleData.NodeId == Request.NodeId;
            }

            internal bool IsRoleMatchRequest(RoleDataAccessor roleData)
            {
                return roleData.Role == Request.Role;
            }
        }

        private sealed class RecordEventLog
        {
            /// <summary>
            /// Each entry pairs a role record with true for an add event and false for a remove
            /// event, kept in the order the events arrive.
            /// </summary>
            public List<Tuple<RoleDataAccessor, bool>> Log;

            internal void LogAdded(AddRecordEventArgs args)
            {
                Log.Add(Tuple.Create(new RoleDataAccessor(args.Record), true));
            }

            internal void LogRemoved(RemoveRecordEventArgs args)
            {
                Log.Add(Tuple.Create(new RoleDataAccessor(args.Record), false));
            }
        }

        private sealed class DictionaryCopier
        {
            public Dictionary<string, int> Target;

            public RoleManager Owner;

            internal void CopyEntry(KeyValuePair<string, int> entry)
            {
                // Dictionary.Add throws if Target already holds the key, so copying into a
                // dictionary that already has entries can fail.
                Target.Add(entry.Key, entry.Value);
            }
        }

        private sealed class NodeRoleCheckContext
        {
            public string NodeId;

            /// <summary>
            /// Bitmask of role values, tested against each role cast to int.
            /// </summary>
            public int Mask;

            public List<RoleDataAccessor> Roles;

            public DictionaryCopier Copier;

            internal bool IsRecordGuidMatch(NodeDataAccessor node)
            {
                return node.RecordGuid.ToString() == NodeId;
            }

            internal bool IsNodeIdMatchRemediation(RoleDataAccessor roleData)
            {
                return roleData.NodeId == NodeId;
            }

            internal bool HasNoRoleInMask(RoleDataAccessor roleData)
            {
                // True when the role shares no bits with Mask. For example, Mask 6 and role value
                // 1 give 1 & 6 = 0, so the result is true.
                return ((int)roleData.Role & Mask) == 0;
            }

            internal bool CanRemediateRole(eRole role)
            {
                // Returns true only when the role is in Mask and Roles has no entry with that
                // role. For example, role 2 with Mask 6 and no role-2 entry in Roles gives true,
                // while role 1 gives false without searching.
                RoleEqualityMatcher matcher = new RoleEqualityMatcher();
                matcher.Role = role;
                if (((int)matcher.Role & Mask) != 0)
                {
                    return Roles.Find(matcher.IsRoleEqual) == null;
                }
                return false;
            }

            internal void RemediateRole(eRole role)
            {
                // Reaches RoleManager through Copier.Owner, so Copier must be set first. Schedules
                // deactivation of the role on NodeId, passing null as the last argument.
                Copier.Owner.ScheduleRemediation(NodeId, role, RemidiationOperation.Deactivate, null);
            }
        }

        private sealed class RoleEqualityMatcher
        {
            public eRole Role;

            internal bool IsRoleEqual(RoleDataAccessor roleData)
            {
                return roleData.Role == Role;
            }
        }

        private sealed class RemediationKeyCollector
        {
            public List<string> Keys;

            public RoleManager Owner;

            internal void CollectKey(KeyValuePair<string, RemediationElement> entry)
            {
                // Appends only the key; the entry's RemediationElement is discarded.
                Keys.Add(entry.Key);
            }

            internal void RemoveRemediation(string key)
            {
                // Removes the key from the owner's remediationDictionary directly, so Owner must
                // be set.
                Owner.remediationDictionary.Remove(key);
            }
        }

        private sealed class ActivationStatusMatcher
        {
            public RoleActivationStatus Status;

            internal bool IsActivationRoleMatch(paRecord record)
            {
                return new RoleDataAccessor(record).Role == Status.Role;
            }
        }

        private sealed class CoordinatorStateScope
        {
            public RoleManager Owner;

            public IIndependentSitesHelper Sites;

            internal void NotifyAssigners()
            {
                // Builds the stop delegate once and caches it in DelegateCache.StopAssigner for
                // later calls.
                Action<IRoleAssigner> stopAssigner = DelegateCache.StopAssigner;
                if (stopAssigner == null)
                {
                    stopAssigner = DelegateCache.Instance.StopRoleAssigner;
                    DelegateCache.StopAssigner = stopAssigner;
                }
                // Calls Stop on each value in the owner's roleAssigners, one after another.
                Owner.roleAssigners.Values.ForEach(stopAssigner);
            }

            /// <summary>
            /// The cast throws InvalidCastException if the owner's roleActivator does not implement
            /// ILocalRoleActivator. When it does, ActiveCoordinator is deactivated locally with the
            /// reason "demote".
            /// </summary>
            internal void DemoteLocalCoordinator()
            {
                ((ILocalRoleActivator)Owner.roleActivator).DeactivateLocalRole(eRole.ActiveCoordinator, "demote", null);
            }

            internal void OnGlobalSiteChanged(object sender, GlobalSiteChangedEventArgs args)
            {
                // Both site event handlers forward to the same mode-switch processing: true marks
                // a global site change, and false marks an independent-mode change.
                Owner.ProcessIndependentSiteModeSwitch(Sites, true);
            }

            internal void OnIndependentModeChanged(object sender, IsIndependentSiteModeChangedEventArgs args)
            {
                Owner.ProcessIndependentSiteModeSwitch(Sites, false);
            }
        }

        private sealed class SiteChangeHandlers
        {
            /// <summary>
            /// Holds the exact delegates that were subscribed, so UnsubscribeSiteEvents can detach
            /// them later.
            /// </summary>
            public EventHandler<GlobalSiteChangedEventArgs> GlobalSiteChangedHandler;

            public EventHandler<IsIndependentSiteModeChangedEventArgs> IndependentModeChangedHandler;

            public CoordinatorStateScope Parent;

            internal void UnsubscribeSiteEvents()
            {
                // Parent and Parent.Sites must be set before this runs.
                Parent.Sites.GlobalSiteChanged -= GlobalSiteChangedHandler;
                Parent.Sites.IsIndependentSiteModeChanging -= IndependentModeChangedHandler;
            }
        }

        private sealed class SchemaValidationScope
        {
            public HashSet<string> Ids;

            internal void TrackRecordId(paRecord record)
            {
                // Collects record IDs; IsUntrackedNode reads this set, so the tracking must finish
                // before those checks.
                Ids.Add(record.ID);
            }

            internal bool IsUntrackedNode(paRecord record)
            {
                // A role record counts as untracked when its NodeId is not among the collected
                // record IDs.
                return !Ids.Contains(new RoleDataAccessor(record).NodeId);
            }
        }

        private sealed class NodeTemplateChange
        {
            public NodeDataAccessor Node;

            public string SiteId;

            internal void NotifySiteChanged(IRoleAssigner assigner)
            {
                // Passes the node and its new SiteId to a single assigner.
                assigner.OnSiteChanged(Node, SiteId);
            }
        }

        private sealed class NodeActivationScope
        {
            public List<eRole> Roles;

            internal bool ContainsRole(eRole role)
            {
                // List.Contains scans linearly through Roles and uses the enum's equality.
                return Roles.Contains(role);
            }
        }

        private sealed class HealthReportForwarder
        {
            public HealthCheckStatusReport Sink;

            internal void ReportHealth(RoleHealthCheckSingleReport report)
            {
                // Both forwarding methods add the report to Sink in the same way.
                Sink.AddRoleReport(report);
            }

            internal void ReportSingleHealth(RoleHealthCheckSingleReport report)
            {
                Sink.AddRoleReport(report);
            }
        }

        /// <summary>
        /// Kinds of operation that ScheduleRemediation accepts; NodeRoleCheckContext uses
        /// Deactivate.
        /// </summary>
        public enum RemidiationOperation
        {
            Activate,
            Deactivate,
            Promote
        }
    }
}
#pragma warning restore OPT1000
