/*
 * Runs a background loop that, while the weight manager reports defensive mode, picks agents from
 * the supplied list and disconnects them. Each pass runs every 30 seconds. It takes agents in list
 * order and adds up their points until the manager's what-if check fails. It then disconnects the
 * chosen agents concurrently and reports the count and points to stats. Disconnect failures are
 * logged and swallowed, so one failure does not stop the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Stats;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.DefensiveMode
{
    public class DefensiveModeHandler : IDefensiveModeHandler
    {
        private readonly Func<paMachineRecord, Task> disconnectAction;
        private readonly Func<IReadOnlyCollection<paMachineRecord>> getComputerFunc;
        private readonly IMonitorWeightServiceManager monitorWeightServiceDatabase;
        private readonly IStatsController _statController;


        public DefensiveModeHandler(Func<paMachineRecord, Task> disconnectAction, Func<IReadOnlyCollection<paMachineRecord>> getComputerFunc,
            IMonitorWeightServiceManager monitorWeightServiceDatabase, IStatsController statController)
        {
            this.disconnectAction = disconnectAction;
            this.getComputerFunc = getComputerFunc;
            this.monitorWeightServiceDatabase = monitorWeightServiceDatabase;
            _statController = statController;
        }

        private static readonly ILog _log = LogManager.GetLogger("DefensiveModeHandler");

        /// <summary>
        /// Returns at once, because the loop runs on a thread-pool task that nothing awaits. The
        /// loop stops when defensive mode ends or the token is cancelled. Cancellation during the
        /// 30-second wait ends the task with a cancellation exception.
        /// </summary>
        public void HandleDefensiveMode(CancellationToken token)
        {
            Task.Run(async () =>
            {
                while (monitorWeightServiceDatabase.IsDefensiveMode && !token.IsCancellationRequested)
                {
                    await HandleDefensiveModeLoop();
                    await Task.Delay(TimeSpan.FromSeconds(30), token);
                }
            }, token);
        }

        private async Task HandleDefensiveModeLoop()
        {
            var agents = getComputerFunc();
            var points = 0;
            var agentsToRemove = new List<paMachineRecord>();
            // TakeWhile is lazy, so its check runs before each agent and sees the points added by
            // earlier iterations. Example: check(0) is true, so A (5 points) is taken; check(5) is
            // true, so B (3) is taken; check(8) is false, so it stops before C.
            foreach (var agent in agents.TakeWhile(c => monitorWeightServiceDatabase.CheckWhatIfIsDefensiveMode(points)))
            {
                _log.Info($"class=DefensiveModeHandler function=HandleDefensiveModeLoop message=\"Trying to remove agent\" agent_id={agent.ID}");
                var pointsByAgent = monitorWeightServiceDatabase.GetPointsByAgent(agent.ID);
                points += pointsByAgent;
                agentsToRemove.Add(agent);
            }

            // Points are read from the manager again here, so the reported total can differ from
            // points if the values changed in the meantime.
            var removedPoints = agentsToRemove.Sum(a => monitorWeightServiceDatabase.GetPointsByAgent(a.ID));
            // Disconnects run concurrently. RemoveAgent catches their exceptions, so WhenAll
            // completes and stats are reported even when some disconnects fail, and also when no
            // agent was chosen.
            await Task.WhenAll(agentsToRemove.Select(async agent => await RemoveAgent(agent)).ToList());
            _statController.ReportEvent("DefensiveMode", "MonitorWeightServiceManager", "Removing agents to reach below defensive mode capacity",
                new Tuple<string, object>("agent_disconnected", agentsToRemove.Count),
                new Tuple<string, object>("points_removed", removedPoints));
        }

        private async Task RemoveAgent(paMachineRecord agent)
        {
            try
            {
                _log.Warn($"class=DefensiveModeHandler function=RemoveAgent message=\"Disconnecting agent due to defensive mode\" agent_id={agent.ID} agent_name={agent.sName}");
                await disconnectAction(agent);
            }
            catch (AggregateException e)
            {
                // Returning true for every inner exception marks them all handled, so nothing is
                // rethrown.
                e.Handle(ex =>
                {
                    _log.Debug(
                        $"class=DefensiveModeHandler function=HandleDefensiveModeLoop message=\"Failed to remove agent\" agent_id={agent.ID}",
                        ex);
                    return true;
                });
            }
            catch (Exception e)
            {
                _log.Debug(
                    $"class=DefensiveModeHandler function=HandleDefensiveModeLoop message=\"Failed to remove agent\" agent_id={agent.ID}",
                    e);
            }
        }
    }
}
