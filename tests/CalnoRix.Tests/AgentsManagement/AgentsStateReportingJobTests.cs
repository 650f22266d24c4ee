using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using paClient.Core.Agents.AgentsStateReporting;
using Xunit;

namespace CalnoRix.Tests.AgentsManagement
{
    // The monitor reports its agents' full state once an hour and the changed states on the ticks
    // between; when the agent-state service is not configured, it stops trying for an hour.
    public class AgentsStateReportingJobTests
    {
        private class Clock : ISystemClock
        {
            public DateTime UtcNow { get; set; }
        }

        private class Reporter : IAgentsStateReporter
        {
            public readonly List<string> Calls = new List<string>();
            public bool NotConfigured;

            private Task Call(string name)
            {
                Calls.Add(name);
                return NotConfigured ? throw new AgentStateServiceIsNotConfiguredException() : Task.CompletedTask;
            }

            public Task ReportFullAgentsState(CancellationToken cancellationToken) => Call("full");
            public Task ReportModifiedAgentsState(CancellationToken cancellationToken) => Call("modified");
            public Task ReportAgentErrors(CancellationToken cancellationToken) => Call("errors");
        }

        [Fact]
        public void FullStateHourlyChangesBetweenAndAnHoursPauseWhenTheServiceIsNotConfigured()
        {
            var clock = new Clock { UtcNow = new DateTime(2026, 12, 14, 9, 0, 0, DateTimeKind.Utc) };
            var reporter = new Reporter();
            var type = typeof(ISystemClock).Assembly.GetType("paClient.Core.Agents.AgentsStateReporting.AgentsStateReportingJob", true);
            var job = Activator.CreateInstance(type, reporter, clock);
            var doJob = type.GetMethod("DoJob", BindingFlags.Instance | BindingFlags.NonPublic);
            void TickAfter(int minutes, bool notConfigured = false)
            {
                clock.UtcNow = clock.UtcNow.AddMinutes(minutes);
                reporter.NotConfigured = notConfigured;
                doJob.Invoke(job, new object[] { CancellationToken.None });
            }

            TickAfter(0);
            TickAfter(30);
            TickAfter(1, notConfigured: true);
            TickAfter(59);
            TickAfter(1);

            Assert.Equal(new[] { "full", "modified", "modified", "full" }, reporter.Calls);
        }
    }
}
