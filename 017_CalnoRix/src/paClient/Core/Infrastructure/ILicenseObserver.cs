/*
 * Database observer that also exposes the current LicenseCachedObject and must be disposed.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.RestrictionsManager;

namespace paClient.Core.Infrastructure
{
	internal interface ILicenseObserver : IDBObserver, IDisposable
	{
		LicenseCachedObject License { get; }
	}
}
