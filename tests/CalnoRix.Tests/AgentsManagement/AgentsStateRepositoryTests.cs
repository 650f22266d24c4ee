using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using Xunit;

namespace CalnoRix.Tests.AgentsManagement
{
    // The monitor keeps each agent connection's state for the reports: a disconnect of a connection
    // it never saw leaves nothing, a repeated state keeps its first time, and the errors a report
    // took are dropped while the errors that came later stay for the next report.
    public class AgentsStateRepositoryTests
    {
        private class Clock : ISystemClock
        {
            public DateTime UtcNow { get; set; }
        }

        [Fact]
        public void StatesKeepTheirFirstTimeAndReportedErrorsLeave()
        {
            var start = new DateTime(2026, 12, 14, 9, 0, 0, DateTimeKind.Utc);
            var clock = new Clock { UtcNow = start };
            var repository = (IAgentsStateRepository)Activator.CreateInstance(typeof(ISystemClock).Assembly.GetType(
                "paClient.Core.Infrastructure.AgentsManagement.AgentStateReporting.AgentsStateRepository", true), clock);
            var agent = new AgentConnectionIdentity("pc1", Guid.NewGuid(), ConnectionType.Outbound);
            var none = new Dictionary<string, string>();

            repository.UpdateAgentState(new AgentConnectionIdentity("pc2", Guid.NewGuid(), ConnectionType.Inbound), AgentState.Disconnected);
            repository.UpdateAgentState(agent, AgentState.Connected);
            clock.UtcNow = start.AddMinutes(1);
            repository.UpdateAgentState(agent, AgentState.Connected);
            var state = Assert.Single(repository.GetAgentsState()).Value;
            Assert.Equal((AgentState.Connected, start), (state.State, state.StateUpdateTimestamp));

            repository.AddAgentError("pc1", ConnectionType.Outbound, "e1", none);
            var reported = repository.GetAgentErrors();
            repository.AddAgentError("pc1", ConnectionType.Outbound, "e2", none);
            repository.RemoveAgentErrors(reported);
            Assert.Equal(new[] { "e2" }, repository.GetAgentErrors().Single().Value.Select(e => e.Error));
            repository.RemoveAgentErrors(repository.GetAgentErrors());
            Assert.Empty(repository.GetAgentErrors());
        }
    }
}
