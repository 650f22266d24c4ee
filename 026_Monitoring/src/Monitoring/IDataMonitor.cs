/*
 * A monitor with start and stop, and a Collect method for any RequestBase type that has a
 * parameterless constructor; snapshots arrive through DataCollected.
 */
using ObviNex.API;
using ObviNex.API.MonitorData;
using System;

namespace Monitoring
{
    internal interface IDataMonitor
    {
        void Start(); 

        void Stop();

        bool Collect<TRequest>()
           where TRequest : RequestBase, new();

        event EventHandler<DataCollectedEventArgs<MonitorSnapshot>> DataCollected;
    }
}
