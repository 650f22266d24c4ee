/*
 * Takes records whose location changed and exposes a LocationChanged event that carries
 * LocationChangedEventArgs.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    public interface ILocationChangesDispatcher
    {
        void RecordsLocationChanged(IEnumerable<paRecord> records);

        event EventHandler<LocationChangedEventArgs> LocationChanged;
    }
}
