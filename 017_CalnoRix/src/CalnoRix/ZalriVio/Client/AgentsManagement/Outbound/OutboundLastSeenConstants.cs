/*
 * Holds two four-hour spans; the minimum persist interval always equals the update interval.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound
{
    public static class OutboundLastSeenConstants
    {
        public static TimeSpan UpdateInterval => TimeSpan.FromHours(4);

        public static TimeSpan MinPersistInterval => UpdateInterval;
    }
}
