/*
 * Aggregates process records: it adds or removes references while recording them into a
 * CacheChanges delta, and exposes owners, a key and an identifier element.
 */
namespace CalnoRix.ZalriVio.Client.Records
{
    public interface IAggregationRecord
    {
        paOwnerMachineIDCollection oOwnersCollection { get; }

        bool AddProcessRefrence(paProcessRecord oProcessRecord, CacheChanges delta);

        bool RemoveProcessReference(paProcessRecord oProcessRecord, CacheChanges delta);

        string sKey { get; }

        string GetUniqueIdentifierElement();
    }
}
