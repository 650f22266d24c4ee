/*
 * Job without arguments whose Begin returns ICoreJob, which allows chained calls.
 */
using CalnoRix.Threading;
using CalnoRix.Threading.Declarations;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading
{
    public interface ICoreJob : ICoreJobBase
    {
        ICoreJob Begin();
    }
}
