/*
 * Acts as an IMasterServiceClient that answers locally without calling a server. CheckMasterStatus
 * always reports success and master status, building the notifier descriptor from the identifier
 * passed to the call. GetMasterStatus throws NotSupportedException, and NotifierCheckout does
 * nothing.
 */
using CalnoRix.ZalriVio.MasterService;
using System;
using System.ServiceModel;
using Calnorix.ZalriVio.Master.Client;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    public class MasterServiceDualClientClient : IMasterServiceClient
    {
        Calnorix.ZalriVio.Master.Client.Identifier _identifier;
        public MasterServiceDualClientClient(Calnorix.ZalriVio.Master.Client.Identifier identifier)
        {
            _identifier = identifier;
        }

        // The following methods are not supported, as notifiers are not used with this protocol

        public CheckMasterResponse CheckMasterStatus(
            Calnorix.ZalriVio.Master.Client.Identifier identifier,
            string dbFriendlyName,
            string currentSessionJwt,
            Calnorix.ZalriVio.Master.Client.IndependentSitesMasterData independentSitesData)
        {
            // ClientId is converted to its string form; monitor flag and description are copied
            // unchanged from the identifier argument.
            var response = new Calnorix.ZalriVio.Master.Client.CheckMasterResponse
            {
                IsMaster = true,
                IsSuccess = true,
                NotifierDescriptor = new NotifierDescriptor
                {
                    ClientId = identifier.ClientId.ToString(),
                    IsMonitor = identifier.IsMonitor,
                    NotifierDescription = identifier.NotifierDescription,
                }
            };

            return response;
        }

        public CheckMasterResponse GetMasterStatus(
            Calnorix.ZalriVio.Master.Client.Identifier identifier,
            string dbFriendlyName,
            string currentSessionJwt,
            Calnorix.ZalriVio.Master.Client.IndependentSitesMasterData independentSitesData)
        {
            // Every call fails, so callers must use CheckMasterStatus with this client.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Empty body: a checkout is accepted and has no effect.
        /// </summary>
        public void NotifierCheckout(
            Calnorix.ZalriVio.Master.Client.Identifier identifier,
            string dbFriendlyName,
            string currentSessionJwt,
            Calnorix.ZalriVio.Master.Client.IndependentSitesMasterData independentSitesData)
        {
        }
    }
}
