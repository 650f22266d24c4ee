using CalnoRix.ZalriVio.Client;
using ZalriVio.Common.Enums;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        private CounterDescriptorCollection BuildCounterDescriptors3()
        {
            CounterDescriptorCollection counterDescriptors = new CounterDescriptorCollection();
            CounterDescriptor counterDescriptor = null;

            //Machines
            counterDescriptor = new CounterDescriptor("Machines");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            // 0 - 17 evaluates to -17, the same value later blocks write as the literal -17.
            counterDescriptor.PaintStyle.MaxScale = 0 - 17;
            counterDescriptor.PaintStyle.MinScale = 0;
            // csd is reused by every block below and must be reassigned from the new descriptor
            // before any threshold is set; otherwise the settings land on the previously added
            // descriptor.
            CounterStressDescriptor csd = counterDescriptor.StressDescriptorEx.Default; // The descriptor for the whole object.
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //VM Count
            counterDescriptor = new CounterDescriptor("VMCount");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 100;
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            // Every ApplyThreshold call in this method passes 2 for HighValue and 1 for MidValue,
            // matching the LoadValue numbers that later blocks assign directly.
            ApplyThreshold(csd.HighValue, false, 0, 2);
            ApplyThreshold(csd.MidValue, false, 0, 1);
            counterDescriptors.Add(counterDescriptor);

            //Desktop Groups
            counterDescriptor = new CounterDescriptor("xdDeliveryGroups");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = 0 - 17;
            counterDescriptor.PaintStyle.MinScale = 0;
            csd = counterDescriptor.StressDescriptorEx.Default; // The descriptor for the whole object.
            csd.SeverityBy = CounterProperties.Desktops_Number;
            ApplyThreshold(csd.HighValue, false, 0, 2);
            ApplyThreshold(csd.MidValue, false, 0, 1);
            counterDescriptors.Add(counterDescriptor);

            //Healthy Brokers
            counterDescriptor = new CounterDescriptor("xdHealthyBrokers");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            // The backslash escapes the percent sign, so it prints as a literal and the value is
            // not multiplied by 100. For example, 95 shows as "95%". An unescaped % would show
            // "9500%".
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            csd = counterDescriptor.StressDescriptorEx.Default; // The descriptor for the whole object.
            csd.SeverityBy = CounterProperties.Desktops_Number;
            // HighValue is given the lower number and MidValue the higher one (90 and 95). Keep
            // this pairing if either value changes.
            ApplyThreshold(csd.HighValue, true, 90, 2);
            ApplyThreshold(csd.MidValue, true, 95, 1);
            counterDescriptors.Add(counterDescriptor);

            //User Sessions
            counterDescriptor = new CounterDescriptor("UserSessions");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //Average Logon Duration
            counterDescriptor = new CounterDescriptor("xdAverageLogonDuration");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = 0 - 17;
            counterDescriptor.PaintStyle.MinScale = 60;
            // Custom .NET formatting rounds to whole seconds here. For example, 42.6 shows as
            // "42.6" would not; it shows as "43 sec".
            counterDescriptor.PaintStyle.NumberFormat = "#0 sec";
            csd = counterDescriptor.StressDescriptorEx.Default; // The descriptor for the whole object.
            csd.SeverityBy = CounterProperties.Desktops_Number;
            // These are set directly rather than through ApplyThreshold, so the Enabled flags and
            // load values stay as the descriptor already holds them.
            csd.MidValue.Threshold = 30;
            csd.HighValue.Threshold = 60;
            counterDescriptors.Add(counterDescriptor);

            //Available Desktop Groups
            counterDescriptor = new CounterDescriptor("xdDeliveryGroupsAvailable");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            csd = counterDescriptor.StressDescriptorEx.Default; // The descriptor for the whole object.
            csd.SeverityBy = CounterProperties.Desktops_Number;
            // The high threshold is 0 and the mid threshold is 99, so only the mid level sits near
            // the top of the 0 to 100 scale.
            ApplyThreshold(csd.HighValue, true, 0, 2);
            ApplyThreshold(csd.MidValue, true, 99, 1);
            counterDescriptors.Add(counterDescriptor);

            //Failed Machines
            counterDescriptor = new CounterDescriptor("xdFailedMachines");
            // No DisplayBy or scale is set, so the paint style keeps whatever the descriptor
            // starts with.
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            csd = counterDescriptor.StressDescriptorEx.Default; // The descriptor for the whole object.
            csd.SeverityBy = CounterProperties.Desktops_Number;
            // Only a mid threshold applies. The high level is switched off, so this counter never
            // raises the top severity from this descriptor.
            csd.MidValue.Threshold = 1;
            csd.HighValue.Enabled = false;
            counterDescriptors.Add(counterDescriptor);

            //User connection failures
            counterDescriptor = new CounterDescriptor("xdUserConnectionFailures");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            csd = counterDescriptor.StressDescriptorEx.Default; // The descriptor for the whole object.
            csd.SeverityBy = CounterProperties.Desktops_Number;
            // The mid and high calls pass different boolean flags (true and false), unlike most
            // pairs in this method.
            ApplyThreshold(csd.HighValue, false, 0, 2);
            ApplyThreshold(csd.MidValue, true, 1, 1);
            counterDescriptors.Add(counterDescriptor);

            //Average sessions per server
            counterDescriptor = new CounterDescriptor("AvgSessionPerComputer");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            // Thresholds are disabled on Default without setting SeverityBy first, unlike the
            // blocks that go through csd.
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //Min sessions per server
            counterDescriptor = new CounterDescriptor("MinSessionPerComputer");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //Max sessions per server
            counterDescriptor = new CounterDescriptor("MaxSessionPerComputer");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //Server Farms
            counterDescriptor = new CounterDescriptor("HzFarms");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 1;
            // The commas fall between digit placeholders, not directly before a decimal point, so
            // they act as group separators rather than scaling. For example, 12345 shows as
            // "12,345".
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0";
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //Available Server Farms
            counterDescriptor = new CounterDescriptor("HzAvailableFarms");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 1;
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //Available Server Farms
            counterDescriptor = new CounterDescriptor("HzAvailableFarmsPercent");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            // MidValue is higher than HighValue (99 against 33). The same 99/33 pair is used for
            // HzAvailableDesktopPoolsPercent, so keep both in step if one changes.
            csd.MidValue.Threshold = 99;
            csd.MidValue.LoadValue = 1;
            // TimeUnits is set on both levels here, unlike the retry-count blocks, which leave it
            // as the descriptor holds it.
            csd.MidValue.TimeUnits = TimeUnits.Default;
            csd.MidValue.Enabled = true;
            csd.HighValue.Threshold = 33;
            csd.HighValue.LoadValue = 2;
            csd.HighValue.TimeUnits = TimeUnits.Default;
            csd.HighValue.Enabled = true;
            counterDescriptors.Add(counterDescriptor);

            //Desktop Pools
            counterDescriptor = new CounterDescriptor("HzDesktopPools");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 1;
            counterDescriptor.PaintStyle.NumberFormat = "#,###,0";
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //Available Desktop Pools
            counterDescriptor = new CounterDescriptor("HzAvailableDesktopPools");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = -17;
            counterDescriptor.PaintStyle.MinScale = 1;
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //Available Desktop Pools
            counterDescriptor = new CounterDescriptor("HzAvailableDesktopPoolsPercent");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = 100;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.PaintStyle.NumberFormat = "#0\\%";
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.MidValue.Threshold = 99;
            csd.MidValue.LoadValue = 1;
            csd.MidValue.TimeUnits = TimeUnits.Default;
            csd.MidValue.Enabled = true;
            csd.HighValue.Threshold = 33;
            csd.HighValue.LoadValue = 2;
            csd.HighValue.TimeUnits = TimeUnits.Default;
            csd.HighValue.Enabled = true;
            counterDescriptors.Add(counterDescriptor);

            //CUDC Last Collection Duration
            counterDescriptor = new CounterDescriptor("CUDCLastCollectionDuration") {
                PaintStyle = { DisplayType = eCounterDisplayType.Time, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 0 - 17, MinScale = 1 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Last Operation State
            counterDescriptor = new CounterDescriptor("CVADDataCollectionState");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = 2;
            counterDescriptor.PaintStyle.MinScale = 1;
            // This is paired with a 1 to 2 scale, and only the high level is enabled, at 2.
            counterDescriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.MidValue.Enabled = false;
            // Only the value 2 reaches this threshold. The mid level is disabled above, so the
            // value 1 triggers neither level.
            csd.HighValue.Threshold = 2;
            csd.HighValue.LoadValue = 2;
            csd.HighValue.Enabled = true;
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Total Time
            counterDescriptor = new CounterDescriptor("CVADDataCollectionTotalTime")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0, NumberFormat = "#0.000 sec" }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Max Retry Count
            counterDescriptor = new CounterDescriptor("CVADDataCollectionRetryCount")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            // Here MidValue stays below HighValue (5 against 10), so the count rises through mid
            // before high, the reverse of the percentage blocks.
            csd.MidValue.Threshold = 5;
            csd.MidValue.LoadValue = 1;
            csd.MidValue.Enabled = true;
            csd.HighValue.Threshold = 10;
            csd.HighValue.LoadValue = 2;
            csd.HighValue.Enabled = true;
            counterDescriptors.Add(counterDescriptor);

            //CVAD Max Data Collection Retry Count of the Last Hour
            counterDescriptor = new CounterDescriptor("CVADDataCollectionRetryCountLastHour")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            // The last-hour variant doubles both limits of the overall retry count: 10 and 20
            // instead of 5 and 10.
            csd.MidValue.Threshold = 10;
            csd.MidValue.LoadValue = 1;
            csd.MidValue.Enabled = true;
            csd.HighValue.Threshold = 20;
            csd.HighValue.LoadValue = 2;
            csd.HighValue.Enabled = true;
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Applications Total Time
            counterDescriptor = new CounterDescriptor("CVADDataCollectionApplicationsTime")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0, NumberFormat = "#0.000 sec" }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Applications Total Requests
            counterDescriptor = new CounterDescriptor("CVADDataCollectionApplicationsRequests")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Application instances Total Time
            counterDescriptor = new CounterDescriptor("CVADDataCollectionApplicationInstancesTime")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0, NumberFormat = "#0.000 sec" }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection application instances Total Requests
            counterDescriptor = new CounterDescriptor("CVADDataCollectionApplicationInstancesRequests")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Catalogs Total Time
            counterDescriptor = new CounterDescriptor("CVADDataCollectionCatalogsTime")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0, NumberFormat = "#0.000 sec" }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Catalogs Total Requests
            counterDescriptor = new CounterDescriptor("CVADDataCollectionCatalogsRequests")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Cloud Connectors Total Time
            counterDescriptor = new CounterDescriptor("CVADDataCollectionCloudConnectorsTime")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0, NumberFormat = "#0.000 sec" }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Cloud Connectors Total Requests
            counterDescriptor = new CounterDescriptor("CVADDataCollectionCloudConnectorsRequests")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Desktop Groups Total Time
            counterDescriptor = new CounterDescriptor("CVADDataCollectionDeliveryGroupsTime")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0, NumberFormat = "#0.000 sec" }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Desktop Groups Total Requests
            counterDescriptor = new CounterDescriptor("CVADDataCollectionDeliveryGroupsRequests")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Machines Total Time
            counterDescriptor = new CounterDescriptor("CVADDataCollectionMachinesTime")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0, NumberFormat = "#0.000 sec" }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Machines Total Requests
            counterDescriptor = new CounterDescriptor("CVADDataCollectionMachinesRequests")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Resource Locations Total Time
            counterDescriptor = new CounterDescriptor("CVADDataCollectionResourceLocationsTime")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0, NumberFormat = "#0.000 sec" }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Resource Locations Total Requests
            counterDescriptor = new CounterDescriptor("CVADDataCollectionResourceLocationsRequests")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Sessions Total Time
            counterDescriptor = new CounterDescriptor("CVADDataCollectionSessionsTime")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0, NumberFormat = "#0.000 sec" }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Sessions Total Requests
            counterDescriptor = new CounterDescriptor("CVADDataCollectionSessionsRequests")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Connection Failure Logs Total Time
            counterDescriptor = new CounterDescriptor("CVADDataCollectionConnectionFailureLogsTime")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0, NumberFormat = "#0.000 sec" }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Connection Failure Logs Total Requests
            counterDescriptor = new CounterDescriptor("CVADDataCollectionConnectionFailureLogsRequests")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Connections Total Time
            counterDescriptor = new CounterDescriptor("CVADDataCollectionConnectionsTime")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0, NumberFormat = "#0.000 sec" }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Connections Total Requests
            counterDescriptor = new CounterDescriptor("CVADDataCollectionConnectionsRequests")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Machines Total Throttling Errors
            counterDescriptor = new CounterDescriptor("CVADDataCollectionMachinesThrottlingErrors")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Sessions Total Throttling Errors
            counterDescriptor = new CounterDescriptor("CVADDataCollectionSessionsThrottlingErrors")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Applications Total Throttling Errors
            counterDescriptor = new CounterDescriptor("CVADDataCollectionApplicationsThrottlingErrors")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CVAD Data Collection Application Instances Total Throttling Errors
            counterDescriptor = new CounterDescriptor("CVADDataCollectionApplicationInstancesThrottlingErrors")
            {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0 }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            // The boolean is true for every Time counter and false for every Requests counter.
            // Follow the same pairing when adding entries.
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionFullReloadTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionIncrementalReloadTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionApplicationsFullRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionApplicationsIncrementalRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionApplicationsFullTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionApplicationsIncrementalTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionApplicationInstancesFullRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionApplicationInstancesIncrementalRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionApplicationInstancesFullTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionApplicationInstancesIncrementalTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionCatalogsFullRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionCatalogsFullTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionCloudConnectorsFullRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionCloudConnectorsFullTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionDeliveryGroupsFullRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionDeliveryGroupsFullTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionMachinesFullRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionMachinesIncrementalRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionMachinesFullTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionMachinesIncrementalTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionResourceLocationsFullRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionResourceLocationsFullTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionSessionsFullRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionSessionsIncrementalRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionSessionsFullTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionSessionsIncrementalTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionConnectionFailureLogsFullRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionConnectionFailureLogsIncrementalRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionConnectionFailureLogsFullTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionConnectionFailureLogsIncrementalTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionConnectionsFullRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionConnectionsIncrementalRequests", false);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionConnectionsFullTime", true);
            AddLatencyCounter(counterDescriptors, "CVADDataCollectionConnectionsIncrementalTime", true);

            //Connector Count
            counterDescriptor = new CounterDescriptor("ConnectorCount");
            counterDescriptor.PaintStyle.DisplayType = eCounterDisplayType.Numeric;
            counterDescriptor.PaintStyle.DisplayBy = CounterProperties.Desktops_Number;
            counterDescriptor.PaintStyle.MaxScale = 0;
            counterDescriptor.PaintStyle.MinScale = 0;
            counterDescriptor.StressDescriptorEx.Default.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //CCs in Healthy Cloud State
            counterDescriptor = new CounterDescriptor("ConnectedCloudConnectors") { 
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 100, MinScale = 1, NumberFormat = "#0\\%" } 
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            // This follows the 99 mid threshold used by the percent blocks, but the high threshold
            // is 50 instead of 33, and MinScale is 1.
            csd.MidValue.Threshold = 99;
            csd.MidValue.LoadValue = 1;
            csd.MidValue.TimeUnits = TimeUnits.Default;
            csd.MidValue.Enabled = true;
            csd.HighValue.Threshold = 50;
            csd.HighValue.LoadValue = 2;
            csd.HighValue.TimeUnits = TimeUnits.Default;
            csd.HighValue.Enabled = true;
            counterDescriptors.Add(counterDescriptor);

            //HzDCTotalTime
            counterDescriptor = new CounterDescriptor("HzDCTotalTime") {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 0 - 17, MinScale = 0, }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //HzDCTimeSinceNonCached
            counterDescriptor = new CounterDescriptor("HzDCTimeSinceNonCached") { 
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 0 - 17, MinScale = 0, }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            csd.DisableThresholds();
            counterDescriptors.Add(counterDescriptor);

            //HzDCIsLastCycleFromCache
            counterDescriptor = new CounterDescriptor("HzDCIsLastCycleFromCache") {
                PaintStyle = { DisplayType = eCounterDisplayType.Numeric, DisplayBy = CounterProperties.Desktops_Number, MaxScale = 1, MinScale = 0, FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter }
            };
            csd = counterDescriptor.StressDescriptorEx.Default;
            csd.SeverityBy = CounterProperties.Desktops_Number;
            // This pair uses load values 0 and 1, not the 1 and 2 used everywhere else in this
            // method. The high threshold of 1 matches the top of the 0 to 1 scale.
            ApplyThreshold(csd.MidValue, false, 0, 0);
            ApplyThreshold(csd.HighValue, true, 1, 1);
            counterDescriptors.Add(counterDescriptor);

            return counterDescriptors;
        }
    }
}
