using ZalriVio.Client.Base;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Communication.Services;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    /// <summary>
    /// Extends master identification with status checks and events raised when the master goes
    /// offline or is verified.
    /// </summary>
    public interface IClusterMasterService: IMasterIdentifierService
	{
		/// <summary>
		/// When set, this client tries to take the master role.
		/// </summary>
		bool TakeMaster { get; set; }
		CheckMasterResponse CheckClientStatus();
		string GetMasterAddress(NotifierDescriptor master);
		event System.EventHandler<NotifierDescriptor> MasterIsOffline;
		/// <summary>
		/// Last time the client was connected to the master.
		/// </summary>
		System.DateTime LastConnectedTime { get; set; }
		NotifierDescriptor QueryMasterStatus();
		void ResetMasterPerception();

        /// <summary>
        /// Marks the zalrivio client to ignore the next verification call to the master as its being tested for validity anyway
        /// </summary>
        void MarkPerceptionChallenged();

        /// <summary>
        /// Event will occur when we receive master response from master,
        /// and we are sure we are talking with the right master.
        /// </summary>
        event System.EventHandler MasterVerified;

	}
}
