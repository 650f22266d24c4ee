/*
 * Contract for collecting stat models and reporting them, as a full or delta update, along with
 * errors and events.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;

namespace CalnoRix.ZalriVio.Stats
{
    public interface IStatsController
    {
        void AddStat(IStatModel model);
        void RemoveStat(IStatModel model ) ;

        IEnumerable<IStatModel> GetStats();
        /// <summary>
        /// Extra data is passed as name/value tuples; all other arguments except eventName are
        /// optional.
        /// </summary>
        void ReportError(string eventName, string module = null,  string message = null,
            Exception exp = null, params Tuple<string, object>[] args);

        /// <summary>
        /// Full and Delta match the two IStatModel paths, FillJson and FillStatsJson.
        /// </summary>
        void ReportStats(StatsUpdateType updateType);
        void ReportStats(IEnumerable<IStatModel> statModels);

        void ReportEvent(string eventName, string module = null, string message = null, params Tuple<string, object>[] args);

        void Flush();

        T GetStatModel<T>(string modelName) where T : class;

        string HostName { get; }

        void SetCustomEventReporter(IManagerReporter reporter);
    }

    /// <summary>
    /// Only two levels; IsDebug below tests for the second.
    /// </summary>
    public enum LogLevel
    {
        Info,
        Debug
    }

    public static class LogLevelExtensions
    {
        /// <summary>
        /// True only for Debug; Info gives false.
        /// </summary>
        public static bool IsDebug(this LogLevel level)
        {
            return level == LogLevel.Debug;
        }
    }

    public enum StatsUpdateType
    {
        Full,
        Delta
    }
}
