/*
 * Declares a generic delegate that takes one state value and returns nothing.
 */
namespace CalnoRix.ZalriVio.Components
{
    public delegate void WaiteCallBack<T>(T state);
}
