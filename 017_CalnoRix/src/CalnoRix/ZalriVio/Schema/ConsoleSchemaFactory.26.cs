using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;

using ZalriVio.Common.Enums;

#pragma warning disable 612, 618
namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Returns two graph descriptors, outbound then inbound interface bytes. Both are set up
        /// the same way, and the same settings return later in the file for other byte-rate
        /// counters.
        /// </summary>
        private CounterDescriptorCollection GetNetworkCounters()
        {
            // A new collection on each call means a caller that changes the result does not affect
            // what later calls return.
            CounterDescriptorCollection counters = new CounterDescriptorCollection();
            // The null start value is replaced at once. The variable is only reused so each block
            // can take the same shape: assign, configure, add.
            CounterDescriptor descriptor = null;
            // The name string is the only value that tells this descriptor apart from its twin
            // below. A typo here gives a different counter name, not a compile error.
            descriptor = new CounterDescriptor(@"NICBytesOut");
            // Byte-rate counters in this file use Graph. Counts and percentages use Number.
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            // Every descriptor in the file repeats MaxScale -17 and MinScale 0 unchanged, so a
            // change to the scale has to be made in each block.
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            // The format is verbatim, so the characters reach the .NET custom numeric formatter as
            // written. "#0.##" keeps at least one integer digit and at most two decimals, dropping
            // trailing zeros, and "Mbps" is copied as literal text. For example, 3.5 prints as
            // "3.5 Mbps", 3 as "3 Mbps" and 0.25 as "0.25 Mbps".
            descriptor.PaintStyle.NumberFormat = @"#0.## Mbps";
            // DevideFactor is set only on descriptors that also use the Mbps format. Any new
            // byte-rate counter should set both, not just one.
            descriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
            // Thresholds are set on the Default entry of StressDescriptorEx. No other entry is
            // touched anywhere in this file.
            CounterStressDescriptor bytesOutStress = descriptor.StressDescriptorEx.Default;
            // Severity is judged from the counter's own value, matching DisplayBy on the paint
            // style.
            bytesOutStress.SeverityBy = CounterProperties.Self;
            // Byte counters pass false and 0 for both levels. The last argument is always 2 for
            // HighValue and 1 for MidValue throughout the file.
            ApplyThreshold(bytesOutStress.HighValue, false, 0, 2);
            ApplyThreshold(bytesOutStress.MidValue, false, 0, 1);
            // The descriptor is added only after its paint style and thresholds are set, and the
            // variable is then reassigned to a new descriptor.
            counters.Add(descriptor);
            // Set up exactly like NICBytesOut above. Only the name and the local stress variable
            // differ.
            descriptor = new CounterDescriptor(@"NICBytesIn");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0.## Mbps";
            descriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
            CounterStressDescriptor bytesInStress = descriptor.StressDescriptorEx.Default;
            bytesInStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(bytesInStress.HighValue, false, 0, 2);
            ApplyThreshold(bytesInStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // Returns the two descriptors in the order they were added, outbound first.
            return counters;
        }

        /// <summary>
        /// Returns six descriptors: a services-up percentage, a service total, group inbound and
        /// outbound byte rates, then server and client connection counts.
        /// </summary>
        private CounterDescriptorCollection GetServiceCounters()
        {
            CounterDescriptorCollection counters = new CounterDescriptorCollection();
            CounterDescriptor descriptor = null;
            // Shown as a Number, not a Graph, because it holds a single percentage figure.
            descriptor = new CounterDescriptor(@"ServicesUpTotal");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            // In the verbatim string, the backslash reaches the .NET formatter as an escape, so
            // the percent sign is printed as literal text and the value is not multiplied by 100.
            // For example, 87 prints as "87%", whereas "#0%" would print "8700%".
            descriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor servicesUpStress = descriptor.StressDescriptorEx.Default;
            servicesUpStress.SeverityBy = CounterProperties.Self;
            // Unlike the byte counters, this one passes true and real values: 50 for HighValue and
            // 100 for MidValue. The high-level value is the smaller of the two here, the reverse
            // of the unsaved-config counter further down.
            ApplyThreshold(servicesUpStress.HighValue, true, 50, 2);
            ApplyThreshold(servicesUpStress.MidValue, true, 100, 1);
            counters.Add(descriptor);
            // No NumberFormat or DevideFactor is set, so this count keeps whatever formatting the
            // paint style has by default.
            descriptor = new CounterDescriptor(@"TotalServices");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            CounterStressDescriptor totalServicesStress = descriptor.StressDescriptorEx.Default;
            totalServicesStress.SeverityBy = CounterProperties.Self;
            // A plain count, so it uses the false, 0 pair seen on the byte counters.
            ApplyThreshold(totalServicesStress.HighValue, false, 0, 2);
            ApplyThreshold(totalServicesStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // Same graph, Mbps format and divide factor as the interface byte counters, under a
            // group-level name.
            descriptor = new CounterDescriptor(@"LBServiceGroupBytesIn");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0.## Mbps";
            descriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
            CounterStressDescriptor groupBytesInStress = descriptor.StressDescriptorEx.Default;
            groupBytesInStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(groupBytesInStress.HighValue, false, 0, 2);
            ApplyThreshold(groupBytesInStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // The outbound twin of the group inbound counter above. The two blocks must stay
            // identical apart from the name.
            descriptor = new CounterDescriptor(@"LBServiceGroupBytesOut");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0.## Mbps";
            descriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
            CounterStressDescriptor groupBytesOutStress = descriptor.StressDescriptorEx.Default;
            groupBytesOutStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(groupBytesOutStress.HighValue, false, 0, 2);
            ApplyThreshold(groupBytesOutStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // Connection counts are Numbers with no format string, and they share the false, 0
            // threshold pair.
            descriptor = new CounterDescriptor(@"ServerConnections");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            CounterStressDescriptor serverConnectionsStress = descriptor.StressDescriptorEx.Default;
            serverConnectionsStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(serverConnectionsStress.HighValue, false, 0, 2);
            ApplyThreshold(serverConnectionsStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // Set up exactly like ServerConnections above, apart from the name.
            descriptor = new CounterDescriptor(@"ClientConnections");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            CounterStressDescriptor clientConnectionsStress = descriptor.StressDescriptorEx.Default;
            clientConnectionsStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(clientConnectionsStress.HighValue, false, 0, 2);
            ApplyThreshold(clientConnectionsStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // Returns the six descriptors in insertion order, which is the order written in this
            // method.
            return counters;
        }

        /// <summary>
        /// Returns six descriptors for a single load-balancing service. Two of them are byte rates
        /// in Mbps, two are request and response rates, and two are connection counts.
        /// </summary>
        private CounterDescriptorCollection GetLoadBalancingCounters()
        {
            CounterDescriptorCollection counters = new CounterDescriptorCollection();
            CounterDescriptor descriptor = null;
            // Same Mbps graph settings as the group byte counters in the service method, under a
            // service-level name.
            descriptor = new CounterDescriptor(@"LBServiceBytesIn");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0.## Mbps";
            descriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
            CounterStressDescriptor bytesInStress = descriptor.StressDescriptorEx.Default;
            bytesInStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(bytesInStress.HighValue, false, 0, 2);
            ApplyThreshold(bytesInStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            descriptor = new CounterDescriptor(@"LBServiceBytesOut");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0.## Mbps";
            descriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
            CounterStressDescriptor bytesOutStress = descriptor.StressDescriptorEx.Default;
            bytesOutStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(bytesOutStress.HighValue, false, 0, 2);
            ApplyThreshold(bytesOutStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // A graph without NumberFormat or DevideFactor. Its values are shown unscaled, unlike
            // the byte-rate graphs.
            descriptor = new CounterDescriptor(@"RequestsRate");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            CounterStressDescriptor requestsStress = descriptor.StressDescriptorEx.Default;
            requestsStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(requestsStress.HighValue, false, 0, 2);
            ApplyThreshold(requestsStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // Set up like RequestsRate: graph, unscaled, with the false, 0 threshold pair.
            descriptor = new CounterDescriptor(@"ResponseRate");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            CounterStressDescriptor responsesStress = descriptor.StressDescriptorEx.Default;
            responsesStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(responsesStress.HighValue, false, 0, 2);
            ApplyThreshold(responsesStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // A connection count for the service. It uses the same settings as the
            // ServerConnections descriptor in the service method.
            descriptor = new CounterDescriptor(@"LBServiceServerConnections");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            CounterStressDescriptor serverConnectionsStress = descriptor.StressDescriptorEx.Default;
            serverConnectionsStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(serverConnectionsStress.HighValue, false, 0, 2);
            ApplyThreshold(serverConnectionsStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // The client-side twin of the server connection count above.
            descriptor = new CounterDescriptor(@"LBServiceClientConnections");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            CounterStressDescriptor clientConnectionsStress = descriptor.StressDescriptorEx.Default;
            clientConnectionsStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(clientConnectionsStress.HighValue, false, 0, 2);
            ApplyThreshold(clientConnectionsStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // Returns the six descriptors in the order they were written.
            return counters;
        }

        /// <summary>
        /// Returns thirteen descriptors for NetScaler-level totals: byte rates, percentages, user
        /// and session counts, load-balancing and gateway traffic. Only the three percentage
        /// counters carry real threshold values.
        /// </summary>
        private CounterDescriptorCollection GetNetScalerCounters()
        {
            CounterDescriptorCollection counters = new CounterDescriptorCollection();
            CounterDescriptor descriptor = null;
            // The first of six Mbps byte-rate graphs in this method. All six share the format and
            // divide factor set below.
            descriptor = new CounterDescriptor(@"NetScalerTotalBytesInsec");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0.## Mbps";
            descriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
            CounterStressDescriptor totalBytesInStress = descriptor.StressDescriptorEx.Default;
            totalBytesInStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(totalBytesInStress.HighValue, false, 0, 2);
            ApplyThreshold(totalBytesInStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            descriptor = new CounterDescriptor(@"NetScalerTotalBytesOutsec");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0.## Mbps";
            descriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
            CounterStressDescriptor totalBytesOutStress = descriptor.StressDescriptorEx.Default;
            totalBytesOutStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(totalBytesOutStress.HighValue, false, 0, 2);
            ApplyThreshold(totalBytesOutStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // A percentage counter with thresholds 99 for HighValue and 1 for MidValue. Here the
            // high-level value is the larger one, the reverse of the two "Up" percentage counters
            // that follow.
            descriptor = new CounterDescriptor(@"NetScalerApplianceswithUnsavedConfig");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            // The same escaped-percent format as ServicesUpTotal, so 1 prints as "1%".
            descriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor unsavedConfigStress = descriptor.StressDescriptorEx.Default;
            unsavedConfigStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(unsavedConfigStress.HighValue, true, 99, 2);
            ApplyThreshold(unsavedConfigStress.MidValue, true, 1, 1);
            counters.Add(descriptor);
            // Uses the same 50 and 100 threshold values and percent format as ServicesUpTotal.
            descriptor = new CounterDescriptor(@"NetScalerPercentageofLBsUp");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor loadBalancersUpStress = descriptor.StressDescriptorEx.Default;
            loadBalancersUpStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(loadBalancersUpStress.HighValue, true, 50, 2);
            ApplyThreshold(loadBalancersUpStress.MidValue, true, 100, 1);
            counters.Add(descriptor);
            // Set up identically to the load-balancer percentage above, apart from the name.
            descriptor = new CounterDescriptor(@"NetScalerPercentageofGWsUp");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0\%";
            CounterStressDescriptor gatewaysUpStress = descriptor.StressDescriptorEx.Default;
            gatewaysUpStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(gatewaysUpStress.HighValue, true, 50, 2);
            ApplyThreshold(gatewaysUpStress.MidValue, true, 100, 1);
            counters.Add(descriptor);
            // The first of three plain user or session counts. Each is a Number with no format and
            // the false, 0 thresholds.
            descriptor = new CounterDescriptor(@"NetScalerTotalHDXSessions");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            CounterStressDescriptor hdxSessionsStress = descriptor.StressDescriptorEx.Default;
            hdxSessionsStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(hdxSessionsStress.HighValue, false, 0, 2);
            ApplyThreshold(hdxSessionsStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // Set up exactly like the HDX session count above, apart from the name.
            descriptor = new CounterDescriptor(@"NetScalerTotalLBUsersConnections");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            CounterStressDescriptor userConnectionsStress = descriptor.StressDescriptorEx.Default;
            userConnectionsStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(userConnectionsStress.HighValue, false, 0, 2);
            ApplyThreshold(userConnectionsStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            descriptor = new CounterDescriptor(@"NetScalerTotalSSLUsers");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Number;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            CounterStressDescriptor sslUsersStress = descriptor.StressDescriptorEx.Default;
            sslUsersStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(sslUsersStress.HighValue, false, 0, 2);
            ApplyThreshold(sslUsersStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // Load-balancing byte rates for the appliance, set up the same way as the total byte
            // rates at the top of this method.
            descriptor = new CounterDescriptor(@"NetScalerLBBytesInsec");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0.## Mbps";
            descriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
            CounterStressDescriptor lbBytesInStress = descriptor.StressDescriptorEx.Default;
            lbBytesInStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(lbBytesInStress.HighValue, false, 0, 2);
            ApplyThreshold(lbBytesInStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            descriptor = new CounterDescriptor(@"NetScalerLBBytesOutsec");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0.## Mbps";
            descriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
            CounterStressDescriptor lbBytesOutStress = descriptor.StressDescriptorEx.Default;
            lbBytesOutStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(lbBytesOutStress.HighValue, false, 0, 2);
            ApplyThreshold(lbBytesOutStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // A rate shown as a graph with no Mbps format or divide factor, like RequestsRate.
            descriptor = new CounterDescriptor(@"NetScalerLBTotalHitRate");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            CounterStressDescriptor lbHitRateStress = descriptor.StressDescriptorEx.Default;
            lbHitRateStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(lbHitRateStress.HighValue, false, 0, 2);
            ApplyThreshold(lbHitRateStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // Gateway byte rates close the list, with the same Mbps settings as the other
            // byte-rate graphs.
            descriptor = new CounterDescriptor(@"NetScalerGatewayTotalBytesInsec");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0.## Mbps";
            descriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
            CounterStressDescriptor gatewayBytesInStress = descriptor.StressDescriptorEx.Default;
            gatewayBytesInStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(gatewayBytesInStress.HighValue, false, 0, 2);
            ApplyThreshold(gatewayBytesInStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            descriptor = new CounterDescriptor(@"NetScalerGatewayTotalBytesOutsec");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = @"#0.## Mbps";
            descriptor.PaintStyle.DevideFactor = MemorySize.MEGA;
            CounterStressDescriptor gatewayBytesOutStress = descriptor.StressDescriptorEx.Default;
            gatewayBytesOutStress.SeverityBy = CounterProperties.Self;
            ApplyThreshold(gatewayBytesOutStress.HighValue, false, 0, 2);
            ApplyThreshold(gatewayBytesOutStress.MidValue, false, 0, 1);
            counters.Add(descriptor);
            // Returns all thirteen descriptors in the order written.
            return counters;
        }

        /// <summary>
        /// Returns a collection holding a single graph descriptor. It is the only descriptor in the
        /// file with no threshold values set.
        /// </summary>
        private CounterDescriptorCollection GetLogOnDurationCounters()
        {
            CounterDescriptorCollection counters = new CounterDescriptorCollection();
            CounterDescriptor descriptor = null;
            // No NumberFormat or DevideFactor is set, so the value is graphed as it is.
            descriptor = new CounterDescriptor(@"xdInstanceLogOnDuration");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.Self;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            CounterStressDescriptor logOnStress = descriptor.StressDescriptorEx.Default;
            logOnStress.SeverityBy = CounterProperties.Self;
            // DisableThresholds is called in place of the two ApplyThreshold calls, so this
            // counter gets no high or mid threshold settings from this file.
            logOnStress.DisableThresholds();
            counters.Add(descriptor);
            // The returned collection always holds exactly this one descriptor.
            return counters;
        }
    }
}
