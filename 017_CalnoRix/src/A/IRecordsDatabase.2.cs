/*
 * Combines the records DB contract with service lookup, cloning and disposal, adding an Initialize
 * step.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace A
{
	internal partial interface IRecordsDatabase : IRecordsDB, IServiceProvider, ICloneable, IDisposable
	{
		void Initialize();
	}
}
