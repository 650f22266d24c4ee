/*
 * Serves the "visibleUserSites" WebSocket API. It parses the query into a user-auth request,
 * builds a principle context from its headers, and reads the visible and invisible site lists for
 * that context from a cache. Unlike its sibling providers, it does not throw on failure. Errors go
 * into the response's Success and Error fields, and the response is always returned as an indented
 * JSON string. The performance logger gets a received event and a returned event for each query.
 */
using ZalriVio.DataAccessLayer.Contracts;
using HorizonCommon;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.DataCollection.DataAccessLayer.DTO;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.AgentsManagement.RemoteControl.CommandResult.Class;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.UserManagementForBackOffice;
using CalnoRix.ZalriVio.Common.AgentSiteData.Businesslogic.Core;
using CalnoRix.ZalriVio.Common.SiteStructure.Class;
using CalnoRix.UM.Clients;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class WebSocketVisibleUserSitesProvider : WebSocketProvider
    {
        private readonly IVisibleUserSitesCache _cache;
        private const string VISIBLE_USER_SITES_API_NAME = "visibleUserSites";


        /// <summary>
        /// The static logger declared below is already set when it is passed to the base
        /// constructor, because static fields are initialised before any instance is built.
        /// </summary>
        public WebSocketVisibleUserSitesProvider(IPresetResolver presetResolver, IVisibleUserSitesCache cache)
            : base(presetResolver, logger)
        {
            _cache = cache;
            APIName = VISIBLE_USER_SITES_API_NAME;
        }

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("WebSocketVisibleUserSitesProvider");

        /// <summary>
        /// Exceptions are caught and turned into a failed response, so callers always get a
        /// serialized VisibleUserSitesResponse back.
        /// </summary>
        protected override object Execute(object query)
        {
            VisibleUserSitesResponse result = new VisibleUserSitesResponse();
            try
            {
                logger.Debug(string.Format("Received query={0}", query));

                var request = GetRequest(query);

                // If the headers, or their user object on the next call, are null, the
                // NullReferenceException is caught below. Success is then false, Error holds the
                // exception message and RequestId stays null.
                string requestId = request.headers.requestId;

                QueryAPIPerformanceLogger.ReportEventExplicitly("ReceivedQuery", null, null,
                    Tuple.Create("API", (object)APIName),
                    Tuple.Create("requestId", (object)requestId),
                    Tuple.Create("user", (object)request.headers.username),
                    Tuple.Create("upn", (object)request.headers.user.upn),
                    Tuple.Create("email", (object)request.headers.user.email));

                result.RequestId = requestId;

                PrincipleContext context = CreatePrincipleContext(request);

                logger.Debug(string.Concat("Processing query, requestId ", request.headers.requestId, " user=", request.headers.username, " "));

                var cachedSites = _cache.GetItem(context);

                result.Error = cachedSites.Error;
                // Success needs at least one non-null list and no error. For example, an empty
                // VisibleSites with a null InvisibleSites and no error gives true, while any
                // non-empty error gives false.
                result.Success = (cachedSites.VisibleSites != null || cachedSites.InvisibleSites != null) && string.IsNullOrEmpty(result.Error);
                // A failure with no error text from the cache gets a fixed message, so Error is
                // never empty when Success is false.
                if (!result.Success && string.IsNullOrEmpty(result.Error))
                {
                    result.Error = "Failed to get sites";
                }

                // On this path, null lists are replaced with empty ones so the client receives
                // arrays rather than nulls.
                result.VisibleSites = cachedSites.VisibleSites?.ToList() ?? new List<string>();
                result.InvisibleSites = cachedSites.InvisibleSites?.ToList() ?? new List<string>();

                logger.Debug($"Finished processing query, requestId={result.RequestId} visibleSites={result.VisibleSites?.Count} invisibleSites={result.InvisibleSites?.Count} success={result.Success} error={result.Error}");
            }
            catch (Exception ex)
            {
                // RequestId is null here if the failure came before it was assigned.
                logger.Error($"Failed to process query, requestId={result.RequestId}", ex);
                result.Success = false;
                result.Error = ex.Message;
            }
            finally
            {
                // This also runs after a caught failure, when the site lists may still be null
                // because the exception came before they were set.
                QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null,
                    Tuple.Create("API", (object)APIName),
                    Tuple.Create("requestId", (object)result.RequestId),
                    Tuple.Create("success", (object)result.Success),
                    Tuple.Create("error", (object)result.Error),
                    Tuple.Create("visibleSites", (object)result.VisibleSites),
                    Tuple.Create("invisibleSites", (object)result.InvisibleSites));
            }

            // Serialization happens after the finally block, so a failed request still returns a
            // JSON body.
            return JsonConvert.SerializeObject(result, Formatting.Indented);
        }

        private UserAuthJsonRequest GetRequest(object obj)
        {
            JObject jsonReq = JObject.Parse(obj?.ToString() ?? "");
            return jsonReq.ToObject<UserAuthJsonRequest>();
        }

        /// <summary>
        /// The cache is keyed by this context, so both the cache lookup and the context depend on
        /// the request headers.
        /// </summary>
        private PrincipleContext CreatePrincipleContext(UserAuthJsonRequest request)
        {
            return PrincipleContext.FromRequestHeaders(request.headers);
        }

    }

    /// <summary>
    /// The response body that is serialized to JSON and sent back to the WebSocket client.
    /// </summary>
    public class VisibleUserSitesResponse
    {
        public string RequestId { get; set; }
        public bool Success { get; set; }
        public string Error { get; set; }
        public List<string> VisibleSites { get; set; }

        public List<string> InvisibleSites { get; set; }
    }
}
