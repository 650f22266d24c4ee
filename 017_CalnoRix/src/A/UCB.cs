using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker;

namespace A
{
	/// <summary>
	/// Interface for OnDemand services that provide broker management services.
	/// </summary>
	internal interface UCB
	{
		/// <summary>
		/// Gets a value indicating the maximum wait time.
		/// </summary>
		float P();

		/// <summary>
		/// Reserves a computer for a user and returns a reservation id string.
		/// </summary>
		string R(string computerName, string userName, float timeout);

		/// <summary>
		/// Looks up a reservation id and returns false when none is found.
		/// </summary>
		bool O(string reservationId, out string computerName, out string userName);

		IReadOnlyCollection<ReservationInfo> U();
	}
}
