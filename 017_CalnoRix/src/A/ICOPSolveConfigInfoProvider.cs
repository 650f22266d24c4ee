/*
 * Declares a single synchronous call returning the COP solve configuration info response.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace A
{
    internal interface ICOPSolveConfigInfoProvider
    {
        GetCOPSolveConfigInfoResponse GetCOPSolveConfigInfo();
    }
}
