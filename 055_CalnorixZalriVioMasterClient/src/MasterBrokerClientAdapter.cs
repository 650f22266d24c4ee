using System.Reflection;
using log4net;
using CalnoRix.ZalriVio.MasterBroker;
using UserManagement.Exceptions;
using ZalriVio.MasterBroker.Contracts;

namespace Calnorix.ZalriVio.Master.Client
{
    /// <summary>
    /// Maps the shared client interface onto the master broker's contract types in both
    /// directions; unlike the web service adapter it sends the session token and the
    /// independent-sites data, and a site in independent-sites mode uses the broker's Site calls.
    /// </summary>
    public class MasterBrokerClientAdapter : IMasterServiceClient
    {
        private static readonly ILog oLogger = LogManager.GetLogger(
            MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly IMasterServiceWrapper mMasterBrokerClient;

        public MasterBrokerClientAdapter(IMasterServiceWrapper masterBrokerClient)
        {
            mMasterBrokerClient = masterBrokerClient;
        }

        public CheckMasterResponse CheckMasterStatus(Identifier identifier, string dbFriendlyName, string currentSessionJwt, IndependentSitesMasterData independentSitesData)
        {
            oLogger.Debug($"CheckMasterStatus started (identifier={identifier}, dbFriendlyName={dbFriendlyName})");

            var request = CreateRequest(identifier, dbFriendlyName, independentSitesData);
            var response = IsIndependentSite(independentSitesData)
                ? mMasterBrokerClient.SiteCheckMasterStatus(request, currentSessionJwt)
                : mMasterBrokerClient.CheckMasterStatus(request, currentSessionJwt);
            return CreateCheckMasterResponse(response);
        }

        public CheckMasterResponse GetMasterStatus(Identifier identifier, string dbFriendlyName, string currentSessionJwt, IndependentSitesMasterData independentSitesData)
        {
            oLogger.Debug($"GetMasterStatus started (identifier={identifier}, dbFriendlyName={dbFriendlyName})");

            var request = CreateRequest(identifier, dbFriendlyName, independentSitesData);
            var response = IsIndependentSite(independentSitesData)
                ? mMasterBrokerClient.SiteGetMasterStatus(request, currentSessionJwt)
                : mMasterBrokerClient.GetMasterStatus(request, currentSessionJwt);
            return CreateCheckMasterResponse(response);
        }

        public void NotifierCheckout(Identifier identifier, string dbFriendlyName, string currentSessionJwt, IndependentSitesMasterData independentSitesData)
        {
            oLogger.Debug($"NotifierCheckout started (identifier={identifier}, dbFriendlyName={dbFriendlyName})");

            var request = CreateRequest(identifier, dbFriendlyName, independentSitesData);
            if (IsIndependentSite(independentSitesData))
                mMasterBrokerClient.SiteNotifierCheckout(request, currentSessionJwt);
            else
                mMasterBrokerClient.NotifierCheckout(request, currentSessionJwt);
        }

        #region private

        private static bool IsIndependentSite(IndependentSitesMasterData independentSitesData)
        {
            return independentSitesData != null && independentSitesData.IsIndependentSiteMode;
        }

        private static CheckMasterBrokerStatusRequest CreateRequest(Identifier identifier, string dbFriendlyName, IndependentSitesMasterData independentSitesData)
        {
            return new CheckMasterBrokerStatusRequest
            {
                DBFriendlyName = dbFriendlyName,
                CallerId = identifier.ClientId,
                IsMonitor = identifier.IsMonitor,
                IsVMwareCustomer = identifier.IsVMwareCustomer,
                MonitorId = identifier.MonitorId,
                NotifierDescription = identifier.NotifierDescription,
                OrganizationId = identifier.OrganizationId,
                OrganizationName = identifier.OrganizationName,
                SiteId = identifier.SiteId,
                IsIndependentSiteMode = independentSitesData != null && independentSitesData.IsIndependentSiteMode,
                IsIndependentSiteModeSqn = independentSitesData == null ? 0 : independentSitesData.IsIndependentSiteModeSqn
            };
        }

        /// <summary>
        /// A response without a notifier or an error gets an empty one of each.
        /// </summary>
        private static CheckMasterResponse CreateCheckMasterResponse(CheckMasterBrokerStatusResponse response)
        {
            var notifier = response.Notifier ?? new MasterBrokerNotifier();
            var error = response.Error ?? new MasterBrokerError();
            return new CheckMasterResponse
            {
                IsSuccess = response.IsSuccess,
                IsMaster = response.IsMaster,
                Exception = new ErrorParameters
                {
                    ErrorCode = error.ErrorCode,
                    ErrorData = error.ErrorData,
                    Message = error.Message,
                    StackTrace = error.StackTrace
                },
                NotifierDescriptor = new NotifierDescriptor
                {
                    ClientId = notifier.ClientId,
                    IsMonitor = notifier.IsMonitor,
                    MonitorId = notifier.MonitorId,
                    NotifierDescription = notifier.NotifierDescription,
                    SiteId = notifier.SiteId,
                    StartTime = notifier.StartTime,
                    IsOfflineNotation = notifier.IsOfflineNotation,
                    IsIndependentSitesMode = notifier.IsIndependentSitesMode,
                    IsIndependentSitesModeSqn = notifier.IsIndependentSitesModeSqn
                }
            };
        }

        #endregion
    }
}
