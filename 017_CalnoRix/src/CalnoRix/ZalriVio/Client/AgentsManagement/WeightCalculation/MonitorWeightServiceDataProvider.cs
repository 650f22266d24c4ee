/*
 * Keeps the running weight totals used to judge load. It holds a table of per-agent trackers
 * guarded by one lock, a machine-wide point total fed by process and session changes, and a
 * separate extension total built from per-connection snapshots. Agents must be added through
 * AddAgent before Increment or Decrement have any effect, because calls for unknown agents return
 * early. Both totals are changed with Interlocked operations outside the lock, so a reader may
 * briefly see a tracker updated before the matching total. UpdateAll lets a caller run each
 * tracker's periodic Process step under the same lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.ConfigurationChanges;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.Data;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.InformationSources;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation
{
    public class MonitorWeightServiceDataProvider : IMonitorWeightServiceDataProvider, IMonitorWeightServiceBase
    {
        private static readonly log4net.ILog s_logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType?.Name);

        public int CurrentWeightFromMachineCount => m_CurrentWeightMachineCount;
        public int CurrentWeightPointsFromExtensions => m_CurrentWeightExtensionsCount;

        public bool IsDefensiveMode { get; private set; }

        /// <summary>
        /// Scale between a fractional extension weight and whole points;
        /// UpdateAgentExtensionSnapShot shows the conversion.
        /// </summary>
        private const int c_processesDivider = 80;

        private readonly IWeightRegulatorConfigProvider c_dataProvider;
        private readonly ISignificantMarginIndicator c_significantDataIndicator;
        private readonly IConfigurationChangeManager c_configurationChangeManager;

        private readonly object m_syncToken = new object();
        /// <summary>
        /// Keyed by agent ID. Every read and write takes m_syncToken because Dictionary is not
        /// thread-safe.
        /// </summary>
        private readonly Dictionary<string, IAgentWeightTracker> m_agentsWeightTrackers;
        /// <summary>
        /// Maps a connection ID to the points that connection added to
        /// m_CurrentWeightExtensionsCount, so a disconnect subtracts exactly that amount.
        /// </summary>
        private readonly ConcurrentDictionary<string, int> m_extensionSnapShots;

        /// <summary>
        /// Only these two table names change any weight; Increment and Decrement ignore every other
        /// name.
        /// </summary>
        private readonly HashSet<string> m_validTables = new HashSet<string>
        {
            "Processes",
            "Sessions"
        };

        private int m_CurrentWeightMachineCount;
        private int m_CurrentWeightExtensionsCount;

        public MonitorWeightServiceDataProvider(IWeightRegulatorConfigProvider dataProvider, ISignificantMarginIndicator significantDataIndicator, IConfigurationChangeManager configurationChangeManager)
        {
            s_logger.Info("class=MonitorWeightServiceDataProvider function=Ctor");
            c_dataProvider = dataProvider;
            c_significantDataIndicator = significantDataIndicator;
            c_configurationChangeManager = configurationChangeManager;

            m_agentsWeightTrackers = new Dictionary<string, IAgentWeightTracker>();
            m_extensionSnapShots = new ConcurrentDictionary<string, int>();

            IsDefensiveMode = false;
        }

        public int AgentsConnected
        {
            get
            {
                lock(m_syncToken)
                {
                    return m_agentsWeightTrackers.Count;
                }
            }
        }
        public int ExtensionsConnected => m_extensionSnapShots.Count;

        /// <summary>
        /// Returns 0 for an agent that was never added or has already been removed.
        /// </summary>
        public int GetPointsByAgent(string agentId)
        {
            lock(m_syncToken)
            {
                if(!m_agentsWeightTrackers.TryGetValue(agentId, out IAgentWeightTracker c))
                    return 0;
                return c.CurrentWeightCount;
            }
        }

        public void Increment(string agentId, string table)
        {
            if(!m_validTables.Contains(table))
                return;

            // A process change moves the agent's own count and the machine total by one point
            // each. If the agent is unknown, the return inside the lock leaves the method, so the
            // total is left alone too.
            if(table == "Processes")
            {
                lock(m_syncToken)
                {
                    if(!m_agentsWeightTrackers.TryGetValue(agentId, out IAgentWeightTracker agent))
                        return;
                    agent.Increment();
                }
                System.Threading.Interlocked.Increment(ref m_CurrentWeightMachineCount);
            }
            if(table == "Sessions")
            {
                int increment = 0;
                lock(m_syncToken)
                {
                    if(!m_agentsWeightTrackers.TryGetValue(agentId, out IAgentWeightTracker agent))
                        return;
                    increment = agent.IncrementSession();
                }
                // The tracker returns a session figure, and the machine total gains 20 points only
                // when that figure is above 3. A result of 4 adds 20; a result of 3 adds nothing.
                if(increment > 3)
                    System.Threading.Interlocked.Add(ref m_CurrentWeightMachineCount, 20);
            }
        }

        public void Decrement(string agentId, string table)
        {
            if(!m_validTables.Contains(table))
                return;

            if(table == "Processes")
            {
                lock(m_syncToken)
                {
                    if(!m_agentsWeightTrackers.TryGetValue(agentId, out IAgentWeightTracker agent))
                        return;
                    agent.Decrement();
                }
                System.Threading.Interlocked.Decrement(ref m_CurrentWeightMachineCount);
            }
            if(table == "Sessions")
            {
                int increment = 0;
                lock(m_syncToken)
                {
                    if(!m_agentsWeightTrackers.TryGetValue(agentId, out IAgentWeightTracker agent))
                        return;
                    increment = agent.DecrementSession();
                }
                // Removes 20 points when the tracker's result is 3 or more; the increment path
                // requires more than 3.
                if(increment >= 3)
                {
                    System.Threading.Interlocked.Add(ref m_CurrentWeightMachineCount, -20);
                }
            }
        }

        public void UpdateAgentExtensionSnapShot(IExtensionConnectionRecord connection, double weight)
        {
            // Example: a weight of 0.5 gives ceil(40) = 40 points, and a weight of 0.01 gives
            // ceil(0.8) = 1, so any positive weight counts at least one point.
            int amount = (int) Math.Ceiling(weight * c_processesDivider);

            // A second snapshot for a connection already recorded is ignored and the first amount
            // is kept, so that connection is not counted twice in the total.
            if(!m_extensionSnapShots.TryAdd(connection.ID, amount))
                return;

            s_logger.Debug($"class=MonitorWeightServiceDataProvider function=UpdateAgentExtensionSnapShot connection={connection.ID} process_count={m_extensionSnapShots[connection.ID]}");

            _ = System.Threading.Interlocked.Add(ref m_CurrentWeightExtensionsCount, m_extensionSnapShots[connection.ID]);
        }
        public void UpdateAgentExtensionDisconnect(IExtensionConnectionRecord connection)
        {
            // Unknown or already-removed IDs do nothing. Otherwise the stored amount is
            // subtracted, which undoes the addition made at snapshot time.
            if(m_extensionSnapShots.TryRemove(connection.ID, out int previousPointsAmount))
            {
                s_logger.Debug($"class=MonitorWeightServiceDataProvider function=UpdateAgentExtensionDisconnect connection={connection.ID} process_count={previousPointsAmount}");

                _ = System.Threading.Interlocked.Add(ref m_CurrentWeightExtensionsCount, -1 * previousPointsAmount);
            }
        }

        public bool AddAgent(paMachineRecord record)
        {
            lock(m_syncToken)
            {
                // An agent that is already present keeps its existing tracker and counts, and the
                // call still reports true.
                if(m_agentsWeightTrackers.ContainsKey(record.ID))
                    return true;

                var agentWeightTracker = new AgentWeightTracker(record, c_significantDataIndicator, c_configurationChangeManager);
                // Init runs while the lock is held and before the tracker is put into the table,
                // so no other call can see a tracker that has not been initialised.
                agentWeightTracker.Init();

                m_agentsWeightTrackers.Add(record.ID, agentWeightTracker);
            }
            s_logger.Debug("class=MonitorWeightServiceDataProvider function=AddAgent agent_id=" + record.ID);
            return true;
        }

        public void RemoveAgent(string agentId)
        {
            lock(m_syncToken)
            {
                if(!m_agentsWeightTrackers.TryGetValue(agentId, out IAgentWeightTracker tracker))
                    return;

                // The agent's accumulated points leave the machine total together with its
                // tracker, so a removed agent no longer counts toward the total.
                _ = System.Threading.Interlocked.Add(ref m_CurrentWeightMachineCount, -1 * tracker.CurrentWeightCount);
                m_agentsWeightTrackers.Remove(agentId);
            }
            s_logger.Debug("class=MonitorWeightServiceDataProvider function=RemoveAgent agent_id=" + agentId);
        }

        public void UpdateAll()
        {
            lock(m_syncToken)
            {
                s_logger.Debug($"class=MonitorWeightServiceDataProvider function=UpdateAll agent_count={m_agentsWeightTrackers.Count}");
                // Each tracker's Process runs under the lock, so Increment, Decrement, AddAgent
                // and RemoveAgent wait until every tracker has been processed.
                _ = m_agentsWeightTrackers.ForEach(a => a.Value.Process());
            }
        }

        public IConfigurationChangeManager GetConfigurationChangeManager()
        {
            return c_configurationChangeManager;
        }
    }
}
