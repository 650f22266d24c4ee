/*
 * Keeps two live counts of agent connections: those whose agent version, cut to major.minor.build,
 * equals the local ZalriVio version, and those whose agent version is newer. The constructor
 * registers both counts as stats under the "agents" module, but only when an IStatsController
 * service is found. UpdateAgentStatsFromInfo checks its inputs, trims both versions to three
 * parts, then sends connects to TryIncrementCounters and disconnects to TryDecrementCounters. The
 * connection's IsReported flag pairs each increment with one decrement, so a repeated connect or
 * disconnect leaves the counts unchanged. Agents older than the local version are counted in
 * neither field.
 */
using log4net;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using System;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public class AgentConnectionsVersionStatsManager : IAgentConnectionsVersionStatsManager
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AgentConnectionsVersionStatsManager));

        /// <summary>
        /// Stays null when no IStatsController service is registered; the counters still change,
        /// but nothing exposes them.
        /// </summary>
        private IStatsController _statsController;
        
        /// <summary>
        /// _currentVer and _newerVer indicate the live connections State
        /// </summary>
        private int _currentVer = 0;
        /// <summary>
        /// Older agents change neither field, so the two counts do not add up to all live
        /// connections.
        /// </summary>
        private int _newerVer = 0;
        

         public AgentConnectionsVersionStatsManager()
        {
            InitializeAgentStatsCounters();
        }

        /// <summary>
        /// Adds agents statistics counters by name
        /// </summary>
        private void InitializeAgentStatsCounters()
        {
            // The lambdas ignore their model argument and read this manager's fields each time
            // they are invoked, so the stat reports current values rather than the zeros present
            // at build time.
            var statModel = new ModelBuilder<VersionStatsModel>()
                .Module("agents")
                .AppendKeyValue("CurrentVer ", m => _currentVer)
                .AppendKeyValue("NewerVer", m => _newerVer)
                .BuildStatModel();

            _statsController = ServiceDirector.TryGetService<IStatsController>();
            // The null-conditional call skips registration when TryGetService returned null.
            _statsController?.AddStat(statModel);
        }

        public void UpdateAgentStatsFromInfo(AgentConnection connection,  System.Version agentVersion, bool isOnConnect)
        {                       
            try
            {
                // A null connection or null version returns before any counter or IsReported flag
                // changes.
                if (connection == null)
                {
                    _log.Warn("UpdateAgentStatsFromInfo - connection is null");
                    return;
                }
                
                if (agentVersion == null)
                {
                    _log.Warn($"UpdateAgentStatsFromInfo - connection Id={connection.Id}, agentVersion is null");
                    return;
                }
                
                var currentAgentVersion = new System.Version(agentVersion.Major, agentVersion.Minor, agentVersion.Build);
                var currentQxVersion = new System.Version(CalnoRix.ZalriVio.Utils.Version.Major, CalnoRix.ZalriVio.Utils.Version.Minor, CalnoRix.ZalriVio.Utils.Version.Build);

                if (isOnConnect) // on connect case, increment
                {
                    TryIncrementCounters(connection, currentAgentVersion, currentQxVersion);
                }
                else // on disconnect case , decrement
                {
                    TryDecrementCounters(connection, currentAgentVersion, currentQxVersion);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, never rethrown, so a connect or disconnect is not
                // aborted by a stats error.
                _log.Error($"Error in UpdateAgentStatsFromInfo {connection?.Id} - {ex}");
            }
        } // end UpdateAgentStats

        private void TryIncrementCounters(AgentConnection connection, System.Version currentAgentVersion, System.Version currentQxVersion)
        {
            // note we check IsReported of the connection to avoid flood counters with multiple connects for the same connection
            // where not connect or disconnect in between

            #region Increment Current Version relevant agent counters
            if (connection.IsReported)
            {
                _log.Debug($"TryIncrementCounters - connection id={connection.Id}, counter already reported");
                return;
            }
            
            // Equal versions, such as 5.2.1 and 5.2.1, count toward _currentVer.
            if ((currentAgentVersion == currentQxVersion))
            {
                _log.Debug($"TryIncrementCounters - connection id={connection.Id}, current version case,  _currentVer={_currentVer}");
                // Interlocked keeps the count exact when several connections report at once.
                int temp = Interlocked.Increment(ref _currentVer);

                // Setting the flag lets the matching disconnect decrement, and blocks a second
                // connect from counting again.
                connection.IsReported = true;
            }
            #endregion
            
            #region Increment New Version relevant agent counters
            // A newer agent, such as 5.3.0 against a local 5.2.1, counts toward _newerVer; an
            // older agent such as 5.1.9 matches neither branch and stays unreported, so its
            // disconnect is ignored.
            if (currentAgentVersion > currentQxVersion)
            {
                _log.Debug($"TryIncrementCounters - connectionId={connection.Id}, agent version bigger case,  _newerVer={_newerVer}");
                int temp = Interlocked.Increment(ref _newerVer);
               
                connection.IsReported = true;
            }
            #endregion
        }

        /// <summary>
        /// Relies on the disconnect passing the same agent version as the connect; a different
        /// version would pick a different branch and decrement the wrong counter, or neither.
        /// </summary>
        private void TryDecrementCounters(AgentConnection connection, System.Version currentAgentVersion, System.Version currentQxVersion)
        {
            #region Decrement Current Version relevant agent counters
            if (!connection.IsReported)
            {
                _log.Debug($"TryDecrementCounters - connection id={connection.Id}, counter not reported yet");
                return;
            }
            
            if ((currentAgentVersion == currentQxVersion))
            {
                _log.Debug(
                    $"TryDecrementCounters - connection id={connection.Id}, current version case, _currentVer={_currentVer}");
                int temp = Interlocked.Decrement(ref _currentVer);

                // Clearing the flag lets a later reconnect of the same connection count again.
                connection.IsReported = false;
            }
            #endregion

            #region Decrement New Version relevant agent counters
            if (currentAgentVersion > currentQxVersion)
            {
                _log.Debug(
                    $"TryDecrementCounters - connectionId={connection.Id}, agent version bigger case,  _newerVer={_newerVer}");
                int temp = Interlocked.Decrement(ref _newerVer);
                connection.IsReported = false;
            }
            #endregion
        }

        /// <summary>
        /// Serves as the type argument for ModelBuilder; the values come from the manager's own
        /// fields through the lambdas, not from these fields.
        /// </summary>
        private class VersionStatsModel
        {
            private int _currentVer;
            private int _newerVer;
        }
    }
}
