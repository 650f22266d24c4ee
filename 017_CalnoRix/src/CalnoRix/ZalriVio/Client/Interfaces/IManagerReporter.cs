/*
 * Reporting contract: set up and update with an IParameter, report named events and errors, report
 * stats grouped by LogLevel, and flush.
 */
using SplunkReporter;
using CalnoRix.ZalriVio.Stats;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IManagerReporter
    {
        void InitManager(IParameter data);

        void UpdateParams(IParameter data);

        /// <summary>
        /// Extra key/value pairs go in the params array, which follows the optional arguments, e.g.
        /// ReportEvent(name, null, null, Tuple.Create("k", (object)1)).
        /// </summary>
        void ReportEvent(
            string eventName,
            string module = null,
            string message = null,
            params Tuple<string, object>[] args);

        void ReportError(
            string eventName,
            string module = null,
            string message = null,
            Exception exp = null,
            params Tuple<string, object>[] args);

        void ReportStats(IEnumerable<IGrouping<LogLevel, IStatModel>> byLevel, StatsUpdateType updateType);
        void Flush();
    }
}
