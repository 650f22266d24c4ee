/*
 * Fetches a script-based action from a repository by its root name.
 */
namespace CalnoRix.ZalriVio.Store
{
    public interface ISBARetriver
    {
        CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain.SBA RetrieveSba(RepositoryType repository, string rootSba);
    }
}
