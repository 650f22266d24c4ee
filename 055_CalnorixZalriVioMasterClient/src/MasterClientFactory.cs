/*
 * Picks a master-status client for the requested service type and returns it through
 * IMasterServiceClient. A web-service request builds a new MasterWSClientAdapter around a new
 * MasterServiceClient on every call. A broker request instead shares one MasterBrokerClientAdapter
 * per factory instance, created lazily under a lock. The failure callback given on the first
 * broker creation is attached to the broker client's failed-response event. Later broker calls
 * reuse that client, so the URL, proxy, ids and callback they pass have no effect.
 */
using System;
using System.Net;
using System.Reflection;
using ZalriVio.Client.Base;
using log4net;
using CalnoRix.ZalriVio.MasterBroker;
using Master.WS.Proxy;

namespace Calnorix.ZalriVio.Master.Client
{
    public enum ServiceTypeEnum
    {
        MasterWS,
        MasterBroker
    }

    public class MasterClientFactory
    {
        private static readonly ILog oLogger = LogManager.GetLogger(
            MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Cached broker adapter: null until the first broker request, and never cleared afterwards
        /// by this class.
        /// </summary>
        private MasterBrokerClientAdapter mMasterBrokerClient;
        /// <summary>
        /// Guards the null-check-then-create of mMasterBrokerClient so that concurrent Create calls
        /// end up sharing one adapter.
        /// </summary>
        private readonly object lockMasterBrokerClient = new object();

        /// <summary>
        ///     The factory method 
        /// </summary>
        /// <param name="serviceTypeEnum"> Method of communication: Using IIS WS or the master broker</param>
        /// <param name="serviceUrl">URL of the service</param>
        /// <param name="webProxy">Optional Web proxy</param>
        /// <param name="callerId">Sender of request (a.k.a., client ID)</param>
        /// <param name="orgId">Customer's Organization ID</param>
        /// <param name="action">Called when the master broker reports a failed response</param>
        /// <returns>The client for the requested service type</returns>
        public IMasterServiceClient Create(
            ServiceTypeEnum serviceTypeEnum,
            string serviceUrl,
            IWebProxy webProxy,
            string callerId,
            Guid? orgId,
            Action<FailedResponseEventArgs> action)
        {
            oLogger.Debug($"Create serviceTypeEnum={serviceTypeEnum}, serviceUrl={serviceUrl}, webProxy={webProxy}, callerId={callerId}, orgId={orgId}");

            switch (serviceTypeEnum)
            {
                case ServiceTypeEnum.MasterWS:
                    oLogger.Debug("Create returning new MasterServiceClient(" + serviceUrl + ")");
                    // The web-service path uses only serviceUrl; webProxy, callerId, orgId and
                    // action are not passed on.
                    return new MasterWSClientAdapter(new MasterServiceClient(serviceUrl));
                case ServiceTypeEnum.MasterBroker:
                    return CreateMasterBrokerClient(
                        serviceUrl, webProxy, callerId, orgId, action);
                default:
                    // Reached only for values outside the declared members, such as a cast integer
                    // like (ServiceTypeEnum)5; the exception message is just the parameter name.
                    throw new ArgumentException(nameof(serviceTypeEnum));
            }
        }

        #region private
        private IMasterServiceClient CreateMasterBrokerClient(
            string sMasterBrokerServiceUrl,
            IWebProxy oWebProxy,
            string sCallerId,
            Guid? OrgId,
            Action<FailedResponseEventArgs> onFailedResponseAction)
        {
            oLogger.Debug($"Create returning new MasterClientWrapper(new MasterBrokerClient({sMasterBrokerServiceUrl}, webProxy, orgId={OrgId}, callerId={sCallerId}))");

            lock (lockMasterBrokerClient)
            {
                if (mMasterBrokerClient == null)
                {
                    oLogger.Debug("Create new MasterBrokerClientAdapter");
                    var masterBrokerClient =
                        new MasterClientWrapper(
                            sMasterBrokerServiceUrl, oWebProxy, OrgId, sCallerId);
                    // Drops the event sender and forwards only the event args; this captures the
                    // callback from the call that created the client.
                    masterBrokerClient.Client.OnFailedResponse += (o, c) => onFailedResponseAction(c);
                    mMasterBrokerClient = new MasterBrokerClientAdapter(masterBrokerClient);
                }

                // Returned inside the lock, so every caller gets the same instance whether or not
                // this call created it.
                return mMasterBrokerClient;
            }
        }

        #endregion
    }
}
