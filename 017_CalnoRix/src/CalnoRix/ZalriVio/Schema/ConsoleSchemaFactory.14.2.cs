/*
 * Builds per-counter display and severity settings for three groups of counters, each in its own
 * private method that returns a new CounterDescriptorCollection. Every method follows the same
 * path. It creates a CounterDescriptor by counter name and sets its PaintStyle: display type, what
 * it is displayed by, scales, and a number format or formatter. It then takes the descriptor's
 * default stress settings, sets their severity source and thresholds, and adds the descriptor to
 * the collection. Nothing is stored on the factory between calls, so the methods can run in any
 * order and each call yields new objects, ordered as they were added.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;

using CalnoRix.ZalriVio.Mtd;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Returns 17 descriptors. Most share the same paint settings: number display by Name,
        /// MaxScale 0 and MinScale 10. The two request-size counters, OutstandingWriteRequests and
        /// vDiskShareAllocation depart from that and are noted where they occur.
        /// </summary>
        private CounterDescriptorCollection CreateSchema_VCD_ViewStorageAccelerator()
		{
            CounterDescriptorCollection items = new CounterDescriptorCollection();
            // The null start is only a placeholder, because each use follows a new assignment.
            // Since a null assignment makes CounterDescriptor a reference type, reassigning this
            // variable after Add does not alter a descriptor already passed to Add.
            CounterDescriptor item = null;

            item = new CounterDescriptor("LargeSeeks");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            // Read as a .NET custom numeric format, "#0" shows at least one digit and no decimals,
            // so 12.6 would show as 13. The " ms", " KB/s" and " sec" variants below only append a
            // literal suffix to that.
            item.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor7 = item.StressDescriptorEx.Default;
            // Every counter in this method sets SeverityBy to Name except vDiskShareAllocation,
            // which leaves it unset.
            descriptor7.SeverityBy = CounterProperties.Name;
            // DisableThresholds is called before the two ApplyThreshold calls, so the
            // values set afterwards are what remain on the descriptor.
            descriptor7.DisableThresholds();
            // These calls pass false, 0 and 0, unlike most counters here, which pass 2 for the
            // high value and 1 for the mid value. MediumSeeks and SmallSeeks repeat this all-zero
            // pattern without calling DisableThresholds first.
            ApplyThreshold(descriptor7.HighValue, false, 0, 0);
            ApplyThreshold(descriptor7.MidValue, false, 0, 0);
            items.Add(item);

            item = new CounterDescriptor("ReadLatency");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            item.PaintStyle.NumberFormat = "#0 ms";
            CounterStressDescriptor descriptor8 = item.StressDescriptorEx.Default;
            descriptor8.SeverityBy = CounterProperties.Name;
            // ReadLatency passes true with 20 for the high value and 15 for the mid value, with 2
            // and 1 as the last arguments. WriteLatency repeats 20 and 15 but passes 0 rather than
            // 1 for its mid value, so the two blocks are not identical templates.
            ApplyThreshold(descriptor8.HighValue, true, 20, 2);
            ApplyThreshold(descriptor8.MidValue, true, 15, 1);
            items.Add(item);

            item = new CounterDescriptor("WriteRequestSize");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            // WriteRequestSize is displayed by LastValue, while ReadRequestSize is displayed by
            // Top5Max; both use the same MaxScale cast and MinScale 4.
            item.PaintStyle.DisplayBy = CounterProperties.LastValue;
            // MaxScale takes a long, so casting the CounterProperties.Top5Max enum member stores
            // that member's underlying numeric value, fixed when this code runs, not a value
            // derived from counter data.
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            item.PaintStyle.MinScale = 4;
            item.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor9 = item.StressDescriptorEx.Default;
            descriptor9.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor9.HighValue, false, 0, 2);
            ApplyThreshold(descriptor9.MidValue, false, 0, 1);
            items.Add(item);

            item = new CounterDescriptor("OutstandingWriteRequests");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            // OutstandingWriteRequests uses LastValue display with the Top5Max-cast scale and
            // MinScale 4. OutstandingReadRequests and OutstandingRequests instead use display by
            // Name with MaxScale 0 and MinScale 10.
            item.PaintStyle.DisplayBy = CounterProperties.LastValue;
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            item.PaintStyle.MinScale = 4;
            item.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor10 = item.StressDescriptorEx.Default;
            descriptor10.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor10.HighValue, false, 0, 2);
            ApplyThreshold(descriptor10.MidValue, false, 0, 1);
            items.Add(item);

            // ReadIOPS shows the plain pattern that WriteIOPS, OutstandingReadRequests, ReadRate,
            // WriteRate and OutstandingRequests also follow: number display by Name, MaxScale 0,
            // MinScale 10, and false/0 calls passing 2 and 1.
            item = new CounterDescriptor("ReadIOPS");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            item.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor11 = item.StressDescriptorEx.Default;
            descriptor11.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor11.HighValue, false, 0, 2);
            ApplyThreshold(descriptor11.MidValue, false, 0, 1);
            items.Add(item);

            item = new CounterDescriptor("MediumSeeks");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            item.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor12 = item.StressDescriptorEx.Default;
            descriptor12.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor12.HighValue, false, 0, 0);
            ApplyThreshold(descriptor12.MidValue, false, 0, 0);
            items.Add(item);

            item = new CounterDescriptor("SmallSeeks");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            item.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor13 = item.StressDescriptorEx.Default;
            descriptor13.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor13.HighValue, false, 0, 0);
            ApplyThreshold(descriptor13.MidValue, false, 0, 0);
            items.Add(item);

            item = new CounterDescriptor("WriteLoadMetric");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            item.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor14 = item.StressDescriptorEx.Default;
            descriptor14.SeverityBy = CounterProperties.Name;
            // Both load-metric counters pass true with 5 for the high value and 1 for the mid
            // value; ReadLoadMetric below repeats exactly these arguments.
            ApplyThreshold(descriptor14.HighValue, true, 5, 2);
            ApplyThreshold(descriptor14.MidValue, true, 1, 1);
            items.Add(item);

            item = new CounterDescriptor("ReadRequestSize");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Top5Max;
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            item.PaintStyle.MinScale = 4;
            item.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor15 = item.StressDescriptorEx.Default;
            descriptor15.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor15.HighValue, false, 0, 2);
            ApplyThreshold(descriptor15.MidValue, false, 0, 1);
            items.Add(item);

            item = new CounterDescriptor("WriteLatency");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            item.PaintStyle.NumberFormat = "#0 ms";
            CounterStressDescriptor descriptor16 = item.StressDescriptorEx.Default;
            descriptor16.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor16.HighValue, true, 20, 2);
            ApplyThreshold(descriptor16.MidValue, true, 15, 0);
            items.Add(item);

            item = new CounterDescriptor("WriteIOPS");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            item.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor17 = item.StressDescriptorEx.Default;
            descriptor17.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor17.HighValue, false, 0, 2);
            ApplyThreshold(descriptor17.MidValue, false, 0, 1);
            items.Add(item);

            item = new CounterDescriptor("ReadLoadMetric");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            item.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor18 = item.StressDescriptorEx.Default;
            descriptor18.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor18.HighValue, true, 5, 2);
            ApplyThreshold(descriptor18.MidValue, true, 1, 1);
            items.Add(item);

            item = new CounterDescriptor("OutstandingReadRequests");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            item.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor19 = item.StressDescriptorEx.Default;
            descriptor19.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor19.HighValue, false, 0, 2);
            ApplyThreshold(descriptor19.MidValue, false, 0, 1);
            items.Add(item);

            item = new CounterDescriptor("ReadRate");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            // ReadRate and WriteRate differ from the plain pattern only in the " KB/s" suffix of
            // their format.
            item.PaintStyle.NumberFormat = "#0 KB/s";
            CounterStressDescriptor descriptor20 = item.StressDescriptorEx.Default;
            descriptor20.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor20.HighValue, false, 0, 2);
            ApplyThreshold(descriptor20.MidValue, false, 0, 1);
            items.Add(item);

            item = new CounterDescriptor("WriteRate");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            item.PaintStyle.NumberFormat = "#0 KB/s";
            CounterStressDescriptor descriptor21 = item.StressDescriptorEx.Default;
            descriptor21.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor21.HighValue, false, 0, 2);
            ApplyThreshold(descriptor21.MidValue, false, 0, 1);
            items.Add(item);

            item = new CounterDescriptor("OutstandingRequests");
            item.PaintStyle.DisplayType = eCounterDisplayType.Number;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 0;
            item.PaintStyle.MinScale = 10;
            item.PaintStyle.NumberFormat = "#0";
            CounterStressDescriptor descriptor22 = item.StressDescriptorEx.Default;
            descriptor22.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor22.HighValue, false, 0, 2);
            ApplyThreshold(descriptor22.MidValue, false, 0, 1);
            items.Add(item);
            // vDiskShareAllocation uses Size display with the TagOnlyFormat formatter and sets no
            // MaxScale, MinScale, NumberFormat or SeverityBy. Those keep whatever values a new
            // CounterDescriptor and its default stress descriptor start with.
            item = new CounterDescriptor("vDiskShareAllocation");
            item.PaintStyle.DisplayType = eCounterDisplayType.Size;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.FormatterName = CounterFormmaterName.TagOnlyFormat;
            CounterStressDescriptor descriptor23 = item.StressDescriptorEx.Default;
            // Both calls pass false and zeros, the same arguments as LargeSeeks, but no
            // DisableThresholds call comes before them.
            ApplyThreshold(descriptor23.HighValue, false, 0, 0);
            ApplyThreshold(descriptor23.MidValue, false, 0, 0);
            items.Add(item);

            return items;

        }

        /// <summary>
        /// Returns six usage-bar descriptors whose names start with ctx. The first five differ only
        /// in name, scale and format, and only the last sets SeverityBy or a formatter.
        /// </summary>
        private CounterDescriptorCollection CreateSchema_CTX_Citrix_LicenseServer()
        {
            CounterDescriptorCollection items = new CounterDescriptorCollection();
            CounterDescriptor item = null;

            item = new CounterDescriptor("ctxLicenseInUse");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            // MaxScale and MinScale are both 100 for the first three counters and both 1 for
            // ctxOverdraft and ctxCount.
            item.PaintStyle.MaxScale = 100;
            item.PaintStyle.MinScale = 100;
            item.PaintStyle.NumberFormat = "";
            CounterStressDescriptor descriptor2 = item.StressDescriptorEx.Default;
            // The first five counters here set no SeverityBy, so their default stress descriptor
            // keeps its starting severity source while still receiving the false/0 calls that pass
            // 2 and 1.
            ApplyThreshold(descriptor2.HighValue, false, 0, 2);
            ApplyThreshold(descriptor2.MidValue, false, 0, 1);
            items.Add(item);

            item = new CounterDescriptor("ctxLicensePool");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 100;
            item.PaintStyle.MinScale = 100;
            item.PaintStyle.NumberFormat = "";
            CounterStressDescriptor descriptor3 = item.StressDescriptorEx.Default;
            ApplyThreshold(descriptor3.HighValue, false, 0, 2);
            ApplyThreshold(descriptor3.MidValue, false, 0, 1);
            items.Add(item);

            item = new CounterDescriptor("ctxLicensesUsedPrecent");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 100;
            item.PaintStyle.MinScale = 100;
            // In a .NET custom numeric format the backslash makes % a literal character instead of
            // the multiply-by-100 specifier, so 42 formats as 42% rather than 4200%. The C#
            // literal needs the doubled backslash to put one backslash into the format.
            item.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor descriptor4 = item.StressDescriptorEx.Default;
            ApplyThreshold(descriptor4.HighValue, false, 0, 2);
            ApplyThreshold(descriptor4.MidValue, false, 0, 1);
            items.Add(item);

            item = new CounterDescriptor("ctxOverdraft");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 1;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "";
            CounterStressDescriptor descriptor5 = item.StressDescriptorEx.Default;
            ApplyThreshold(descriptor5.HighValue, false, 0, 2);
            ApplyThreshold(descriptor5.MidValue, false, 0, 1);
            items.Add(item);
            item = new CounterDescriptor("ctxCount");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = 1;
            item.PaintStyle.MinScale = 1;
            item.PaintStyle.NumberFormat = "";
            CounterStressDescriptor descriptor6 = item.StressDescriptorEx.Default;
            ApplyThreshold(descriptor6.HighValue, false, 0, 2);
            ApplyThreshold(descriptor6.MidValue, false, 0, 1);
            items.Add(item);

            item = new CounterDescriptor("ctxDaysUntilCertificateExpiration");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            // This counter replaces NumberFormat with the ExpirationDays formatter and pairs the
            // Top5Max-cast maximum with MinScale 0.
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            item.PaintStyle.MinScale = 0;
            item.PaintStyle.FormatterName = CounterFormmaterName.ExpirationDays;
            CounterStressDescriptor descriptor7 = item.StressDescriptorEx.Default;
            descriptor7.SeverityBy = CounterProperties.Name;
            // Both calls pass true, but the high call passes 14 and the mid call passes 30. The
            // high number is the smaller of the two here, the reverse of the latency and load
            // counters in the first method.
            ApplyThreshold(descriptor7.HighValue, true, 14, 2);
            ApplyThreshold(descriptor7.MidValue, true, 30, 1);
            items.Add(item);

            return items;

        }


        /// <summary>
        /// Returns 11 descriptors. Two millisecond counters get thresholds through ApplyThreshold,
        /// and seven counters formatted in seconds get directly assigned 30 and 60 thresholds. The
        /// last two call DisableThresholds.
        /// </summary>
        private CounterDescriptorCollection CreateSchema_CTX_Citrix_Infra_XenDesktop()
        {
            CounterDescriptorCollection items = new CounterDescriptorCollection();
            CounterDescriptor item = null;

            item = new CounterDescriptor("xdBrokeringDuration");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            // Each of the nine timing counters pairs MinScale 60 with the Top5Max-cast maximum.
            item.PaintStyle.MinScale = 60;
            item.PaintStyle.NumberFormat = "#0 ms";
            CounterStressDescriptor descriptor2 = item.StressDescriptorEx.Default;
            descriptor2.SeverityBy = CounterProperties.Name;
            // The high call passes true with 1000 and the mid call passes false with 100, both
            // with 0 as the last argument. xdAuthenticationDuration uses the same four values,
            // while the other timing counters skip ApplyThreshold.
            ApplyThreshold(descriptor2.HighValue, true, 1000, 0);
            ApplyThreshold(descriptor2.MidValue, false, 100, 0);
            items.Add(item);

            item = new CounterDescriptor("xdVMStartDuration");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            item.PaintStyle.MinScale = 60;
            item.PaintStyle.NumberFormat = "#0 sec";
            CounterStressDescriptor descriptor3 = item.StressDescriptorEx.Default;
            descriptor3.SeverityBy = CounterProperties.Name;
            // These thresholds are assigned directly, not through ApplyThreshold. Only the
            // Threshold field changes, so any other settings on the mid and high values stay as
            // the default descriptor had them. Example: 30 sec for mid and 60 sec for high.
            descriptor3.MidValue.Threshold = 30;
            descriptor3.HighValue.Threshold = 60;
            items.Add(item);

            item = new CounterDescriptor("xdAuthenticationDuration");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            item.PaintStyle.MinScale = 60;
            item.PaintStyle.NumberFormat = "#0 ms";
            CounterStressDescriptor descriptor4 = item.StressDescriptorEx.Default;
            descriptor4.SeverityBy = CounterProperties.Name;
            ApplyThreshold(descriptor4.HighValue, true, 1000, 0);
            ApplyThreshold(descriptor4.MidValue, false, 100, 0);
            items.Add(item);

            // xdGPOLoadTime and the five counters after it repeat the xdVMStartDuration settings
            // except for the name. A change to the 30 and 60 thresholds or the " sec" format has
            // to be made in each block separately.
            item = new CounterDescriptor("xdGPOLoadTime");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            item.PaintStyle.MinScale = 60;
            item.PaintStyle.NumberFormat = "#0 sec";
            CounterStressDescriptor descriptor5 = item.StressDescriptorEx.Default;
            descriptor5.SeverityBy = CounterProperties.Name;
            descriptor5.MidValue.Threshold = 30;
            descriptor5.HighValue.Threshold = 60;
            items.Add(item);

            item = new CounterDescriptor("xdHDXConnectionLoadTime");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            item.PaintStyle.MinScale = 60;
            item.PaintStyle.NumberFormat = "#0 sec";
            CounterStressDescriptor descriptor6 = item.StressDescriptorEx.Default;
            descriptor6.SeverityBy = CounterProperties.Name;
            descriptor6.MidValue.Threshold = 30;
            descriptor6.HighValue.Threshold = 60;
            items.Add(item);

            item = new CounterDescriptor("xdLogonDuration");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            item.PaintStyle.MinScale = 60;
            item.PaintStyle.NumberFormat = "#0 sec";
            CounterStressDescriptor descriptor7 = item.StressDescriptorEx.Default;
            descriptor7.SeverityBy = CounterProperties.Name;
            descriptor7.MidValue.Threshold = 30;
            descriptor7.HighValue.Threshold = 60;
            items.Add(item);

            item = new CounterDescriptor("xdLogonScriptsLoadTime");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            item.PaintStyle.MinScale = 60;
            item.PaintStyle.NumberFormat = "#0 sec";
            CounterStressDescriptor descriptor8 = item.StressDescriptorEx.Default;
            descriptor8.SeverityBy = CounterProperties.Name;
            descriptor8.MidValue.Threshold = 30;
            descriptor8.HighValue.Threshold = 60;
            items.Add(item);

            item = new CounterDescriptor("xdProfileLoadTime");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            item.PaintStyle.MinScale = 60;
            item.PaintStyle.NumberFormat = "#0 sec";
            CounterStressDescriptor descriptor9 = item.StressDescriptorEx.Default;
            descriptor9.SeverityBy = CounterProperties.Name;
            descriptor9.MidValue.Threshold = 30;
            descriptor9.HighValue.Threshold = 60;
            items.Add(item);

            item = new CounterDescriptor("xdInteractiveSessionLoadTime");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            item.PaintStyle.MaxScale = (long)CounterProperties.Top5Max;
            item.PaintStyle.MinScale = 60;
            item.PaintStyle.NumberFormat = "#0 sec";
            CounterStressDescriptor descriptor10 = item.StressDescriptorEx.Default;
            descriptor10.SeverityBy = CounterProperties.Name;
            descriptor10.MidValue.Threshold = 30;
            descriptor10.HighValue.Threshold = 60;
            items.Add(item);

            // xdFailureReason sets only DisplayType, leaving DisplayBy, scales, format and
            // SeverityBy at their starting values. Its DisableThresholds-then-ApplyThreshold order
            // matches LargeSeeks, but it passes 2 and 1 rather than zeros.
            item = new CounterDescriptor("xdFailureReason");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            CounterStressDescriptor descriptor11 = item.StressDescriptorEx.Default;
            descriptor11.DisableThresholds();
            ApplyThreshold(descriptor11.HighValue, false, 0, 2);
            ApplyThreshold(descriptor11.MidValue, false, 0, 1);
            items.Add(item);
            item = new CounterDescriptor("ApplicationsInUseCount");
            item.PaintStyle.DisplayType = eCounterDisplayType.UsageBar;
            item.PaintStyle.DisplayBy = CounterProperties.Name;
            // MaxScale 5 and MinScale 1 are literal values here, not the Top5Max cast used by the
            // timing counters above, and no NumberFormat is set.
            item.PaintStyle.MaxScale = 5;
            item.PaintStyle.MinScale = 1;
            CounterStressDescriptor descriptor12 = item.StressDescriptorEx.Default;
            descriptor12.SeverityBy = CounterProperties.Name;
            // No ApplyThreshold call or Threshold assignment follows, so this is the only counter
            // in the file whose thresholds stay as DisableThresholds leaves them.
            descriptor12.DisableThresholds();
            items.Add(item);
            return items;

        }

    }
}
