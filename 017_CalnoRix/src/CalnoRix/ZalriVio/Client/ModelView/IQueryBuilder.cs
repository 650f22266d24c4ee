/*
 * Declares a marker interface with no members; implementers supply their own.
 */
using CalnoRix.ZalriVio.Client.Observables;

namespace CalnoRix.ZalriVio.Client.ModelView
{
    public interface IQueryBuilder
    {
    }
}
