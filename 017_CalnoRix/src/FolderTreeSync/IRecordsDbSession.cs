/*
 * Records database session that is also a service provider, cloneable and disposable, and offers
 * Flush.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace FolderTreeSync
{
    internal interface IRecordsDbSession : IRecordsDB, IServiceProvider, ICloneable, IDisposable
    {
        void Flush();
    }
}
