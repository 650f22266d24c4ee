/*
 * A disposable database observer that also exposes the cached license object.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.RestrictionsManager;

namespace A
{
    internal interface ILicenseObserver : IDBObserver, IDisposable
    {
        LicenseCachedObject LicenseCache { get; }
    }
}
