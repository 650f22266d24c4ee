/*
 * Fills derived counters on Horizon view data after it has been read. It tallies the enabled
 * pools, and the local pod's farms, that have machines available onto the local pod. It then rolls
 * session data up per application: for each session that lists applications in use, a record per
 * application id collects connected and disconnected counts, users, session ids and machines, with
 * machine ids decoded from the session's server id. Those records are copied onto the applications
 * matched by the id HorizonUtils derives from each application's own id. Each application also
 * gets published-on, available-on and percentage figures from its farm or pool.
 */
using ZalriVio.Horizon.API;
using HorizonCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using log4net;


namespace HorizonRestProvider
{
    public class HorizonRestLogic
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public HorizonRestLogic()
        {
        }

        /// <summary>
        /// The pod pass writes only to the local pod and the application pass only to applications,
        /// so neither reads what the other writes.
        /// </summary>
        public void SetAdditionalDataRest(RestViewData data)
        {
            AggregatePoolDataToPodRest(data);
            SetAggregatedData(data);
        }

        private void AggregatePoolDataToPodRest(RestViewData data)
        {
            // Only the local pod gets the counts (farms carry its name), and nothing is counted
            // when there is none.
            var pod = data.Pods?.Values?.FirstOrDefault(p => p.IsLocalPod);

            if (pod == null)
            {
                return;
            }

            // Pools are counted regardless of pod. The counters are incremented rather than
            // assigned, so they add to whatever values the pod already holds.
            foreach (var desktopPool in data.Pools.Values)
            {
                if (desktopPool.Enabled && desktopPool.AvailableMachines > 0)
                {
                    pod.AvailableDesktopPools++;
                }
            }

            foreach (var farm in data.Farms.Values)
            {
                if (farm.PodName == pod.DisplayName && farm.Enabled && farm.AvailableMachines > 0)
                {
                    pod.AvailableFarms++;
                }
            }
        }

        private void SetAggregatedData(RestViewData data)
        {
            var appIdToAggregatedData = new Dictionary<string, ApplicationAggregatedData>();

            // Each non-empty application id in a session contributes one entry, so a session using
            // two applications counts once under each of them.
            foreach (Session session in data.Sessions.Values)
            {
                if (session.ApplicationsInUseGuidsList == null)
                {
                    continue;
                }

                string state = session.State;
                // Decoded once per session, since every application listed in the session shares
                // this server id. If decoding fails, the raw server id is used instead.
                string desktopId = GetRdsComputerIdFromRdsServerId(session.RdsServerId);

                foreach (var appId in session.ApplicationsInUseGuidsList)
                {
                    if (String.IsNullOrEmpty(appId))
                    {
                        continue;
                    }
                    // Any other state, including null, adds 0 to both counters but still counts
                    // toward UsersTotal below.
                    int connected = String.Equals(state, "Connected", StringComparison.InvariantCultureIgnoreCase) ? 1 : 0;
                    int disconnected = String.Equals(state, "Disconnected", StringComparison.InvariantCultureIgnoreCase) ? 1 : 0;

                    if (appIdToAggregatedData.ContainsKey(appId))
                    {
                        var activeDataRec = appIdToAggregatedData[appId];
                        activeDataRec.SessionActive += connected;
                        activeDataRec.SessionDisconnected += disconnected;
                        activeDataRec.UsersTotal += 1;
                        activeDataRec.CountOnRunningMachines(desktopId);
                        activeDataRec.SessionKeys.Add(session.Id);
                    }
                    else
                    {
                        // A new record starts from this session's flags and a count of 1, matching
                        // the UsersTotal increment in the branch above.
                        var appData = new ApplicationAggregatedData(connected, disconnected, 1);
                        appData.CountOnRunningMachines(desktopId);
                        appIdToAggregatedData.Add(appId, appData);
                        appData.SessionKeys.Add(session.Id);
                    }
                }
            }

            foreach (Application application in data.Applications.Values)
            {
                var id = application.InterId;
                // Session records are keyed by the value returned here, not by InterId itself. A
                // null result means the application gets no session figures.
                var guid = HorizonUtils.GetGuidFromId(application.InterId);

                if (guid != null && appIdToAggregatedData.TryGetValue(guid, out var activeDataRec))
                {
                    application.SessionActive = activeDataRec.SessionActive;
                    application.SessionDisconnected = activeDataRec.SessionDisconnected;
                    application.SessionTotal = activeDataRec.SessionTotal;
                    application.UsersTotal = activeDataRec.UsersTotal;
                    application.AmountOfMachinesApplicationRunningOn = activeDataRec.AmountOfMachinesApplicationRunningOn;
                    // Machine ids and session ids are flattened into comma-separated strings, e.g.
                    // sessions s1 and s2 give "s1,s2".
                    application.MachineIdsApplicationRunningOn = string.Join(",", activeDataRec.RunningOnMachinesIds.ToArray());
                    application.SessionKeys = string.Join(",", activeDataRec.SessionKeys.ToArray());
                }
                else if (guid == null)
                {
                    log.Debug("In SetAggregatedData cuGuid is null");
                }
                else
                {
                    log.DebugFormat("In SetAggregatedData appId {0} cuGuid {1} was NOT found", id, guid);
                }

                // Now set the numbers for Published on and Available on.
                var farmId = application.FarmId;

                // Applications with a farm id take their counts from the farm and the RDS
                // computers; all others are handled as pool applications.
                if (!string.IsNullOrEmpty(farmId))
                {
                    if (data.Farms.TryGetValue(farmId, out var farm))
                    {
                        log.DebugFormat("In SetAggregatedData appId {0} farmId {1} found farm, farm.RDSServerCount {2}", id, farmId, farm.RDSServerCount);
                        application.PublishedOnCount = farm.RDSServerCount;
                    }

                    // RDS computer entries are re-wrapped as KeyValuePair<string, Computer> so the
                    // same counting method serves both paths. Passing false selects matching by
                    // FarmId and State. If the farm is not found, PublishedOnCount keeps its
                    // previous value.
                    application.AvailableOnCount = GetComputersPublishedOnByApp(data.RDSComputers.Select(kvp => new KeyValuePair<string, Computer>(kvp.Key, kvp.Value)), farmId, id, false);
                }
                else
                {
                    // If the pool is not found, PublishedOnCount keeps its previous value. Passing
                    // true selects matching by PoolId and BasicState.
                    var poolId = application.PoolId;

                    if (data.Pools.TryGetValue(poolId, out var pool))
                    {
                        application.PublishedOnCount = pool.NumMachines;
                    }

                    application.AvailableOnCount = GetComputersPublishedOnByApp(data.Computers, poolId, id, true);
                }

                if (application.PublishedOnCount != 0)
                {
                    // Percentage of published machines that are available, e.g. 3 available of 4
                    // published gives 75. A zero PublishedOnCount skips this step, so Availability
                    // keeps its previous value.
                    application.Availability = (float)(application.AvailableOnCount * 100.0 / application.PublishedOnCount);
                }
            }

            appIdToAggregatedData.Clear();
        }

        /// <summary>
        /// Counts computers tied to the given pool or farm that are in the "Available" state
        /// (case-insensitive) and whose MissingApplicationIds do not list appId. The flag only
        /// picks which id and state fields are compared. The id match itself is ordinal and
        /// case-sensitive.
        /// </summary>
        private int GetComputersPublishedOnByApp(IEnumerable<KeyValuePair<string, Computer>> computers, string poolOrFarmId, string appId, bool checkAvailability)
        {
            IEnumerable<KeyValuePair<string, Computer>> computersInThisStateIEQ;

            if (checkAvailability)
            {
                var withThisPoolId = computers.Where(kvp => string.Equals(kvp.Value.PoolId, poolOrFarmId));

                computersInThisStateIEQ = withThisPoolId.Where(kvp => string.Equals(kvp.Value.BasicState, "Available", StringComparison.InvariantCultureIgnoreCase));
            }
            else
            {
                var withThisFarmId = computers.Where(kvp => string.Equals(kvp.Value.FarmId, poolOrFarmId));

                computersInThisStateIEQ = withThisFarmId.Where(kvp => string.Equals(kvp.Value.State, "Available", StringComparison.InvariantCultureIgnoreCase));
            }

            // The Where filters above are deferred and run only when this Count enumerates them.
            var availableComputers = computersInThisStateIEQ.Count(kvp => !CheckBlackList(appId, kvp.Value.MissingApplicationIds));

            return availableComputers;
        }

        /// <summary>
        /// Returns true when id appears as a whole entry in the semicolon-separated list, e.g.
        /// "a;b" contains "b" but not "a;b". A null or empty list yields false.
        /// </summary>
        private bool CheckBlackList(string id, string blackListIds)
        {
            bool result = false;

            if (!string.IsNullOrEmpty(blackListIds))
            {
                var addedInIds = blackListIds.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                result = addedInIds.Contains(id);
            }

            return result;
        }

        /// <summary>
        /// Decode Base64 string
        /// </summary>
        /// <param name="id">RDSComputerID value</param>
        /// <returns></returns>
        private static string GetRdsComputerIdFromRdsServerId(string id)
        {
            // Only the text after the last '/' is decoded, e.g. "x/y/Z" decodes "Z". Null or empty
            // input is returned unchanged. Any decoding failure is logged and the input is
            // returned unchanged.
            string retVal = id;

            try
            {
                if (!String.IsNullOrEmpty(id))
                {
                    retVal = Base64Decode(id.Split('/').Last());
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed during decrypting machine Id: " + id, ex);
            }

            return retVal;
        }

        private static string Base64Decode(string base64EncodedData)
        {
            // Add padding if missing and process the string
            base64EncodedData = base64EncodedData.Replace(" ", "+");
            // Pads to a multiple of four, e.g. a 10-character string gets two '='. Spaces are
            // turned into '+' first, since Base64 text never holds spaces.
            var nOfPadding = base64EncodedData.Length % 4;

            if (nOfPadding > 0)
                base64EncodedData += new string('=', 4 - nOfPadding);

            var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);

            // The decoded bytes become text through the platform's default encoding.
            return System.Text.Encoding.Default.GetString(base64EncodedBytes);
        }
    }
}
