/*
 * Assigns entities to one connection breakdown. Each entity is tested against the connections in
 * their listed order and is kept only if the current connection is the first one whose filters
 * accept its name. The ids of the kept entities, the filter subject and a collapse flag are passed
 * into a BreakdownScopeFilter. The filtering uses yield, so names are matched only when the ids
 * are enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using ObviNex.API.Settings;

namespace Monitoring
{
    internal class BreakdownFilterProvider : IBreakdownProvider
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("BreakdownFilterProvider");

        /// <inheritdoc />
        public BreakdownScopeFilter ComputeBreakdown(IEnumerable<NamedIdentity> source, BreakdownSettings breakdownSettings)
        {
            var filteredSource = FilterOutStaticallyAssigned(source, breakdownSettings);

            // Also decide if Unassigned shall be collapsed - typically nly use when a single connection has been selected
            bool shallCollapseUnassigned;

            // If any connection includes unassigned machines, the current connection's own flag
            // decides. Otherwise only the last listed connection collapses unassigned: with three
            // connections and none flagged, only the third one gets true.
            if (breakdownSettings.ConnectionBreakdowns.Any(connectionBreakdown => connectionBreakdown.IncludeUnassignedMachines))
            {
                shallCollapseUnassigned = breakdownSettings.CurrentConnectionBreakdown.IncludeUnassignedMachines;
            }
            else
            {
                shallCollapseUnassigned = breakdownSettings.CurrentConnectionBreakdown == breakdownSettings.ConnectionBreakdowns.Last();
            }

            return new BreakdownScopeFilter(
                breakdownSettings.FilterSubject,
                filteredSource.Select(entity => entity.Id),
                shallCollapseUnassigned);
        }

        /// <summary>
        /// Returns the entities that match the connection being processed and were not already
        /// matched by a preceding connection breakdown, using each connection's inclusion/exclusion filters.
        /// </summary>
        private static IEnumerable<NamedIdentity> FilterOutStaticallyAssigned(IEnumerable<NamedIdentity> source, BreakdownSettings breakdownSettings)
        {
            foreach (var entity in source)
            {
                foreach (var connection in breakdownSettings.ConnectionBreakdowns)
                {
                    // A null filter places no constraint. An entity is registered when its name
                    // does not match the exclusion filter and does match the inclusion filter.
                    var registered =
                        (connection.ExclusionFilter == null || !connection.ExclusionFilter.Matches(entity.Name))
                        && (connection.InclusionFilter == null || connection.InclusionFilter.Matches(entity.Name));

                    // Connections after the current one are never checked, because both branches
                    // end the search here.
                    if (connection == breakdownSettings.CurrentConnectionBreakdown)
                    {
                        if (registered)
                        {
                            log.Debug($"Entity ({entity.Id}, {entity.Name}) has matched current connection {connection.ConnectionId}");
                            yield return entity;
                        }
                        else
                        {
                            log.LogVerbose($"Entity ({entity.Id}, {entity.Name}) has not matched current connection {connection.ConnectionId}");
                        }
                        break;
                    }
                    
                    // An earlier connection already claims this entity, so it is dropped for the
                    // current connection.
                    if (registered)
                    {
                        log.LogVerbose($"Entity ({entity.Id}, {entity.Name}) has matched preceding connection {connection.ConnectionId}");
                        break;
                    }
                }
            }
        }
    }
}
