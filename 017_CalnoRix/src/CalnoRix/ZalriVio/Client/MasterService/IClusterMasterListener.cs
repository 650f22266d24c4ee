using ZalriVio.Client.Base;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    public interface IClusterMasterListener : IClusterBehavior
	{
		void WaiveMasterRole();
		/// <summary>
		/// Checks the master claim against the live service, whereas GetCachedClaim returns the
		/// last known one.
		/// </summary>
		MasterClaim TryOnlineClaimValidation();
		MasterClaim GetCachedClaim();
		/// <summary>
		/// Drops the current view of who the master is, so it must be worked out again.
		/// </summary>
		void ResetMasterPerception();

		/// <summary>
		/// Conducts an offline Check to see if the given descriptor belongs to us and set the required fields accordingly
		/// <para> Warning : It will not stop even if an error happens </para>
		/// </summary>
		MasterClaim ConductOfflinePole();

        /// <summary>
        /// This function is responsible for taking all the sites mode settings from the environment, unifying them into a representable sites mode setting, and return it to the callee.
        /// Each call, the function refreshes the data structures and reduce its entries to site mode. it compares the given value to the one generated before returning it.
        /// </summary>
        bool GetAndValidateISModeSettings(bool givenClaimISMode);

		/// <summary>
		/// Marks the current master view as under challenge.
		/// </summary>
		void MarkMasterPerceptionChallenged();
	}	
}
