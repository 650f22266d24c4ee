/*
 * Two plain property holders for store and Horizon connection statistics; the constructors set
 * counts to zero and the Horizon standard flag to false, and PodName starts as null.
 */
namespace ZalriVio.Client.Core.Stats
{
    internal class StoreConnectionStats
    {
        public StoreConnectionStats()
        {
            AvailableFarms = 0;
        }

        public int AvailableFarms { get; set; }
    }

    internal class HorizonConnectionStats
    {
        public HorizonConnectionStats()
        {
            AvailableDesktopPools = 0;
            IsHorizonStandardConnection = false;
        }

        public bool IsHorizonStandardConnection { get; set; }

        public int AvailableDesktopPools { get; set; }

        public string PodName { get; set; }
    }
}
