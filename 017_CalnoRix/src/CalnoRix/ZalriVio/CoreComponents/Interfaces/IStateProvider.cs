/*
 * Generic read-only state accessor; covariant out TState lets IStateProvider<Derived> serve as
 * IStateProvider<Base>.
 */
namespace CalnoRix.ZalriVio.CoreComponents.Interfaces
{
    public interface IStateProvider<out TState>
    {
        TState State { get; }
    }
}
