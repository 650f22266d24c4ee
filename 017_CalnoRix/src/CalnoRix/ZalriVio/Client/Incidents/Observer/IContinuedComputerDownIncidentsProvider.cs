/*
 * Exposes continued computer-down incident observations as a read-only collection.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Incidents.Observer
{
    public interface IContinuedComputerDownIncidentsProvider
    {
        IReadOnlyCollection<ContinuedIncidentsObservation> ContinuedComputerDownIncidents { get; }
    }
}
