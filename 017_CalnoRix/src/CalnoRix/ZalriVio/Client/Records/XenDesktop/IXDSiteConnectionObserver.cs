/*
 * Database observer reporting whether a site connection exists, with an event when that changes.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    public interface IXDSiteConnectionObserver
        : IDBObserver
    {
        bool HasConnection { get; }

        event EventHandler HasConnectionChanged;
    }
}
