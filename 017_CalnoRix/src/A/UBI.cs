/*
 * Clock whose M returns the current UTC time on every read.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using System;

namespace A
{
    internal class UBI: EBI
    {
        public DateTime M => DateTime.UtcNow;
    }
}
