/*
 * Supplies the COP solve configuration info response, returned synchronously.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace A
{
    internal interface ISolveConfigInfoProvider
    {
        GetCOPSolveConfigInfoResponse GetCOPSolveConfigInfo();
    }
}
