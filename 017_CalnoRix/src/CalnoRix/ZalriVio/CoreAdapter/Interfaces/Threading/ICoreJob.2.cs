/*
 * Generic job variants that take one to four typed arguments. Each Begin returns ICoreJobBase, so
 * the typed Begin is not available on the result without a cast.
 */
namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading
{
    public interface ICoreJob<T>: ICoreJobBase
    {
        ICoreJobBase Begin(T arg);
    }

    public interface ICoreJob<T1, T2> : ICoreJobBase
    {
        ICoreJobBase Begin(T1 arg1, T2 arg2);
    }

    public interface ICoreJob<T1, T2, T3> : ICoreJobBase
    {
        ICoreJobBase Begin(T1 arg1, T2 arg2, T3 arg3);
    }

    public interface ICoreJob<T1, T2, T3, T4> : ICoreJobBase
    {
        ICoreJobBase Begin(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
    }
}
