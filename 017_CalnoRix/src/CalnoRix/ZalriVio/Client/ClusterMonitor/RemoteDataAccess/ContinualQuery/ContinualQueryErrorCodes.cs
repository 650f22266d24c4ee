/*
 * Holds the numeric error code used for a continual-query timeout.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public class ContinualQueryErrorCodes
    {
        public static int Timeout = 504;
    }
}
