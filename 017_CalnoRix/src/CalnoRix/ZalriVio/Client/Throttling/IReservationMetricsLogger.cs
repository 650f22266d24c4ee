/*
 * Declares a single increment of the total reservation count.
 */
namespace CalnoRix.ZalriVio.Client.Throttling
{
    public interface IReservationMetricsLogger
    {
        void IncrementTotalReservations();
    }
}
