/*
 * Answers a web-socket query asking whether a user has an organization-wide permission. Execute
 * parses the raw query, reports a "RecievedQuery" performance event, builds a PrincipleContext
 * from the user's UPN, email and roles, and asks the settings provider for the result. The result
 * is then converted to a JToken. Every exception is caught and logged, and the same response type
 * is returned with its error fields set, so callers never get a throw. The finally block reports a
 * "ReturnFromQuery" event on both the success and failure paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    class CheckOrganizationWidePermissionProvider : WebSocketProvider
    {
        private const string API_NAME = "checkOrganizationWidePermission";
        /// <summary>
        /// Does the permission check; Execute calls CheckOrganizationPermission on it once per
        /// query.
        /// </summary>
        private readonly IJsonManageSettingsProvider _manageSettingsProvider;

        protected override object Execute(object query)
        {
            // Stays null when parsing throws, which is why the catch and finally blocks read
            // RequestId through "?.".
            CheckOrganizationWidePermissionRequest checkOrganizationPermissionQuery = null;
            // Created before the try so the catch block always has an object to put the error code
            // and message on, even if the check never ran.
            CheckOrganizationPermissionResponse checkOrganizationPermissionResponse = new CheckOrganizationPermissionResponse();

            _logManager.LogDebug(executeAPIEventName, $"Received query= {query}, creating response ({"WebSocketCheckOrganizationWidePermissionProvider"})", null);
            try
            {
                checkOrganizationPermissionQuery = ParseCheckOrganizationPermissionRequest(query);

                // Roles are logged as a comma-joined list of RoleId values (roles "a" and "b" give
                // "a,b"), or null when the request has no Roles.
                QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery", null, null, new[]
                {
                    Tuple.Create<string, object>("API", APIName),
                    Tuple.Create<string, object>("requestId", checkOrganizationPermissionQuery.RequestId),
                    Tuple.Create<string, object>("upn", checkOrganizationPermissionQuery.Upn),
                    Tuple.Create<string, object>("email", checkOrganizationPermissionQuery.Email),
                    Tuple.Create<string, object>("roles", checkOrganizationPermissionQuery.Roles != null ? string.Join(",", checkOrganizationPermissionQuery.Roles.Select(role => role.RoleId)) : null),
                    Tuple.Create<string, object>("permissionId", checkOrganizationPermissionQuery.PermissionId)
                });

                var principleContext = PrincipleContext.FromUpnAndEmail(checkOrganizationPermissionQuery.Upn, checkOrganizationPermissionQuery.Email, checkOrganizationPermissionQuery.Roles);
                // PermissionId is known to be non-null here because the parser rejects requests
                // without it; Guid.ToString gives lowercase hex, and ToUpper turns it to uppercase
                // before the lookup.
                checkOrganizationPermissionResponse = _manageSettingsProvider.CheckOrganizationPermission(principleContext, checkOrganizationPermissionQuery.PermissionId.ToString().ToUpper());

                // Uses the serializer in engine, so the JSON shape of the response follows that
                // serializer's settings.
                var responseObj = JToken.FromObject(checkOrganizationPermissionResponse, engine);

                _logManager.LogDebug(executeAPIEventName, $"Received response for query= {query}, upn={checkOrganizationPermissionQuery.Upn}, permissionId={checkOrganizationPermissionQuery.PermissionId}, userHasAccess={checkOrganizationPermissionResponse.HasAccess}", null);
                return responseObj;
            }
            catch (Exception e)
            {
                _logManager.LogError(executeAPIEventName, $"failed to process query: {e.Message}", new List<Tuple<string, object>>() {
                    Tuple.Create<string, object>("API", APIName),
                    Tuple.Create<string, object>("requestId", checkOrganizationPermissionQuery?.RequestId) ,
                    Tuple.Create<string, object>("errorMsg", e.Message),
                    Tuple.Create<string, object>("stackTrace", e.StackTrace) });

                // Sets code 413 on every failure, whatever the exception type, with the exception
                // text as the message; a nonzero ErrorCode is what marks the reply as failed.
                checkOrganizationPermissionResponse.ErrorCode = (int)ErrorCodes.GetTaskFetchFilterError;
                checkOrganizationPermissionResponse.ErrorMessage = e.Message;

                return JToken.FromObject(checkOrganizationPermissionResponse, engine);
            }
            finally
            {
                // Runs after whichever return was taken, so hasAccess, errorCode and errorMessage
                // match the object actually sent back.
                QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, new[]
                {
                    Tuple.Create<string, object>("API", APIName),
                    Tuple.Create<string, object>("requestId", checkOrganizationPermissionQuery?.RequestId),
                    Tuple.Create<string, object>("hasAccess", checkOrganizationPermissionResponse?.HasAccess),
                    Tuple.Create<string, object>("errorCode", checkOrganizationPermissionResponse?.ErrorCode),
                    Tuple.Create<string, object>("errorMessage", checkOrganizationPermissionResponse?.ErrorMessage)
                });
            }
        }

        /// <summary>
        /// A null or empty query throws ArgumentException. JSON that deserializes to null, has both
        /// Upn and Email blank, or has no PermissionId throws InvalidOperationException; for
        /// example, {"upn":" ","email":null,"permissionId":"..."} fails. Execute catches both.
        /// </summary>
        private static CheckOrganizationWidePermissionRequest ParseCheckOrganizationPermissionRequest(object queryObj)
        {
            string query = queryObj?.ToString();

            if (String.IsNullOrEmpty(query))
            {
                throw new ArgumentException("Request query is empty");
            }
            var parsedRequest = JsonConvert.DeserializeObject<CheckOrganizationWidePermissionRequest>(query);
            if (parsedRequest == null || ((String.IsNullOrWhiteSpace(parsedRequest.Upn) && String.IsNullOrWhiteSpace(parsedRequest.Email)) || parsedRequest.PermissionId == null ))
            {
                throw new InvalidOperationException("Request data is missing.");
            }

            return (CheckOrganizationWidePermissionRequest)parsedRequest;
        }
    }
}
