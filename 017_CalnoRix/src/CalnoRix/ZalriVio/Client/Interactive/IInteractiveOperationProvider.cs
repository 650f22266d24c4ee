/*
 * Contract returning the interactive operations associated with a set of entity types.
 */
namespace CalnoRix.ZalriVio.Client.Interactive
{
    public interface IInteractiveOperationProvider
    {
        InteractiveOperationCollection GetAssociatedOperations(EntityTypeSet entityTypes);
    }
}
