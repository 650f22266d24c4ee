/*
 * Disposable database observer that exposes the currently cached license object.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.RestrictionsManager;

namespace FolderTreeSync
{
    internal interface ILicenseCacheObserver : IDBObserver, IDisposable
    {
        LicenseCachedObject CachedLicense { get; }
    }
}
