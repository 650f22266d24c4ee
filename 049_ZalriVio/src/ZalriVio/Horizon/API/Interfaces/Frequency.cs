/*
 * Four values that IClientProvider takes when handing out data or Uag clients.
 */
namespace ZalriVio.Horizon.API.Interfaces
{
    public enum Frequency
    {
        High,
        Medium,
        Low,
        UagStats
    }
}
