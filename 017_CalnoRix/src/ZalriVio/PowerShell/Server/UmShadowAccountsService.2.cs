/*
 * Forwards account requests from the PowerShell service host to the shadow-accounts
 * user-management client. AddAccount and ListAccounts both follow one pattern. They tag the call
 * with a fresh correlation ID and log pre-send and post-send events under it. They block on the
 * asynchronous client call, and they convert any failure during the call into one
 * InvalidOperationException. They then map the result back to PowerShell data contracts.
 */
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.UmShadowAccounts;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.UM.ShadowAccounts.Client;
using ZalriVio.UserManagement.Contracts.AddAccounts.Request;
using ZalriVio.UserManagement.Contracts.AddAccounts.Response;
using ZalriVio.UserManagement.Contracts.ListAccounts.Response;
using log4net;
using CalnoRix.Configuration.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GenericServiceResponse = ZalriVio.UserManagement.Contracts.Servicing.ServiceResponse;

namespace ZalriVio.PowerShell.Server
{
    public class UmShadowAccountsService : BasePowerShellService<IUmShadowAccountsService>
    {
        private readonly IServiceClientFactory<IUmShadowAccountsClient> _factory;
        private static readonly ILog _log = LogManager.GetLogger("UmShadowAccountsService");

        public UmShadowAccountsService(IServiceClientFactory<IUmShadowAccountsClient> factory)
        {
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        protected override Uri ServiceHostAddress => new Uri(Consts.UM_SHADOWACCOUNTS_SERVICE_URI);

        /// <summary>Create a user account, which can also optionally contain a group membership list.</summary>
        /// <param name="psRequest">An <see cref="AddAccountPsRequest"/> instance that represents the data about a new user account request.</param>
        /// <returns>An <see cref="AddAccountPsResponse"/> instance that represents the adding account request status results.</returns>
        public AddAccountPsResponse AddAccount(AddAccountPsRequest psRequest)
        {
            // The request is converted and validated before the try block, so a bad request throws
            // its own validation error and no call or log entry is made.
            AddAccountsRequestData preparedRequest = psRequest.PrepareDataContract();

            preparedRequest.Validate();

            AddAccountsResponseData result;
            // One ID per call links the pre-send, post-send and fault log lines and is also passed
            // to the client.
            Guid correlationId = Guid.NewGuid();

            try
            {
                _log.Info($"event_name=AddAccountPreSend correlation_id={correlationId}");

                IUmShadowAccountsClient client = _factory.GetServiceClient();
                AddAccountsRequest request = new AddAccountsRequest{ UserAccounts = new List<AddAccountsRequestData> { preparedRequest } };

                // The request holds exactly one account, so Single expects exactly one result
                // item. Zero or several items throw here and are wrapped like any client fault.
                result = client.AddAccounts(request, correlationId).GetAwaiter().GetResult().Data.Single();

                _log.Info($"event_name=AddAccountPostSend correlation_id={correlationId}");
            }
            catch (Exception ex)
            {
                _log.Warn($"event_name=AddAccountSendFault correlation_id={correlationId}", ex);
                // The original exception is kept as InnerException and logged with the correlation
                // ID. The caller only receives the generic message.
                throw new InvalidOperationException("An unknown issue occurred while executing the request.", ex);
            }

            // The response is validated outside the try block, so a failed check is not relabelled
            // as an unknown send issue.
            result.Validate();

            return result.PrepareDataContract();
        }

        /// <summary>Lists all user accounts.</summary>
        /// <returns>An array of <see cref="ListAccountsPsResponse"/> instances that represents the user accounts.</returns>
        public ListAccountsPsResponse[] ListAccounts()
        {
            IEnumerable<ListAccountsResponseData> result;
            Guid correlationId = Guid.NewGuid();

            try
            {
                _log.Info($"event_name=ListAccountsPreSend correlation_id={correlationId}");

                IUmShadowAccountsClient client = _factory.GetServiceClient();

                // GetAwaiter().GetResult() blocks the service thread until the client responds and
                // rethrows the task's exception directly rather than as an AggregateException.
                result = (client.ListAccounts(correlationId).GetAwaiter().GetResult().Data);

                _log.Info($"event_name=ListAccountsPostSend correlation_id={correlationId}");
            }
            catch (Exception ex)
            {
                _log.Warn($"event_name=ListAccountsSendFault correlation_id={correlationId}", ex);
                throw new InvalidOperationException("An unknown issue occurred while executing the request.", ex);
            }
            
            // Converts the accounts received into the PowerShell response array.
            return result.PrepareDataContract();
        }

        public new bool IsAlive()
        {
            // Answers true without contacting the shadow-accounts client.
            return true;
        }
    }
}
