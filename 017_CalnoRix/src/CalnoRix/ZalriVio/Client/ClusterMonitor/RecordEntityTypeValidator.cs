/*
 * Allows an entity type only when the instruction lists it among its allowed entity types.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class RecordEntityTypeValidator : IEntityTypeValidator
    {
        public bool IsAllowed(Instruction inst, eEntityType entityType)
        {
            return inst.AllowedEntityTypes.Contains(entityType);
        }
    }
}
