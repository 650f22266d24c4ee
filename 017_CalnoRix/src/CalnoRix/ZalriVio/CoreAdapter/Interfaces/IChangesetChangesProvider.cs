/*
 * Returns a Changeset of the same keyed class model, derived from the changeset passed in.
 */
using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    public interface IChangesetChangesProvider
    {
        Changeset<TModel> GetActualChanges<TModel>(Changeset<TModel> changeset) where TModel : class, ICoreKeyedModel;
    }
}
