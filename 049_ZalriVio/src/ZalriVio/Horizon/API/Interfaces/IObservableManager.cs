/*
 * Declares setup, subscribe and unsubscribe calls that take no arguments and return nothing.
 */
namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IObservableManager
    {
        void Init();

        void Subscribe();

        void Unsubscribe();
    }
}
