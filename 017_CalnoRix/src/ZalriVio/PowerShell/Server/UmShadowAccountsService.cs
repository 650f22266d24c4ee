/*
 * Exposes shadow-account management to PowerShell clients by forwarding calls to a user-management
 * service client. Each operation maps the PowerShell contract to the backend request, obtains a
 * client from the injected factory, waits synchronously on the asynchronous call and maps the
 * result back. A fresh correlation id ties together the pre-send, post-send and fault log lines of
 * one call. Any failure during the send is rethrown as a generic InvalidOperationException with
 * the original as its inner exception.
 */
using FolderTreeSync;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.UmShadowAccounts;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.UM.ShadowAccounts.Client;
using log4net;
using CalnoRix.Configuration.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// One service instance handles all calls, one at a time, and exception details are included in
    /// the faults returned to clients.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, 
        InstanceContextMode = InstanceContextMode.Single, 
        IncludeExceptionDetailInFaults = true, 
        ConcurrencyMode = ConcurrencyMode.Single)]
    public class UmShadowAccountsService : BasePowerShellService<IUmShadowAccountsService>, IUmShadowAccountsService
    {
        private static readonly ILog _logger = LogManager.GetLogger("UmShadowAccountsService");
        private readonly IServiceClientFactory<IUmShadowAccountsClient> _clientFactory;

        protected override Uri ServiceHostAddress => new Uri(Consts.UM_SHADOWACCOUNTS_SERVICE_URI);

        public UmShadowAccountsService(IServiceClientFactory<IUmShadowAccountsClient> factory)
        {
            this._clientFactory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        /// <see cref="IUmShadowAccountsService.AddAccount"/>
        public AddAccountPsResponse AddAccount(AddAccountPsRequest psRequest)
        {
            var request = AccountContractMapper.ToAddAccountsRequest(psRequest);
            // Validation runs before the try block, so its exceptions reach the caller unwrapped.
            AddAccountsHelpers.ValidateRequest(request);

            UserManagement.Contracts.AddAccounts.Response.AddAccountsResponseData response;
            var correlationId = Guid.NewGuid();
            try
            {
                _logger.Info($"event_name=AddAccountPreSend correlation_id={correlationId}");
                var serviceClient = _clientFactory.GetServiceClient();
                var ddestr = new UserManagement.Contracts.AddAccounts.Request.AddAccountsRequest
                {
                    UserAccounts = new List<UserManagement.Contracts.AddAccounts.Request.AddAccountsRequestData> { request }
                };
                // Sends a batch of exactly one account; Single throws if the reply does not hold
                // exactly one entry, and the catch turns that into the generic error.
                response = serviceClient.AddAccounts(ddestr, correlationId).GetAwaiter().GetResult().Data.Single();
                _logger.Info($"event_name=AddAccountPostSend correlation_id={correlationId}");
            }
            catch (Exception ex)
            {
                _logger.Warn($"event_name=AddAccountSendFault correlation_id={correlationId}", ex);

                throw new InvalidOperationException("An unknown issue occurred while executing the request.", ex);
            }

            // Runs outside the try block, so failures reported inside the response come from
            // ThrowOnFailure rather than from the generic wrapper.
            AddAccountsHelpers.ThrowOnFailure(response);

            return AccountContractMapper.ToAddAccountPsResponse(response);
        }

        /// <see cref="IUmShadowAccountsService.ListAccounts"/>
        public ListAccountsPsResponse[] ListAccounts()
        {
            IEnumerable<UserManagement.Contracts.ListAccounts.Response.ListAccountsResponseData> response;
            var correlationId = Guid.NewGuid();
            try
            {
                _logger.Info($"event_name=ListAccountsPreSend correlation_id={correlationId}");
                response = _clientFactory.GetServiceClient()
                    .ListAccounts(correlationId)
                    .GetAwaiter().GetResult().Data;
                _logger.Info($"event_name=ListAccountsPostSend correlation_id={correlationId}");
            }
            catch (Exception ex)
            {
                _logger.Warn($"event_name=ListAccountsSendFault correlation_id={correlationId}", ex);

                throw new InvalidOperationException("An unknown issue occurred while executing the request.", ex);
            }

            return AccountContractMapper.ToListAccountsPsResponses(response);
        }

        /// <see cref="IUmShadowAccountsService.IsAlive"/>
        public bool IsAlive()
        {
            // Always true: the call reaching this method is itself the liveness signal.
            return true;
        }
    }
}
