/*
 * Declares a store that creates string reservation ids from computer name, address and version,
 * looks up name and address by id, returns a version, and lists reservations.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker;
using System.Collections.Generic;

namespace A
{
	internal interface IReservationStore
	{
		string CreateReservation(string computerName, string address, float version);

		bool TryGetReservation(string reservationId, out string computerName, out string address);

		float GetVersion();

		IReadOnlyCollection<ReservationInfo> GetReservations();
	}
}
