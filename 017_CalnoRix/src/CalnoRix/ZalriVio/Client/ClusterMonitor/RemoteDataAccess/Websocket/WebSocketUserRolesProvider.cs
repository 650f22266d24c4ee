/*
 * Answers the getUserRoles web-socket query by resolving a user's role ids from the security
 * policy and returning them as a JSON response. It looks the roles up by UPN when a UPN is given,
 * and by email. Every failure inside Execute is caught and turned into an ErrorMessage and
 * ErrorCode on the same response object, so the method returns a response instead of throwing. UPN
 * lookup failures are reported to the performance logger and are tolerated only when an email is
 * also supplied.
 */
using ZalriVio.ServiceDiscovery.Common.News;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket
{
    public class WebSocketUserRolesProvider : WebSocketProvider
    {
        private const string API_NAME = "getUserRoles";

        public WebSocketUserRolesProvider(IPresetResolver presetResolver) : base(presetResolver, Log)
        {
            APIName = API_NAME;
        }
        
        protected override object Execute(object query)
        {
            // Created before the try so every catch block can fill its error fields, and the
            // single return below serializes either outcome.
            var response = new GetUserRolesResponse();

            try
            {
                Log.Debug("event_name=GetUserRolesIsRequested");
                var request = JObject.Parse(query?.ToString() ?? string.Empty).ToObject<GetUserRolesRequest>();

                // A request id that is not a GUID is reported as missing headers, with code
                // MissingHeaders.
                if (request.Headers?.RequestId == null || !Guid.TryParse(request.Headers.RequestId, out Guid correlationId))
                {
                    Log.Warn("event_name=GetUserRolesFailedDueMissingHeaders");
                    throw new MissingQueryHeadersException("Can not process 'getUserRoles' request, headers are missing");
                }

                Log.Debug($"event_name=GetUserRolesRequestParsed correlationId={correlationId} email={request.Email} upn={request.Upn}");

                // UPN roles are optional when the request also has a non-empty email. For example,
                // with both upn and email set and a failing UPN lookup, UserRolesViaUpn stays null
                // and UserRolesViaEmail is still filled. With a upn but no email, the failure
                // propagates to the handlers below.
                if (!String.IsNullOrWhiteSpace(request.Upn))
                {
                    response.UserRolesViaUpn = ResolveUserRolesFromUpn(request.Upn, !string.IsNullOrEmpty(request.Email), correlationId);
                }

                // Runs after the UPN step, so a rethrown UPN failure leaves this list unset.
                response.UserRolesViaEmail = SecurityPolicyFactory.Instance.GetCachedUserRolesViaEmail(request.Email)
                    .Select(group => new UserRoleDataContract
                    {
                        RoleId = group
                    })
                    .ToList();
            }
            catch (MissingQueryHeadersException ex)
            {
                Log.Error("event_name=MissingQueryHeadersException", ex);
                response.ErrorMessage = ex.Message;
                response.ErrorCode = (int)SolveMonitorErrorCode.MissingHeaders;
            }
            catch (JsonSerializationException ex)
            {
                // Covers failures converting the parsed object to GetUserRolesRequest; malformed
                // JSON text raises JsonReaderException from JObject.Parse, which is not this type,
                // so it ends in the general handler with code -1.
                Log.Error("event_name=JsonSerializationException", ex);
                response.ErrorMessage = ex.Message;
                response.ErrorCode = (int)SolVEGeneralErrors.ParseError;
            }
            catch (UserByUpnNotFoundException)
            {
                // The exception itself is not logged here, and a fixed message replaces its own.
                Log.Error("event_name=UserByUpnNotFoundException");
                response.ErrorMessage = "User by upn was not found";
                response.ErrorCode = (int)SolveMonitorErrorCode.UserByUpnNotFound;
            }
            catch (Exception ex)
            {
                Log.Error("event_name=RolesEvaluationGeneralException", ex);
                response.ErrorMessage = ex.Message;
                // -1 marks any error that has no dedicated code.
                response.ErrorCode = -1;
            }

            return JToken.FromObject(response);
        }

        /// <summary>
        /// Maps each role id returned for the UPN to a UserRoleDataContract; on any failure it
        /// first reports the UPN, the optional flag, the correlation id and the exception text,
        /// then decides whether to swallow the error.
        /// </summary>
        private static ICollection<UserRoleDataContract> ResolveUserRolesFromUpn(string upn, bool upnUserRolesAreOptional, Guid correlationId)
        {
            try
            {
                return SecurityPolicyFactory.Instance.GetUserRolesByUpn(upn, correlationId)
                    .Select(group => new UserRoleDataContract { RoleId = group })
                    .ToList();
            }
            catch (Exception ex)
            {
                var additionalValues = new[]
                {
                    new Tuple<string, object>("upn", upn),
                    new Tuple<string, object>("upnUserRolesAreOptional", upnUserRolesAreOptional),
                    new Tuple<string, object>("correlationId", correlationId),
                    new Tuple<string, object>("exception", ex.ToString())
                };

                QueryAPIPerformanceLogger.ReportError("GetUserRolesViaUpnFailed", "UpnResolver", $"Failed to resolve user roles for UPN {upn}.", additionalValues);

                if (upnUserRolesAreOptional)
                {
                    Log.Warn($"event_name=RolesEvaluationGeneralException", ex);
                    // Returns null rather than an empty list, so UserRolesViaUpn stays null, just
                    // as when no UPN was sent.
                    return null;
                }

                // A bare throw keeps the original stack trace for the handlers in Execute.
                throw;
            }
        }

        /// <summary>
        /// Static, so it exists before the constructor passes it to the base class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("WebSocketUserRolesProvider");
    }
}
