/*
 * Contract with Init and Terminate lifecycle calls, plus a method that takes one reservation
 * duration at a time as a TimeSpan.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker
{
    public interface IBrokerStatsInspector
    {
        void Init();
        void Terminate();
        void AppendReservationDuration(TimeSpan reservationDuration);
    }
}
