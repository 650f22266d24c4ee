/*
 * Turns a list of column descriptions into Parquet field definitions. It looks each column's CLR
 * target type up in a fixed type table and builds a DataField from the column's name, that Parquet
 * type and its nullability. Fields come back in the same order as the input columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.Streaming.Components;
using Parquet;
using Parquet.Data;
using log4net;

namespace CalnoRix.ZalriVio.Client.Streaming.Adapters
{
    public class Schema2ParquetAdapter : IParquetSchemaBuilder
    {
        private static readonly ILog logger = LogManager.GetLogger("Schema2ParquetAdapter");
        /// <summary>
        /// Lookup table from CLR type to Parquet data type, keyed by the exact type. A type with no
        /// entry here cannot become a field. One list-of-records type is stored as String.
        /// </summary>
        private static readonly Dictionary<Type, DataType> parquetTypeByType = new Dictionary<Type, DataType>()
        {
            { typeof(object), DataType.Unspecified},
            { typeof(bool), DataType.Boolean},
            { typeof(byte), DataType.Byte},
            { typeof(sbyte), DataType.SignedByte},
            { typeof(short), DataType.Int16},
            { typeof(ushort), DataType.UnsignedInt16},
            { typeof(int), DataType.Int32},
            { typeof(uint), DataType.UnsignedInt32},
            { typeof(long), DataType.UnsignedInt32},
            { typeof(ulong), DataType.UnsignedInt64},
            { typeof(byte[]), DataType.ByteArray},
            { typeof(string), DataType.String},
            { typeof(float), DataType.Float},
            { typeof(double), DataType.Double},
            { typeof(decimal), DataType.Decimal},
            { typeof(DateTimeOffset), DataType.DateTimeOffset},
            { typeof(TimeSpan), DataType.TimeSpan},
            { typeof(List<XenDesktop.RegistryStateChangeHistory>), DataType.String}
        };


        public DataField[] Convert2ParquetFields(List<DataFieldBuildArgs> columns)
        {
            return columns.Select(dataFieldArgs =>
            {
                try
                {
                    // The indexer throws KeyNotFoundException for a type missing from the table,
                    // and the catch below logs the column name and type.
                    var dataType = parquetTypeByType[dataFieldArgs.TargetType]; 
                    return new DataField(dataFieldArgs.Name, dataType, dataFieldArgs.IsNullable);
                }
                catch (Exception e)
                {
                    logger.Error($"failed to create field {dataFieldArgs.Name} type= {dataFieldArgs.TargetType}", e);
                }

                // Returning null keeps the output array the same length as columns, so a failed
                // column leaves a null at its own index instead of shifting the others.
                return null;
            }).ToArray();
        }
    }
}
