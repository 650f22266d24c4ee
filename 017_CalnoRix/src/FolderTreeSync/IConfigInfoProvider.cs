/*
 * Returns a GetCOPSolveConfigInfoResponse synchronously and takes no arguments.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace FolderTreeSync
{
    internal interface IConfigInfoProvider
    {
        GetCOPSolveConfigInfoResponse GetCOPSolveConfigInfo();
    }
}
