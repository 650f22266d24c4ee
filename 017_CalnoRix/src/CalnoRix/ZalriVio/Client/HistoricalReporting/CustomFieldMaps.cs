/*
 * Column field maps that convert domain values to and from stored fields. Each map gives the
 * column's DbType through CreateHeader, turns a stored field into a domain object in ReadObject,
 * and turns a domain value into a storable one in WriteObject.
 */
using CalnoRix.ZalriVio.Client.HistoricalReporting.ValueConverters;
using System;
using System.Text;
using CalnoRix.FSData.Domain;
using CalnoRix.FSData;
using System.Data;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Common;
using Castle.Core;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    namespace Mapping
    {

        public class MemorySizeFieldMap : IColumnFieldMap
        {
            public FieldHeader CreateHeader()
            {
                return new FieldHeader() { FieldType = DbType.UInt64 };
            }

            /// <summary>
            /// The field must be a boxed ulong, since unboxing to another type throws.
            /// </summary>
            public object ReadObject(object field)
            {
                return (MemorySize)(ulong)field;
            }

            /// <summary>
            /// Accepts a MemorySize or a raw ulong. Any other value, null included, is stored as 0.
            /// </summary>
            public object WriteObject(object column)
            {
                if (column is MemorySize)
                    return (ulong)(MemorySize)column;
                if (column is ulong)
                    return column;
                return (ulong)0;
            }
        }

        /// <summary>
        /// Packs an affinity into 12 bytes: the ulong mask at offsets 0 to 7 and the int processor
        /// count at offsets 8 to 11, both in BitConverter's machine byte order.
        /// </summary>
        public class ProcessAffinitFieldMap : IColumnFieldMap
        {
            public FieldHeader CreateHeader()
            {
                return new FieldHeader() { FieldSize = 12, FieldType = DbType.Binary };
            }

            public object ReadObject(object field)
            {
                byte[] bytes = (byte[])field;
                ProcessAffinityClass processAffinity = new ProcessAffinityClass();
                // Example on a little-endian machine: bytes starting 0F 00 … at offset 0 give mask
                // 15, and 04 00 00 00 at offset 8 give a count of 4.
                processAffinity.SetAffinity(BitConverter.ToUInt64(bytes, 0));
                processAffinity.SetProcessorsCount(BitConverter.ToInt32(bytes, 8));
                return processAffinity;
            }

            public object WriteObject(object column)
            {
                var affinity = (ProcessAffinityClass)column;
                byte[] bytes = new byte[12];
                Array.Copy(BitConverter.GetBytes(affinity.GetAffinity()), bytes, 8);
                // The count is copied to offset 8, right after the 8-byte mask.
                Array.Copy(BitConverter.GetBytes(affinity.GetProcessorCount()), 0, bytes, 8, 4);
                return bytes;
            }
        }




        public class EventLogTypeFieldMap : IColumnFieldMap
        {
            public EventLogTypeFieldMap()
            {

            }

            public FieldHeader CreateHeader()
            {
                return new FieldHeader() { FieldType = System.Data.DbType.Byte };
            }

            public object ReadObject(object field)
            {
                return (paEventLogEntryType)(byte)field;
            }

            /// <summary>
            /// A paEventLogEntryType is stored as its byte value and a paELEntryType through
            /// GetEntryType. Anything else becomes 0.
            /// </summary>
            public object WriteObject(object column)
            {


                if (column is paEventLogEntryType)
                    return (byte)(paEventLogEntryType)column;
                 
                if (column is paELEntryType)
                    return (byte)((paELEntryType)column).GetEntryType();
                
                return (byte)0;
            }
        }




        /// <summary>
        /// Stores a string-typed identifier as a Guid column and reads it back as a string.
        /// </summary>
        public class StringGuidFieldMap : IColumnFieldMap
        {
            public StringGuidFieldMap()
            {

            }

            public FieldHeader CreateHeader()
            {
                return new FieldHeader() { FieldType = DbType.Guid };
            }

            public object ReadObject(object field)
            {
                return field.ToString() ;
            }

            /// <summary>
            /// Null becomes Guid.Empty. A string that is not in a Guid format makes the Guid
            /// constructor throw a FormatException.
            /// </summary>
            public object WriteObject(object column)
            {
                if (column == null)
                    return Guid.Empty;
                return new Guid(column.ToString());
            }
        }
    }
}
