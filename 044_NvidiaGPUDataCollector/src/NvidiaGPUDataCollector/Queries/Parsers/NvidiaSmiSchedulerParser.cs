/*
 * Parses scheduler output into one SchedulerPolicyDataModel per GPU section. A line starting with
 * "GPU " closes the current record and opens a new one keyed by the text after that word, and
 * later "Active vGPUs" and "Scheduler Policy" lines fill that record. The gpu_bus_id taken here is
 * the key the scheduler query handler matches, ignoring case, against each GPU's bus_id.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using log4net;
using NvidiaGPUDataCollector.Models;

namespace NvidiaGPUDataCollector.Queries.Parsers
{
    public class NvidiaSmiSchedulerParser : INvidiaSmiQueryParser
    {
        private static readonly ILog Log = LogManager.GetLogger("NvidiaSmiSchedulerParser");

        public List<IDataSourceMember> Parse(string input)
        {
            var results = new List<IDataSourceMember>();

            if (string.IsNullOrWhiteSpace(input))
            {
                Log.Warn("Received empty input for scheduler policy parsing.");
                return results;
            }

            var lines = input.Trim().Split(new[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);

            SchedulerPolicyDataModel currentModel = null;

            foreach (var rawLine in lines)
            {
                var line = rawLine.Trim();

                // Detect start of a new GPU section, e.g. "GPU 00000001:8A:00.0"
                if (line.StartsWith("GPU ", StringComparison.OrdinalIgnoreCase))
                {
                    // Any trimmed line beginning "GPU " counts as a header, and the id is
                    // everything after the word and its spaces.
                    if (currentModel != null)
                    {
                        results.Add(currentModel);
                    }
                    var gpuMatch = Regex.Match(line, @"GPU\s+(.+)", RegexOptions.IgnoreCase);
                    if (gpuMatch.Success)
                    {
                        currentModel = new SchedulerPolicyDataModel
                        {
                            gpu_bus_id = gpuMatch.Groups[1].Value.Trim(),
                        };
                    }
                    continue;
                }

                // Parse "Active vGPUs" lines, store in last seen SchedulerPolicyDataModel (if any)
                if (line.StartsWith("Active vGPUs", StringComparison.OrdinalIgnoreCase))
                {
                    if (currentModel != null)
                    {
                        // Only the digits right after the colon are read, e.g. "Active vGPUs : 3"
                        // gives 3; a value too large for int fails TryParse and leaves the count
                        // unchanged.
                        var match = Regex.Match(line, @":\s*(\d+)");
                        if (match.Success && int.TryParse(match.Groups[1].Value, out int vgpus))
                        {
                            currentModel.active_vgpus = vgpus;
                        }
                    }
                    continue;
                }

                // Parse "Scheduler Policy" lines
                if (line.StartsWith("Scheduler Policy", StringComparison.OrdinalIgnoreCase))
                {
                    if (currentModel != null)
                    {
                        // The whole trimmed text after the first colon is kept as the policy.
                        var match = Regex.Match(line, @":\s*(.+)");
                        if (match.Success)
                        {
                            currentModel.scheduler_policy = match.Groups[1].Value.Trim();
                        }
                    }
                    continue;
                }
            }

            // Add the last processed model
            if (currentModel != null)
            {
                // The last section has no following header to close it, so it is added here.
                results.Add(currentModel);
            }

            Log.Debug($"Parsed {results.Count} scheduler policy data entries.");
            return results;
        }
    }
}
