/*
 * Supplies the GetCOPSolveConfigInfoResponse data contract through one parameterless call.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace paClient.Core.Infrastructure
{
	internal interface ICOPSolveConfigProvider
	{
		GetCOPSolveConfigInfoResponse GetCOPSolveConfigInfo();
	}
}
