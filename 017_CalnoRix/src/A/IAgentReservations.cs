/*
 * Contract for reserving a computer and connection under a returned id, resolving a reservation by
 * that id, reading the version and listing reservations.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker;

namespace A
{
    internal interface IAgentReservations
    {
        string Reserve(string computerName, string connectionId, float version);

        bool TryGetReservation(string reservationId, out string computerName, out string connectionId);

        float GetVersion();

        IReadOnlyCollection<ReservationInfo> GetReservations();
    }
}
