using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CounterErrorStressLevel = ZalriVio.Common.Enums.CounterErrorStressLevel;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Builds the descriptors for the gateway counters. Each block creates one descriptor, sets
        /// how it is painted, sets its Default stress levels, then adds it to the collection. The
        /// collection keeps the order in which the blocks add them, and the method returns a new
        /// collection on every call.
        /// </summary>
        private CounterDescriptorCollection CreateGatewayCounters()
        {
            var lRes = new CounterDescriptorCollection();
            // One variable is reused for every block. Each block assigns a new descriptor before
            // touching it, so a block moved without its constructor line would change the previous
            // counter instead.
            CounterDescriptor lCounterDescriptor;

            #region GatewayCurrentUsers

            // The string passed here is the counter name that DisplayBy and SeverityBy refer to
            // through CounterNameID. It must match the name the counter data is reported under.
            lCounterDescriptor = new CounterDescriptor("GatewayCurrentUsers");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            // -17 is used as MaxScale for most counters in both methods. Counters with a known
            // fixed range set a real bound instead, such as 100 for total CPU or 1 for quiesce
            // mode.
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;

            // level stress definition
            var lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            // Both thresholds here are 0 and use the same flag, so these calls only fill in the
            // high and mid slots with the Moderate and Low levels. The same pattern repeats for
            // the other traffic and rate counters below.
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 0, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 0, (int)CounterThreatLevel.Low);

            lRes.Add(lCounterDescriptor);

            #endregion

            #region GatewayBytesIn

            lCounterDescriptor = new CounterDescriptor("GatewayBytesIn");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterValueOnly;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            // The custom format "#0.##" prints at least one integer digit and at most two
            // decimals, with trailing zeros dropped. After division, 2.5 shows as "2.5 Mbps", 3 as
            // "3 Mbps" and 0.456 as "0.46 Mbps".
            lCounterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            // The raw value is divided by this factor before NumberFormat is applied. The format
            // string and the factor must be changed together, or the unit label will no longer
            // match the number shown.
            lCounterDescriptor.PaintStyle.DevideFactor = MemorySize.MEGA;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 0, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 0, (int)CounterThreatLevel.Low);

            lRes.Add(lCounterDescriptor);

            #endregion

            #region GatewayBytesOut

            lCounterDescriptor = new CounterDescriptor("GatewayBytesOut");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterValueOnly;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0.## Mbps";
            // This keeps the same format and divide factor as GatewayBytesIn, so inbound and
            // outbound traffic read on the same scale.
            lCounterDescriptor.PaintStyle.DevideFactor = MemorySize.MEGA;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 0, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 0, (int)CounterThreatLevel.Low);

            lRes.Add(lCounterDescriptor);

            #endregion

            #region GatewayResponsesRate

            lCounterDescriptor = new CounterDescriptor("GatewayResponsesRate");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterValueOnly;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 0, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 0, (int)CounterThreatLevel.Low);

            lRes.Add(lCounterDescriptor);

            #endregion

            #region GatewayRequestsRate

            lCounterDescriptor = new CounterDescriptor("GatewayRequestsRate");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterValueOnly;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 0, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 0, (int)CounterThreatLevel.Low);

            lRes.Add(lCounterDescriptor);

            #endregion

            #region DaysUntilcertificateexpiration

            lCounterDescriptor = new CounterDescriptor("DaysUntilcertificateexpiration");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterValueOnly;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            // This counter passes true and non-zero limits, unlike the other gateway counters. The
            // high slot gets 2 and the mid slot gets 5, so the Moderate level sits at the smaller
            // day count.
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, true, 2, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, true, 5,
                (int)CounterThreatLevel.Low);

            lRes.Add(lCounterDescriptor);

            #endregion

            return lRes;
        }

        /// <summary>
        /// Builds the descriptors for the appliance health counters, in the same block pattern as
        /// the gateway counters. Status-type counters set their thresholds and levels directly
        /// instead of through ApplyThreshold.
        /// </summary>
        private CounterDescriptorCollection CreateHealthCounters()
        {
            var lRes = new CounterDescriptorCollection();
            CounterDescriptor lCounterDescriptor;

            #region Status

            lCounterDescriptor = new CounterDescriptor("Status");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            // The scale for this status counter is bounded by HciStatus values rather than plain
            // numbers. MaxScale is cast to long and MinScale to uint, so the enum values used here
            // must fit both types.
            lCounterDescriptor.PaintStyle.MaxScale = (long)HciStatus.Warning;
            lCounterDescriptor.PaintStyle.MinScale = (uint)HciStatus.Success;
            // The labeled formatter is used for status counters instead of a NumberFormat. Here
            // the value is an HciStatus code, not a quantity.
            lCounterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            // level stress definition
            var lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            // Each slot is enabled, given a threshold and given a load value. The mid slot uses
            // Warning for both, and the high slot uses Error for both.
            lAlertThreatLevelDescriptor.MidValue.Enabled = true;
            lAlertThreatLevelDescriptor.MidValue.Threshold = (long)HciStatus.Warning;
            lAlertThreatLevelDescriptor.MidValue.LoadValue = (int)HciStatus.Warning;
            lAlertThreatLevelDescriptor.HighValue.Enabled = true;
            lAlertThreatLevelDescriptor.HighValue.Threshold = (long)HciStatus.Error;
            lAlertThreatLevelDescriptor.HighValue.LoadValue = (int)HciStatus.Error;
            // Sets the stress level used when the counter is in error. Only blocks that set this
            // line get Error, and the gateway counters do not set it.
            lAlertThreatLevelDescriptor.ErrStressLevel = CounterErrorStressLevel.Error;
            
            lRes.Add(lCounterDescriptor);

            #endregion

            #region CertificateValidityStatus

            lCounterDescriptor = new CounterDescriptor("CertificateValidityStatus");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            // This block has the same shape as Status. Its high slot takes its threshold from
            // Success but its load value from Error, so the two lines below differ on purpose and
            // cannot be merged into one.
            lCounterDescriptor.PaintStyle.MaxScale = (long)HciStatus.Warning;
            lCounterDescriptor.PaintStyle.MinScale = (uint)HciStatus.Success;
            lCounterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            lAlertThreatLevelDescriptor.MidValue.Enabled = true;
            lAlertThreatLevelDescriptor.MidValue.Threshold = (long)HciStatus.Warning;
            lAlertThreatLevelDescriptor.MidValue.LoadValue = (int)HciStatus.Warning;
            lAlertThreatLevelDescriptor.HighValue.Enabled = true;
            lAlertThreatLevelDescriptor.HighValue.Threshold = (long)HciStatus.Success;
            lAlertThreatLevelDescriptor.HighValue.LoadValue = (int)HciStatus.Error;
            lAlertThreatLevelDescriptor.ErrStressLevel = CounterErrorStressLevel.Error;

            lRes.Add(lCounterDescriptor);

            #endregion


            #region CertificateDaysUntilExpire

            // This counter sets only paint properties and no stress levels, so its Default stress
            // descriptor keeps whatever values it had when constructed.
            lCounterDescriptor = new CounterDescriptor("CertificateDaysUntilExpire");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterValueOnly;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;

            lRes.Add(lCounterDescriptor);

            #endregion


            #region ServicesInErrorCount

            lCounterDescriptor = new CounterDescriptor("ServicesInErrorCount");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;

            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            // The high and mid slots pass different flags here: false with 3 for the high slot and
            // true with 1 for the mid slot.
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 3, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, true, 1, (int)CounterThreatLevel.Low);
            // As with the status counters, an error in this counter maps to the Error stress
            // level.
            lAlertThreatLevelDescriptor.ErrStressLevel = CounterErrorStressLevel.Error;

            lRes.Add(lCounterDescriptor);

            #endregion


            #region OverallStatus

            lCounterDescriptor = new CounterDescriptor("OverallStatus");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            // Unlike Status and CertificateValidityStatus, the scale for this counter and the
            // three below runs up to HciStatus.Error, not Warning.
            lCounterDescriptor.PaintStyle.MaxScale = (long)HciStatus.Error;
            lCounterDescriptor.PaintStyle.MinScale = (uint)HciStatus.Success;
            lCounterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            lAlertThreatLevelDescriptor.MidValue.Enabled = true;
            lAlertThreatLevelDescriptor.MidValue.Threshold = (long)HciStatus.Warning;
            lAlertThreatLevelDescriptor.MidValue.LoadValue = (int)HciStatus.Warning;
            lAlertThreatLevelDescriptor.HighValue.Enabled = true;
            lAlertThreatLevelDescriptor.HighValue.Threshold = (long)HciStatus.Success;
            lAlertThreatLevelDescriptor.HighValue.LoadValue = (int)HciStatus.Error;
            lAlertThreatLevelDescriptor.ErrStressLevel = CounterErrorStressLevel.Error;

            lRes.Add(lCounterDescriptor);

            #endregion

            #region ViewBackendStatus

            lCounterDescriptor = new CounterDescriptor("ViewBackendStatus");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = (long)HciStatus.Error;
            lCounterDescriptor.PaintStyle.MinScale = (uint)HciStatus.Success;
            lCounterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            lAlertThreatLevelDescriptor.MidValue.Enabled = true;
            lAlertThreatLevelDescriptor.MidValue.Threshold = (long)HciStatus.Warning;
            lAlertThreatLevelDescriptor.MidValue.LoadValue = (int)HciStatus.Warning;
            lAlertThreatLevelDescriptor.HighValue.Enabled = true;
            lAlertThreatLevelDescriptor.HighValue.Threshold = (long)HciStatus.Success;
            lAlertThreatLevelDescriptor.HighValue.LoadValue = (int)HciStatus.Error;
            lAlertThreatLevelDescriptor.ErrStressLevel = CounterErrorStressLevel.Error;

            lRes.Add(lCounterDescriptor);

            #endregion

            #region ViewEdgeServiceStatus

            lCounterDescriptor = new CounterDescriptor("ViewEdgeServiceStatus");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = (long)HciStatus.Error;
            lCounterDescriptor.PaintStyle.MinScale = (uint)HciStatus.Success;
            lCounterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            lAlertThreatLevelDescriptor.MidValue.Enabled = true;
            lAlertThreatLevelDescriptor.MidValue.Threshold = (long)HciStatus.Warning;
            lAlertThreatLevelDescriptor.MidValue.LoadValue = (int)HciStatus.Warning;
            lAlertThreatLevelDescriptor.HighValue.Enabled = true;
            lAlertThreatLevelDescriptor.HighValue.Threshold = (long)HciStatus.Success;
            lAlertThreatLevelDescriptor.HighValue.LoadValue = (int)HciStatus.Error;
            lAlertThreatLevelDescriptor.ErrStressLevel = CounterErrorStressLevel.Error;

            lRes.Add(lCounterDescriptor);


            #endregion

            #region ProtocolStatus

            lCounterDescriptor = new CounterDescriptor("ProtocolStatus");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = (long)HciStatus.Error;
            lCounterDescriptor.PaintStyle.MinScale = (uint)HciStatus.Success;
            lCounterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            lAlertThreatLevelDescriptor.MidValue.Enabled = true;
            lAlertThreatLevelDescriptor.MidValue.Threshold = (long)HciStatus.Warning;
            lAlertThreatLevelDescriptor.MidValue.LoadValue = (int)HciStatus.Warning;
            lAlertThreatLevelDescriptor.HighValue.Enabled = true;
            lAlertThreatLevelDescriptor.HighValue.Threshold = (long)HciStatus.Success;
            lAlertThreatLevelDescriptor.HighValue.LoadValue = (int)HciStatus.Error;
            lAlertThreatLevelDescriptor.ErrStressLevel = CounterErrorStressLevel.Error;

            lRes.Add(lCounterDescriptor);

            #endregion

            #region TotalCpuLoadPercent

            lCounterDescriptor = new CounterDescriptor("TotalCpuLoadPercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            // This is one of the few percent counters with a fixed MaxScale of 100. The others in
            // this method use -17.
            lCounterDescriptor.PaintStyle.MaxScale = 100;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            // In a .NET custom format, an escaped percent sign is printed as a literal character
            // and does not multiply the value by 100. A raw 87 is shown as "87%", so the counter
            // must already report whole percentages. The "#0" part rounds to an integer, so 87.6
            // is shown as "88%".
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;

            // A 95 and 80 pair of limits is shared by CPU load, disk, memory and session capacity.
            // Moderate takes the higher limit and Low the lower.
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, true, 95, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, true, 80,
                (int)CounterThreatLevel.Low);

            lRes.Add(lCounterDescriptor);

            #endregion

            #region UsedDiskSpacePercent

            lCounterDescriptor = new CounterDescriptor("UsedDiskSpacePercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, true, 95, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, true, 80,
                (int)CounterThreatLevel.Low);

            lRes.Add(lCounterDescriptor);

            #endregion

            #region UsedHeapMemoryPercent

            lCounterDescriptor = new CounterDescriptor("UsedHeapMemoryPercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            // These slots carry limits of 95 and 80 but are given the None level.
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 95, (int)CounterThreatLevel.None);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 80,
                (int)CounterThreatLevel.None);

            lRes.Add(lCounterDescriptor);

            #endregion

            #region CpuIdlePercent

            lCounterDescriptor = new CounterDescriptor("CpuIdlePercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            // For this counter the high slot holds the smaller limit (5) and the mid slot the
            // larger one (20). Both use level None.
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 5, (int)CounterThreatLevel.None);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 20,
                (int)CounterThreatLevel.None);
            lRes.Add(lCounterDescriptor);

            #endregion

            #region CpuIoWaitPercent

            lCounterDescriptor = new CounterDescriptor("CpuIoWaitPercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            // Limits of 40 and 20 are given the None level, like the other CPU breakdown counters
            // that do not raise an alert.
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 40,
                (int)CounterThreatLevel.None);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 20,
                (int)CounterThreatLevel.None);
            lRes.Add(lCounterDescriptor);

            #endregion

            #region CpuStealPercent

            lCounterDescriptor = new CounterDescriptor("CpuStealPercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            // Steal time uses lower limits than the other CPU counters: Moderate at 25 and Low at
            // 10.
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, true, 25,
                (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, true, 10,
                (int)CounterThreatLevel.Low);
            lRes.Add(lCounterDescriptor);

            #endregion

            #region CpuIrqPercent

            lCounterDescriptor = new CounterDescriptor("CpuIrqPercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            // For IRQ, nice, soft IRQ, system and user CPU, both slots are 0 with level None.
            // These counters are painted as percentages but carry no severity.
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 0, (int)CounterThreatLevel.None);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 0,
                (int)CounterThreatLevel.None);
            lRes.Add(lCounterDescriptor);

            #endregion

            #region CpuNicePercent

            lCounterDescriptor = new CounterDescriptor("CpuNicePercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 0, (int)CounterThreatLevel.None);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 0,
                (int)CounterThreatLevel.None);
            lRes.Add(lCounterDescriptor);

            #endregion

            #region CpuSoftIrqPercent

            lCounterDescriptor = new CounterDescriptor("CpuSoftIrqPercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 0, (int)CounterThreatLevel.None);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 0,
                (int)CounterThreatLevel.None);
            lRes.Add(lCounterDescriptor);

            #endregion

            #region CpuSystemPercent

            lCounterDescriptor = new CounterDescriptor("CpuSystemPercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;

            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 0, (int)CounterThreatLevel.None);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 0,
                (int)CounterThreatLevel.None);
            lRes.Add(lCounterDescriptor);

            #endregion

            #region CpuUserPercent

            lCounterDescriptor = new CounterDescriptor("CpuUserPercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 0, (int)CounterThreatLevel.None);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, false, 0,
                (int)CounterThreatLevel.None);
            lRes.Add(lCounterDescriptor);

            #endregion

            #region AdminPasswordMinDaysRemaining

            lCounterDescriptor = new CounterDescriptor("AdminPasswordMinDaysRemaining");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterValueOnly;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;

            // The day counts go the other way: the high slot is 7 days and the mid slot is 30. The
            // Moderate level is tied to the shorter remaining time, as in the certificate day
            // counter.
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, true, 7, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, true, 30,
                (int)CounterThreatLevel.Low);
            lRes.Add(lCounterDescriptor);

            #endregion

            #region BlastSessionCapacityPercent

            lCounterDescriptor = new CounterDescriptor("BlastSessionCapacityPercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, true, 95, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, true, 80,
                (int)CounterThreatLevel.Low);
            lRes.Add(lCounterDescriptor);

            #endregion

            #region MemoryUtilizationPercent

            lCounterDescriptor = new CounterDescriptor("MemoryUtilizationPercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;

            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, true, 95, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, true, 80,
                (int)CounterThreatLevel.Low);
            lRes.Add(lCounterDescriptor);

            #endregion

            #region PcoipSessionCapacityPercent

            lCounterDescriptor = new CounterDescriptor("PcoipSessionCapacityPercent");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.NumberFormat = "#0\\%";

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;

            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, true, 95, (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, true, 80,
                (int)CounterThreatLevel.Low);

            lRes.Add(lCounterDescriptor);

            #endregion

            #region HorizonSessionDiscrepancy

            lCounterDescriptor = new CounterDescriptor("HorizonSessionDiscrepancy");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            lCounterDescriptor.PaintStyle.MaxScale = -17;
            lCounterDescriptor.PaintStyle.MinScale = 0;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;

            // The limits are 100 and 50 in raw units. The counter has no NumberFormat, so the
            // value is shown unformatted.
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, true, 100,
                (int)CounterThreatLevel.Moderate);
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, true, 50,
                (int)CounterThreatLevel.Low);
            lRes.Add(lCounterDescriptor);

            #endregion

            #region QuiesceMode

            lCounterDescriptor = new CounterDescriptor("QuiesceMode");

            lCounterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.CounterNameAndValue;
            lCounterDescriptor.PaintStyle.DisplayBy = CounterProperties.CounterNameID;
            // This counter's range is bounded to 0..1 and painted with the labeled formatter, so
            // its value is read as a two-state mode rather than a quantity.
            lCounterDescriptor.PaintStyle.MaxScale = 1;
            lCounterDescriptor.PaintStyle.MinScale = 0;
            lCounterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            // level stress definition
            lAlertThreatLevelDescriptor = lCounterDescriptor.StressDescriptorEx.Default;
            lAlertThreatLevelDescriptor.SeverityBy = CounterProperties.CounterNameID;

            // The mid slot is configured before the high slot here, unlike every other block. Both
            // slots use the Low level, with limit 1 passing true and limit 0 passing false.
            ApplyThreshold(lAlertThreatLevelDescriptor.MidValue, true, 1,
                (int)CounterThreatLevel.Low);
            ApplyThreshold(lAlertThreatLevelDescriptor.HighValue, false, 0, (int)CounterThreatLevel.Low);
            lRes.Add(lCounterDescriptor);

            #endregion

            // The collection holds the health counters in the order their blocks appear above.
            return lRes;
        }

    }
}
