/*
 * A collector that can be started, stopped and refreshed, and that raises SampleCollected with
 * MonitorSnapshot data.
 */
using ObviNex.API;
using ObviNex.API.MonitorData;
using System;

namespace Monitoring
{
    internal interface IDataCollector
    {
        void Start();

        void Stop();

        void Refresh();

        event EventHandler<DataCollectedEventArgs<MonitorSnapshot>> SampleCollected;
    }
}
