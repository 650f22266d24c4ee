/*
 * Logs an exception and sends it to the stats controller, suppressing repeats of the same message
 * for 30 minutes.
 */
using System;
using System.Collections.Concurrent;
using log4net;
using static CalnoRix.Extentions;
using CalnoRix.ZalriVio.Store.Contracts.Stats;
using CalnoRix.ZalriVio.Stats;

namespace FolderTreeSync
{
    class ExceptionReporter
    {
        private static ConcurrentDictionary<string, DateTime> throttlingDict = new ConcurrentDictionary<string, DateTime>();

        private static readonly ILog logger = LogManager.GetLogger("ExceptionReporter");

        internal static void Report(string sender, string fieldName, Exception exception)
        {
            // Example: a message reported at 10:00 is skipped at 10:20 and reported again at
            // 10:31; skipped calls leave the stored time alone.
            if (throttlingDict.ContainsKey(exception.Message)
                &&
                (DateTime.UtcNow - throttlingDict[exception.Message]).TotalMinutes <= 30d)
                return;

            logger.Error(sender, exception);
            StatsController.GetController()?.ReportError("RecordIndexException", "RecordsDB", sender, exception,
                Tuple.Create("Field", (object)fieldName));

            // Stamped only after reporting, so the window runs from the last report sent.
            throttlingDict[exception.Message] = DateTime.UtcNow;
        }
    }
}
