/*
 * Counts recent connection failures per delivery group by looking up each failed machine and
 * grouping on its desktop group ID.
 */
using Cloud.Obrotro.Monitor.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObviNex.API.Extensions
{
    public static class AggregationHelper
    {
        /// <summary>
        /// The unassigned ID is parsed as a Guid only for machines with no group, so an invalid
        /// string throws only then.
        /// </summary>
        public static Dictionary<string, int> GroupConnectionFailuresByDeliveryGroup(
            IEnumerable<Cloud.Obrotro.Monitor.Model.ConnectionFailureLog> connectionFailureLogs,
            Dictionary<string, Machine> machines,
            DateTime threshold,
            string unassignedMachinesDeliveryGroupId
        )
        {
            // Failures at exactly the threshold are excluded, and logs with a null or unknown
            // machine ID are dropped.
            return connectionFailureLogs
                .Where(logItem => logItem.FailureDate > threshold)
                .Select(cfLogItem => machines.TryGetValue(cfLogItem.MachineId ?? String.Empty, out var machine) ? machine : null)
            .Where(machine => machine != null)
            .GroupBy(item => ($"{item.DesktopGroupId ?? new Guid(unassignedMachinesDeliveryGroupId)}"))
            .ToDictionary(group => group.Key, group => group.Count());
        }
    }
}
