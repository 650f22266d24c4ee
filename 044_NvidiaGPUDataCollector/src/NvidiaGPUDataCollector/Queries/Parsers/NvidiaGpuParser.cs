/*
 * Turns comma-separated GPU query output into GpuDataModel records. Parse splits the response into
 * lines, drops the first line as a header and hands each remaining line to ParseLine. ParseLine
 * reads fields by fixed column position and strips unit suffixes before converting. The GetPart
 * and ParseNullable helpers turn short rows and "N/A" cells into empty strings or nulls rather
 * than errors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using log4net;
using NvidiaGPUDataCollector.Models;

namespace NvidiaGPUDataCollector.Queries.Parsers
{
    public class NvidiaGpuParser : INvidiaSmiQueryParser
    {
        private static readonly ILog Log = LogManager.GetLogger("NvidiaGpuParser");

        public List<IDataSourceMember> Parse(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                Log.Warn("Received empty response to parse.");
                return new List<IDataSourceMember>();
            }

            // Splitting on both \n and \r and removing empty entries handles LF and CRLF endings;
            // input made only of whitespace ends up with no lines and an empty list.
            var lines = response.Trim().Split(new[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
            // The first line is treated as a column header, so a response holding only that line
            // gives an empty list.
            var dataModels = lines.Skip(1).Select(ParseLine).ToList();

            Log.Debug($"Parsed {dataModels.Count} GPU data entries.");
            return dataModels;
        }

        // Parses a single GPU data line from nvidia-smi output and returns a GpuDataModel.
        public IDataSourceMember ParseLine(string input)
        {
            // Columns 0 to 18 are read by position, so their order in the output must match the
            // field order assigned below.
            var parts = input.Split(',');

            // Only index uses int.Parse, so an empty or non-numeric first column throws instead of
            // yielding null.
            var model = new GpuDataModel
            {
                index = int.Parse(GetPart(parts, 0)),
                name = GetPart(parts, 1),
                uuid = GetPart(parts, 2),
                driver_version = GetPart(parts, 3),

                // Optional/nullable values
                temperature_gpu = ParseNullableDouble(GetPart(parts, 4)),
                utilization_gpu = ParseNullableDouble(GetPart(parts, 5).Replace("%", "")),
                utilization_memory = ParseNullableDouble(GetPart(parts, 6).Replace("%", "")),
                memory_total = ParseNullableULong(GetPart(parts, 7).Replace(" MiB", "")),
                memory_free = ParseNullableULong(GetPart(parts, 8).Replace(" MiB", "")),
                memory_used = ParseNullableULong(GetPart(parts, 9).Replace(" MiB", "")),
                power_draw = ParseNullableDouble(GetPart(parts, 10).Replace(" W", "")),
                power_limit = ParseNullableDouble(GetPart(parts, 11).Replace(" W", "")),
                clocks_gr = ParseNullableInt(GetPart(parts, 12).Replace(" MHz", "")),
                clocks_sm = ParseNullableInt(GetPart(parts, 13).Replace(" MHz", "")),
                clocks_mem = ParseNullableInt(GetPart(parts, 14).Replace(" MHz", "")),
                clocks_video = ParseNullableInt(GetPart(parts, 15).Replace(" MHz", "")),

                pstate = GetPart(parts, 16),
                bus_id = GetPart(parts, 17),
                timestamp = GetPart(parts, 18)
            };

            return model;
        }

        // Safely retrieves and trims a part from the split array, returns empty string if out of range.
        private static string GetPart(string[] parts, int index)
        {
            // A missing trailing column gives an empty string, which the nullable parsers turn
            // into null and the text fields keep as empty.
            if (index < 0 || index >= parts.Length)
                return string.Empty;
            return parts[index].Trim();
        }

        // Attempts to parse a string into a nullable double, treating "N/A" and empty as null.
        private static double? ParseNullableDouble(string input)
        {
            // The caller strips the unit first, e.g. "45.5 W" becomes "45.5", which the invariant
            // culture reads with a dot as decimal separator; any text that does not parse also
            // gives null.
            if (string.IsNullOrWhiteSpace(input) || string.Equals(input, "N/A", StringComparison.OrdinalIgnoreCase))
                return null;

            return double.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out var result)
                ? (double?)result
                : null;
        }

        // Attempts to parse a string into a nullable int, treating "N/A" and empty as null.
        private static int? ParseNullableInt(string input)
        {
            if (string.IsNullOrWhiteSpace(input) || string.Equals(input, "N/A", StringComparison.OrdinalIgnoreCase))
                return null;

            // Integer style rejects a decimal point, so "1.5" gives null here, as does a value out
            // of int range.
            return int.TryParse(input, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result)
                ? (int?)result
                : null;
        }

        // Attempts to parse a string into a nullable ulong, treating "N/A" and empty as null.
        private static ulong? ParseNullableULong(string input)
        {
            if (string.IsNullOrWhiteSpace(input) || string.Equals(input, "N/A", StringComparison.OrdinalIgnoreCase))
                return null;

            // A negative number does not fit ulong and gives null.
            return ulong.TryParse(input, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result)
                ? (ulong?)result
                : null;
        }
    }
}
