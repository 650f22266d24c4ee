/*
 * Hands out typed clients for data, Uag and action calls; data clients default to High frequency.
 */
namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IClientProvider
    {
        IHorizonClient<T> GetDataClient<T>(Frequency frequency = Frequency.High);

        IHorizonClient<T> GetUagClient<T>(Frequency frequency);

        IHorizonClient<T> GetActionClient<T>();
    }
}
