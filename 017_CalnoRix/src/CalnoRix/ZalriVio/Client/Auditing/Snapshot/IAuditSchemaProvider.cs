/*
 * Contract returning the audit snapshot schema for an entity type.
 */
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Auditing.Snapshot
{
    public interface IAuditSchemaProvider
    {
        AuditSnapshotEntitySchema GetSchema(eEntityType type);
    }
}
