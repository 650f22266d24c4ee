using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CounterErrorStressLevel = ZalriVio.Common.Enums.CounterErrorStressLevel;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Builds the counter descriptor sets used by the console. Each private method returns a new
    /// collection, so callers never share or change another call's descriptors.
    /// </summary>
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Gateway traffic and user counters. Every counter here except the certificate one passes
        /// false with a 1000000 value for both levels. Only DaysUntilcertificateexpiration passes
        /// true, so only it is set up to change colour in practice.
        /// </summary>
        private CounterDescriptorCollection GetViewGatewayCounters()
        {
            // A new collection on every call, filled in the order the Add calls appear. That order
            // is the order the counters are handed to the console.
            CounterDescriptorCollection cds = new CounterDescriptorCollection();
            // One variable is reused for every descriptor. Each block must create a new
            // CounterDescriptor before setting styles, or it would overwrite the previous counter
            // that was already added.
            CounterDescriptor cd = null;

            cd = new CounterDescriptor("GatewayCurrentUsers");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            // Stress settings are written to the descriptor's Default stress descriptor. The first
            // block declares csd and later blocks only reassign it.
            CounterStressDescriptor csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            // HighValue is passed level 2 and MidValue level 1. This matches the existing "low -
            // 0, mid - 1, high - 2" note used elsewhere in this file.
            ApplyThreshold(csd.HighValue, false, 1000000, 2);
            ApplyThreshold(csd.MidValue, false, 1000000, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("GatewayBytesIn");
            cd.PaintStyle.DisplayType = eCounterDisplayType.plain;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            // The backslash-free format "#0.##" shows at most two decimals and always at least one
            // integer digit. A divided value of 12.345 shows as "12.35 Mbps", and 0.5 shows as
            // "0.5 Mbps".
            cd.PaintStyle.NumberFormat = "#0.## Mbps";
            // The raw value is divided by MemorySize.MEGA before the format above is applied.
            // Changing either one alone changes the scale that the "Mbps" label claims.
            cd.PaintStyle.DevideFactor = MemorySize.MEGA;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, false, 1000000, 2);
            ApplyThreshold(csd.MidValue, false, 1000000, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("GatewayBytesOut");
            cd.PaintStyle.DisplayType = eCounterDisplayType.plain;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0.## Mbps";
            cd.PaintStyle.DevideFactor = MemorySize.MEGA;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, false, 1000000, 2);
            ApplyThreshold(csd.MidValue, false, 1000000, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("GatewayResponsesRate");
            cd.PaintStyle.DisplayType = eCounterDisplayType.plain;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, false, 1000000, 2);
            ApplyThreshold(csd.MidValue, false, 1000000, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("GatewayRequestsRate");
            cd.PaintStyle.DisplayType = eCounterDisplayType.plain;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, false, 1000000, 2);
            ApplyThreshold(csd.MidValue, false, 1000000, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("DaysUntilcertificateexpiration");
            cd.PaintStyle.DisplayType = eCounterDisplayType.plain;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            // The only gateway counter whose levels both pass true. High uses the smaller day
            // count (2) and mid the larger (5), so the levels are set for a value that gets worse
            // as it falls.
            ApplyThreshold(csd.HighValue, true, 2, 2);
            ApplyThreshold(csd.MidValue, true, 5, 1);
            cds.Add(cd);

            return cds;
        }

        /// <summary>
        /// Health counters for directory gateways and connection servers. They are built in the
        /// same way as the gateway set, mixing status enumerations, percentages and day counts.
        /// </summary>
        private CounterDescriptorCollection GetViewDirectoryGatewayHealthCounters()
        {
            CounterDescriptorCollection cds = new CounterDescriptorCollection();
            CounterDescriptor cd = null;

            cd = new CounterDescriptor("Status");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            // Status uses a 0 to 1 scale. Unlike the other status counters, its HighValue
            // threshold below is 2 rather than 0.
            cd.PaintStyle.MaxScale = 1;
            cd.PaintStyle.MinScale = 0;
            // The labeled formatter is used for every enumerated status counter here, so their
            // values are shown as labels instead of numbers.
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            CounterStressDescriptor csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            csd.MidValue.Enabled = true;
            csd.MidValue.Threshold = 1; // statistical value / Threshold
            csd.MidValue.LoadValue = 1;  // mid value / Load %
            csd.HighValue.Enabled = true;
            csd.HighValue.Threshold = 2; // statistical value / Threshold
            csd.HighValue.LoadValue = 2; // high value / Load %
            // An error reading this counter is rated mid (1), not high. The same ErrStressLevel is
            // repeated on every status counter in this method.
            csd.ErrStressLevel = CounterErrorStressLevel.Mid; // low - 0, mid - 1, high - 2
            cds.Add(cd);

            cd = new CounterDescriptor("CertificateValidityStatus");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 1;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            csd.MidValue.Enabled = true;
            csd.MidValue.Threshold = 1; // statistical value / Threshold
            csd.MidValue.LoadValue = 1;  // mid value / Load %
            csd.HighValue.Enabled = true;
            // For the status counters from here on, HighValue uses threshold 0 while MidValue uses
            // 1. With the same LoadValue pattern, high and mid are triggered by different values,
            // not by a rising scale.
            csd.HighValue.Threshold = 0; // statistical value / Threshold
            csd.HighValue.LoadValue = 2; // high value / Load %
            csd.ErrStressLevel = CounterErrorStressLevel.Mid; // low - 0, mid - 1, high - 2
            cds.Add(cd);

            // No stress descriptor is set, so this counter keeps whatever defaults
            // CounterDescriptor has. It is shown plain, with no severity thresholds configured
            // here.
            cd = new CounterDescriptor("CertificateDaysUntilExpire");
            cd.PaintStyle.DisplayType = eCounterDisplayType.plain;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cds.Add(cd);

            cd = new CounterDescriptor("ServicesInErrorCount");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            // HighValue passes false here while MidValue passes true. With ErrStressLevel set to
            // Mid below, the configured levels for this counter are mid and error.
            ApplyThreshold(csd.HighValue, false, 3, 2);
            ApplyThreshold(csd.MidValue, true, 1, 1);
            csd.ErrStressLevel = CounterErrorStressLevel.Mid; // low - 0, mid - 1, high - 2
            cds.Add(cd);

            cd = new CounterDescriptor("OverallStatus");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            // This counter and the three status counters after it use a 0 to 2 scale. Status and
            // CertificateValidityStatus use 0 to 1.
            cd.PaintStyle.MaxScale = 2;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            csd.MidValue.Enabled = true;
            csd.MidValue.Threshold = 1; // statistical value / Threshold
            csd.MidValue.LoadValue = 1;  // mid value / Load %
            csd.HighValue.Enabled = true;
            csd.HighValue.Threshold = 0; // statistical value / Threshold
            csd.HighValue.LoadValue = 2; // high value / Load %
            csd.ErrStressLevel = CounterErrorStressLevel.Mid; // low - 0, mid - 1, high - 2
            cds.Add(cd);

            cd = new CounterDescriptor("ViewBackendStatus");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 2;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            csd.MidValue.Enabled = true;
            csd.MidValue.Threshold = 1; // statistical value / Threshold
            csd.MidValue.LoadValue = 1;  // mid value / Load %
            csd.HighValue.Enabled = true;
            csd.HighValue.Threshold = 0; // statistical value / Threshold
            csd.HighValue.LoadValue = 2; // high value / Load %
            csd.ErrStressLevel = CounterErrorStressLevel.Mid; // low - 0, mid - 1, high - 2
            cds.Add(cd);

            cd = new CounterDescriptor("ViewEdgeServiceStatus");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 2;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            csd.MidValue.Enabled = true;
            csd.MidValue.Threshold = 1; // statistical value / Threshold
            csd.MidValue.LoadValue = 1;  // mid value / Load %
            csd.HighValue.Enabled = true;
            csd.HighValue.Threshold = 0; // statistical value / Threshold
            csd.HighValue.LoadValue = 2; // high value / Load %
            csd.ErrStressLevel = CounterErrorStressLevel.Mid; // low - 0, mid - 1, high - 2
            cds.Add(cd);

            cd = new CounterDescriptor("ProtocolStatus");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 2;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            csd.MidValue.Enabled = true;
            csd.MidValue.Threshold = 1; // statistical value / Threshold
            csd.MidValue.LoadValue = 1;  // mid value / Load %
            csd.HighValue.Enabled = true;
            csd.HighValue.Threshold = 0; // statistical value / Threshold
            csd.HighValue.LoadValue = 2; // high value / Load %
            csd.ErrStressLevel = CounterErrorStressLevel.Mid; // low - 0, mid - 1, high - 2
            cds.Add(cd);

            cd = new CounterDescriptor("TotalCpuLoadPercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            // Only this percentage counter has MaxScale 100. The other percentage counters below
            // keep 300.
            cd.PaintStyle.MaxScale = 100;
            cd.PaintStyle.MinScale = 0;
            // In C# source, "\\%" becomes \% in the format string, which makes the percent sign
            // literal. The value is shown as-is and not multiplied by 100, so 85 shows as "85%"
            // rather than "8500%". Dropping the backslash would make .NET scale the value by 100.
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            // 95 and 80 are the high and mid levels for this rising percentage. The same pair is
            // used for disk, memory and both session capacity counters.
            ApplyThreshold(csd.HighValue, true, 95, 2);
            ApplyThreshold(csd.MidValue, true, 80, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("UsedDiskSpacePercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, true, 95, 2);
            ApplyThreshold(csd.MidValue, true, 80, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("UsedHeapMemoryPercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            // Both levels pass false and level 0, unlike the CPU and disk counters. This counter
            // is shown with a percent format, but these calls set it to level 0.
            ApplyThreshold(csd.HighValue, false, 95, 0);
            ApplyThreshold(csd.MidValue, false, 80, 0);
            cds.Add(cd);

            cd = new CounterDescriptor("CpuIdlePercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            // The idle values run downward, 5 for high and 20 for mid, because low idle is the bad
            // case. Both calls still pass false and level 0.
            ApplyThreshold(csd.HighValue, false, 5, 0);
            ApplyThreshold(csd.MidValue, false, 20, 0);
            cds.Add(cd);

            cd = new CounterDescriptor("CpuIoWaitPercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, false, 40, 0);
            ApplyThreshold(csd.MidValue, false, 20, 0);
            cds.Add(cd);

            cd = new CounterDescriptor("CpuStealPercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            // Steal is the only CPU breakdown counter that passes true, with 25 for high and 10
            // for mid.
            ApplyThreshold(csd.HighValue, true, 25, 2);
            ApplyThreshold(csd.MidValue, true, 10, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("CpuIrqPercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            // The irq, nice, softirq, system and user counters all pass false, 0 and 0 for both
            // levels. They are shown with a percent format and these calls set no thresholds above
            // 0.
            ApplyThreshold(csd.HighValue, false, 0, 0);
            ApplyThreshold(csd.MidValue, false, 0, 0);
            cds.Add(cd);

            cd = new CounterDescriptor("CpuNicePercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, false, 0, 0);
            ApplyThreshold(csd.MidValue, false, 0, 0);
            cds.Add(cd);

            cd = new CounterDescriptor("CpuSoftIrqPercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, false, 0, 0);
            ApplyThreshold(csd.MidValue, false, 0, 0);
            cds.Add(cd);

            cd = new CounterDescriptor("CpuSystemPercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, false, 0, 0);
            ApplyThreshold(csd.MidValue, false, 0, 0);
            cds.Add(cd);

            cd = new CounterDescriptor("CpuUserPercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, false, 0, 0);
            ApplyThreshold(csd.MidValue, false, 0, 0);
            cds.Add(cd);

            cd = new CounterDescriptor("AdminPasswordMinDaysRemaining");
            cd.PaintStyle.DisplayType = eCounterDisplayType.plain;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            // Days remaining fall toward the bad case, so high uses the smaller value (7) and mid
            // the larger (30).
            ApplyThreshold(csd.HighValue, true, 7, 2);
            ApplyThreshold(csd.MidValue, true, 30, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("BlastSessionCapacityPercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, true, 95, 2);
            ApplyThreshold(csd.MidValue, true, 80, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("MemoryUtilizationPercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, true, 95, 2);
            ApplyThreshold(csd.MidValue, true, 80, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("PcoipSessionCapacityPercent");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0\\%";
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, true, 95, 2);
            ApplyThreshold(csd.MidValue, true, 80, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("HorizonSessionDiscrepancy");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            // A plain count with no number format. High is 100 and mid is 50.
            ApplyThreshold(csd.HighValue, true, 100, 2);
            ApplyThreshold(csd.MidValue, true, 50, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("QuiesceMode");
            cd.PaintStyle.DisplayType = eCounterDisplayType.trafficLight;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 1;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            // MidValue is set before HighValue here, the reverse of the other blocks. HighValue
            // passes false with level 1, so the enabled level for this 0 to 1 counter is mid at
            // value 1.
            ApplyThreshold(csd.MidValue, true, 1, 1);
            ApplyThreshold(csd.HighValue, false, 0, 1);
            cds.Add(cd);

            return cds;
        }

        /// <summary>
        /// NIC traffic counters. They use the same Mbps format, MEGA divisor and 1000000 false
        /// thresholds as the gateway byte counters, so they display the same way.
        /// </summary>
        private CounterDescriptorCollection GetViewDirectoryGatewayNetworkCounters()
        {
            CounterDescriptorCollection cds = new CounterDescriptorCollection();
            CounterDescriptor cd = null;

            // Bytes out is added before bytes in, the reverse of the gateway method. This fixes
            // the order within this collection.
            cd = new CounterDescriptor("NICBytesOut");
            cd.PaintStyle.DisplayType = eCounterDisplayType.plain;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0.## Mbps";
            cd.PaintStyle.DevideFactor = MemorySize.MEGA;
            CounterStressDescriptor csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, false, 1000000, 2);
            ApplyThreshold(csd.MidValue, false, 1000000, 1);
            cds.Add(cd);

            cd = new CounterDescriptor("NICBytesIn");
            cd.PaintStyle.DisplayType = eCounterDisplayType.plain;
            cd.PaintStyle.DisplayBy = CounterProperties.Severity;
            cd.PaintStyle.MaxScale = 300;
            cd.PaintStyle.MinScale = 0;
            cd.PaintStyle.NumberFormat = "#0.## Mbps";
            cd.PaintStyle.DevideFactor = MemorySize.MEGA;
            csd = cd.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(csd.HighValue, false, 1000000, 2);
            ApplyThreshold(csd.MidValue, false, 1000000, 1);
            cds.Add(cd);

            return cds;
        }
    }
}
