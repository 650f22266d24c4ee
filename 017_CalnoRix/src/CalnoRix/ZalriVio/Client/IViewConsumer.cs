/*
 * Returns the view models the consumer currently holds, as an array.
 */
using CalnoRix.ZalriVio.Client.ModelView.ViewModels;

namespace CalnoRix.ZalriVio.Client
{
    public interface IViewConsumer
    {
        ViewModel[] GetCurrent();
    }
}
