/*
 * Declares fetching a named agent's buffered events as a snapshot or a from-to range, and
 * populating data from events and a ComputerSnapshot.
 */
using System.Linq;
using CalnoRix.ZalriVio.Communication.Data;

namespace CalnoRix.ZalriVio.Client.Virtual
{
    public interface IVirtualAgentApi
    {
        GetBufferedEventsResponse GetSnapshot(string agnetName);
        GetBufferedEventsResponse GetNext(string agnetName, int from, int to);
        void PopulateDataFromAPIOnSnapshot(RecordEventCollection events, ComputerSnapshot comp);
    }
}
