using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using Calnorix.ZalriVio.Master.Client;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    /// <summary>
    /// master service that is to be used when console finds itself offline.
    /// and prevent attemtps from exiting this state.
    /// 
    /// this has 2 purposes - to favor offline polling and to shutdown 
    /// meta-master attempts.
    /// 
    /// endpoint must be the same as a regular master, since this will replace
    /// the target wcf service definition.
    /// </summary>
    public class MasterOfflineService : IMasterServiceClient
    {
        public MasterOfflineService() { }

        /// <summary>
        /// Always answers not-master with offline notation, so buildClaim never builds a claim from
        /// this service's responses.
        /// </summary>
        public CheckMasterResponse CheckMasterStatus(Identifier identifier, string dbFriendlyName, string currentSessionJwt, IndependentSitesMasterData independentSitesData)
        {
            // The nested initializer sets a property on the NotifierDescriptor the response
            // already holds; it does not create a new one.
            return new CheckMasterResponse
            {
                IsMaster = false,
                NotifierDescriptor = { IsOfflineNotation = true }
            };
        }

        public CheckMasterResponse GetMasterStatus(Identifier identifier, string dbFriendlyName, string currentSessionJwt, IndependentSitesMasterData independentSitesData)
        {
            return new CheckMasterResponse
            {
                IsMaster = false,
                NotifierDescriptor = { IsOfflineNotation = true }
            };
        }

        /// <summary>
        /// Checkout deliberately does nothing while offline.
        /// </summary>
        public void NotifierCheckout(Identifier identifier, string dbFriendlyName, string currentSessionJwt, IndependentSitesMasterData independentSitesData)
        {
        }
    }
}
