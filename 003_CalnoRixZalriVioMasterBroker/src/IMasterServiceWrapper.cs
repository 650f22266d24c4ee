/*
 * Declares the calls for master broker status as an interface. Every method takes a
 * CheckMasterBrokerStatusRequest and a JWT string. They come in pairs: each plain method has a
 * Site-prefixed twin with the same signature.
 */
using ZalriVio.Client.Base;
using ZalriVio.MasterBroker.Contracts;
using System.Security.Cryptography.X509Certificates;


namespace CalnoRix.ZalriVio.MasterBroker
{
    public interface IMasterServiceWrapper
    {
        /// <summary>
        /// The jwt is a separate argument, not a field of the request.
        /// </summary>
        global::ZalriVio.MasterBroker.Contracts.CheckMasterBrokerStatusResponse CheckMasterStatus(global::ZalriVio.MasterBroker.Contracts.CheckMasterBrokerStatusRequest request, string jwt);
        global::ZalriVio.MasterBroker.Contracts.CheckMasterBrokerStatusResponse GetMasterStatus(global::ZalriVio.MasterBroker.Contracts.CheckMasterBrokerStatusRequest request, string jwt);
        /// <summary>
        /// Returns void, so callers get no status response back.
        /// </summary>
        void NotifierCheckout(global::ZalriVio.MasterBroker.Contracts.CheckMasterBrokerStatusRequest request, string jwt);
        global::ZalriVio.MasterBroker.Contracts.CheckMasterBrokerStatusResponse SiteCheckMasterStatus(global::ZalriVio.MasterBroker.Contracts.CheckMasterBrokerStatusRequest request, string jwt);
        global::ZalriVio.MasterBroker.Contracts.CheckMasterBrokerStatusResponse SiteGetMasterStatus(global::ZalriVio.MasterBroker.Contracts.CheckMasterBrokerStatusRequest request, string jwt);
        void SiteNotifierCheckout(global::ZalriVio.MasterBroker.Contracts.CheckMasterBrokerStatusRequest request, string jwt);
        /// <summary>
        /// Only a getter is declared, so callers can read the client but not replace it.
        /// </summary>
        BaseProtobufClient Client { get; }

    }
}
