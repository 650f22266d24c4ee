/*
 * Contract deciding whether an entity type is allowed for a given instruction.
 */
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public interface IEntityTypeValidator
    {
        bool IsAllowed(Instruction inst, eEntityType entityType);
    }
}
