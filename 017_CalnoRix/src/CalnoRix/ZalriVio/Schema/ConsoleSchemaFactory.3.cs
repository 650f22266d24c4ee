using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Configuration;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Builds the default display and warning setup for every console counter, in the order
        /// added. Each block creates a CounterDescriptor, sets its PaintStyle, sets the Default
        /// stress descriptor's mid (warning) and high (critical) levels, and then adds it to the
        /// collection.
        /// </summary>
        private CounterDescriptorCollection BuildCounterCollection()
        {
            var counterDescriptors = new CounterDescriptorCollection();
            // counterSet wraps the same collection, so counters added through counterSet further
            // down end up next to the ones added directly.
            var counterSet = new BasicCounterSet { Counters = counterDescriptors };
            CounterDescriptor counterDescriptor;
            // This is reused for every counter and always points at the current counter's
            // descriptor. filterDescriptor holds the separate "Services" filter, so the default
            // descriptor stays available for the ApplyThreshold calls that follow the filter.
            CounterStressDescriptor stressDescriptor = null;
            CounterStressDescriptor filterDescriptor = null;

            #region Console Counterss
            counterDescriptor = new CounterDescriptor("CPU_Usage");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_WMIProcessorTimeValue;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            // The backslash escapes the percent sign, so .NET prints a literal "%" after the
            // number instead of multiplying it by 100. For example, 42 is shown as "42%".
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // The mid and high levels each need their threshold to be held for 30 seconds before
            // they apply.
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.MidValue.Threshold = 15;
            stressDescriptor.MidValue.DurationInSeconds = 30;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_WMIProcessorTimeValue;
            stressDescriptor.HighValue.Threshold = 30;
            stressDescriptor.HighValue.DurationInSeconds = 30;

            // AddCounterFilter can return null, so the durations are set only after the null
            // check. This "Services" filter uses its own levels, 25 and 50, which are higher than
            // the defaults of 15 and 30.
            stressDescriptor = counterDescriptor.StressDescriptorEx.AddCounterFilter(CounterProperties.scrt_var_WMIProcessorTimeValue, 25, 50, "Services");
            if (stressDescriptor != null)
            {
                stressDescriptor.MidValue.DurationInSeconds = 30;
                stressDescriptor.HighValue.DurationInSeconds = 30;
            }

            counterDescriptors.Add(counterDescriptor);  // CPU_Usage

            counterDescriptor = new CounterDescriptor("PageFaultPerSec");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_WMIPageFaultsPerSecValue;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.MidValue.Threshold = 1000;
            stressDescriptor.HighValue.Threshold = 4000;

            counterDescriptors.Add(counterDescriptor);  // PageFaultPerSec

            counterDescriptor = new CounterDescriptor("IOReadOperationsPerSec");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_WMIIOReadOperationsPerSecValue;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.MidValue.Threshold = 1000;
            stressDescriptor.HighValue.Threshold = 4000;

            counterDescriptors.Add(counterDescriptor);  // IOReadOperationsPerSec

            counterDescriptor = new CounterDescriptor("IOWriteOperationsPerSec");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_WMIIOWriteOperationsPerSecValue;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0.#";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.MidValue.Threshold = 1000;
            stressDescriptor.HighValue.Threshold = 4000;

            counterDescriptors.Add(counterDescriptor);  // IOWriteOperationsPerSec

            counterDescriptor = new CounterDescriptor("PrivateUsage");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_MemoryPrivateUsage;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 500u * ByteUnitScale;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            // The threshold editor uses MEGA as its unit for this counter, while the thresholds
            // themselves are stored in the scaled byte values set below.
            counterDescriptor.EditTresholdFactor = MemorySize.MEGA;

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_MemoryPrivateUsage;
            stressDescriptor.MidValue.Threshold = 1024u * ByteUnitScale;
            // A duration of 0 means the default memory levels apply with no hold time. The
            // Services filter below uses 30 seconds instead.
            stressDescriptor.MidValue.DurationInSeconds = 0;
            stressDescriptor.HighValue.Threshold = 2048u * ByteUnitScale;
            stressDescriptor.HighValue.DurationInSeconds = 0;

            // The filter levels of 1000 and 2000 are a little below the default levels of 1024 and
            // 2048, in the same ByteUnitScale units.
            filterDescriptor = counterDescriptor.StressDescriptorEx.AddCounterFilter(CounterProperties.scrt_var_MemoryPrivateUsage, 1000u * ByteUnitScale, 2000u * ByteUnitScale, "Services");
            if (filterDescriptor != null)
            {
                filterDescriptor.MidValue.DurationInSeconds = 30;
                filterDescriptor.HighValue.DurationInSeconds = 30;
            }
            // These calls run after the Threshold and DurationInSeconds assignments above, so any
            // value they set takes the place of those assignments. 2147483648 is 2048 × 1024 ×
            // 1024, and 1073741824 is 1024 × 1024 × 1024.
            ApplyThreshold(stressDescriptor.HighValue, false, 2147483648, 2);
            // The fourth argument matches the severity level: 2 for HighValue and 1 for MidValue.
            ApplyThreshold(stressDescriptor.MidValue, false, 1073741824, 1);

            counterDescriptors.Add(counterDescriptor);  // PrivateUsage

            counterDescriptor = new CounterDescriptor("WorkingSet");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_MemoryWorkingSet;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 500u * ByteUnitScale;
            counterDescriptor.PaintStyle.NumberFormat = "Bytes";
            counterDescriptor.EditTresholdFactor = MemorySize.MEGA;

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_MemoryWorkingSet;
            stressDescriptor.MidValue.Threshold = 1024u * ByteUnitScale;
            stressDescriptor.MidValue.DurationInSeconds = 0;
            stressDescriptor.HighValue.Threshold = 2048u * ByteUnitScale;
            stressDescriptor.HighValue.DurationInSeconds = 0;

            filterDescriptor = counterDescriptor.StressDescriptorEx.AddCounterFilter(CounterProperties.scrt_var_MemoryWorkingSet, 1000u * ByteUnitScale, 2000u * ByteUnitScale, "Services");
            if (filterDescriptor != null)
            {
                filterDescriptor.MidValue.DurationInSeconds = 30;
                filterDescriptor.HighValue.DurationInSeconds = 30;
            }
            // The same two byte values as for PrivateUsage: 2048 × 1024 × 1024 for HighValue and
            // 1024 × 1024 × 1024 for MidValue.
            ApplyThreshold(stressDescriptor.HighValue, false, 2147483648, 2);
            ApplyThreshold(stressDescriptor.MidValue, false, 1073741824, 1);

            counterDescriptors.Add(counterDescriptor);  // WorkingSet

            counterDescriptor = new CounterDescriptor("TotalProcesses");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_WMIProcessCountValue;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "";

            // Process count is shown only as a value, with no warning levels.
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();

            counterDescriptors.Add(counterDescriptor);  // TotalProcesses

            counterDescriptor = new CounterDescriptor("oIdleTimeCounter");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_InputIdleTime;
            counterDescriptor.PaintStyle.MaxScale = 20;
            counterDescriptor.PaintStyle.MinScale = 0;
            // "#,###,0" adds group separators, so 12345 is shown as "12,345".
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            // The bool differs between the levels here: true for HighValue and false for MidValue.
            // The same pattern is repeated for the latency, bandwidth and GPU counters below.
            ApplyThreshold(stressDescriptor.HighValue, true, 480, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 30, 0);

            counterDescriptors.Add(counterDescriptor);  // oIdleTimeCounter

            counterDescriptor = new CounterDescriptor("SessionLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_SessionLatency;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 1200, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 500, 0);

            counterDescriptors.Add(counterDescriptor);  // SessionLatency

            counterDescriptor = new CounterDescriptor("SessionBandwidth");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_SessionBandwidth;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            // DevideFactor KILO divides the raw value before it is shown with " Mbps", and
            // EditTresholdFactor uses the same factor so thresholds are edited in the same unit.
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 1000, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 500, 0);

            counterDescriptors.Add(counterDescriptor);  // SessionBandwidth

            counterDescriptor = new CounterDescriptor("ProtocolRTT");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_ProtocolRTT;
            counterDescriptor.PaintStyle.MaxScale = 750;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 1200, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 500, 0);
            counterDescriptors.Add(counterDescriptor);  // ProtocolRTT

            counterDescriptor = new CounterDescriptor("PacketLoss");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_PacketLoss;
            counterDescriptor.PaintStyle.MaxScale = 750;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.MidValue.Threshold = 1;
            stressDescriptor.MidValue.DurationInSeconds = 3;
            stressDescriptor.HighValue.Threshold = 2;
            stressDescriptor.HighValue.DurationInSeconds = 9;

            // Order matters here. DisableThresholds runs first, and then both levels are turned
            // back on, so PacketLoss keeps its mid and high levels enabled. Moving the Enabled
            // lines above this call would leave both levels disabled.
            stressDescriptor.DisableThresholds();
            stressDescriptor.HighValue.Enabled = true;
            stressDescriptor.MidValue.Enabled = true;

            counterDescriptors.Add(counterDescriptor);  // PacketLoss

            counterDescriptor = new CounterDescriptor("FramesPerSecond");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_FramesPerSecond;
            counterDescriptor.PaintStyle.MaxScale = 750;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.MidValue.Threshold = 10;
            stressDescriptor.MidValue.DurationInSeconds = 20;
            stressDescriptor.HighValue.Threshold = 25;
            stressDescriptor.HighValue.DurationInSeconds = 20;
            // DisableThresholds runs after the levels are filled in, so the values 10, 25 and 20
            // seconds stay stored but are not in effect until enabled again.
            stressDescriptor.DisableThresholds();

            counterDescriptors.Add(counterDescriptor);  // FramesPerSecond

            counterDescriptor = new CounterDescriptor("SessionLatencyAvg");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            // This uses the same source property as SessionLatency, with the same 1200 and 500
            // levels.
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_SessionLatency;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 1200, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 500, 0);

            counterDescriptors.Add(counterDescriptor);  // SessionLatencyAvg

            counterDescriptor = new CounterDescriptor("SessionBandwidthAvg");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_SessionBandwidth;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            // Unlike SessionBandwidth, no EditTresholdFactor is set for this counter.
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 1000, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 500, 0);

            counterDescriptors.Add(counterDescriptor);  // SessionBandwidthAvg

            counterDescriptor = new CounterDescriptor("SessionBandwidthLimit");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_SessionBandwidthLimit;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;

            // The bandwidth limit is shown only as a value, with no warning levels.
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();

            counterDescriptors.Add(counterDescriptor);  // SessionBandwidthLimit

            counterDescriptor = new CounterDescriptor("UserProfileLoadTime");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_ProfileLoadDuration;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_ProfileLoadDuration;
            ApplyThreshold(stressDescriptor.HighValue, true, 10, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 5, 0);

            counterDescriptors.Add(counterDescriptor);  // UserProfileLoadTime
            counterDescriptor = new CounterDescriptor("GroupPolicyProccesingTime");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_GPOProccesingTime;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_GPOProccesingTime;
            ApplyThreshold(stressDescriptor.HighValue, true, 50, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 30, 0);

            counterDescriptors.Add(counterDescriptor);  // GroupPolicyProccesingTime

            counterDescriptor = new CounterDescriptor("ShellLoadTime");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_ShellLoadDuration;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_ShellLoadDuration;
            ApplyThreshold(stressDescriptor.HighValue, true, 10, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 5, 0);

            counterDescriptors.Add(counterDescriptor);  // ShellLoadTime

            counterDescriptor = new CounterDescriptor("LogonDuration");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_LogonDuration;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_LogonDuration;
            stressDescriptor.MidValue.Threshold = 30;
            stressDescriptor.HighValue.Threshold = 60;
            // The Threshold assignments above already hold 30 and 60, and these calls pass the
            // same numbers again.
            ApplyThreshold(stressDescriptor.HighValue, true, 60, 2);
            ApplyThreshold(stressDescriptor.MidValue, true, 30, 1);

            counterDescriptors.Add(counterDescriptor);  // LogonDuration

            counterDescriptor = new CounterDescriptor("LegalNoticeDuration");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_LegalNoticeDuration;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_LegalNoticeDuration;
            stressDescriptor.MidValue.Threshold = 30;
            stressDescriptor.HighValue.Threshold = 60;
            ApplyThreshold(stressDescriptor.HighValue, true, 60, 2);
            ApplyThreshold(stressDescriptor.MidValue, true, 30, 1);

            counterDescriptors.Add(counterDescriptor);  // LegalNoticeDuration

            counterDescriptor = new CounterDescriptor("LogonDurationOther");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_LogonDurationOther;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_LogonDurationOther;
            // DisableThresholds runs before the ApplyThreshold calls, so whatever those calls set
            // is not undone by it.
            stressDescriptor.DisableThresholds();
            ApplyThreshold(stressDescriptor.HighValue, true, 10, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 5, 0);

            counterDescriptors.Add(counterDescriptor);  // LogonDurationOther
            counterDescriptor = new CounterDescriptor("AppLoadTime");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_ApplicationLoadDuration;
            counterDescriptor.PaintStyle.MaxScale = 10;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0.0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_ApplicationLoadDuration;
            stressDescriptor.MidValue.Threshold = 10;
            stressDescriptor.HighValue.Threshold = 20;

            counterDescriptors.Add(counterDescriptor);  // AppLoadTime

            counterDescriptor = new CounterDescriptor("GPUUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_GPUUtilization;
            counterDescriptor.PaintStyle.MaxScale = 10;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 90, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 70, 0);

            counterDescriptors.Add(counterDescriptor);  // GPUUtilization

            counterDescriptor = new CounterDescriptor("GPUFrameBufferMemoryUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_GPU3DFrameBufferMemoryUtilization;
            counterDescriptor.PaintStyle.MaxScale = 10;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 90, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 70, 0);

            counterDescriptors.Add(counterDescriptor);  // GPUFrameBufferMemoryUtilization

            counterDescriptor = new CounterDescriptor("GPUEncoderUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_GPUEncoderUtilization;
            counterDescriptor.PaintStyle.MaxScale = 10;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 90, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 70, 0);

            counterDescriptors.Add(counterDescriptor);  // GPUEncoderUtilization

            counterDescriptor = new CounterDescriptor("GPUDecoderUtilization");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_GPUDecoderUtilization;
            counterDescriptor.PaintStyle.MaxScale = 10;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 90, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 70, 0);

            counterDescriptors.Add(counterDescriptor);  // GPUDecoderUtilization

            counterDescriptor = new CounterDescriptor("DiskReadKBs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_WMIDiskReadOperationsPerSec;
            // "IOPS" is passed as the NumberFormat, where most counters above use a numeric
            // pattern.
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 100000, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 10000, 0);

            counterDescriptors.Add(counterDescriptor);  // DiskReadKBs

            counterDescriptor = new CounterDescriptor("DiskWriteKBs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_WMIDiskWriteOperationsPerSec;
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            // Unlike DiskReadKBs, this counter calls DisableThresholds before applying the same
            // levels of 100000 and 10000.
            stressDescriptor.DisableThresholds();
            ApplyThreshold(stressDescriptor.HighValue, true, 100000, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 10000, 0);

            counterDescriptors.Add(counterDescriptor);  // DiskWriteKBs

            counterDescriptor = new CounterDescriptor("NetworkSendKBs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_WMINetInterfaceBytesSentPerSec;
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 100000, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 10000, 0);

            counterDescriptors.Add(counterDescriptor);  // NetworkSendKBs

            counterDescriptor = new CounterDescriptor("NetworkReceiveKBs");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_WMINetInterfaceBytesReceivedPerSec;
            counterDescriptor.PaintStyle.NumberFormat = "IOPS";
            counterDescriptor.PaintStyle.DevideFactor = MemorySize.KILO;
            counterDescriptor.EditTresholdFactor = MemorySize.KILO;

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            // Unlike NetworkSendKBs, this counter calls DisableThresholds before applying the same
            // levels.
            stressDescriptor.DisableThresholds();
            ApplyThreshold(stressDescriptor.HighValue, true, 100000, 0);
            ApplyThreshold(stressDescriptor.MidValue, false, 10000, 0);

            counterDescriptors.Add(counterDescriptor);  // NetworkReceiveKBs
            counterDescriptor = new CounterDescriptor("UserInputDelay");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_UserInputDelay;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.MidValue.Threshold = 400;
            // The LoadValue of 1 for mid and 2 for high matches the fourth ApplyThreshold argument
            // used on other counters. TimeUnits is set to milliseconds, matching the "ms" display
            // format.
            stressDescriptor.MidValue.LoadValue = 1;
            stressDescriptor.MidValue.TimeUnits = TimeUnits.Milliseconds;
            stressDescriptor.HighValue.Threshold = 2000;
            stressDescriptor.HighValue.LoadValue = 2;
            stressDescriptor.HighValue.TimeUnits = TimeUnits.Milliseconds;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_UserInputDelay;

            counterDescriptors.Add(counterDescriptor);  // UserInputDelay

            counterDescriptor = new CounterDescriptor("WiFiSignal");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_ClientSignalStrength;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_ClientSignalStrength;
            // Here the high level, 10, is below the mid level, 30.
            ApplyThreshold(stressDescriptor.HighValue, true, 10, 2);
            ApplyThreshold(stressDescriptor.MidValue, true, 30, 1);

            counterDescriptors.Add(counterDescriptor);  // WiFiSignal

            counterDescriptor = new CounterDescriptor("EucGatewayLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_EUCGatewayLatency;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_EUCGatewayLatency;
            ApplyThreshold(stressDescriptor.HighValue, true, 300, 2);
            ApplyThreshold(stressDescriptor.MidValue, true, 30, 1);

            counterDescriptors.Add(counterDescriptor);  // EucGatewayLatency

            counterDescriptor = new CounterDescriptor("ClientPacketLoss");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_PacketLoss;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            // This shows the same PacketLoss property as the PacketLoss counter, but with every
            // level disabled.
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();

            counterDescriptors.Add(counterDescriptor);  // ClientPacketLoss
            counterDescriptor = new CounterDescriptor("LANLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_LANLatency;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0 ms";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 40, 2);
            ApplyThreshold(stressDescriptor.MidValue, true, 20, 1);

            counterDescriptors.Add(counterDescriptor);  // LanLatency

            counterDescriptor = new CounterDescriptor("ClientNICSpeed");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_ClientNICSpeed;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0 Mbps";
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();

            counterDescriptors.Add(counterDescriptor);  // ClientNICSpeed
            counterDescriptor = new CounterDescriptor("TotalSessionLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            // The value shown comes from ProtocolRTT, but severity is judged from
            // SessionProtocolLatency, so the bar and the warning colour can be based on different
            // values.
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_ProtocolRTT;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0 ms";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_SessionProtocolLatency;
            ApplyThreshold(stressDescriptor.HighValue, true, 300, 2);
            ApplyThreshold(stressDescriptor.MidValue, true, 100, 1);

            counterDescriptors.Add(counterDescriptor);  // TotalSessionLatency
            counterDescriptor = new CounterDescriptor("InternetLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_ClientWANLatency;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0 ms";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 300, 2);
            ApplyThreshold(stressDescriptor.MidValue, true, 100, 1);

            counterDescriptors.Add(counterDescriptor);  // InternetLatency

            counterDescriptor = new CounterDescriptor("ClientCPU");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_ClientCPUPower;
            counterDescriptor.PaintStyle.MaxScale = 100;
            // MinScale and MaxScale are both 100 here.
            counterDescriptor.PaintStyle.MinScale = 100;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.MidValue.Threshold = 80;
            stressDescriptor.HighValue.Threshold = 90;

            counterDescriptors.Add(counterDescriptor);  // ClientCPU

            counterDescriptor = new CounterDescriptor("IspLatency");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_ClientISPLatency;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 10;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            ApplyThreshold(stressDescriptor.HighValue, true, 300, 2);
            ApplyThreshold(stressDescriptor.MidValue, true, 100, 1);

            counterDescriptors.Add(counterDescriptor);  // IspLatency

            counterDescriptor = new CounterDescriptor("FramesSkippedSecClientResources");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_FramesSkippedPerSecondDueToClient;
            counterDescriptor.PaintStyle.MaxScale = 750;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0";

            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            // DisableThresholds comes first, and the two ApplyThreshold calls follow it. The mid
            // level is applied before the high level here, which is the reverse of most counters
            // above.
            stressDescriptor.DisableThresholds();
            ApplyThreshold(stressDescriptor.MidValue, true, 2, 1);
            ApplyThreshold(stressDescriptor.HighValue, true, 5, 2);

            counterDescriptors.Add(counterDescriptor);  // FramesSkippedSecClientResources
            counterDescriptor = new CounterDescriptor("FramesSkippedSecNetworkResources");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_FramesSkippedPerSecondDueToNetwork;
            counterDescriptor.PaintStyle.MaxScale = 750;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.DisableThresholds();
            ApplyThreshold(stressDescriptor.MidValue, true, 2, 1);
            ApplyThreshold(stressDescriptor.HighValue, true, 5, 2);

            counterDescriptors.Add(counterDescriptor);  // FramesSkippedSecNetworkResources

            counterDescriptor = new CounterDescriptor("FramesSkippedSecServerResources");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_FramesSkippedPerSecondDueToServerBandwidth;
            counterDescriptor.PaintStyle.MaxScale = 750;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.DisableThresholds();
            ApplyThreshold(stressDescriptor.MidValue, true, 2, 1);
            ApplyThreshold(stressDescriptor.HighValue, true, 5, 2);

            counterDescriptors.Add(counterDescriptor);  // FramesSkippedSecServerResources

            counterDescriptor = new CounterDescriptor("AverageEncodingTime");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_AverageEncodingTime;
            counterDescriptor.PaintStyle.MaxScale = 750;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#0 ms";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.DisableThresholds();
            ApplyThreshold(stressDescriptor.MidValue, true, 20, 1);
            // The fourth argument is 3 for the high level here, where most counters above pass 2.
            ApplyThreshold(stressDescriptor.HighValue, true, 30, 3);

            counterDescriptors.Add(counterDescriptor);  // AverageEncodingTime

            counterDescriptor = new CounterDescriptor("BlastJitterUplink");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_BlastJitterUplink;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0.##";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.DisableThresholds();
            ApplyThreshold(stressDescriptor.MidValue, true, 25, 1);
            ApplyThreshold(stressDescriptor.HighValue, true, 30, 3);

            counterDescriptors.Add(counterDescriptor);  // BlastJitterUplink
            counterDescriptor = new CounterDescriptor("CitrixSessionStartupClientDuration");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_CitrixSessionStartupClientDuration;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0.0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_CitrixSessionStartupClientDuration;
            stressDescriptor.MidValue.Threshold = 30;
            stressDescriptor.HighValue.Threshold = 60;

            counterDescriptors.Add(counterDescriptor);  // CitrixSessionStartupClientDuration

            counterDescriptor = new CounterDescriptor("CitrixLaunchPageWebServerDuration");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_CitrixLaunchPageWebServerDuration;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0.0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_CitrixLaunchPageWebServerDuration;
            stressDescriptor.MidValue.Threshold = 30;
            stressDescriptor.HighValue.Threshold = 60;

            counterDescriptors.Add(counterDescriptor);  // CitrixLaunchPageWebServerDuration

            counterDescriptor = new CounterDescriptor("CitrixIcaFileDownloadDuration");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_CitrixIcaFileDownloadDuration;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0.0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_CitrixIcaFileDownloadDuration;
            stressDescriptor.MidValue.Threshold = 30;
            stressDescriptor.HighValue.Threshold = 60;

            counterDescriptors.Add(counterDescriptor);  // CitrixIcaFileDownloadDuration

            counterDescriptor = new CounterDescriptor("CitrixSessionCreationClientDuration");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_CitrixSessionCreationClientDuration;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0.0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_CitrixSessionCreationClientDuration;
            stressDescriptor.MidValue.Threshold = 30;
            stressDescriptor.HighValue.Threshold = 60;

            counterDescriptors.Add(counterDescriptor);  // CitrixSessionCreationClientDuration

            counterDescriptor = new CounterDescriptor("CitrixNameResolutionWebServerDuration");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_CitrixNameResolutionWebServerDuration;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0.0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_CitrixNameResolutionWebServerDuration;
            stressDescriptor.MidValue.Threshold = 30;
            stressDescriptor.HighValue.Threshold = 60;

            counterDescriptors.Add(counterDescriptor);  // CitrixNameResolutionWebServerDuration

            counterDescriptor = new CounterDescriptor("CitrixSessionLookupClientDuration");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_CitrixSessionLookupClientDuration;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0.0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_CitrixSessionLookupClientDuration;
            stressDescriptor.MidValue.Threshold = 30;
            stressDescriptor.HighValue.Threshold = 60;

            counterDescriptors.Add(counterDescriptor);  // CitrixSessionLookupClientDuration

            counterDescriptor = new CounterDescriptor("WindowsReconnectProcessingTime");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_WindowsReconnectProcessingTime;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0.0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_WindowsReconnectProcessingTime;
            stressDescriptor.MidValue.Threshold = 30;
            stressDescriptor.HighValue.Threshold = 60;

            counterDescriptors.Add(counterDescriptor);  // WindowsReconnectProcessingTime

            counterDescriptor = new CounterDescriptor("TotalReconnectTime");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_TotalReconnectTime;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 60;
            counterDescriptor.PaintStyle.NumberFormat = "#0.0 sec";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_TotalReconnectTime;
            stressDescriptor.MidValue.Threshold = 30;
            stressDescriptor.HighValue.Threshold = 60;

            counterDescriptors.Add(counterDescriptor);  // TotalReconnectTime

            counterDescriptor = new CounterDescriptor("ReconnectCount");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.scrt_var_ReconnectCount;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0";
            stressDescriptor = counterDescriptor.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.scrt_var_ReconnectCount;
            stressDescriptor.MidValue.Threshold = 3;
            stressDescriptor.HighValue.Threshold = 5;

            counterDescriptors.Add(counterDescriptor);  // ReconnectCount

            // CreateFormattedBasicCounter adds the counter through counterSet and hands back its
            // default stress descriptor, which is then given its levels here.
            stressDescriptor = CreateFormattedBasicCounter("AVDRdpSessionConnectionTransport", CounterFormmaterName.CleanLabeledCounterFormatter, ref counterSet);
            ApplyThreshold(stressDescriptor.MidValue, true, 2, 1);
            // The high level is given a value of 0 and a false flag, while only the mid level gets
            // a threshold, 2.
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);

            stressDescriptor = CreateFormattedBasicCounter("AVDRdpSessionConnectionType", CounterFormmaterName.CleanLabeledCounterFormatter, ref counterSet);
            ApplyThreshold(stressDescriptor.MidValue, true, 2, 1);
            ApplyThreshold(stressDescriptor.HighValue, false, 0, 0);

            // These counters are added by name only, with no paint style or threshold set here.
            AddBasicCounter("CvadEdtSentPackets", ref counterSet);
            AddBasicCounter("CvadEdtSentPacketsLost", ref counterSet);
            AddBasicCounter("CvadEdtReceivedPackets", ref counterSet);
            AddBasicCounter("CvadEdtReceivedPacketsLost", ref counterSet);
            AddBasicCounter("CvadEdtFlowWindow", ref counterSet);
            AddBasicCounter("CvadEdtCongestWindow", ref counterSet);
            #endregion //Console Counters

            // This returns counterSet.Counters instead of the local counterDescriptors, because
            // counterSet is passed by ref to CreateFormattedBasicCounter and AddBasicCounter
            // above.
            return counterSet.Counters;
        }
    }
}
