/*
 * Formats reservation notes from a name, domain and weight, parses full names into a name and
 * domain using the Try pattern, and lists reservations.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker;

namespace FolderTreeSync
{
    internal interface IReservationSource
    {
        string FormatReservationNote(string name, string domain, float weight);

        bool TryParseReservation(string fullName, out string name, out string domain);

        float GetReservationWeight();

        IReadOnlyCollection<ReservationInfo> GetReservations();
    }
}
