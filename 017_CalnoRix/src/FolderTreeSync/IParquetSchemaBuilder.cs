/*
 * Converts a list of column build arguments into Parquet.Net DataField definitions.
 */
using System.Collections.Generic;
using Parquet.Data;
using CalnoRix.ZalriVio.Client.Streaming.Components;

namespace FolderTreeSync
{
    internal interface IParquetSchemaBuilder
    {
        DataField[] Convert2ParquetFields(List<DataFieldBuildArgs> columns);
    }
}
