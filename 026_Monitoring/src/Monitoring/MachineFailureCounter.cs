/*
 * Counts recent connection failures per desktop group. Logs newer than the cutoff are resolved to
 * machines through the supplied map, and logs with no matching machine are dropped. The remaining
 * machines are grouped by the key that GetSafeDesktopGroupId returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cloud.Obrotro.Monitor.Model;
using Cloud.Obrotro.Monitor.Types;
using ObviNex.API;
using ObviNex.API.Extensions;

namespace Monitoring
{
    internal static class MachineFailureCounter
    {
        public static Dictionary<string, int> CountFailuresByDesktopGroup(IEnumerable<ConnectionFailureLog> connectionFailureLogs, Dictionary<string, Machine> machines, DateTime cutoffDate, string desktopGroupId)
        {
            // A log dated exactly at cutoffDate is excluded because the comparison is strict.
            // Groups with no failures get no entry at all.
            Dictionary<string, int> desktopGroupsFails = (from c in connectionFailureLogs
                                                          where c.FailureDate > cutoffDate
                                                          select FindMachine(machines, c.MachineId)).Where(c => c != null)
                                                          .GroupBy(x => x.GetSafeDesktopGroupId(desktopGroupId))
                                                          .ToDictionary(x => x.Key, x => x.Count());

            return desktopGroupsFails;
        }

        private static Machine FindMachine(Dictionary<string, Machine> machines, string machineId)
        {
            Machine machine;
            // A null ID is looked up as an empty string, since TryGetValue throws on a null key. A
            // missing key returns null, which the caller filters out.
            return machines.TryGetValue(machineId ?? string.Empty, out machine) ? machine : null;
        }
    }
}
