/*
 * Turns records into CSV text. It builds a header row from field names and data rows where
 * CsvFieldValue renders each value and CsvPrefix quotes the results through QuoteCsv and joins
 * them with commas.
 */
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client
{
    public class RecordCsvProvider : IRecordCsvProvider
    {
        public string GetCsvHeader(IEnumerable<string> fieldHeaders)
        {
            // Header names are joined exactly as given, with no quoting or quote escaping.
            return string.Join(",", fieldHeaders);
        }

        public string GetCsvEntryForRecord(IEnumerable<ZalriVioFieldDescriptor> fields, paRecord record)
        {
            return CsvPrefix(fields.Select(f => CsvFieldValue(record.Properties[f.Name].GetDBObject(), f)));
        }

        public string GetCsvEntryForRecordData(IEnumerable<string> fieldNames, ZalriVioRecordData recordData)
        {
            // This path has no field descriptors, so values get no column-type conversion: a raw
            // number meant as a MemorySize is written as a plain number.
            return CsvPrefix(fieldNames.Select(name => recordData.GetPropertyValueOrDefault(name)).Select(o => CsvFieldValue(o)));
        }

        private static string CsvPrefix(IEnumerable<string> fields)
        {
            return string.Join(",", fields.Select(QuoteCsv));
        }

        private static string CsvFieldValue(object value, ZalriVioFieldDescriptor field = null) //option to get field for conversion details by column type
        {
            if (value == null) { return string.Empty; }
            if (value is MemorySize)
            {
                var ms = (MemorySize)value;
                return ms.ToString();
            }
            // A plain numeric value in a MemorySize column is converted to UInt64 and then
            // formatted as a MemorySize.
            if(field?.ColumnType == typeof(MemorySize))
            {
                return ((MemorySize)System.Convert.ToUInt64(value)).ToString();
            }

            var perfCounter = value as PerfCounter;
            if (perfCounter != null)
            {
                // The descriptor is null on the record-data path, and the renderer receives it as
                // it is.
                return CounterRenderer.GetCounterDisplayText(perfCounter, field);
            }

            var str = value.ToString();
            str = General.sxFormatString.ReplaceAsciiChar(149, '\'', str);
            // Quotes are doubled before QuoteCsv wraps the field, so a"b becomes "a""b" in the
            // row.
            str = str.Replace("\"", "\"\"");
            return str;
        }

        private static string QuoteCsv(string rawCsvField)
        {
            return "\"" + rawCsvField + "\"";
        }
    }
}
