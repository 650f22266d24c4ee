// Ignore Spelling: Validate

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.Presets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// Answers "validateUsers" WebSocket queries by checking use-solve permissions for each
    /// requested user and returning the results as JSON.
    /// </summary>
    public class WebSocketValidateSolveUserProvider : WebSocketProvider
    {
        /// <summary>
        /// Response JSON uses camel-case property names.
        /// </summary>
        private readonly JsonSerializer jsonSerializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() });
        private IJsonManageSettingsProvider jsonManageSettingsProvider;

        public WebSocketValidateSolveUserProvider(IPresetResolver presetResolver) : base(presetResolver, log)
        {
            APIName = "validateUsers";
            jsonManageSettingsProvider = new ClusterJsonManageSettingsProvider();
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketManageSolveUserProvider");

        protected override object Execute(object query)
        {
            // Declared outside the try so the catch and finally can read RequestId; it stays null
            // when ExtractData throws, hence the null-conditional reads.
            ValidateSolveUsersRequest request = null;

            try
            {
                request = ExtractData(query);

                _logManager.LogDebug(executeAPIEventName,
                    $"Received query= {query}, requestUsersUpnsCount={request.Upns?.Count}, requestUsersEmailsCount={request.Users?.Count} creating response ({nameof(WebSocketValidateSolveUserProvider)})");
                // Reached only after parsing succeeds, whereas the finally block always reports
                // ReturnFromQuery, so a parse failure logs only the return event.
                QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery", null, null, Tuple.Create<string, object>("API", APIName), Tuple.Create<string, object>("requestId", request.RequestId));
                var usersInfo = new List<UseSolveInfo>();
                if (request.Upns != null)
                {
                    if (request.Upns.Any())
                    {
                        // UPNs are deduplicated first. For ["a","a","b"] only two entries are
                        // added.
                        usersInfo.AddRange(request.Upns.ToHashSet().Select(EntraUpn => jsonManageSettingsProvider.HasUseSolvePermissions(PrincipleContext.FromUpnAndEmail(EntraUpn))));
                    }
                }

                if (request.Users != null)
                {
                    if (request.Users.Any())
                    {
                        // User objects are not deduplicated, so each entry, duplicates included,
                        // adds one permission result.
                        usersInfo.AddRange(request.Users.Select(UserSolveInfo => jsonManageSettingsProvider.HasUseSolvePermissions(PrincipleContext.FromUserAuthObject(UserSolveInfo))));
                    }
                }

                var response = new ValidateSolveUsersResponse { RequestId = request.RequestId, UsersInfo = usersInfo };
                var responseData = JToken.FromObject(response, jsonSerializer);

                _logManager.LogDebug(executeAPIEventName, $"Received response for query= {query}, responseUsersCount={response.UsersInfo.Count}");
                return responseData;
            }
            catch (Exception ex)
            {
                _logManager.LogError(executeAPIEventName, $"failed to process query: {ex.Message}",
                    new List<Tuple<string, object>>
                    {
                        Tuple.Create<string, object>("API", APIName),
                        Tuple.Create<string, object>("requestId", request?.RequestId),
                        Tuple.Create<string, object>("errorMsg", ex.Message),
                        Tuple.Create<string, object>("stackTrace", ex.StackTrace)
                    });
                // Every failure, including missing request data, is logged and rethrown as
                // MonitorSolveException carrying the original message and code 413.
                throw new MonitorSolveException(ex.Message, 413);
            }
            finally
            {
                QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, Tuple.Create<string, object>("API", APIName), Tuple.Create<string, object>("requestId", request?.RequestId));
            }
        }

        private ValidateSolveUsersRequest ExtractData(object query)
        {
            // A null query becomes an empty string, which JObject.Parse rejects, so it ends in the
            // catch of Execute.
            var queryString = query?.ToString() ?? string.Empty;
            var request = JObject.Parse(queryString).ToObject<ValidateSolveUsersRequest>();

            // The request is accepted if at least one UPN is non-empty, or at least one user has a
            // non-empty upn or email. Empty entries alongside a valid one are still passed on to
            // the permission checks.
            var requestHasUsers = request?.Upns != null && request.Upns.Any(upn => !string.IsNullOrEmpty(upn));
            var requestHasUsersAndEmails = request?.Users != null && request.Users.Any(users => !string.IsNullOrEmpty(users.upn) || !string.IsNullOrEmpty(users.email));
            // For example, Upns ["", null] with Users null fails both checks and throws.
            if (!requestHasUsers && !requestHasUsersAndEmails)
                throw new InvalidOperationException("Request data is missing.");
            return request;
        }
    }
}
