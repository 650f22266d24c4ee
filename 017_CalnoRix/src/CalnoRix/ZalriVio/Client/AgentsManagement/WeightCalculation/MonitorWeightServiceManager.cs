/*
 * Decides whether the client is overloaded (defensive mode) by comparing the data provider's
 * machine and extension point totals with a threshold fixed once in Init; all weight updates are
 * forwarded to that provider. Init must run before Invalidate, because it sets both the threshold
 * and the handler that Invalidate calls when defensive mode switches on. Start arms a five-minute
 * timer that asks the provider to process every agent tracker, and it starts the configuration
 * change manager with a fresh cancellation token; Stop cancels that token and disarms the timer.
 * While defensive mode is on, AddAgent refuses new agents, and the current figures are published
 * as a stat model.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.CapacityTracker;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.ConfigurationChanges;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.Data;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.DefensiveMode;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Stats;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation
{
    public class MonitorWeightServiceManager : IMonitorWeightServiceManager, IMonitorWeightServiceBase
    {
        private static readonly log4net.ILog s_logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType?.Name);

        public int CurrentWeightPointsFromExtensions => m_monitorWeightServiceDataProvider.CurrentWeightPointsFromExtensions;
        public int AgentsConnected => m_monitorWeightServiceDataProvider.AgentsConnected;
        public int ExtensionsConnected => m_monitorWeightServiceDataProvider.ExtensionsConnected;
        public int CurrentWeightFromMachineCount => m_monitorWeightServiceDataProvider.CurrentWeightFromMachineCount;

        public int ProcessesCapacity
        {
            get;
            private set;
        }

        /// <summary>
        /// Backed by a volatile field, so callers such as AddAgent see a change made under the lock
        /// in InvalidateDefensiveMode without taking that lock.
        /// </summary>
        public bool IsDefensiveMode => m_isDefensiveMode;

        private readonly object m_syncToken = new object();

        private readonly IMonitorWeightServiceDataProvider m_monitorWeightServiceDataProvider;
        private readonly IWeightRegulatorConfigProvider m_dataProvider;

        private readonly System.Threading.Timer m_agentsWeightTrackerTimer;

        private IDefensiveModeHandler m_defensiveModeHandler;
        /// <summary>
        /// The point total above which defensive mode turns on. It is -1 when the check is disabled
        /// and 0 when no rule in ProcessesThresholdValidation set it; CheckIsDefensiveMode treats
        /// both as never.
        /// </summary>
        private int m_processesForDefensiveMode;

        private volatile bool m_isDefensiveMode;

        private const double c_significantMargin = 1.1;
        private const int c_processesDivider = 80;

        private bool m_isInit = false;
        private bool m_enableDefensiveModeThreshold = true;
        private WeightCapacityData m_monitorData;
        private System.Threading.CancellationTokenSource m_cancellationToken;

        public MonitorWeightServiceManager(IMonitorWeightServiceDataProvider db, IWeightRegulatorConfigProvider configProvider)
        {
            s_logger.Info("class=MonitorWeightServiceManager function=Ctor");
            m_monitorWeightServiceDataProvider = db;
            m_dataProvider = configProvider;
            // The due time is infinite, so the timer does not fire until Start changes it. The
            // five-minute period applies only once the timer is armed.
            m_agentsWeightTrackerTimer = new System.Threading.Timer(AgentsDataCollectionTimerOnElapsed, null, System.Threading.Timeout.InfiniteTimeSpan, TimeSpan.FromMinutes(5));
            m_cancellationToken = new System.Threading.CancellationTokenSource();
        }

        private void AgentsDataCollectionTimerOnElapsed(object state)
        {
            s_logger.Debug($"class=MonitorWeightServiceManager function=AgentsDataCollectionTimerOnElapsed");
            m_monitorWeightServiceDataProvider.UpdateAll();
        }
        public void Init(IDefensiveModeHandler defensiveModeHandler, int capacity)
        {
            // Only the first call has an effect; later calls keep the original threshold and
            // handler.
            if(m_isInit)
                return;

            m_isInit = true;
            ProcessesThresholdValidation(m_dataProvider.ProvideData(), capacity);

            m_defensiveModeHandler = defensiveModeHandler;
            RegisterDefensiveModeStat();

            s_logger.Info($"class=MonitorWeightServiceManager function=Init processes_capacity={ProcessesCapacity} processes_for_defensive_mode={m_processesForDefensiveMode}");
        }


        private void ProcessesThresholdValidation(WeightRegulatorConfig data, int processes)
        {
            // A setting of 0 means the threshold is derived from capacity. Example: capacity 100
            // gives ProcessesCapacity 100 * 80 = 8000 and a threshold of floor(1.1 * 8000) = 8800.
            if(data.PointsForDefensiveMode == 0)
            {
                ProcessesCapacity = processes * c_processesDivider;
                m_processesForDefensiveMode = (int)Math.Floor(c_significantMargin * ProcessesCapacity);
                return;
            }

            // A setting of -1 switches the check off entirely, so InvalidateDefensiveMode returns
            // before it looks at the totals.
            if(data.PointsForDefensiveMode == -1)
            {
                m_enableDefensiveModeThreshold = false;
                m_processesForDefensiveMode = -1;
                return;
            }

            // A positive setting is scaled by 80, so 50 becomes 4000 points. ProcessesCapacity is
            // not set on this path and stays 0. Negative values other than -1 set nothing, leaving
            // the threshold at 0.
            if(data.PointsForDefensiveMode > 0)
                m_processesForDefensiveMode = data.PointsForDefensiveMode * c_processesDivider;
        }

        public void Start()
        {
            s_logger.Info("class=MonitorWeightServiceManager function=Start");

            // A new token source is created on each start, so a token cancelled by an earlier Stop
            // does not cancel the restarted work.
            m_cancellationToken = new System.Threading.CancellationTokenSource();

            try
            {
                m_monitorWeightServiceDataProvider.GetConfigurationChangeManager().Start(m_cancellationToken.Token);
                _ = m_agentsWeightTrackerTimer.Change(TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(5));
            }
            catch(Exception e)
            {
                // Failures are logged and not rethrown, so the caller is not told whether the
                // timer was armed.
                s_logger.Error("Error On Start MonitorWeightServiceManager", e);
            }
        }

        public void Stop()
        {
            s_logger.Info("class=MonitorWeightServiceManager function=Stop");
            try
            {
                // Cancelling first signals the configuration change manager and any running
                // defensive-mode handling, since both were given this token.
                m_cancellationToken.Cancel();
                m_monitorWeightServiceDataProvider.GetConfigurationChangeManager().Stop();
                _ = m_agentsWeightTrackerTimer.Change(System.Threading.Timeout.InfiniteTimeSpan, TimeSpan.FromMinutes(5));
            }
            catch(Exception e)
            {
                s_logger.Error("Error On Stop AgentsWeightTracker", e);
            }
        }

        private void RegisterDefensiveModeStat()
        {
            // Each value is supplied as a lambda over this instance's members rather than as a
            // copied number.
            StatModel<WeightCapacityData> model = new ModelBuilder<WeightCapacityData>()
                .Module("weightCapacity")
                .AppendKeyValue("processes_for_defensive_mode", m => m_processesForDefensiveMode)
                .AppendKeyValue("defensive_mode", m => IsDefensiveMode)
                .AppendKeyValue("current_processes", m => CurrentWeightFromMachineCount)
                .AppendKeyValue("extension_weight_points", m => CurrentWeightPointsFromExtensions)
                .AppendKeyValue("agents_count", m => AgentsConnected)
                .AppendKeyValue("extensions_count", m => ExtensionsConnected)
                .BuildStatModel();
            m_monitorData = model.State;
            IStatsController controller = CalnoRix.Services.ServiceDirector.TryGetService<IStatsController>();
            // If no stats controller is registered, the model is built but not published.
            controller?.AddStat(model);
        }

        private void InvalidateDefensiveMode()
        {
            // Nothing changes when running in the Machine context or when a -1 setting has
            // disabled the threshold.
            if(paExecutionContext.CurrentContext == paContext.Machine || !m_enableDefensiveModeThreshold)
                return;

            lock(m_syncToken)
            {
                // When already defensive, the mode turns off only once the total is no longer
                // above the threshold, and the handler is not called again.
                if(IsDefensiveMode)
                {
                    if(!CheckIsDefensiveMode())
                    {
                        SetDefensiveMode(false);
                    }
                    return;
                }

                if(!CheckIsDefensiveMode())
                    return;

                SetDefensiveMode(true);
            }
            // Reached only on the switch from off to on. The handler is called outside the lock,
            // so long-running handling does not block other callers waiting on m_syncToken.
            HandleDefensiveMode();
        }

        private void HandleDefensiveMode()
        {
            s_logger.Info($"class=MonitorWeightServiceManager function=HandleDefensiveMode message=\"starting to remove agents\"");
            m_defensiveModeHandler.HandleDefensiveMode(m_cancellationToken.Token);
        }

        public bool CheckIsDefensiveMode()
        {
            // Example: with a threshold of 8800, machine 8000 and extensions 900, the sum 8900 >
            // 8800 gives true. A threshold of 0 or -1 always gives false.
            return m_processesForDefensiveMode > 0 && (m_monitorWeightServiceDataProvider.CurrentWeightFromMachineCount + m_monitorWeightServiceDataProvider.CurrentWeightPointsFromExtensions) > m_processesForDefensiveMode;
        }

        public bool CheckWhatIfIsDefensiveMode(int pointsRemoved)
        {
            // The same test with pointsRemoved taken off first: 8900 - 200 = 8700 is not above
            // 8800, so this gives false.
            return m_processesForDefensiveMode > 0 && (m_monitorWeightServiceDataProvider.CurrentWeightFromMachineCount + m_monitorWeightServiceDataProvider.CurrentWeightPointsFromExtensions - pointsRemoved) > m_processesForDefensiveMode;
        }

        public void SetDefensiveMode(bool state)
        {
            s_logger.Info($"class=MonitorWeightServiceManager function=SetDefensiveMode defensive_mode={state} machine_processes={m_monitorWeightServiceDataProvider.CurrentWeightFromMachineCount} extension_processes={m_monitorWeightServiceDataProvider.CurrentWeightPointsFromExtensions} processes_capacity={m_processesForDefensiveMode}");
            m_isDefensiveMode = state;
        }

        public void UpdateAgentExtensionSnapShot(IExtensionConnectionRecord connection, double weight)
        {
            m_monitorWeightServiceDataProvider.UpdateAgentExtensionSnapShot(connection, weight);
        }

        public bool AddAgent(paMachineRecord record)
        {
            // New agents are refused while defensive mode is on; otherwise the provider's result
            // is returned.
            if(IsDefensiveMode)
                return false;

            return m_monitorWeightServiceDataProvider.AddAgent(record);
        }
        public void RemoveAgent(string agentId)
        {
            m_monitorWeightServiceDataProvider.RemoveAgent(agentId);
        }
        public void Increment(string agentId, string table)
        {
            m_monitorWeightServiceDataProvider.Increment(agentId, table);
        }
        public void Decrement(string agentId, string table)
        {
            m_monitorWeightServiceDataProvider.Decrement(agentId, table);
        }

        public void UpdateAgentExtensionDisconnect(IExtensionConnectionRecord connection)
        {
            m_monitorWeightServiceDataProvider.UpdateAgentExtensionDisconnect(connection);
        }
        public int GetPointsByAgent(string agentId)
        {
            return m_monitorWeightServiceDataProvider.GetPointsByAgent(agentId);
        }

        public IConfigurationChangeManager GetConfigurationChangeManager()
        {
            return m_monitorWeightServiceDataProvider.GetConfigurationChangeManager();
        }

        public void Invalidate()
        {
            // Defensive mode is re-evaluated only when this is called; the five-minute timer runs
            // UpdateAll and does not call it.
            InvalidateDefensiveMode();
        }

    }
}
