/*
 * Records database contract that adds an explicit Flush to the interfaces it inherits.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace A
{
    internal partial interface IRecordsDatabase : IRecordsDB, IServiceProvider, ICloneable, IDisposable
    {
        void Flush();
    }
}
