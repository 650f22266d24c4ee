/*
 * Buffers JSON events and stats for a Splunk HTTP Event Collector style service and sends them as
 * one newline-separated batch through the configured service. Errors and events are only queued;
 * ReportStats queues one stats event per group and then flushes the whole buffer, events included.
 * Per-group caches of the last sent stat values let each stats event carry only the keys whose
 * values changed. Those caches are updated or cleared only from the callbacks handed to the
 * service, so what counts as "changed" next time depends on how the previous send ended.
 * InitManager must run first to supply the service, host, index and identity fields.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using log4net;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Stats;
using static CalnoRix.ZalriVio.Utils;
using SplunkReporter;

namespace CalnoRix.ZalriVio.Client.ActivityMonitor
{
    public class SplunkManager : IManagerReporter
    {
        private const string SOURCE_STATS = " HEC:RT:Monitor";
        public const string UpdateTypeKey = "updateType";
        private static readonly ILog Logger = LogManager.GetLogger(typeof(SplunkManager));

        /// <summary>
        /// Shared queue of pending events; it is emptied on every Flush, whether or not anything
        /// was sent.
        /// </summary>
        private ConcurrentSet<JObject> _sendBuffer = new ConcurrentSet<JObject>();
        private SplunkParams _params = new SplunkParams();
        /// <summary>
        /// Keyed by stat group id; each value maps a stat key to the string form of the last value
        /// reported for it, and each inner dictionary is locked while it is read or written.
        /// </summary>
        private readonly ConcurrentDictionary<int, Dictionary<string, object>> _lastStatsSentForGroup =
            new ConcurrentDictionary<int, Dictionary<string, object>>();

        /// <summary>
        /// A _time of 0 means "now" in Unix time. For example, sourceType "X" with isStat true
        /// gives sourcetype "X:stats", and with false gives "X:events". Null host or index become
        /// empty strings.
        /// </summary>
        public JObject CreateJsonEvent(string sourceType, string index, bool isStat = true,
            long _time = 0)
        {
            var obj = new JObject();
            var typeSplunk = isStat ? "stats" : "events";
            var sourceType_ = $"{sourceType}:{typeSplunk}";
            obj["time"] = JToken.FromObject(_time == 0 ? DateTime.UtcNow.ToUnixTime() : _time);
            obj["host"] = JToken.FromObject(_params.Host ?? string.Empty);
            obj["source"] = JToken.FromObject(SOURCE_STATS);
            obj["sourcetype"] = JToken.FromObject(sourceType_);
            obj["index"] = JToken.FromObject(index ?? String.Empty);

            return obj;
        }
        /// <summary>
        /// Builds one non-stat event holding the common fields, the event name, the optional module
        /// and message, exception details and extra key/value pairs, and then queues it without
        /// sending.
        /// </summary>
        public void ReportError(string eventName, string module = null, string message = null,
            Exception exp = null, Tuple<string, object>[] args = null)
        {
            var obj = CreateJsonEvent(_params.SourceType, _params.Index, false);
            var outEvent = new JObject();
            AddCommonFields(outEvent);
            outEvent["eventName"] = eventName;
            if (module != null)
                outEvent["module"] = module;
            if (message != null)
                outEvent["message"] = message;
            if (exp != null)
            {
                outEvent["exception"] = exp.GetType().Name;
                outEvent["exceptionMessage"] = exp.Message;
                outEvent["exceptionDetails"] = exp.StackTrace;
                if (exp.InnerException != null)
                    outEvent["innerException"] = exp.InnerException.ToString();
            }
            // Extra pairs are written after the fixed fields, so a key such as "message"
            // overwrites the value set above; a null value becomes an empty string.
            if (args != null)
                foreach (var tuple in args)
                    outEvent[tuple.Item1] = JToken.FromObject(tuple.Item2 ?? string.Empty);
            obj["event"] = outEvent;

            AddToSendBuffer(obj);
        }

        /// <summary>
        /// Same shape as ReportError without the exception fields; the event is only queued and
        /// goes out with the next flush.
        /// </summary>
        public void ReportEvent(string eventName, string module = null, string message = null,
            params Tuple<string, object>[] args)
        {
            var obj = CreateJsonEvent(_params.SourceType, _params.Index, false);

            var outEvent = new JObject();
            AddCommonFields(outEvent);
            outEvent["eventName"] = eventName;
            if (module != null)
                outEvent["module"] = module;
            if (message != null)
                outEvent["message"] = message;
            if (args != null)
                foreach (var tuple in args)
                    outEvent[tuple.Item1] = JToken.FromObject(tuple.Item2 ?? string.Empty);
            obj["event"] = outEvent;

            AddToSendBuffer(obj);
        }

        private void AddToSendBuffer(JObject json)
        {
            _sendBuffer.Add(json);
        }

        /// <summary>
        /// Debug-level stats are dropped, and the rest are regrouped by their Group id across all
        /// levels, so one group may collect models from several levels.
        /// </summary>
        public void ReportStats(IEnumerable<IGrouping<LogLevel, IStatModel>> byLevel, StatsUpdateType updateType)
        {
            var grouped = byLevel.Where(x => !x.Key.IsDebug())
                .SelectMany(x => x.Cast<IStatModel>())
                .GroupBy(x => x.Group);
            var now = DateTime.UtcNow.ToUnixTime();
            var lastStatsSentForGroup = new List<ValueTuple<int, Dictionary<string, object>>>();
            foreach (var gr in grouped)
            {
                //remove cache for this kind of data since we want to send everything
                if (updateType == StatsUpdateType.Full || _params.Service.IsInPenelty)
                {
                    var statsCache = _lastStatsSentForGroup.GetOrAdd(gr.Key, _ => new Dictionary<string, object>());
                    lock (statsCache)
                    {
                        statsCache.Clear();
                    }
                }

                var groupStats = ReportGroupStats(gr, gr.Key, now, updateType);
                // Groups with no changed values return null and are left out of the cache update.
                if (groupStats != null) lastStatsSentForGroup.Add((gr.Key, groupStats));
            }
            // Upsert only after send queue was flushed
            // This will ensure minimum lost data in case of network issues
            void OnSuccess()
            {
                foreach (var (group, stats) in lastStatsSentForGroup)
                {
                    var statsCache = _lastStatsSentForGroup.GetOrAdd(group, _ => new Dictionary<string, object>());
                    lock (statsCache)
                    {
                        foreach (var kvp in stats)
                        {
                            statsCache[kvp.Key] = kvp.Value;
                        }
                    }
                }
            }

            // The send buffer containes stats in addition to events, so clear the cache in such a case.
            // This will ensure the new service will get all the data it needs
            void OnBufferCleared()
            {
                foreach (var (group, stats) in lastStatsSentForGroup)
                {
                    var statsCache = _lastStatsSentForGroup.GetOrAdd(group, _ => new Dictionary<string, object>());
                    lock (statsCache)
                    {
                        statsCache.Clear();
                    }
                }
            }

            // The events from ReportError and ReportEvent queued since the last flush go out in
            // this same batch.
            Flush(OnSuccess, OnBufferCleared, OnBufferCleared);
        }

        /// <summary>
        /// Builds the group's event with only the changed keys and returns those keys with their
        /// string values, or null when nothing changed. For example, with a cache of {a:"1"} and
        /// new values a=1, b=2, only b is added, changedCount is 1 and {b:"2"} is returned.
        /// </summary>
        private Dictionary<string, object> ReportGroupStats(IEnumerable<IStatModel> group, int groupId, long now, StatsUpdateType updateType)
        {
            var obj = CreateJsonEvent(_params.SourceType, _params.Index, isStat: true, _time: now);
            var stat = new JObject();
            stat["stats"] = JToken.FromObject((groupId));
            stat[UpdateTypeKey] = updateType.ToString();
            // These fields are set before the stat keys, so a stat key with the same name
            // overwrites them.
            AddLoggerLevelFields(stat);
            AddCommonFields(stat);
            obj["event"] = stat;

            var sourceForStat = new JObject();
            foreach (var statModel in group)
            {
                // All models in the group write into one shared object, so a later model
                // overwrites a key that an earlier one already set.
                statModel.FillStatsJson(sourceForStat);
            }
            var statsCache = _lastStatsSentForGroup.GetOrAdd(groupId, _ => new Dictionary<string, object>());
            var statsSentForGroup = new Dictionary<string, object>();
            int changedCount = 0;
            lock (statsCache)
            {
                foreach (var prop in sourceForStat.Properties())
                {
                    var key = prop.Name;
                    var value = prop.Value;
                    if (IsValueChanged(statsCache, key, value))
                    {
                        stat[key] = value;
                        statsSentForGroup[key] = value?.ToString();
                        changedCount++;
                    }
                }
            }

            if (changedCount > 0)
            {
                Logger.Debug($"Stats report: {changedCount} changed values out of {sourceForStat.Count} total");
                AddToSendBuffer(obj);
                return statsSentForGroup;
            }
            else
            {
                Logger.Debug($"Stats report: no changes detected, skipping");
            }
            return null;
        }

        /// <summary>
        /// A key missing from the cache is always treated as changed; otherwise the string forms
        /// are compared ordinally, so 5 and "5" count as equal.
        /// </summary>
        private static bool IsValueChanged(Dictionary<string, object> statsCache, string key, JToken value)
        {
            if (!statsCache.TryGetValue(key, out var previousValue))
            {
                return true;
            }
            var valueStr = value?.ToString();
            var previousValueStr = previousValue?.ToString();
            return !string.Equals(valueStr, previousValueStr, StringComparison.Ordinal);
        }

        /// <summary>
        /// Adds the root logger level when log4net is configured, or "NotConfigured" when it is
        /// not; a configured root with no level adds nothing.
        /// </summary>
        private void AddLoggerLevelFields(JObject stat)
        {
            if (LogManager.GetRepository() is Hierarchy repo && repo.Root?.Hierarchy != null)
            {
                if (repo.Root.Hierarchy.Configured && repo.Root.Level != null)
                {
                    stat["loggerLevel"] =
                        JToken.FromObject(repo.Root.Level.ToString());
                }
                else if (!repo.Root.Hierarchy.Configured)
                {
                    stat["loggerLevel"] =
                        JToken.FromObject("NotConfigured");
                }
            }
        }

        private void AddCommonFields(JObject obj)
        {
            obj["org"] = JToken.FromObject(_params.OrganizationId ?? string.Empty);
            obj["orgName"] = JToken.FromObject(_params.OrganizationName ?? string.Empty);
            obj["node"] = JToken.FromObject(_params.NodeId ?? string.Empty);
            obj["coordinator"] = JToken.FromObject(_params.CoordinatorId ?? string.Empty);
            obj["ver"] = JToken.FromObject(CalnoRix.ZalriVio.Utils.Version.ToString());
            obj["startTime"] = JToken.FromObject(_params.StartTimeUnixUTC);
        }

        /// <summary>
        /// Sends only when a service is set, it is not in penalty and the buffer has entries; the
        /// buffer is cleared either way, so events queued during a penalty are dropped.
        /// </summary>
        private void Flush(Action OnSuccess, Action OnBufferCleared, Action OnError)
        {
            var sb = new StringBuilder();
            if (_params?.Service != null &&
                !_params.Service.IsInPenelty &&
                _sendBuffer.Any())
            {
                var copyCurrentBuffer = _sendBuffer.ForEach(e => sb.AppendLine(e.ToString()));
                var data = sb.ToString();

                // The batch is each buffered object's JSON text on its own line.
                _params.Service.Report(_params.ServiceUrl ?? "", data, OnSuccess, OnBufferCleared, OnError);
            }

            _sendBuffer.Clear();
        }

        /// <summary>
        /// Sends the buffer with no callbacks, so the stat caches are left unchanged.
        /// </summary>
        public void Flush()
        {
            Flush(null, null, null);
        }

        /// <summary>
        /// Copies fields into the existing params object and ignores any other parameter type; the
        /// start time is taken at this call and added to every event as startTime.
        /// </summary>
        public void InitManager(IParameter dataForInit)
        {
            if (dataForInit is SplunkParams splunkParams)
            {
                this._params.Host = splunkParams.Host;
                this._params.Index = splunkParams.Index;
                this._params.IsServiceInitialize = splunkParams.IsServiceInitialize;
                this._params.Service = splunkParams.Service;
                this._params.ServiceUrl = splunkParams.ServiceUrl;
                this._params.Source = splunkParams.Source;
                this._params.SourceType = splunkParams.SourceType;
                this._params.Token = splunkParams.Token;
                this._params.OrganizationId = splunkParams.OrganizationId;
                this._params.OrganizationName = splunkParams.OrganizationName;
                this._params.NodeId = splunkParams.NodeId;
                this._params.CoordinatorId = splunkParams.CoordinatorId;
                this._params.StartTimeUnixUTC = DateTime.UtcNow.ToUnixTime();
            }
        }

        /// <summary>
        /// Clears the penalty and takes the new coordinator id. Any non-null argument that is not
        /// SplunkParams throws InvalidCastException, and the call needs a service to be set
        /// already.
        /// </summary>
        public void UpdateParams(IParameter data)
        {
            if(data == null)
            {
                return;
            }

            this._params.Service.IsInPenelty = false;
            this._params.CoordinatorId = ((SplunkParams) data).CoordinatorId;
        }
    }
}
