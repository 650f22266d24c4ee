/*
 * Computes weights from a ComputerSnapshot. One member returns a weight for the snapshot given any
 * number of entity names. Two overloads write a weight onto an extension connection record or onto
 * a repository record.
 */
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Communication.Data;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public interface IBaseWeightCalculator
    {
        double GetSnapshotRecordWeight(ComputerSnapshot snapshot, params string[] entityNames);
        void UpdateRecordWeight(IExtensionConnectionRecord record, ComputerSnapshot snapshot);
        void UpdateRecordWeight(paRepositoryRecord record, ComputerSnapshot snapshot);
    }
}
