/*
 * Wraps each HTTP call made for an entity type and tallies, per type, the request count, the
 * elapsed time and any throttling responses. Decorate receives the call as a delegate, so the
 * timer covers only the awaited call. For a subset of types, the response body is also read and
 * logged with its OData item count. The stats are created once in the constructor and exposed
 * read-only.
 */
using ObviNex.API.Extensions;
using ObviNex.API.Model;
using WelteRel.API.Models;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ObviNex.API.MonitorData;

namespace ObviNex.API.HttpCallDecorators
{
    public class DefaultHttpCallDecorator : IHttpCallDecorator
    {
        private static readonly ILog Log = LogManager.GetLogger("ObviNex.API.RequestStats");
        /// <summary>
        /// Holds one HttpCallsStat for each listed entity type. Types that are not listed have
        /// nothing recorded.
        /// </summary>
        private readonly IReadOnlyDictionary<EntityType, HttpCallsStat> _stats;

        public DefaultHttpCallDecorator()
        {
            _stats = new Dictionary<EntityType, HttpCallsStat>
            {
                {EntityType.Computers, new HttpCallsStat()},
                {EntityType.Sessions, new HttpCallsStat()},
                {EntityType.Applications, new HttpCallsStat()},
                {EntityType.ApplicationInstances, new HttpCallsStat()},
                {EntityType.ConnectionFailureLogs, new HttpCallsStat()},
                {EntityType.Users, new HttpCallsStat()},
                {EntityType.ResourceLocations, new HttpCallsStat()},
                {EntityType.CloudConnectors, new HttpCallsStat()},
                {EntityType.Catalogs, new HttpCallsStat()},
                {EntityType.DeliveryGroups, new HttpCallsStat()},
                {EntityType.Connections, new HttpCallsStat()},
                {EntityType.OdataCatalogs, new HttpCallsStat()},
            };
        }

        public IReadOnlyDictionary<EntityType, HttpCallsStat> Stats => _stats;

        public virtual async Task<HttpResponseMessage> Decorate(Func<Task<HttpResponseMessage>> action, EntityType entityType, string uri)
        {
            // For an unlisted type, stats stays null and the null-conditional calls below record
            // nothing.
            _stats.TryGetValue(entityType, out var stats);
            // Captured once, so the request count and the elapsed time are recorded under the same
            // mode value.
            var collectionMode = Model.CollectionModeScope.Current;
            stats?.IncrementRequestCount(collectionMode);

            var stopwatch = Stopwatch.StartNew();
            var response = await action();
            stopwatch.Stop();

            stats?.AddTimeInMilliseconds(stopwatch.ElapsedMilliseconds, collectionMode);
            if (ThrottlingUtils.IsThrottlingStatusCode(response))
            {
                stats?.IncrementThrottlingErrorsCount();
            }

            if (IsPodEntityType(entityType))
            {
                // The body is read as a string so the same text can be parsed for the count and
                // written to the debug log.
                var data = await response.Content.ReadAsStringAsync();
                var logEntry = new ApiCallLogEntry
                {
                    Time = DateTime.Now,
                    Uri = uri,
                    Duration = stopwatch.ElapsedMilliseconds,
                    StatusCode = (int)response.StatusCode,
                    EntityType = entityType.ToString(),
                    QueryType = GetQueryType(uri),
                    Count = GetCount(response, data, entityType)
                };

                LogOdataRequest(logEntry, data);
            }

            return response;
        }

        /// <summary>
        /// A subclass may override this. Here the one-line summary goes to Info, and the full
        /// response body goes only to Debug.
        /// </summary>
        protected virtual void LogOdataRequest(ApiCallLogEntry logEntry, string data)
        {
            Log.Info($"StatusCode: {logEntry.StatusCode}, Duration:{logEntry.Duration}, Count:{logEntry.Count}, UpdateType:{logEntry.QueryType}, EntityType:{logEntry.EntityType}, Action:{logEntry.Uri}");
            Log.Debug($"request:{logEntry.Uri}, response: {data}");
        }

        /// <summary>
        /// CloudConnectors, ResourceLocations, Catalogs and DeliveryGroups have stats but return
        /// false. Their calls are timed and counted, but their bodies are never read or logged.
        /// </summary>
        private static bool IsPodEntityType(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Computers:
                case EntityType.Sessions:
                case EntityType.Applications:
                case EntityType.ApplicationInstances:
                case EntityType.ConnectionFailureLogs:
                case EntityType.Connections:
                case EntityType.Users:
                case EntityType.OdataCatalogs:
                    return true;
                default:
                    return false; // Default to false if the entityType doesn't match any of the known types
            }
        }

        private int? GetCount(HttpResponseMessage response, string data, EntityType entityType)
        {
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            var result = JsonConvert.DeserializeObject<ODataCountResponse>(data);
            var count = result.value.Count;

            return count;
        }

        private string GetQueryType(string uri)
        {
            // Any URI containing the text "ModifiedDate ge" is labelled Delta, and every other URI
            // is labelled Full.
            return uri.Contains("ModifiedDate ge") ? "Delta" : "Full";
        }

        /// <summary>
        /// Only the fields that counting needs are mapped, and other JSON properties are ignored
        /// when deserializing.
        /// </summary>
        private class ODataCountResponse
        {
            [JsonProperty("@odata.count")]
            public int Count { get; set; }
            public List<CreatedRecord> value { get; set; }
        }

        private class CreatedRecord
        {
            public DateTime CreatedDate { get; set; }
        }
    }
}
