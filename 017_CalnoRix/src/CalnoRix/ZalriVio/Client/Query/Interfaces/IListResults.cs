/*
 * Applies a string filter to results.
 */
namespace CalnoRix.ZalriVio.Client.Query.Interfaces
{
    public interface IListResults
    {
        void SetFilter(string sFilter);
    }
}
