/*
 * Adapts the master web-service proxy to IMasterServiceClient. Each operation turns the identifier
 * and database name into a CheckMasterStatusRequest and calls the matching service operation. For
 * the two status calls, it then maps the service's CheckMasterStatusResponse to the client-side
 * CheckMasterResponse. The session token and independent-sites data are accepted but never sent.
 * Each call writes a debug log line before and after the service call, and nothing is caught here,
 * so proxy exceptions reach the caller.
 */
using System.Reflection;
using log4net;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.MasterService.Contracts;
using UserManagement.Exceptions;
using MasterIdentifier = CalnoRix.ZalriVio.MasterService.Contracts.MasterIdentifier;

namespace Calnorix.ZalriVio.Master.Client
{
    public class MasterWSClientAdapter : IMasterServiceClient
    {
        private static readonly ILog oLogger = LogManager.GetLogger(
            MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Injected service that every public method calls through; it is kept for the adapter's
        /// lifetime.
        /// </summary>
        private readonly IMasterService mMasterServiceClient;

        public MasterWSClientAdapter(IMasterService masterServiceWrapper)
        {
            mMasterServiceClient = masterServiceWrapper;
        }

        public CheckMasterResponse CheckMasterStatus(Identifier identifier, string dbFriendlyName, string currentSessionJwt, IndependentSitesMasterData independentSitesData)
        {
            oLogger.Debug($"CheckMasterStatus started (identifier={identifier}, dbFriendlyName={dbFriendlyName})");

            var request = CreateMasterServiceCheckMasterStatusRequest(identifier, dbFriendlyName);
            var response = CheckMasterResponse(mMasterServiceClient.CheckMasterStatus(request));
            // This log line reads response.Exception, which the mapping always sets to an object,
            // so it prints that object rather than null.
            oLogger.Debug($"CheckMasterStatus finished (identifier={identifier}, dbFriendlyName={dbFriendlyName}) response.IsSuccess={response.IsSuccess} response.IsMaster={response.IsMaster} response.Exception={response.Exception}");

            return response;
        }

        public CheckMasterResponse GetMasterStatus(Identifier identifier, string dbFriendlyName, string currentSessionJwt, IndependentSitesMasterData independentSitesData)
        {
            oLogger.Debug($"GetMasterStatus started (identifier={identifier}, dbFriendlyName={dbFriendlyName})");
            
            var request = CreateMasterServiceCheckMasterStatusRequest(identifier, dbFriendlyName);

            // Differs from CheckMasterStatus only in which service operation is called; the
            // request and the response mapping are identical.
            var response = CheckMasterResponse(mMasterServiceClient.GetMasterStatus(request));

            oLogger.Debug($"GetMasterStatus finished (identifier={identifier}, dbFriendlyName={dbFriendlyName}) response.IsSuccess={response.IsSuccess} response.IsMaster={response.IsMaster} response.Exception={response.Exception}");

            return response;
        }

        public void NotifierCheckout(Identifier identifier, string dbFriendlyName, string currentSessionJwt, IndependentSitesMasterData independentSitesData)
        {
            oLogger.Debug($"NotifierCheckout started (identifier={identifier}, dbFriendlyName={dbFriendlyName})");
            
            var request = CreateMasterServiceCheckMasterStatusRequest(identifier, dbFriendlyName);
            // No response is returned or mapped here, so only the finished log line marks
            // completion.
            mMasterServiceClient.NotifierCheckout(request);

            oLogger.Debug($"NotifierCheckout finished (identifier={identifier}, dbFriendlyName={dbFriendlyName})");
        }

        #region private

        /// <summary>
        /// Copies identifier fields into the service contract, renaming ClientId to CallerId.
        /// Identifier must not be null, because its members are read directly.
        /// </summary>
        private static CheckMasterStatusRequest CreateMasterServiceCheckMasterStatusRequest(Identifier identifier, string dbFriendlyName)
        {
            return new CheckMasterStatusRequest
            {
                DBFriendlyName = dbFriendlyName,
                Identifier = new MasterIdentifier
                {
                    CallerId = identifier.ClientId,
                    IsMonitor = identifier.IsMonitor,
                    IsVMwareCustomer = identifier.IsVMwareCustomer,
                    MonitorId = identifier.MonitorId,
                    NotifierDescription = identifier.NotifierDescription,
                    OrganizationId = identifier.OrganizationId,
                    OrganizationName = identifier.OrganizationName
                }
            };
        }

        /// <summary>
        /// Always builds both Exception and NotifierDescriptor objects, even on success, by reading
        /// response.oException and response.NotifierDescriptor members directly, so both must be
        /// non-null. SiteId, IsIndependentSitesMode and IsIndependentSitesModeSqn are not set and
        /// keep their defaults: Guid.Empty, false and 0.
        /// </summary>
        private static CheckMasterResponse CheckMasterResponse(CheckMasterStatusResponse response)
        {
            var ret = new CheckMasterResponse
            {
                Exception = new ErrorParameters
                {
                    ErrorCode = response.oException.ErrorCode,
                    ErrorData = response.oException.ErrorData,
                    Message = response.oException.Message,
                    StackTrace = response.oException.StackTrace
                },
                IsMaster = response.IsMaster,
                IsSuccess = response.IsSuccess,
                NotifierDescriptor = new NotifierDescriptor
                {
                    StartTime = response.NotifierDescriptor.StartTime,
                    ClientId = response.NotifierDescriptor.ClientId,
                    IsMonitor = response.NotifierDescriptor.IsMonitor,
                    NotifierDescription = response.NotifierDescriptor.NotifierDescription,
                    MonitorId = response.NotifierDescriptor.MonitorId,
                    IsOfflineNotation = response.NotifierDescriptor.IsOfflineNotation
                }
            };

            return ret;
        }

        #endregion
    }
}
