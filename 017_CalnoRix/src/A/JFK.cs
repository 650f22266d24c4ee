/*
 * Disposable database observer contract exposing a LicenseCachedObject through SB.
 */
using System;

namespace A
{
	internal interface JFK : CalnoRix.ZalriVio.Client.Records.DB.IDBObserver, IDisposable
	{
		CalnoRix.ZalriVio.Client.RestrictionsManager.LicenseCachedObject SB { get; }
	}
}
