/*
 * Sends telemetry events and errors about package lifecycle, chain start, restart and stop, and
 * formatting and flushing of updates to the stats controller, always under the "InsightsActivity"
 * category. Each static method fetches the controller and does nothing when it is null. Otherwise
 * it attaches an event_order value drawn from one process-wide counter, so every reported event
 * gets a distinct, increasing number even under concurrent calls. ZalriVioPackageEventArgs carries
 * a package descriptor to event handlers.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.ProtoData;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using System.Threading;
using CalnoRix.ZalriVio.Client.ClusterMonitor;


namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class ZalriVioPackageEventArgs : EventArgs
    {
        public ZalriVioPackageEventArgs(ZalriVioPackageDescriptor package)
        {
            Package = package;
        }

        public ZalriVioPackageDescriptor Package { get; private set; }
    }
    public class PackageLogger
    {
        /// <summary>
        /// The counter is incremented only when a controller exists, because the arguments after ?.
        /// or the null check are never evaluated otherwise, so dropped events leave no gaps. Past
        /// int.MaxValue, Interlocked.Increment wraps to int.MinValue.
        /// </summary>
        static int _eventOrder = 0;

        /// <summary>
        /// The constructor holds no state; every member of the class is static.
        /// </summary>
        public PackageLogger()
        {

        }

        public static void DeletePackageData(ZalriVioPackageDescriptor descriptor, CloseTicketReason reason)
        {
            // The full stack trace is captured only when the reason is DeletePackageData; any
            // other reason sends an empty string.
            var stackTrace = reason == CloseTicketReason.DeletePackageData ? Environment.StackTrace : "";
            // Here "files" sends the FilesForUpload object itself, whereas PackageClosed sends its
            // Count. The descriptor must be non-null whenever a controller exists.
            StatsController.GetController()?.ReportEvent("DeletePackageData",
              "InsightsActivity",
              null,
              Tuple.Create("pId", (object)descriptor.Id.ToString()),
              Tuple.Create("chain", (object)descriptor.ChainId.ToString()),
              Tuple.Create("start_time", (object)descriptor.CreateTimeUTC.Ticks.TicksToEpoc()),
              Tuple.Create("end_time", (object)descriptor.EndTimeUTC.Ticks.TicksToEpoc()),
              Tuple.Create("files", (object)descriptor.FilesForUpload),
              Tuple.Create("reason", (object)reason.ToString()),
              Tuple.Create("ticket_created", (object)descriptor.TicketCreated),
              Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder)),
              Tuple.Create("stack_trace", (object)stackTrace)
              );
        }
        public static void RemoveFaultChain(Guid chainId)
        {
            StatsController.GetController()?.ReportEvent("RemoveFaultChain",
              "InsightsActivity",
              null,
              Tuple.Create("chain", (object)chainId.ToString()),
              Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
              );
        }
        public static void FlushUpdatesAbort(string correlationId, string reason)
        {
            var statsController = StatsController.GetController();
            if (statsController == null)
            {
                return;
            }
            // The abort is reported under fId, taking the caller's string correlation id.
            statsController.ReportEvent("FlushUpdatesAbort",
                "InsightsActivity",
                null,
                Tuple.Create("fId", (object)correlationId),
                Tuple.Create("reason", (object)reason),
                Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
            );
        }
        public static void PackageClosed(ZalriVioPackage package)
        {
            var statsController = StatsController.GetController();
            if (statsController == null)
            {
                return;
            }
            // Reported as "PackageClose". A null Chain gives a null chain value instead of
            // throwing, but Descriptor must be set.
            statsController.ReportEvent("PackageClose",
              "InsightsActivity",
              null,
              Tuple.Create("pId", (object)package.Id.ToString()),
              Tuple.Create("chain", (object)package.Chain?.ChainId.ToString()),
              Tuple.Create("start_time", (object)package.Descriptor.CreateTimeUTC.Ticks.TicksToEpoc()),
              Tuple.Create("end_time", (object)package.Descriptor.EndTimeUTC.Ticks.TicksToEpoc()),
              Tuple.Create("files", (object)package.Descriptor.FilesForUpload.Count),
              Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
              );
        }

        public static void OnPackageCreated(ZalriVioPackage newPackage)
        {
            var statsController = StatsController.GetController();
            if (statsController == null)
            {
                return;
            }
            // Reported as "PackageCreate". Unlike PackageClosed, Chain is dereferenced directly,
            // so it must be non-null here.
            statsController.ReportEvent("PackageCreate",
              "InsightsActivity",
              null,
              Tuple.Create("pId", (object)newPackage.Id.ToString()),
              Tuple.Create("chain", (object)newPackage.Chain.ChainId.ToString()),
              Tuple.Create("start_time", (object)newPackage.Descriptor.CreateTimeUTC.Ticks.TicksToEpoc()),
              Tuple.Create("end_time", (object)newPackage.Descriptor.EndTimeUTC.Ticks.TicksToEpoc()),
              Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
              );
        }

        public static void OnPackageCreateAbort(ZalriVioPackage package, string reason)
        {
            var statsController = StatsController.GetController();
            if (statsController == null)
            {
                return;
            }
            // ReportError gets null where an exception would go, so the abort is recorded as an
            // error carrying only pId, reason and order.
            statsController.ReportError("PackageCreateAbort",
              "InsightsActivity",
              null,
              null,
              Tuple.Create("pId", (object)package.Id.ToString()),
              Tuple.Create("reason", (object)reason),
              Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
              );
        }

        public static void OnStartChainError(Exception ex)
        {
            // The caught exception is passed to ReportError, with event_order as the only extra
            // field.
            StatsController.GetController()?.ReportError("StartChainError",
                "InsightsActivity",
                null,
                ex,
                Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
                );
        }
        public static void RestartingChain()
        {
            var sc = StatsController.GetController();
            if (sc == null)
            {
                return;
            }
            sc.ReportEvent("RestartingChain",
                "InsightsActivity",
                null,
                Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
            );
        }
        public static void RestartingChainError(Exception ex)
        {
            var sc = StatsController.GetController();
            if (sc == null)
            {
                return;
            }
            // Reported as "RestartChainError", not under the method's name.
            sc.ReportError("RestartChainError",
                "InsightsActivity",
                null,
                ex,
                Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
            );
        }
        public static void RestartingChainComplete()
        {
            var sc = StatsController.GetController();
            if (sc == null)
            {
                return;
            }
            // Reported as "ChainRestarted". RestartingChain, RestartingChainError and this method
            // share no id, so only event_order relates them.
            sc.ReportEvent("ChainRestarted",
                "InsightsActivity",
                null,
                Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
            );
        }
        public static void StoppingChain()
        {
            // Reported as "StopChain".
            StatsController.GetController()?.ReportEvent("StopChain",
                "InsightsActivity",
                null,
                Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
            );
        }
        public static void FormatUpdates(Guid flushId)
        {
            var statsController = StatsController.GetController();
            if (statsController == null)
            {
                return;
            }
            // Here fId is a boxed Guid, while FlushingUpdates, UpdatesFlushed and
            // FlushUpdatesAbort pass a string.
            statsController.ReportEvent("FormatUpdates",
              "InsightsActivity",
              null,
              Tuple.Create("fId", (object)flushId),
              Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
            );
        }
        public static void FormatUpdateEnd(Guid flushId, long elapsedMilliseconds)
        {
            // Carries the same fId as FormatUpdates plus a duration the caller measured, so start
            // and end of one formatting pass can be matched.
            StatsController.GetController()?.ReportEvent("FormatUpdateEnd",
                "InsightsActivity",
                null,
                Tuple.Create("fId", (object)flushId),
                Tuple.Create("flush_duration_ms", (object)elapsedMilliseconds),
                Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
            );
        }
        public static void FlushingUpdates(string flushId)
        {
            // Reported as "FlushUpdates"; UpdatesFlushed or FlushUpdatesAbort can be tied to it
            // through the same fId.
            StatsController.GetController()?.ReportEvent("FlushUpdates",
                "InsightsActivity",
                null,
                Tuple.Create("fId", (object)flushId),
                Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
            );
        }
        public static void UpdatesFlushed(string flushId, long elapsedMilliseconds)
        {
            var statsController = StatsController.GetController();
            if (statsController == null)
            {
                return;
            }
            // Reported as "FlushUpdatesEnd", with the caller-measured duration in milliseconds.
            statsController.ReportEvent("FlushUpdatesEnd",
              "InsightsActivity",
              null,
              Tuple.Create("fId", (object)flushId),
              Tuple.Create("flush_duration_ms", (object)elapsedMilliseconds),
              Tuple.Create("event_order", (object)Interlocked.Increment(ref _eventOrder))
            );
        }




    }
}
