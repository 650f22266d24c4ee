/*
 * Wraps each HTTP call made for an entity type and records the request count, elapsed milliseconds
 * and 429 responses in a per-type statistics table. For the OData entity kinds (machines,
 * sessions, applications, application instances, connections and failure logs), it also reads the
 * response body and counts the returned items. It then logs a one-line summary at debug level and
 * the full request and response at verbose level. ResetStats clears every counter in the table.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using CommonLibrary.RestApi;
using Newtonsoft.Json;
using System.Diagnostics;
using System;

namespace XenDesktopMonitor.Internal.RestApi
{
    internal class DefaultHttpCallDecorator : IHttpCallDecorator
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger("DefaultHttpCallDecorator");

        /// <summary>
        /// Holds one statistics entry per listed entity type, built once. Types missing here are
        /// not counted: the lookup below leaves stat null, so each ?. call is skipped.
        /// </summary>
        public IReadOnlyDictionary<EntityType, HttpCallsStat> Stats { get; } = new Dictionary<EntityType, HttpCallsStat>
        {
            {EntityType.Machine, new HttpCallsStat()},
            {EntityType.Session, new HttpCallsStat()},
            {EntityType.Application, new HttpCallsStat()},
            {EntityType.ApplicationInstance, new HttpCallsStat()},
            {EntityType.ConnectionFailureLog, new HttpCallsStat() },
            {EntityType.Site, new HttpCallsStat() },
            {EntityType.Hypervisor, new HttpCallsStat() },
            {EntityType.DeliveryGroup, new HttpCallsStat() },
            {EntityType.Catalog, new HttpCallsStat() },
            {EntityType.Zone, new HttpCallsStat() },
            {EntityType.Connection, new HttpCallsStat() },
            {EntityType.CloudConnector, new HttpCallsStat() },
            {EntityType.ResourceLocation, new HttpCallsStat() },
            {EntityType.User, new HttpCallsStat() }
        };

        public virtual async Task<HttpResponseMessage> Decorate(Func<Task<HttpResponseMessage>> action, EntityType entityType, string uri)
        {
            Stats.TryGetValue(entityType, out var stat);
            stat?.IncrementTotalRequestCount();
            // The stopwatch covers only the awaited request, so the duration excludes reading the
            // body for logging.
            var sw = Stopwatch.StartNew();
            Log.Debug($"Executing API request to {uri} ...");
            var result = await action.Invoke();
            sw.Stop();
            stat?.AddTotalTimeInMilliseconds(sw.ElapsedMilliseconds);
            // A 429 response is only counted here and is returned unchanged; retrying is left to
            // the caller.
            if (ThrottlingUtils.IsThrottlingStatusCode(result))
            {
                stat?.IncrementThrottlingErrorsCount();
            }

            // Only these six entity types get their body read and a log entry; other types get
            // statistics alone.
            if (IsOdataRequest(entityType))
            {
                var data = await result.Content.ReadAsStringAsync();
                var logEntry = new ApiCallLogEntry
                {
                    Time = DateTime.Now,
                    Uri = uri,
                    Duration = sw.ElapsedMilliseconds,
                    StatusCode = (int)result.StatusCode,
                    EntityType = entityType.ToString(),
                    QueryType = GetQueryType(uri),
                    Count = GetCountForOdata(result, data, entityType),
                };
                LogOdataRequest(logEntry, data);
            }

            return result;
        }

        protected virtual void LogOdataRequest(ApiCallLogEntry logEntry, string data)
        {
            Log.Debug($"StatusCode: {logEntry.StatusCode}, Duration:{logEntry.Duration}, Count:{logEntry.Count}, UpdateType:{logEntry.QueryType}, EntityType:{logEntry.EntityType}, Action:{logEntry.Uri}");
            Log.Logger.Log(GetType(), log4net.Core.Level.Verbose, "request:" + logEntry.Uri + ", response: " + data, null);
        }

        private bool IsOdataRequest(EntityType entityType)
        {
            return entityType == EntityType.Machine || entityType == EntityType.Session ||
                   entityType == EntityType.Application || entityType == EntityType.ApplicationInstance || entityType == EntityType.Connection ||
                   entityType == EntityType.ConnectionFailureLog;
        }

        private int? GetCountForOdata(HttpResponseMessage response, string data, EntityType entityType)
        {
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            var result = JsonConvert.DeserializeObject<OdataResult>(data);
            return result.value.Count;
        }

        /// <summary>
        /// A URI containing CreatedDate, such as the connections filter CreatedDate ge cutoff, is
        /// labelled Delta; every other URI is labelled Full.
        /// </summary>
        private string GetQueryType(string uri)
        {
            if (uri.Contains("CreatedDate"))
            {
                return "Delta";
            }

            return "Full";
        }

        /// <summary>
        /// Describes the minimal shape of an OData page, used here only to count the value items.
        /// </summary>
        private class OdataResult
        {
            [JsonProperty("@odata.count")] 
            public int Count
            {
                get;
                set;
            }

            public List<OdataResultItem> value
            {
                get;
                set;
            }
        }

        private class OdataResultItem
        {
            public DateTime CreatedDate
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Calls Reset on every entry; the set of entity types stays the same.
        /// </summary>
        public void ResetStats()
        {
            foreach (var stat in Stats.Values)
            {
                stat.Reset();
            }
        }
    }
}
