/*
 * One pass of the defensive-mode handler picks machines from the current list in order, adding up
 * their weight points from the cache until a limit is passed. It then removes all the chosen
 * agents concurrently and reports how many were chosen and their total points. Each removal logs
 * its own failure, so one failed removal does not stop the others or the report.
 */
using CalnoRix.ZalriVio.Client.Records;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.DefensiveMode
{
    public partial class DefensiveModeHandler : IDefensiveModeHandler
    {
        private async Task HandleDefensiveModeLoop()
        {
            int pointsRemoved = 0;
            var agentsDisconnecting = new List<paMachineRecord>();

            // TakeWhile checks the total before each agent is added, so the agent that pushes it
            // past the limit is still taken: with a limit of 10 and weights 4, 5, 3, 2 the total
            // goes 0, 4, 9, 12, and the fourth check stops, giving three agents and 12 points.
            foreach (var agent in _getCurrentMachinesFunc().TakeWhile(machine => pointsRemoved <= MAX_POINTS_TO_REMOVE))
            {
                log.Info($"class={nameof(DefensiveModeHandler)} function={nameof(HandleDefensiveModeLoop)} message=\"Trying to remove agent\" agent_id={agent.ID}");
                var weight = _weightCache.GetPointsByAgent(agent.ID);
                pointsRemoved += weight;
                agentsDisconnecting.Add(agent);
            }

            // The total is read from the cache again at this point instead of reusing
            // pointsRemoved.
            var totalPoints = agentsDisconnecting.Sum(machine => _weightCache.GetPointsByAgent(machine.ID));

            var count = agentsDisconnecting.Count();
 
            // RemoveAgent catches its own exceptions, so WhenAll waits for every removal and does
            // not throw for a failed one.
            await Task.WhenAll(agentsDisconnecting.Select(RemoveAgent));

            // The reported count and points cover agents chosen for removal, whether or not their
            // removal succeeded.
            _reporter.ReportEvent("DefensiveMode", "MonitorWeightServiceManager", "Removing agents to reach below defensive mode capacity", new Tuple<string, object>("agent_disconnected", count), new Tuple<string, object>("points_removed", totalPoints));
        }

        private async Task RemoveAgent(paMachineRecord agent)
        {
            try
            {
                log.Warn($"class={nameof(DefensiveModeHandler)} function={nameof(RemoveAgent)} message=\"Disconnecting agent due to defensive mode\" agent_id={agent.ID} agent_name={agent.sName}");
                await _removeAgentAsync(agent);
            }
            catch (AggregateException ex)
            {
                // Each inner exception is logged as a warning and marked handled; any other
                // exception is logged at debug level below.
                ex.Handle(
                    e =>
                    {
                        log.Warn($"class={nameof(DefensiveModeHandler)} function={nameof(RemoveAgent)} message=\"Failed to remove agent\" agent_id={agent.ID}", e);

                        return true;
                    });
            }
            catch (Exception ex)
            {
                log.Debug($"class={nameof(DefensiveModeHandler)} function={nameof(HandleDefensiveModeLoop)} message=\"Failed to remove agent\" agent_id={agent.ID}", ex);
            }
        }
    }
}
