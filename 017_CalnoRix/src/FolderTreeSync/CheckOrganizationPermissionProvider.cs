/*
 * Answers a websocket query asking whether a user, identified by UPN or email plus optional roles,
 * holds an organization-wide permission. Execute parses and checks the JSON request, logs a
 * RecievedQuery performance event, builds a PrincipleContext and asks the cluster settings
 * provider. It returns that response as a camelCase JToken. Any exception yields the same response
 * shape with ErrorCode 413 and the exception message. A ReturnFromQuery event is logged on both
 * paths from the finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.Presets;
using DataContracts = CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using JsonProviders = CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FolderTreeSync
{
    internal class CheckOrganizationPermissionProvider : WebSocketProvider
    {
        private const string AUTH_API = "checkOrganizationWidePermission";

        private readonly IJsonManageSettingsProvider _jsonManageSettingsProvider;
        private readonly JsonSerializer _jsonSerializer;

        public CheckOrganizationPermissionProvider(IPresetResolver presetResolver)
            : base(presetResolver, log4net.LogManager.GetLogger("WebSocketCheckOrganizationWidePermissionProvider"))
        {
            APIName = AUTH_API;

            _jsonManageSettingsProvider = new JsonProviders.ClusterJsonManageSettingsProvider();

            // The camelCase resolver turns properties such as HasAccess into hasAccess in both the
            // success and the error JSON.
            _jsonSerializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            });
        }

        protected override object Execute(object query)
        {
            UserRoleAssignment request = null;
            // Created up front so the catch can set error fields even when parsing fails before
            // the provider is called.
            var response = new DataContracts.CheckOrganizationPermissionResponse();

            _logManager.LogDebug(executeAPIEventName, $"Received query= {query}, creating response (WebSocketCheckOrganizationWidePermissionProvider)", null);

            try
            {
                // ParseRequest throws on bad input, reaching the catch with request still null,
                // hence the null-conditional RequestId reads there and in finally.
                request = ParseRequest(query);

                // Roles are logged as their RoleIds joined by commas, so roles with ids A and B
                // give "A,B", or null when there are none.
                QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery", null, null,
                    Tuple.Create("API", APIName as object),
                    Tuple.Create("requestId", request.RequestId as object),
                    Tuple.Create("upn", request.Upn as object),
                    Tuple.Create("email", request.Email as object),
                    Tuple.Create("roles", (request.Roles == null ? null : string.Join(",", request.Roles.Select(i => i.RoleId))) as object),
                    Tuple.Create("permissionId", request.PermissionId as object));

                var principleContext = PrincipleContext.FromUpnAndEmail(request.Upn, request.Email, request.Roles);

                // PermissionId is nullable but ParseRequest has already ensured it has a value;
                // its text is upper-cased before the lookup.
                response = _jsonManageSettingsProvider.CheckOrganizationPermission(principleContext, request.PermissionId.ToString().ToUpper());

                var result = JToken.FromObject(response, _jsonSerializer);

                _logManager.LogDebug(executeAPIEventName, $"Received response for query= {query}, upn={request.Upn}, permissionId={request.PermissionId}, userHasAccess={response.HasAccess}", null);

                return result;
            }
            catch (Exception ex)
            {
                _logManager.LogError(executeAPIEventName, $"failed to process query: {ex.Message}", new List<Tuple<string, object>>
                {
                    Tuple.Create("API", APIName as object),
                    Tuple.Create("requestId", request?.RequestId as object),
                    Tuple.Create("errorMsg", ex.Message as object),
                    Tuple.Create("stackTrace", ex.StackTrace as object)
                });

                // Every exception type maps to this same code.
                response.ErrorCode = 413;
                response.ErrorMessage = ex.Message;

                return JToken.FromObject(response, _jsonSerializer);
            }
            finally
            {
                QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null,
                    Tuple.Create("API", APIName as object),
                    Tuple.Create("requestId", request?.RequestId as object),
                    Tuple.Create("hasAccess", response?.HasAccess as object),
                    Tuple.Create("errorCode", response?.ErrorCode as object),
                    Tuple.Create("errorMessage", response?.ErrorMessage as object));
            }
        }

        private static UserRoleAssignment ParseRequest(object data)
        {
            var queryAsString = data?.ToString();

            // Null or empty input is rejected here; other text goes to the deserializer, and a
            // literal "null" yields a null result caught below.
            if (string.IsNullOrEmpty(queryAsString))
            {
                throw new ArgumentException("Request query is empty");
            }

            var result = JsonConvert.DeserializeObject<UserRoleAssignment>(queryAsString);

            // Needs at least one non-blank of Upn and Email plus a PermissionId, so a request with
            // only an email and a permission id passes.
            if (result == null || (string.IsNullOrWhiteSpace(result.Upn) && string.IsNullOrWhiteSpace(result.Email)) || !result.PermissionId.HasValue)
            {
                throw new InvalidOperationException("Request data is missing.");
            }
            return result;
        }
    }
}
