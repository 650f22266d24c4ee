/*
 * Turns plain-text vGPU query output into a list of vGPU records, one per vGPU block, by walking
 * the text line by line as a small state machine. Three values carry across lines: the address
 * from the latest physical GPU header, the record being filled, and the current stats section. The
 * section decides whether shared keys such as Active Sessions go to encoder or FBC fields. A
 * record is closed and added when a GPU header or a new vGPU ID line appears, or when input ends.
 * A value that fails to parse leaves its field untouched instead of stopping the run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using log4net;
using NvidiaGPUDataCollector.Models;

namespace NvidiaGPUDataCollector.Queries.Parsers
{
    public class NvidiaVGpuParser : INvidiaSmiQueryParser
    {
        /// <summary>
        /// Static and shared by every instance; it logs the empty-input warning and the final
        /// record count.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(nameof(NvidiaVGpuParser));
        /// <summary>
        /// Invariant culture makes '.' the decimal separator whatever the host locale, so "12.5"
        /// reads as 12.5 on every machine.
        /// </summary>
        private static readonly CultureInfo _culture = CultureInfo.InvariantCulture;
        
        /// <summary>
        /// Records come back in the order their blocks appear. Lines that match no pattern are
        /// skipped without error, so unfamiliar output only yields fewer fields.
        /// </summary>
        public List<IDataSourceMember> Parse(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                _logger.Warn("Received empty response to parse.");
                // A fresh empty list, not null, so callers can iterate the result without a null
                // check.
                return new List<IDataSourceMember>();
            }

            var vgpus = new List<IDataSourceMember>();
            // Splitting on both '\n' and '\r' with empty entries removed handles LF and CRLF
            // output alike; a CRLF pair would otherwise leave a blank entry between lines.
            var lines = response.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            string currentGpuId = null;
            VGpuDataModel currentVGpu = null;
            string currentSection = null;

            // Check order matters: GPU and vGPU starts are tried first, then section headers, then
            // field patterns. Each match ends the line with continue, so a line sets at most one
            // field.
            foreach (var line in lines)
            {
                var trimmedLine = line.Trim();
                // RemoveEmptyEntries drops empty entries but not ones made only of spaces or tabs,
                // which end up here.
                if (string.IsNullOrWhiteSpace(trimmedLine))
                    continue;

                // Check for GPU header
                var gpuMatch = Regex.Match(trimmedLine, @"^GPU\s+([0-9A-Fa-f]{8}:[0-9A-Fa-f]{2}:[0-9A-Fa-f]{2}\.[0-9A-Fa-f])", RegexOptions.IgnoreCase);
                // The address must be hex in 8:2:2.1 form, so "GPU 00000000:C3:00.2" captures
                // "00000000:C3:00.2". "GPU Utilization (%) : 35" fails because "Utilizat" is not
                // hex, and it falls through to the utilization pattern later.
                if (gpuMatch.Success)
                {
                    // A new physical GPU closes the record in progress so that it cannot absorb
                    // lines that belong to the next GPU.
                    if (currentVGpu != null)
                    {
                        vgpus.Add(currentVGpu);
                        currentVGpu = null;
                    }
                    currentGpuId = gpuMatch.Groups[1].Value.Trim();
                    // Clearing the section stops stats headers seen under the previous GPU from
                    // routing keys under the new one.
                    currentSection = null;
                    continue;
                }

                // Check for vGPU ID start
                var vgpuIdMatch = Regex.Match(trimmedLine, @"vGPU\s+ID\s*:\s*(.+)", RegexOptions.IgnoreCase);
                // The pattern is unanchored, so any line containing "vGPU ID :" starts a new
                // record. "vGPU Type ID" does not match, because ID must follow vGPU directly.
                if (vgpuIdMatch.Success)
                {
                    if (currentVGpu != null)
                    {
                        // Output parsed vGPU before starting new one
                        vgpus.Add(currentVGpu);
                    }
                    // gpu_id and bus_id both take the latest header's address and stay null if no
                    // header has been seen yet.
                    currentVGpu = new VGpuDataModel
                    {
                        vgpu_id = vgpuIdMatch.Groups[1].Value.Trim(),
                        gpu_id = currentGpuId,
                        bus_id = currentGpuId
                    };
                    currentSection = null;
                    continue;
                }

                // Check for vGPU UUID
                var vgpuUUIDMatch = Regex.Match(trimmedLine, @"vGPU\s+UUID\s*:\s*(.+)", RegexOptions.IgnoreCase);
                if (vgpuUUIDMatch.Success)
                {
                    // A UUID line opens a record only when none is in progress. Otherwise it is
                    // stored on the current record, which is the one whose ID line came last.
                    if (currentVGpu == null)
                    {
                        // If no vGPU ID is set, begin object with UUID as vgpu_id
                        currentVGpu = new VGpuDataModel
                        {
                            vgpu_id = vgpuUUIDMatch.Groups[1].Value.Trim(),
                            gpu_id = currentGpuId,
                            bus_id = currentGpuId
                        };
                        currentSection = null;
                    }
                    else
                    {
                        currentVGpu.VGpuUUId = vgpuUUIDMatch.Groups[1].Value.Trim();
                    }
                    continue;
                }

                // Track sections in the output text
                // For example: "Encoder Stats" is a section header
                // Sections and their fields
                if (trimmedLine.StartsWith("Encoder Stats", StringComparison.OrdinalIgnoreCase))
                {
                    // A section stays active until another section header, a GPU header or a new
                    // record replaces it, so ordinary lines never clear it. Section headers are
                    // recognised even before any record exists.
                    currentSection = "Encoder Stats";
                    continue;
                }
                else if (trimmedLine.StartsWith("FBC Stats", StringComparison.OrdinalIgnoreCase))
                {
                    currentSection = "FBC Stats";
                    continue;
                }
                else if (trimmedLine.StartsWith("FB Memory Usage", StringComparison.OrdinalIgnoreCase))
                {
                    currentSection = "FB Memory Usage";
                    continue;
                }

                // Field lines that come before the first vGPU ID or UUID line have no record to
                // fill and are dropped.
                if (currentVGpu != null)
                {
                    // Fields specific to vGPU

                    // vGPU Name
                    var vgpuNameMatch = Regex.Match(trimmedLine, @"vGPU\s+Name\s*:\s*(.+)", RegexOptions.IgnoreCase);
                    if (vgpuNameMatch.Success)
                    {
                        currentVGpu.name = vgpuNameMatch.Groups[1].Value.Trim();
                        continue;
                    }

                    // VM Name
                    var vmNameMatch = Regex.Match(trimmedLine, @"VM\s+Name\s*:\s*(.*)", RegexOptions.IgnoreCase);
                    // Unlike most patterns this one allows an empty value through (.*), so "VM
                    // Name :" stores an empty string.
                    if (vmNameMatch.Success)
                    {
                        currentVGpu.VMName = vmNameMatch.Groups[1].Value.Trim();
                        continue;
                    }

                    // VM ID
                    var vmIdMatch = Regex.Match(trimmedLine, @"VM\s+ID\s*:\s*(.*)", RegexOptions.IgnoreCase);
                    // Also allows an empty value, and it is tried only after vGPU ID lines have
                    // already been taken above.
                    if (vmIdMatch.Success)
                    {
                        currentVGpu.VMId = vmIdMatch.Groups[1].Value.Trim();
                        continue;
                    }

                    // vGPU Type ID (can be "Type ID" or "Type")
                    var vgpuTypeIdMatch = Regex.Match(trimmedLine, @"(?:vGPU\s+)?Type\s+(?:ID\s*)?:\s*(.+)", RegexOptions.IgnoreCase);
                    // Matches "Type ID : 12" and "vGPU Type : 12" alike, storing 12, but "Type:
                    // 12" fails because whitespace must follow Type. Being unanchored and checked
                    // before the section keys, it consumes any line containing Type, whitespace,
                    // an optional ID and a colon.
                    if (vgpuTypeIdMatch.Success)
                    {
                        // A value that is not a plain integer leaves TypeId unchanged, yet the
                        // line is still consumed by the continue below.
                        if (int.TryParse(vgpuTypeIdMatch.Groups[1].Value.Trim(), System.Globalization.NumberStyles.Integer, _culture, out int vgpuTypeId))
                        {
                            currentVGpu.TypeId = vgpuTypeId;
                        }
                        continue;
                    }

                    // Encoder Sessions
                    if (currentSection == "Encoder Stats")
                    {
                        // The same Active Sessions, Average FPS and Average Latency keys appear
                        // under both stats sections, and currentSection picks the target. "Active
                        // Sessions : 2" after "Encoder Stats" sets EncoderActiveSessions to 2;
                        // after "FBC Stats" it sets FbcActiveSessions instead.
                        var activeSessionsMatch = Regex.Match(trimmedLine, @"Active\s+Sessions\s*:\s*(.+)", RegexOptions.IgnoreCase);
                        if (activeSessionsMatch.Success)
                        {
                            if (int.TryParse(activeSessionsMatch.Groups[1].Value.Trim(), System.Globalization.NumberStyles.Integer, _culture, out int encActiveSessions))
                            {
                                currentVGpu.EncoderActiveSessions = encActiveSessions;
                            }
                            continue;
                        }

                        var avgFpsMatch = Regex.Match(trimmedLine, @"Average\s+FPS\s*:\s*(.+)", RegexOptions.IgnoreCase);
                        if (avgFpsMatch.Success)
                        {
                            // NumberStyles.Float accepts a sign, a decimal point and an exponent,
                            // but no thousands separator or unit text. So "29.5" parses, while a
                            // value with trailing unit text fails and leaves the field as it was.
                            if (double.TryParse(avgFpsMatch.Groups[1].Value.Trim(), System.Globalization.NumberStyles.Float, _culture, out double encAvgFPS))
                            {
                                currentVGpu.EncoderAverageFPS = encAvgFPS;
                            }
                            continue;
                        }

                        var avgLatencyMatch = Regex.Match(trimmedLine, @"Average\s+Latency\s*:\s*(.+)", RegexOptions.IgnoreCase);
                        if (avgLatencyMatch.Success)
                        {
                            if (double.TryParse(avgLatencyMatch.Groups[1].Value.Trim(), System.Globalization.NumberStyles.Float, _culture, out double encAvgLatency))
                            {
                                currentVGpu.EncoderAverageLatencyMs = encAvgLatency;
                            }
                            continue;
                        }
                    }

                    // FBC Sessions
                    if (currentSection == "FBC Stats")
                    {
                        // Outside both stats sections these keys match none of the patterns below,
                        // and the line is dropped.
                        var activeSessionsMatch = Regex.Match(trimmedLine, @"Active\s+Sessions\s*:\s*(.+)", RegexOptions.IgnoreCase);
                        if (activeSessionsMatch.Success)
                        {
                            if (int.TryParse(activeSessionsMatch.Groups[1].Value.Trim(), System.Globalization.NumberStyles.Integer, _culture, out int fbcActiveSessions))
                            {
                                currentVGpu.FbcActiveSessions = fbcActiveSessions;
                            }
                            continue;
                        }

                        var avgFpsMatch = Regex.Match(trimmedLine, @"Average\s+FPS\s*:\s*(.+)", RegexOptions.IgnoreCase);
                        if (avgFpsMatch.Success)
                        {
                            if (double.TryParse(avgFpsMatch.Groups[1].Value.Trim(), System.Globalization.NumberStyles.Float, _culture, out double fbcAvgFPS))
                            {
                                currentVGpu.FbcAverageFPS = fbcAvgFPS;
                            }
                            continue;
                        }

                        var avgLatencyMatch = Regex.Match(trimmedLine, @"Average\s+Latency\s*:\s*(.+)", RegexOptions.IgnoreCase);
                        if (avgLatencyMatch.Success)
                        {
                            if (double.TryParse(avgLatencyMatch.Groups[1].Value.Trim(), System.Globalization.NumberStyles.Float, _culture, out double fbcAvgLatency))
                            {
                                currentVGpu.FbcAverageLatencyMs = fbcAvgLatency;
                            }
                            continue;
                        }
                    }

                    // FB Memory Usage
                    if (currentSection == "FB Memory Usage")
                    {
                        // Anchored with ^ so only the bare key matches. "Total : 4096 MiB"
                        // captures "4096 MiB", the " MiB" strip leaves "4096", and FBTotalMiB
                        // becomes 4096. The strip is case-sensitive, so another unit spelling
                        // fails the parse. Since ordinary lines never clear the section, any later
                        // bare Total line for this record also lands here.
                        var fbTotalMatch = Regex.Match(trimmedLine, @"^Total\s*:\s*(.+)", RegexOptions.IgnoreCase);
                        if (fbTotalMatch.Success)
                        {
                            if (double.TryParse(fbTotalMatch.Groups[1].Value.Trim().Replace(" MiB", "").Trim(), System.Globalization.NumberStyles.Float, _culture, out double fbTotal))
                            {
                                currentVGpu.FBTotalMiB = fbTotal;
                            }
                            continue;
                        }

                        var fbUsedMatch = Regex.Match(trimmedLine, @"^Used\s*:\s*(.+)", RegexOptions.IgnoreCase);
                        if (fbUsedMatch.Success)
                        {
                            if (double.TryParse(fbUsedMatch.Groups[1].Value.Trim().Replace(" MiB", "").Trim(), System.Globalization.NumberStyles.Float, _culture, out double fbUsed))
                            {
                                currentVGpu.FBUsedMiB = fbUsed;
                            }
                            continue;
                        }

                        var fbFreeMatch = Regex.Match(trimmedLine, @"^Free\s*:\s*(.+)", RegexOptions.IgnoreCase);
                        if (fbFreeMatch.Success)
                        {
                            // Total, Used and Free are stored as read. Nothing here checks that
                            // Used plus Free equals Total.
                            if (double.TryParse(fbFreeMatch.Groups[1].Value.Trim().Replace(" MiB", "").Trim(), System.Globalization.NumberStyles.Float, _culture, out double fbFree))
                            {
                                currentVGpu.FBFreeMiB = fbFree;
                            }
                            continue;
                        }
                    }

                    // If there is a top-level key without a section or previously unmatched key, attempt alternate keys anyway

                    // Try fallback pattern for FB Total to FB Free, in case of separate lines
                    var fbTotalAltMatch = Regex.Match(trimmedLine, @"FB\s+Total\s*\(MiB\)\s*:\s*(.+)", RegexOptions.IgnoreCase);
                    // These keys carry the unit in the label, so "FB Total (MiB) : 2048" sets
                    // FBTotalMiB to 2048. They are tried in any section, including section lines
                    // that matched none of that section's keys, and whichever memory form comes
                    // later for a record wins.
                    if (fbTotalAltMatch.Success)
                    {
                        if (double.TryParse(fbTotalAltMatch.Groups[1].Value.Trim().Replace(" MiB", "").Trim(), System.Globalization.NumberStyles.Float, _culture, out double fbTotalAlt))
                        {
                            currentVGpu.FBTotalMiB = fbTotalAlt;
                        }
                        continue;
                    }

                    var fbUsedAltMatch = Regex.Match(trimmedLine, @"FB\s+Used\s*\(MiB\)\s*:\s*(.+)", RegexOptions.IgnoreCase);
                    if (fbUsedAltMatch.Success)
                    {
                        if (double.TryParse(fbUsedAltMatch.Groups[1].Value.Trim().Replace(" MiB", "").Trim(), System.Globalization.NumberStyles.Float, _culture, out double fbUsedAlt))
                        {
                            currentVGpu.FBUsedMiB = fbUsedAlt;
                        }
                        continue;
                    }
                    
                    var fbFreeAltMatch = Regex.Match(trimmedLine, @"FB\s+Free\s*\(MiB\)\s*:\s*(.+)", RegexOptions.IgnoreCase);
                    if (fbFreeAltMatch.Success)
                    {
                        if (double.TryParse(fbFreeAltMatch.Groups[1].Value.Trim().Replace(" MiB", "").Trim(), System.Globalization.NumberStyles.Float, _culture, out double fbFreeAlt))
                        {
                            currentVGpu.FBFreeMiB = fbFreeAlt;
                        }
                        continue;
                    }

                    // GPU utilization %
                    var gpuUtilMatch = Regex.Match(trimmedLine, @"GPU\s+Utilization\s*\(%\)\s*:\s*(.+)", RegexOptions.IgnoreCase);
                    // For "GPU Utilization (%) : 35 %", the capture is "35 %". Trimming, removing
                    // "%" and trimming again give "35", so GpuUtilization becomes 35.
                    if (gpuUtilMatch.Success)
                    {
                        if (double.TryParse(gpuUtilMatch.Groups[1].Value.Trim().Replace("%", "").Trim(), System.Globalization.NumberStyles.Float, _culture, out double gpuUtil))
                        {
                            currentVGpu.GpuUtilization = gpuUtil;
                        }
                        continue;
                    }

                    // Memory utilization %
                    var memUtilMatch = Regex.Match(trimmedLine, @"Memory\s+Utilization\s*\(%\)\s*:\s*(.+)", RegexOptions.IgnoreCase);
                    if (memUtilMatch.Success)
                    {
                        if (double.TryParse(memUtilMatch.Groups[1].Value.Trim().Replace("%", "").Trim(), System.Globalization.NumberStyles.Float, _culture, out double memUtil))
                        {
                            currentVGpu.MemoryUtilization = memUtil;
                        }
                        continue;
                    }

                    // Encoder utilization %
                    var encUtilMatch = Regex.Match(trimmedLine, @"Encoder\s+Utilization\s*\(%\)\s*:\s*(.+)", RegexOptions.IgnoreCase);
                    // Each percentage pattern needs the literal "(%)" in its label. A label
                    // without it matches nothing and the line is dropped.
                    if (encUtilMatch.Success)
                    {
                        if (double.TryParse(encUtilMatch.Groups[1].Value.Trim().Replace("%", "").Trim(), System.Globalization.NumberStyles.Float, _culture, out double encUtil))
                        {
                            currentVGpu.EncoderUtilization = encUtil;
                        }
                        continue;
                    }

                    // Decoder utilization %
                    var decUtilMatch = Regex.Match(trimmedLine, @"Decoder\s+Utilization\s*\(%\)\s*:\s*(.+)", RegexOptions.IgnoreCase);
                    if (decUtilMatch.Success)
                    {
                        if (double.TryParse(decUtilMatch.Groups[1].Value.Trim().Replace("%", "").Trim(), System.Globalization.NumberStyles.Float, _culture, out double decUtil))
                        {
                            currentVGpu.DecoderUtilization = decUtil;
                        }
                        continue;
                    }

                    // JPEG utilization %
                    var jpegUtilMatch = Regex.Match(trimmedLine, @"JPEG\s+Utilization\s*\(%\)\s*:\s*(.+)", RegexOptions.IgnoreCase);
                    if (jpegUtilMatch.Success)
                    {
                        if (double.TryParse(jpegUtilMatch.Groups[1].Value.Trim().Replace("%", "").Trim(), System.Globalization.NumberStyles.Float, _culture, out double jpegUtil))
                        {
                            currentVGpu.JpegUtilization = jpegUtil;
                        }
                        continue;
                    }

                    // OFA utilization %
                    var ofaUtilMatch = Regex.Match(trimmedLine, @"OFA\s+Utilization\s*\(%\)\s*:\s*(.+)", RegexOptions.IgnoreCase);
                    // The last field pattern. A line that reaches the end of the loop body without
                    // matching is ignored.
                    if (ofaUtilMatch.Success)
                    {
                        if (double.TryParse(ofaUtilMatch.Groups[1].Value.Trim().Replace("%", "").Trim(), System.Globalization.NumberStyles.Float, _culture, out double ofaUtil))
                        {
                            currentVGpu.OfaUtilization = ofaUtil;
                        }
                        continue;
                    }
                }
            }

            // The final block has no later header or ID line to close it, so it is added here;
            // without this step the last vGPU would be lost.
            if (currentVGpu != null)
            {
                vgpus.Add(currentVGpu);
            }

            _logger.Debug($"Parsed {vgpus.Count} vGPU data entries.");

            // The list may be empty even for non-empty input when no vGPU ID or UUID line was
            // found.
            return vgpus;
        }
    }
}
