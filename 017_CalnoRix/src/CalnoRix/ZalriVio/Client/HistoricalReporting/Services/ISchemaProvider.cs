/*
 * Disposable provider that returns a schema descriptor, with a ResetSchema operation.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Services
{
    public interface ISchemaProvider : IDisposable
    {
        ZalriVioSchemaDescriptor GetSchema();
        void ResetSchema();
    }
}
