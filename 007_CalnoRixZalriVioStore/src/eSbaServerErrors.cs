/*
 * Error codes 801 to 807 run consecutively, each named after a store operation.
 */
namespace CalnoRix.ZalriVio.Store
{
    public enum eSbaServerErrors
    {
        CheckRepositoryUpdateStatus   = 801,
        CheckPoularityUpdateStatus    = 802,
        GetRepositoryUpdates          = 803,
        GetPopularityUpdates          = 804,
        ShareSBA	                  = 805,
        DownloadSBA                   = 806,
        GetEULA = 807
    }
}
