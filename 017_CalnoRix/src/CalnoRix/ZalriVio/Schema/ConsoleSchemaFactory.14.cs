/*
 * Builds three separate collections of counter descriptors for console schemas: storage counters,
 * license counters and session timing counters. Each private method creates a new
 * CounterDescriptorCollection. For each counter it constructs a CounterDescriptor from a name
 * string and sets its PaintStyle: display type, the property it is displayed by, scale bounds, and
 * a number format or named formatter. It then configures the Default entry of StressDescriptorEx
 * with a severity source and mid and high thresholds, and adds the descriptor. Most thresholds go
 * through the inherited ApplyThreshold with a target, a boolean, a value and a severity cast to
 * int. Nothing is kept between calls.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using System;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        #region Console Schemas

        /// <summary>
        /// Returns counter descriptions
        /// </summary>
        private CounterDescriptorCollection CreateStorageCounters()
        {
            // A new collection is created on every call, so two callers never share descriptors.
            // Counters are added in the order they are built below, and that is the order the
            // returned collection holds them.
            CounterDescriptorCollection CD = new CounterDescriptorCollection();
            #region Storage Metrics

            // LargeSeeks is coloured by severity, but DisableThresholds is called on its default
            // stress descriptor. Both ApplyThreshold calls then pass false, 0 and normal severity,
            // so neither threshold slot carries a raised severity.
            CounterDescriptor li = new CounterDescriptor("LargeSeeks");
            li.PaintStyle.DisplayType = eCounterDisplayType.Color;
            li.PaintStyle.DisplayBy = CounterProperties.Severity;
            li.PaintStyle.MaxScale = 0;
            li.PaintStyle.MinScale = 10;
            // The custom format #0 rounds to a whole number with at least one digit, so 7.4
            // displays as 7 and 0.3 as 0.
            li.PaintStyle.NumberFormat = "#0";
            var stress1 = li.StressDescriptorEx.Default;
            stress1.SeverityBy = CounterProperties.Severity;
            stress1.DisableThresholds();
            ApplyThreshold(stress1.HighValue, false, 0, (int)eCounterSeverity.normal);
            ApplyThreshold(stress1.MidValue, false, 0, (int)eCounterSeverity.normal);
            CD.Add(li);

            // ReadLatency is one of the storage counters whose ApplyThreshold calls pass true. Its
            // high slot gets the value 20 with high severity, and its mid slot gets 15 with
            // warning severity.
            CounterDescriptor rl = new CounterDescriptor("ReadLatency");
            rl.PaintStyle.DisplayType = eCounterDisplayType.Color;
            rl.PaintStyle.DisplayBy = CounterProperties.Severity;
            rl.PaintStyle.MaxScale = 0;
            rl.PaintStyle.MinScale = 10;
            // Text after #0 is printed literally, so a reading of 18.6 displays as 19 ms.
            rl.PaintStyle.NumberFormat = "#0 ms";
            var stress2 = rl.StressDescriptorEx.Default;
            stress2.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress2.HighValue, true, 20, (int)eCounterSeverity.high);
            ApplyThreshold(stress2.MidValue, true, 15, (int)eCounterSeverity.warning);
            CD.Add(rl);

            // WriteRequestSize is displayed by CounterProperties.Time rather than Severity. It
            // uses the -17 and 4 scale pair that OutstandingWriteRequests and ReadRequestSize
            // share. Its thresholds pass false and 0 with high and warning severities.
            CounterDescriptor wrs = new CounterDescriptor("WriteRequestSize");
            wrs.PaintStyle.DisplayType = eCounterDisplayType.Color;
            wrs.PaintStyle.DisplayBy = CounterProperties.Time;
            wrs.PaintStyle.MaxScale = -17;
            wrs.PaintStyle.MinScale = 4;
            wrs.PaintStyle.NumberFormat = "#0";
            var stress3 = wrs.StressDescriptorEx.Default;
            stress3.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress3.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress3.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(wrs);

            // OutstandingWriteRequests has the same paint and stress settings as WriteRequestSize,
            // including DisplayBy Time and the -17 and 4 scale pair.
            CounterDescriptor oww = new CounterDescriptor("OutstandingWriteRequests");
            oww.PaintStyle.DisplayType = eCounterDisplayType.Color;
            oww.PaintStyle.DisplayBy = CounterProperties.Time;
            oww.PaintStyle.MaxScale = -17;
            oww.PaintStyle.MinScale = 4;
            oww.PaintStyle.NumberFormat = "#0";
            var stress4 = oww.StressDescriptorEx.Default;
            stress4.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress4.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress4.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(oww);

            // ReadIOPS follows the pattern used by most storage counters here: colour displayed by
            // severity, the 0 and 10 scale pair, and both thresholds passed false and 0 with high
            // and warning severities.
            CounterDescriptor rd = new CounterDescriptor("ReadIOPS");
            rd.PaintStyle.DisplayType = eCounterDisplayType.Color;
            rd.PaintStyle.DisplayBy = CounterProperties.Severity;
            rd.PaintStyle.MaxScale = 0;
            rd.PaintStyle.MinScale = 10;
            rd.PaintStyle.NumberFormat = "#0";
            var stress5 = rd.StressDescriptorEx.Default;
            stress5.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress5.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress5.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(rd);

            // MediumSeeks passes normal severity to both thresholds, as LargeSeeks and SmallSeeks
            // do, but it does not call DisableThresholds.
            CounterDescriptor ms = new CounterDescriptor("MediumSeeks");
            ms.PaintStyle.DisplayType = eCounterDisplayType.Color;
            ms.PaintStyle.DisplayBy = CounterProperties.Severity;
            ms.PaintStyle.MaxScale = 0;
            ms.PaintStyle.MinScale = 10;
            ms.PaintStyle.NumberFormat = "#0";
            var stress6 = ms.StressDescriptorEx.Default;
            stress6.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress6.HighValue, false, 0, (int)eCounterSeverity.normal);
            ApplyThreshold(stress6.MidValue, false, 0, (int)eCounterSeverity.normal);
            CD.Add(ms);

            // SmallSeeks matches MediumSeeks: normal severity in both slots and no
            // DisableThresholds call.
            CounterDescriptor s = new CounterDescriptor("SmallSeeks");
            s.PaintStyle.DisplayType = eCounterDisplayType.Color;
            s.PaintStyle.DisplayBy = CounterProperties.Severity;
            s.PaintStyle.MaxScale = 0;
            s.PaintStyle.MinScale = 10;
            s.PaintStyle.NumberFormat = "#0";
            var stress7 = s.StressDescriptorEx.Default;
            stress7.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress7.HighValue, false, 0, (int)eCounterSeverity.normal);
            ApplyThreshold(stress7.MidValue, false, 0, (int)eCounterSeverity.normal);
            CD.Add(s);

            // WriteLoadMetric passes true with the value 5 for the high slot and 1 for the mid
            // slot. ReadLoadMetric further down uses the same pair.
            CounterDescriptor wlm = new CounterDescriptor("WriteLoadMetric");
            wlm.PaintStyle.DisplayType = eCounterDisplayType.Color;
            wlm.PaintStyle.DisplayBy = CounterProperties.Severity;
            wlm.PaintStyle.MaxScale = 0;
            wlm.PaintStyle.MinScale = 10;
            wlm.PaintStyle.NumberFormat = "#0";
            var stress8 = wlm.StressDescriptorEx.Default;
            stress8.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress8.HighValue, true, 5, (int)eCounterSeverity.high);
            ApplyThreshold(stress8.MidValue, true, 1, (int)eCounterSeverity.warning);
            CD.Add(wlm);

            // ReadRequestSize is displayed by CounterProperties.Memory. It is the only counter in
            // these three collections with that setting, although it shares the -17 and 4 scale
            // pair with the write request counters.
            CounterDescriptor rrs = new CounterDescriptor("ReadRequestSize");
            rrs.PaintStyle.DisplayType = eCounterDisplayType.Color;
            rrs.PaintStyle.DisplayBy = CounterProperties.Memory;
            rrs.PaintStyle.MaxScale = -17;
            rrs.PaintStyle.MinScale = 4;
            rrs.PaintStyle.NumberFormat = "#0";
            var stress9 = rrs.StressDescriptorEx.Default;
            stress9.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress9.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress9.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(rrs);

            // WriteLatency uses the same true, 20 and 15 values and ms format as ReadLatency. Its
            // mid slot passes normal severity where ReadLatency passes warning.
            CounterDescriptor wl = new CounterDescriptor("WriteLatency");
            wl.PaintStyle.DisplayType = eCounterDisplayType.Color;
            wl.PaintStyle.DisplayBy = CounterProperties.Severity;
            wl.PaintStyle.MaxScale = 0;
            wl.PaintStyle.MinScale = 10;
            wl.PaintStyle.NumberFormat = "#0 ms";
            var stress10 = wl.StressDescriptorEx.Default;
            stress10.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress10.HighValue, true, 20, (int)eCounterSeverity.high);
            ApplyThreshold(stress10.MidValue, true, 15, (int)eCounterSeverity.normal);
            CD.Add(wl);

            // WriteIOPS has the same settings as ReadIOPS: severity colour, the 0 and 10 scale,
            // and false, 0 thresholds with high and warning severities.
            CounterDescriptor wIOPS = new CounterDescriptor("WriteIOPS");
            wIOPS.PaintStyle.DisplayType = eCounterDisplayType.Color;
            wIOPS.PaintStyle.DisplayBy = CounterProperties.Severity;
            wIOPS.PaintStyle.MaxScale = 0;
            wIOPS.PaintStyle.MinScale = 10;
            wIOPS.PaintStyle.NumberFormat = "#0";
            var stress11 = wIOPS.StressDescriptorEx.Default;
            stress11.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress11.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress11.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(wIOPS);

            // ReadLoadMetric mirrors WriteLoadMetric, passing true with 5 at high severity and 1
            // at warning severity.
            CounterDescriptor rlm = new CounterDescriptor("ReadLoadMetric");
            rlm.PaintStyle.DisplayType = eCounterDisplayType.Color;
            rlm.PaintStyle.DisplayBy = CounterProperties.Severity;
            rlm.PaintStyle.MaxScale = 0;
            rlm.PaintStyle.MinScale = 10;
            rlm.PaintStyle.NumberFormat = "#0";
            var stress12 = rlm.StressDescriptorEx.Default;
            stress12.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress12.HighValue, true, 5, (int)eCounterSeverity.high);
            ApplyThreshold(stress12.MidValue, true, 1, (int)eCounterSeverity.warning);
            CD.Add(rlm);

            // OutstandingReadRequests is displayed by Severity with the 0 and 10 scale pair,
            // unlike OutstandingWriteRequests, which uses Time and -17 and 4.
            CounterDescriptor orr = new CounterDescriptor("OutstandingReadRequests");
            orr.PaintStyle.DisplayType = eCounterDisplayType.Color;
            orr.PaintStyle.DisplayBy = CounterProperties.Severity;
            orr.PaintStyle.MaxScale = 0;
            orr.PaintStyle.MinScale = 10;
            orr.PaintStyle.NumberFormat = "#0";
            var stress13 = orr.StressDescriptorEx.Default;
            stress13.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress13.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress13.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(orr);

            // With the #0 KB/s format, a reading of 1023.7 displays as 1024 KB/s; the suffix is
            // printed literally and no unit conversion takes place.
            CounterDescriptor rr = new CounterDescriptor("ReadRate");
            rr.PaintStyle.DisplayType = eCounterDisplayType.Color;
            rr.PaintStyle.DisplayBy = CounterProperties.Severity;
            rr.PaintStyle.MaxScale = 0;
            rr.PaintStyle.MinScale = 10;
            rr.PaintStyle.NumberFormat = "#0 KB/s";
            var stress14 = rr.StressDescriptorEx.Default;
            stress14.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress14.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress14.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(rr);

            // WriteRate has the same settings as ReadRate, including the KB/s suffix and false, 0
            // thresholds.
            CounterDescriptor wr = new CounterDescriptor("WriteRate");
            wr.PaintStyle.DisplayType = eCounterDisplayType.Color;
            wr.PaintStyle.DisplayBy = CounterProperties.Severity;
            wr.PaintStyle.MaxScale = 0;
            wr.PaintStyle.MinScale = 10;
            wr.PaintStyle.NumberFormat = "#0 KB/s";
            var stress15 = wr.StressDescriptorEx.Default;
            stress15.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress15.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress15.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(wr);

            // OutstandingRequests uses the common storage pattern: severity colour, the 0 and 10
            // scale and #0 format.
            CounterDescriptor ow = new CounterDescriptor("OutstandingRequests");
            ow.PaintStyle.DisplayType = eCounterDisplayType.Color;
            ow.PaintStyle.DisplayBy = CounterProperties.Severity;
            ow.PaintStyle.MaxScale = 0;
            ow.PaintStyle.MinScale = 10;
            ow.PaintStyle.NumberFormat = "#0";
            var stress16 = ow.StressDescriptorEx.Default;
            stress16.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress16.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress16.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(ow);

            // vDiskShareAllocation is drawn as a Bar and formatted through the TagOnlyFormat
            // formatter instead of a NumberFormat. It sets no scale bounds and no SeverityBy, so
            // those keep whatever values a new CounterDescriptor starts with.
            CounterDescriptor vDiskShareAllocation = new CounterDescriptor("vDiskShareAllocation");
            vDiskShareAllocation.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            vDiskShareAllocation.PaintStyle.DisplayBy = CounterProperties.Severity;
            vDiskShareAllocation.PaintStyle.FormatterName = CounterFormmaterName.TagOnlyFormat;
            var stress17 = vDiskShareAllocation.StressDescriptorEx.Default;
            ApplyThreshold(stress17.HighValue, false, 0, (int)eCounterSeverity.normal);
            ApplyThreshold(stress17.MidValue, false, 0, (int)eCounterSeverity.normal);
            CD.Add(vDiskShareAllocation);

            #endregion
            // The caller receives the seventeen storage descriptors in insertion order.
            return CD;
        }

        /// <summary>
        /// Returns counter descriptions
        /// </summary>
        private CounterDescriptorCollection CreateLicenseCounters()
        {
            // This is a separate new collection holding only the license counters, so it never
            // contains storage or session descriptors.
            CounterDescriptorCollection CD = new CounterDescriptorCollection();
            #region License Metrics

            // Every license counter shows a number displayed by Severity. Only the
            // certificate-days counter at the end sets SeverityBy on its stress descriptor; the
            // others leave it as the default descriptor has it.
            CounterDescriptor LICENSE = new CounterDescriptor("ctxLicenseInUse");
            LICENSE.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            LICENSE.PaintStyle.DisplayBy = CounterProperties.Severity;
            // MaxScale and MinScale are both 100 here, as they are for ctxLicensePool and
            // ctxLicensesUsedPrecent.
            LICENSE.PaintStyle.MaxScale = 100;
            LICENSE.PaintStyle.MinScale = 100;
            LICENSE.PaintStyle.NumberFormat = "";
            var stress18 = LICENSE.StressDescriptorEx.Default;
            ApplyThreshold(stress18.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress18.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(LICENSE);

            // ctxLicensePool copies ctxLicenseInUse exactly: numeric display, both scale bounds at
            // 100, and false, 0 thresholds with high and warning severities.
            CounterDescriptor POOL = new CounterDescriptor("ctxLicensePool");
            POOL.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            POOL.PaintStyle.DisplayBy = CounterProperties.Severity;
            POOL.PaintStyle.MaxScale = 100;
            POOL.PaintStyle.MinScale = 100;
            POOL.PaintStyle.NumberFormat = "";
            var stress19 = POOL.StressDescriptorEx.Default;
            ApplyThreshold(stress19.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress19.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(POOL);

            CounterDescriptor PREC = new CounterDescriptor("ctxLicensesUsedPrecent");
            PREC.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            PREC.PaintStyle.DisplayBy = CounterProperties.Severity;
            PREC.PaintStyle.MaxScale = 100;
            PREC.PaintStyle.MinScale = 100;
            // The doubled backslash in the C# literal yields the format #0\%. The escaped percent
            // sign is printed as-is instead of multiplying the value by 100, so 87.2 displays as
            // 87%.
            PREC.PaintStyle.NumberFormat = "#0\\%";
            var stress20 = PREC.StressDescriptorEx.Default;
            ApplyThreshold(stress20.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress20.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(PREC);

            // ctxOverdraft and the following ctxCount set both scale bounds to 1 rather than 100;
            // their thresholds still pass false and 0.
            CounterDescriptor OVER = new CounterDescriptor("ctxOverdraft");
            OVER.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            OVER.PaintStyle.DisplayBy = CounterProperties.Severity;
            OVER.PaintStyle.MaxScale = 1;
            OVER.PaintStyle.MinScale = 1;
            OVER.PaintStyle.NumberFormat = "";
            var stress21 = OVER.StressDescriptorEx.Default;
            ApplyThreshold(stress21.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress21.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(OVER);

            CounterDescriptor COUNT = new CounterDescriptor("ctxCount");
            COUNT.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            COUNT.PaintStyle.DisplayBy = CounterProperties.Severity;
            COUNT.PaintStyle.MaxScale = 1;
            COUNT.PaintStyle.MinScale = 1;
            COUNT.PaintStyle.NumberFormat = "";
            var stress22 = COUNT.StressDescriptorEx.Default;
            ApplyThreshold(stress22.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress22.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(COUNT);

            // This counter is formatted by the ExpirationDays formatter instead of a NumberFormat.
            // Its high slot gets 14 with high severity and its mid slot gets 30 with warning
            // severity. The threshold values therefore fall as severity rises, the reverse of the
            // latency and load counters.
            CounterDescriptor DAYS = new CounterDescriptor("ctxDaysUntilCertificateExpiration");
            DAYS.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            DAYS.PaintStyle.DisplayBy = CounterProperties.Severity;
            DAYS.PaintStyle.MaxScale = -17;
            DAYS.PaintStyle.MinScale = 0;
            DAYS.PaintStyle.FormatterName = CounterFormmaterName.ExpirationDays;
            var stress23 = DAYS.StressDescriptorEx.Default;
            stress23.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress23.HighValue, true, 14, (int)eCounterSeverity.high);
            ApplyThreshold(stress23.MidValue, true, 30, (int)eCounterSeverity.warning);
            CD.Add(DAYS);

            #endregion
            // The caller receives the six license descriptors in insertion order.
            return CD;
        }

        /// <summary>
        /// Returns counter descriptions
        /// </summary>
        private CounterDescriptorCollection CreateSessionTimingCounters()
        {
            // This is a separate new collection for the session timing counters.
            CounterDescriptorCollection CD = new CounterDescriptorCollection();
            #region Session Timing Metrics

            // Both thresholds of xdBrokeringDuration pass normal severity. The high slot passes
            // true with 1000, and the mid slot passes false with 100. xdAuthenticationDuration
            // uses identical settings.
            CounterDescriptor BRK = new CounterDescriptor("xdBrokeringDuration");
            BRK.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            BRK.PaintStyle.DisplayBy = CounterProperties.Severity;
            BRK.PaintStyle.MaxScale = -17;
            BRK.PaintStyle.MinScale = 60;
            // These values get an ms suffix, while the directly thresholded timing counters below
            // use sec; 1250.4 would display as 1250 ms.
            BRK.PaintStyle.NumberFormat = "#0 ms";
            var stress24 = BRK.StressDescriptorEx.Default;
            stress24.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress24.HighValue, true, 1000, (int)eCounterSeverity.normal);
            ApplyThreshold(stress24.MidValue, false, 100, (int)eCounterSeverity.normal);
            CD.Add(BRK);

            // xdVMStartDuration does not call ApplyThreshold. Its mid and high slots are set
            // through their Threshold property to 30 and 60, and any other threshold setting stays
            // as the default stress descriptor has it. The six sec counters after
            // xdAuthenticationDuration follow the same pattern.
            CounterDescriptor VMC = new CounterDescriptor("xdVMStartDuration");
            VMC.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            VMC.PaintStyle.DisplayBy = CounterProperties.Severity;
            VMC.PaintStyle.MaxScale = -17;
            VMC.PaintStyle.MinScale = 60;
            VMC.PaintStyle.NumberFormat = "#0 sec";
            var stress25 = VMC.StressDescriptorEx.Default;
            stress25.SeverityBy = CounterProperties.Severity;
            stress25.MidValue.Threshold = 30;
            stress25.HighValue.Threshold = 60;
            CD.Add(VMC);

            // xdAuthenticationDuration has the same settings as xdBrokeringDuration: ms format,
            // and true 1000 and false 100 thresholds, both with normal severity.
            CounterDescriptor AUTH = new CounterDescriptor("xdAuthenticationDuration");
            AUTH.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            AUTH.PaintStyle.DisplayBy = CounterProperties.Severity;
            AUTH.PaintStyle.MaxScale = -17;
            AUTH.PaintStyle.MinScale = 60;
            AUTH.PaintStyle.NumberFormat = "#0 ms";
            var stress26 = AUTH.StressDescriptorEx.Default;
            stress26.SeverityBy = CounterProperties.Severity;
            ApplyThreshold(stress26.HighValue, true, 1000, (int)eCounterSeverity.normal);
            ApplyThreshold(stress26.MidValue, false, 100, (int)eCounterSeverity.normal);
            CD.Add(AUTH);

            // xdGPOLoadTime uses the same 30 and 60 direct thresholds and sec format as
            // xdVMStartDuration.
            CounterDescriptor GPO = new CounterDescriptor("xdGPOLoadTime");
            GPO.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            GPO.PaintStyle.DisplayBy = CounterProperties.Severity;
            GPO.PaintStyle.MaxScale = -17;
            GPO.PaintStyle.MinScale = 60;
            GPO.PaintStyle.NumberFormat = "#0 sec";
            var stress27 = GPO.StressDescriptorEx.Default;
            stress27.SeverityBy = CounterProperties.Severity;
            stress27.MidValue.Threshold = 30;
            stress27.HighValue.Threshold = 60;
            CD.Add(GPO);

            // xdHDXConnectionLoadTime follows the same direct 30 and 60 threshold pattern.
            CounterDescriptor HDX = new CounterDescriptor("xdHDXConnectionLoadTime");
            HDX.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            HDX.PaintStyle.DisplayBy = CounterProperties.Severity;
            HDX.PaintStyle.MaxScale = -17;
            HDX.PaintStyle.MinScale = 60;
            HDX.PaintStyle.NumberFormat = "#0 sec";
            var stress28 = HDX.StressDescriptorEx.Default;
            stress28.SeverityBy = CounterProperties.Severity;
            stress28.MidValue.Threshold = 30;
            stress28.HighValue.Threshold = 60;
            CD.Add(HDX);

            // xdLogonDuration follows the same direct 30 and 60 threshold pattern.
            CounterDescriptor LOGON = new CounterDescriptor("xdLogonDuration");
            LOGON.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            LOGON.PaintStyle.DisplayBy = CounterProperties.Severity;
            LOGON.PaintStyle.MaxScale = -17;
            LOGON.PaintStyle.MinScale = 60;
            LOGON.PaintStyle.NumberFormat = "#0 sec";
            var stress29 = LOGON.StressDescriptorEx.Default;
            stress29.SeverityBy = CounterProperties.Severity;
            stress29.MidValue.Threshold = 30;
            stress29.HighValue.Threshold = 60;
            CD.Add(LOGON);

            // xdLogonScriptsLoadTime follows the same direct 30 and 60 threshold pattern.
            CounterDescriptor LOGONLD = new CounterDescriptor("xdLogonScriptsLoadTime");
            LOGONLD.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            LOGONLD.PaintStyle.DisplayBy = CounterProperties.Severity;
            LOGONLD.PaintStyle.MaxScale = -17;
            LOGONLD.PaintStyle.MinScale = 60;
            LOGONLD.PaintStyle.NumberFormat = "#0 sec";
            var stress30 = LOGONLD.StressDescriptorEx.Default;
            stress30.SeverityBy = CounterProperties.Severity;
            stress30.MidValue.Threshold = 30;
            stress30.HighValue.Threshold = 60;
            CD.Add(LOGONLD);

            // xdProfileLoadTime follows the same direct 30 and 60 threshold pattern.
            CounterDescriptor profile = new CounterDescriptor("xdProfileLoadTime");
            profile.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            profile.PaintStyle.DisplayBy = CounterProperties.Severity;
            profile.PaintStyle.MaxScale = -17;
            profile.PaintStyle.MinScale = 60;
            profile.PaintStyle.NumberFormat = "#0 sec";
            var stress31 = profile.StressDescriptorEx.Default;
            stress31.SeverityBy = CounterProperties.Severity;
            stress31.MidValue.Threshold = 30;
            stress31.HighValue.Threshold = 60;
            CD.Add(profile);

            // xdInteractiveSessionLoadTime follows the same direct 30 and 60 threshold pattern.
            CounterDescriptor session = new CounterDescriptor("xdInteractiveSessionLoadTime");
            session.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            session.PaintStyle.DisplayBy = CounterProperties.Severity;
            session.PaintStyle.MaxScale = -17;
            session.PaintStyle.MinScale = 60;
            session.PaintStyle.NumberFormat = "#0 sec";
            var stress32 = session.StressDescriptorEx.Default;
            stress32.SeverityBy = CounterProperties.Severity;
            stress32.MidValue.Threshold = 30;
            stress32.HighValue.Threshold = 60;
            CD.Add(session);

            // Only DisplayType is set on the paint style of xdFailureReason, so every other paint
            // setting keeps its default. SeverityBy is not set. DisableThresholds runs before the
            // two ApplyThreshold calls.
            CounterDescriptor reason = new CounterDescriptor("xdFailureReason");
            reason.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            var stress33 = reason.StressDescriptorEx.Default;
            stress33.DisableThresholds();
            ApplyThreshold(stress33.HighValue, false, 0, (int)eCounterSeverity.high);
            ApplyThreshold(stress33.MidValue, false, 0, (int)eCounterSeverity.warning);
            CD.Add(reason);

            // ApplicationsInUseCount uses a scale of 5 and 1 and sets no NumberFormat. Its
            // thresholds are disabled, and no ApplyThreshold call follows.
            CounterDescriptor ApplicationsInUseCount = new CounterDescriptor("ApplicationsInUseCount");
            ApplicationsInUseCount.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            ApplicationsInUseCount.PaintStyle.DisplayBy = CounterProperties.Severity;
            ApplicationsInUseCount.PaintStyle.MaxScale = 5;
            ApplicationsInUseCount.PaintStyle.MinScale = 1;
            var stress34 = ApplicationsInUseCount.StressDescriptorEx.Default;
            stress34.SeverityBy = CounterProperties.Severity;
            stress34.DisableThresholds();
            CD.Add(ApplicationsInUseCount);

            #endregion
            // The caller receives the eleven session timing descriptors in insertion order.
            return CD;
        }


        #endregion

    }
}
