/*
 * Reads per-GPU blocks of text output and collects each GPU's temperature thresholds into
 * TemperatureDataModel records. Parse walks the lines as a small state machine. A GPU header line
 * closes the previous record and starts a new one, a bare "Temperature" line switches on field
 * matching, and labelled lines in that section go to ParseTemperatureField. A record is emitted
 * when the next header appears or the input ends, so any field it never saw keeps its default.
 */
using NvidiaGPUDataCollector.Models;
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace NvidiaGPUDataCollector.Queries.Parsers
{
    public class NvidiaSmiQueryExtensionParser : INvidiaSmiQueryParser
    {
        private static readonly ILog Log = LogManager.GetLogger("NvidiaSmiQueryExtensionParser");
        private static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

        public List<IDataSourceMember> Parse(string input)
        {
            var results = new List<IDataSourceMember>();

            if (string.IsNullOrWhiteSpace(input))
            {
                Log.Warn("Received empty input for temperature parsing.");
                return results;
            }

            var lines = input.Trim().Split(new[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);

            TemperatureDataModel currentModel = null;
            bool inTemperatureSection = false;

            foreach (var rawLine in lines)
            {
                var line = rawLine.Trim();

                // Check for new GPU section
                var gpuMatch = Regex.Match(line, @"^GPU\s+([0-9A-Fa-f]{8}:[0-9A-Fa-f]{2}:[0-9A-Fa-f]{2}\.[0-9A-Fa-f])", RegexOptions.IgnoreCase);
                // The header must carry a full bus id such as "GPU 00000000:3B:00.0", which keeps
                // labelled lines like "GPU Shutdown Temp" from opening a new section; lines before
                // the first header are ignored.
                if (gpuMatch.Success)
                {
                    if (currentModel != null)
                    {
                        results.Add(currentModel);
                    }

                    currentModel = new TemperatureDataModel
                    {
                        gpu_id = gpuMatch.Groups[1].Value.Trim()
                    };
                    // The flag is reset for each GPU, so temperature lines are only read after
                    // that GPU's own Temperature heading.
                    inTemperatureSection = false;
                    continue;
                }

                // Detect start of temperature data block
                if (line.Equals("Temperature", StringComparison.OrdinalIgnoreCase))
                {
                    if (currentModel != null)
                    {
                        inTemperatureSection = true;
                    }
                    continue;
                }

                // Parse temperature fields only if we're inside the section
                if (inTemperatureSection && currentModel != null)
                {
                    // The flag stays on until the next GPU header, so matching labelled lines
                    // anywhere after the heading in the same block are still read.
                    if (line.StartsWith("GPU Max Operating Temp", StringComparison.OrdinalIgnoreCase))
                    {
                        var tempVal = ParseTemperatureField(line);
                        // A null result, from "N/A" or text without a number, leaves the field at
                        // its earlier value.
                        if (tempVal.HasValue) currentModel.gpu_max_operating_temperature_celsius = tempVal.Value;
                    }
                    else if (line.StartsWith("GPU Slowdown Temp", StringComparison.OrdinalIgnoreCase))
                    {
                        var tempVal = ParseTemperatureField(line);
                        if (tempVal.HasValue) currentModel.gpu_slowdown_temperature_celsius = tempVal.Value;
                    }
                    else if (line.StartsWith("GPU Shutdown Temp", StringComparison.OrdinalIgnoreCase))
                    {
                        var tempVal = ParseTemperatureField(line);
                        if (tempVal.HasValue) currentModel.gpu_shutdown_temperature_celsius = tempVal.Value;
                    }
                    else if (line.StartsWith("GPU Target Temperature", StringComparison.OrdinalIgnoreCase))
                    {
                        var tempVal = ParseTemperatureField(line);
                        if (tempVal.HasValue) currentModel.gpu_target_temperature_celsius = tempVal.Value;
                    }
                }
            }

            if (currentModel != null)
            {
                results.Add(currentModel);
            }

            Log.Debug($"Parsed {results.Count} temperature data entries.");
            return results;
        }

        // Extracts numeric value from a line like "GPU Max Operating Temp        : 87 C" or "N/A"
        private double? ParseTemperatureField(string field)
        {
            // Everything after the first colon is the value; a line with no colon or nothing after
            // it gives null.
            var match = Regex.Match(field, @":\s*(.+)");
            if (!match.Success)
                return null;

            string value = match.Groups[1].Value.Trim();

            if (value.Equals("N/A", StringComparison.OrdinalIgnoreCase))
                return null;

            // Extract the numeric part from the string, e.g. "87 C" -> 87
            var numberMatch = Regex.Match(value, @"([\d.]+)");
            // The first run of digits and dots is parsed with the invariant culture; a value
            // containing no digit gives null.
            if (numberMatch.Success && double.TryParse(numberMatch.Groups[1].Value, NumberStyles.Any, Culture, out var result))
                return result;

            return null;
        }
    }
}
