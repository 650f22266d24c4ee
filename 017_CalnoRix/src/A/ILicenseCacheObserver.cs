/*
 * Declares a disposable database observer that exposes a license cache object through a read-only
 * property.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.RestrictionsManager;

namespace A
{
	internal interface ILicenseCacheObserver : IDBObserver, System.IDisposable
	{
		CalnoRix.ZalriVio.Client.RestrictionsManager.LicenseCachedObject LicenseCache
		{
			get;
		}
	}
}
