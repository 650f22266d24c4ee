/*
 * Creates jobs from JobActionMethod delegates with zero to four type arguments. Only the overload
 * without arguments accepts an optional tag object, which defaults to null.
 */
using CalnoRix.Threading.Declarations;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading
{
    public interface ICoreRunspace
    {
        ICoreJob Create(JobActionMethod method, object tag = null);
        ICoreJob<T> Create<T>(JobActionMethod<T> method);
        ICoreJob<T1, T2> Create<T1, T2>(JobActionMethod<T1, T2> method);
        ICoreJob<T1, T2, T3> Create<T1, T2, T3>(JobActionMethod<T1, T2, T3> method);
        ICoreJob<T1, T2, T3, T4> Create<T1, T2, T3, T4>(JobActionMethod<T1, T2, T3, T4> method);
    }
}
