/*
 * Reports a named event whose data pairs come from a delegate.
 */
namespace CalnoRix.ZalriVio.Client
{
    using System;

    public interface IAppInstancesUpdatesReporter
    {
        void ReportEvent(string eventName, Func<Tuple<string, object>[]> eventDataProvider);
    }
}
