using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker
{
    /// <summary>
    /// The outbound connections a broker promised to agents: each reservation holds a computer's
    /// weight until the agent connects with its id or the reservation expires.
    /// </summary>
    public interface IConnectionReservationsManager
    {
        /// <summary>
        /// Reserves a connection for the computer and returns the reservation's id.
        /// </summary>
        string ReserveConnection(string objectGuid, string computerName, float weight);

        /// <summary>
        /// Takes the reservation of the id (once); false for an unknown or used id.
        /// </summary>
        bool UseReservedConnection(string connectionId, out string objectGuid, out string agentMachineName);

        /// <summary>
        /// The weight of the reservations that have not expired.
        /// </summary>
        float GetReservationsSum();

        IReadOnlyCollection<ReservationInfo> GetAll();
    }
}
