/*
 * Contract with one parameterless method returning a GetCOPSolveConfigInfoResponse.
 */
namespace A
{
    internal interface UEB
    {
        CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts.GetCOPSolveConfigInfoResponse GetCOPSolveConfigInfo();
    }
}
