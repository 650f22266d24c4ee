/*
 * Packet manager for cluster monitoring that closes packages on a fixed time slice derived from
 * the factory's tickets per hour. TimeRoundUp finds the next slice boundary after a given time.
 */
using System;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Uploader;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class ClusterPacketManager : PacketManager
    {
        public ClusterPacketManager(ActivityTypes activityKind, IHistoricalReportingFactory factory,
          IWritersProvider writersProvider, ActivitySchemaAdapterClient schemaAdapterClient, ICacheActivitySettings settings)
          : base(activityKind, factory, writersProvider, schemaAdapterClient, settings) { }

        protected override bool ShouldClosePackage(ZalriVioPackage package)
        {
            int ticketsPerHour = _hrFactory.GetNumOfTicketsPerHour();
            // This is integer division: 4 tickets per hour gives a 15-minute frame and 7 gives 8
            // minutes. A value of 0 throws DivideByZeroException.
            int timeFrame = 60 / ticketsPerHour;
            var shouldClose = package.Descriptor.GetElapsedTime().TotalMinutes >= TimeSpan.FromMinutes(timeFrame).TotalMinutes || package.ShouldClose;
            if (log.IsDebugEnabled)
            {
                log.Debug($"ShouldClosePackage ticketsPerHour={ticketsPerHour} timeFrame={timeFrame} package.ShouldClose={package.ShouldClose}");
            }

            return shouldClose;
        }

        public static DateTime TimeRoundUp(DateTime date, int timeFrame)
        {
            DateTime next;
            // Seconds and milliseconds are dropped, and the Kind becomes Unspecified.
            DateTime t = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
            var tillExecution = date.Minute % timeFrame != 0 ? timeFrame - (date.Minute % timeFrame) : 0;
            next = t.AddMinutes(tillExecution);

            // A date already on a boundary moves to the next one. With a frame of 15, 10:15:00
            // gives 10:30, while 10:07:30 gives 10:15.
            if (next <= date)
            {
                t = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, 0);
                next = t.AddMinutes(timeFrame - (date.Minute % timeFrame));
            }

            return next;
        }

    }
}
