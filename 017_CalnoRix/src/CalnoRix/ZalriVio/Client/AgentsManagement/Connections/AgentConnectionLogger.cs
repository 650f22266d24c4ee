/*
 * Adds three kinds of agent-connection timing to performance counters. The constructor creates one
 * counter proxy per connection name. Each log method converts its TimeSpan to microseconds and
 * adds that to its own counter.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public class AgentConnectionLogger : IAgentConnectionLogger
    {
        private IAgentConnectionPerfObject PerfObject;

        private String Name;

        public AgentConnectionLogger(string name)
        {
            Name = name;

            PerfObject = Perf.Reporting.PerformanceCountersFactory.CreateInstanceProxy<IAgentConnectionPerfObject>(
            Perf.Reporting.InstanceNameOptions.AllClientsAndSelf, name);
        }

        public void LogInformationEventsExecutionTime(TimeSpan span)
        {
            // A tick is 100 ns, so dividing by 10 gives microseconds. For example, 1.5 ms is 15000
            // ticks, which adds 1500.
            PerfObject.ExecutionTime.IncrementBy(span.Ticks / 10);
        }

        public void LogInformationEventsTotalExecutionTime(TimeSpan span)
        {
            PerfObject.Time.IncrementBy(span.Ticks / 10);
        }

        public void LogInformationEventsWaitingTime(TimeSpan span)
        {
            PerfObject.WaitingTime.IncrementBy(span.Ticks / 10);
        }
    }

}
