/*
 * Creates a background ICoreRunspace from a name.
 */
namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading
{
    public interface ICoreRunspaceFactory
    {
        ICoreRunspace CreateBackgroundCoreRunspace(string name);
    }
}
