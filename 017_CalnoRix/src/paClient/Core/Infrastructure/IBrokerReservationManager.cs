/*
 * Reservations of weighted capacity by computer and user. Reserve returns a string id that
 * TryGetReservation maps back to both names.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker;

namespace paClient.Core.Infrastructure
{
	internal interface IBrokerReservationManager
	{
		string Reserve(string computerName, string userName, float weight);
		bool TryGetReservation(string reservationId, out string computerName, out string userName);
		float GetAvailableCapacity();
		IReadOnlyCollection<ReservationInfo> GetReservations();
	}
}
