/*
 * Builds the counter column descriptors for two views and returns each set as a new
 * CounterDescriptorCollection. Each descriptor gets a paint style (display type, scale bounds, and
 * a number format or formatter name) and a default stress descriptor whose SeverityBy and high and
 * mid levels set how severity is judged. CreateAzDiskCounterDescriptors and
 * CreateCounterDescriptorCollection fill a fresh local collection on every call, and no state is
 * kept between calls. Many plain columns go through AddScaledCounter. The rest are built inline,
 * or through CounterDescriptorColAdd004 for currency columns. Levels are set either by assigning
 * Threshold and LoadValue directly or through ApplyThreshold.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Adds a 0 to 1 bar column to AUD with all thresholds disabled. The stress descriptor is
        /// configured before AUD.Add, so the descriptor is complete when it joins the collection.
        /// </summary>
        private static void CounterDescriptorColAdd001(CounterDescriptorCollection AUD, string desc_name, bool is_time)
        {
            CounterDescriptor col_desc = new CounterDescriptor(desc_name);
            col_desc.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            col_desc.PaintStyle.DisplayBy = CounterProperties.Value;
            col_desc.PaintStyle.MaxScale = 1;
            col_desc.PaintStyle.MinScale = 0;
            // The time format is applied only when is_time is true. Otherwise NumberFormat is left
            // as the CounterDescriptor constructor set it.
            if (is_time)
            {
                // A value of 1.5 displays as "1.500 sec", and 0.0004 displays as "0.000 sec",
                // because the format keeps exactly three decimals.
                col_desc.PaintStyle.NumberFormat = "#0.000 sec";
            }
            CounterStressDescriptor StressD = col_desc.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            // The severity source is still set to Value before DisableThresholds, so only the
            // threshold levels are switched off.
            StressD.DisableThresholds();
            AUD.Add(col_desc);
        }

        /// <summary>
        /// Adds a 0 to 100 percent column in the caller's display style. It returns the default
        /// stress descriptor with SeverityBy set to Value, and leaves its high and mid levels
        /// untouched for the caller to set.
        /// </summary>
        private static CounterStressDescriptor CounterDescriptorColAdd002(CounterDescriptorCollection AUD, string desc_name, eCounterDisplayType display_style)
        {
            CounterDescriptor descriptor_col = new CounterDescriptor(desc_name);
            descriptor_col.PaintStyle.DisplayType = display_style;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 100;
            descriptor_col.PaintStyle.MinScale = 0;
            // The backslash makes % a literal character, so .NET does not multiply by 100: a value
            // of 42 shows as "42%", not "4200%".
            descriptor_col.PaintStyle.NumberFormat = "#0\\%";
            AUD.Add(descriptor_col);
            // The descriptor is added before its stress descriptor is fetched and configured,
            // which is the reverse of the order in CounterDescriptorColAdd001.
            CounterStressDescriptor stressDescriptor = descriptor_col.StressDescriptorEx.Default;
            stressDescriptor.SeverityBy = CounterProperties.Value;
            return stressDescriptor;
        }

        /// <summary>
        /// Adds a column whose scale depends on display_style, clears both stress levels with
        /// ApplyThreshold(false, 0, 0), and returns the stress descriptor. When display_style is
        /// omitted, the else branch applies.
        /// </summary>
        private static CounterStressDescriptor CounterDescriptorColAdd003(CounterDescriptorCollection AUD, string desc_name, eCounterDisplayType display_style = eCounterDisplayType.Bar)
        {
            CounterDescriptor descriptor_col = new CounterDescriptor(desc_name);
            descriptor_col.PaintStyle.DisplayType = display_style;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            // NUMBER_DRIVEN_SEVERITY_COLOR gets MinScale 10 and MaxScale -17, the same pair the
            // session-count columns in CreateCounterDescriptorCollection set inline.
            if (display_style == eCounterDisplayType.NUMBER_DRIVEN_SEVERITY_COLOR)
            {
                descriptor_col.PaintStyle.MinScale = 10;
                descriptor_col.PaintStyle.MaxScale = -17;
            }
            else
            {
                // Every other style, Bar included, gets a 0 to 1 scale with IgnoreMaxInHistory
                // turned on.
                descriptor_col.PaintStyle.MinScale = 0;
                descriptor_col.PaintStyle.MaxScale = 1;
                descriptor_col.PaintStyle.IgnoreMaxInHistory = true;
            }
            AUD.Add(descriptor_col);

            CounterStressDescriptor _Stress = descriptor_col.StressDescriptorEx.Default;
            _Stress.SeverityBy = CounterProperties.Value;
            // Both levels get the same false, 0, 0 arguments, so neither the high level nor the
            // mid level differs from the other.
            ApplyThreshold(_Stress.HighValue, false, 0uL, 0);
            ApplyThreshold(_Stress.MidValue, false, 0uL, 0);
            return _Stress;
        }

        /// <summary>
        /// Adds a currency column that relies on the currency formatter instead of a NumberFormat
        /// or scale bounds. It clears both stress levels the same way as CounterDescriptorColAdd003
        /// and returns the stress descriptor.
        /// </summary>
        private static CounterStressDescriptor CounterDescriptorColAdd004(CounterDescriptorCollection AUD, string desc_name)
        {
            CounterDescriptor descriptor_col = new CounterDescriptor(desc_name);
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.CURRENCY;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.FormatterName = CounterFormmaterName.CurrencyCounterFormatter;
            AUD.Add(descriptor_col);

            // The stress descriptor is taken from descriptor_col after AUD.Add, so this reaches
            // the instance held in the collection only if CounterDescriptor is a reference type.
            CounterStressDescriptor _Stress = descriptor_col.StressDescriptorEx.Default;
            _Stress.SeverityBy = CounterProperties.Value;
            ApplyThreshold(_Stress.HighValue, false, 0uL, 0);
            ApplyThreshold(_Stress.MidValue, false, 0uL, 0);
            return _Stress;
        }

        /// <summary>
        /// Returns a new collection with one cost column and three labeled state columns. Each
        /// state column uses a 0 to 1 bar and CleanLabeledCounterFormatter.
        /// </summary>
        private CounterDescriptorCollection CreateAzDiskCounterDescriptors()
        {
            CounterDescriptorCollection descriptorCollection = new CounterDescriptorCollection();

            // Both null arguments are passed, the same form used for the cost columns in
            // CreateCounterDescriptorCollection.
            AddScaledCounter(descriptorCollection, "AzureTotalDiskCost", null, null);

            CounterDescriptor descriptor_col = new CounterDescriptor("AzureDiskState");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 1;
            descriptor_col.PaintStyle.MinScale = 0;
            // IgnoreMaxInHistory keeps the bar on its fixed 0 to 1 scale here, and
            // AzureProvisioningState below sets it the same way.
            descriptor_col.PaintStyle.IgnoreMaxInHistory = true;
            descriptor_col.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            CounterStressDescriptor Stress = descriptor_col.StressDescriptorEx.Default;
            Stress.SeverityBy = CounterProperties.Value;
            // The high level sits at state value 3 and the mid level at 2, each with LoadValue 0.
            // AzureProvisioningState repeats these numbers, and AzureProvState in
            // CreateCounterDescriptorCollection repeats them too.
            Stress.HighValue.Threshold = 3uL;
            Stress.HighValue.LoadValue = 0;
            Stress.MidValue.Threshold = 2uL;
            Stress.MidValue.LoadValue = 0;
            descriptorCollection.Add(descriptor_col);

            // descriptor_col and Stress are reassigned for each new column, so every column must
            // be added before the variables are reused.
            descriptor_col = new CounterDescriptor("AzureEncryptionState");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 1;
            descriptor_col.PaintStyle.MinScale = 0;
            // Unlike the disk and provisioning state columns, this one does not set
            // IgnoreMaxInHistory.
            descriptor_col.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            Stress = descriptor_col.StressDescriptorEx.Default;
            Stress.SeverityBy = CounterProperties.Value;
            // Unlike the other state columns, encryption state sets its levels through ApplyThreshold instead
            // of assigning Threshold and LoadValue directly.
            ApplyThreshold(Stress.HighValue, false, 1uL, 1);
            ApplyThreshold(Stress.MidValue, false, 0uL, 1);
            descriptorCollection.Add(descriptor_col);

            // This column has the same paint and stress settings as AzureDiskState.
            descriptor_col = new CounterDescriptor("AzureProvisioningState");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 1;
            descriptor_col.PaintStyle.MinScale = 0;
            descriptor_col.PaintStyle.IgnoreMaxInHistory = true;
            descriptor_col.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            Stress = descriptor_col.StressDescriptorEx.Default;
            Stress.SeverityBy = CounterProperties.Value;
            Stress.HighValue.Threshold = 3uL;
            Stress.HighValue.LoadValue = 0;
            Stress.MidValue.Threshold = 2uL;
            Stress.MidValue.LoadValue = 0;
            descriptorCollection.Add(descriptor_col);

            return descriptorCollection;
        }

        /// <summary>
        /// Returns a new collection for the main view. It starts with the plain scaled cost and
        /// count columns, then the inline state, percentage, duration and budget columns, and ends
        /// with the currency and session-stress columns. Every entry is appended in call order.
        /// </summary>
        private CounterDescriptorCollection CreateCounterDescriptorCollection()
        {
            CounterDescriptorCollection descriptorCollection = new CounterDescriptorCollection();

            // Every call from here through AZForecastCost passes null for both extra arguments.
            // Some names appear more than once in this list, for example AzureTotalSnapshotCost
            // and AzureTotalRequests.
            AddScaledCounter(descriptorCollection, "AzureMachines", null, null);
            AddScaledCounter(descriptorCollection, "AzureRunningMachines", null, null);
            AddScaledCounter(descriptorCollection, "AzureStoppedMachines", null, null);
            AddScaledCounter(descriptorCollection, "AzureTotalComputeCost", null, null);
            AddScaledCounter(descriptorCollection, "AvdMachineCost", null, null);
            AddScaledCounter(descriptorCollection, "AvdTotalDiskCost", null, null);
            AddScaledCounter(descriptorCollection, "AvdOsDiskCost", null, null);
            AddScaledCounter(descriptorCollection, "AvdDataDiskCost", null, null);
            AddScaledCounter(descriptorCollection, "AzureTotalNetworkCost", null, null);
            AddScaledCounter(descriptorCollection, "AzureTotalSnapshotCost", null, null);
            AddScaledCounter(descriptorCollection, "AzureTotalMachineCost", null, null);
            AddScaledCounter(descriptorCollection, "AzureTotalScaleSetCost", null, null);
            AddScaledCounter(descriptorCollection, "AzureTotalDiskCost", null, null);
            AddScaledCounter(descriptorCollection, "AzureTotalSnapshotCost", null, null);
            AddScaledCounter(descriptorCollection, "AzureTotalStorageAccountCost", null, null);
            AddScaledCounter(descriptorCollection, "AzureDisks", null, null);
            AddScaledCounter(descriptorCollection, "AzureTotalCost", null, null);
            AddScaledCounter(descriptorCollection, "AzTotalAnnualCost", null, null);
            AddScaledCounter(descriptorCollection, "AzureResourceGroups", null, null);
            AddScaledCounter(descriptorCollection, "AzureSubscriptions", null, null);
            AddScaledCounter(descriptorCollection, "AzureTotalRequests", null, null);
            AddScaledCounter(descriptorCollection, "AzureApiFailRequest", null, null);
            AddScaledCounter(descriptorCollection, "AzureApiCollectionTime", null, null);
            AddScaledCounter(descriptorCollection, "AzureFailedCollectionTime", null, null);
            AddScaledCounter(descriptorCollection, "AZInterContinentalBandwidthCost", null, null);
            AddScaledCounter(descriptorCollection, "AZInterRegionBandwidthCost", null, null);
            AddScaledCounter(descriptorCollection, "AZGlobalNetworkRoutingBandwidthIngressCost", null, null);
            AddScaledCounter(descriptorCollection, "AZGlobalNetworkRoutingBandwidthEgressCost", null, null);
            AddScaledCounter(descriptorCollection, "AZTotalBandwidthCost", null, null);
            AddScaledCounter(descriptorCollection, "AzureTotalRequests", null, null);
            AddScaledCounter(descriptorCollection, "AzureApiFailRequest", null, null);
            AddScaledCounter(descriptorCollection, "AzureApiCollectionTime", null, null);
            AddScaledCounter(descriptorCollection, "AzureFailedCollectionTime", null, null);
            AddScaledCounter(descriptorCollection, "AzureTotalRequests", null, null);
            AddScaledCounter(descriptorCollection, "AzureApiFailRequest", null, null);
            AddScaledCounter(descriptorCollection, "AzureApiCollectionTime", null, null);
            AddScaledCounter(descriptorCollection, "AzureFailedCollectionTime", null, null);
            AddScaledCounter(descriptorCollection, "AZComputeCostLastMonth", null, null);
            AddScaledCounter(descriptorCollection, "AZNetworkCostLastMonth", null, null);
            AddScaledCounter(descriptorCollection, "AZSnapshotCostLastMonth", null, null);
            AddScaledCounter(descriptorCollection, "AZMachineCostLastMonth", null, null);
            AddScaledCounter(descriptorCollection, "AZScaleSetCostLastMonth", null, null);
            AddScaledCounter(descriptorCollection, "AZDiskCostLastMonth", null, null);
            AddScaledCounter(descriptorCollection, "AZStorageAccountsCostLastMonth", null, null);
            AddScaledCounter(descriptorCollection, "AZCostLastMonth", null, null);
            AddScaledCounter(descriptorCollection, "AZLastMonthStoppedMachinesCost", null, null);
            AddScaledCounter(descriptorCollection, "AZForecastCost", null, null);

            // These count columns pass explicit 0 and 1 arguments to AddScaledCounter, while the cost columns
            // above pass null for both.
            AddScaledCounter(descriptorCollection, "AvdWorkspaceCount", 0u, 1u);
            AddScaledCounter(descriptorCollection, "AvdApplicationGroupCount", 0u, 1u);
            AddScaledCounter(descriptorCollection, "AvdRemoteAppCount", 0u, 1u);
            AddScaledCounter(descriptorCollection, "AvdHostPoolCount", 0u, 1u);
            AddScaledCounter(descriptorCollection, "AvdMachines", 0u, 1u);

            // The two session-count columns are configured identically: number-driven severity
            // colour, the MinScale 10 and MaxScale -17 pair, and both levels cleared with false,
            // 0, 0.
            CounterDescriptor descriptor_col = new CounterDescriptor("AvdUserSessionCount");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.NUMBER_DRIVEN_SEVERITY_COLOR;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            // MaxScale is assigned before MinScale here, the reverse of
            // CounterDescriptorColAdd003, but both end with the same two values.
            descriptor_col.PaintStyle.MaxScale = -17;
            descriptor_col.PaintStyle.MinScale = 10;
            descriptor_col.PaintStyle.NumberFormat = "";
            CounterStressDescriptor StressD = descriptor_col.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            ApplyThreshold(StressD.HighValue, false, 0uL, 0);
            ApplyThreshold(StressD.MidValue, false, 0uL, 0);
            descriptorCollection.Add(descriptor_col);

            // StressD is reassigned to this descriptor's default stress descriptor, so the calls
            // below do not touch AvdUserSessionCount.
            descriptor_col = new CounterDescriptor("AvdActiveSessionCount");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.NUMBER_DRIVEN_SEVERITY_COLOR;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = -17;
            descriptor_col.PaintStyle.MinScale = 10;
            descriptor_col.PaintStyle.NumberFormat = "";
            StressD = descriptor_col.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            ApplyThreshold(StressD.HighValue, false, 0uL, 0);
            ApplyThreshold(StressD.MidValue, false, 0uL, 0);
            descriptorCollection.Add(descriptor_col);

            // This percentage column uses the same number-driven display and scale as the session
            // counts, but it gets real levels instead of cleared ones.
            descriptor_col = new CounterDescriptor("AvdAvailableMachinePercentage");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.NUMBER_DRIVEN_SEVERITY_COLOR;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = -17;
            descriptor_col.PaintStyle.MinScale = 10;
            descriptor_col.PaintStyle.NumberFormat = "#0\\%";
            CounterStressDescriptor _Stress = descriptor_col.StressDescriptorEx.Default;
            _Stress.SeverityBy = CounterProperties.Value;
            // This is the only column in the file that applies the mid level before the high one.
            // Its mid level is 99 and its high level is 33, so the high threshold is the smaller
            // number, unlike the rate-limit column.
            ApplyThreshold(_Stress.MidValue, true, 99uL, 1);
            ApplyThreshold(_Stress.HighValue, true, 33uL, 2);
            descriptorCollection.Add(descriptor_col);

            // A byte-formatted bar with MinScale 50 and MaxScale -15, a scale pair used by no
            // other column in the file.
            descriptor_col = new CounterDescriptor("AzureTotalDiskCapacity");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = -15;
            descriptor_col.PaintStyle.MinScale = 50;
            descriptor_col.PaintStyle.NumberFormat = "Bytes";
            // EditTresholdFactor is set only on this column in the file.
            descriptor_col.EditTresholdFactor = MemorySize.MEGA;
            _Stress = descriptor_col.StressDescriptorEx.Default;
            // This is the only column here whose severity is driven by Capacity instead of Value.
            // All of its thresholds are then disabled.
            _Stress.SeverityBy = CounterProperties.Capacity;
            _Stress.DisableThresholds();
            descriptorCollection.Add(descriptor_col);

            // A labeled 0 to 1 state column. Its levels sit one step lower than the provisioning
            // columns: high at 2 and mid at 1.
            descriptor_col = new CounterDescriptor("AzStatus");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 1;
            descriptor_col.PaintStyle.MinScale = 0;
            descriptor_col.PaintStyle.IgnoreMaxInHistory = true;
            descriptor_col.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            _Stress = descriptor_col.StressDescriptorEx.Default;
            _Stress.SeverityBy = CounterProperties.Value;
            // For contrast with AzureProvState, where the high level is 3 and the mid level is 2,
            // each with LoadValue 0.
            _Stress.HighValue.Threshold = 2uL;
            _Stress.HighValue.LoadValue = 0;
            _Stress.MidValue.Threshold = 1uL;
            _Stress.MidValue.LoadValue = 0;
            descriptorCollection.Add(descriptor_col);

            // AzureProvState repeats the exact settings of AzureProvisioningState in
            // CreateAzDiskCounterDescriptors.
            descriptor_col = new CounterDescriptor("AzureProvState");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 1;
            descriptor_col.PaintStyle.MinScale = 0;
            descriptor_col.PaintStyle.IgnoreMaxInHistory = true;
            descriptor_col.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            _Stress = descriptor_col.StressDescriptorEx.Default;
            _Stress.SeverityBy = CounterProperties.Value;
            _Stress.HighValue.Threshold = 3uL;
            _Stress.HighValue.LoadValue = 0;
            _Stress.MidValue.Threshold = 2uL;
            _Stress.MidValue.LoadValue = 0;
            descriptorCollection.Add(descriptor_col);

            // A 0 to 100 percent bar whose high level is 95 and mid level is 90, passed with the
            // flag true and load values 2 and 1.
            descriptor_col = new CounterDescriptor("AzRateLimitUsagePercentage");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 100;
            descriptor_col.PaintStyle.MinScale = 0;
            descriptor_col.PaintStyle.IgnoreMaxInHistory = true;
            // With this literal % format, a value of 93 displays as "93%" and falls between the
            // mid level (90) and the high level (95).
            descriptor_col.PaintStyle.NumberFormat = "#0\\%";
            StressD = descriptor_col.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            ApplyThreshold(StressD.HighValue, true, 95uL, 2);
            ApplyThreshold(StressD.MidValue, true, 90uL, 1);
            descriptorCollection.Add(descriptor_col);

            // A 0 to 100 bar with an empty NumberFormat. The high level is 20 and the mid level is
            // 10.
            descriptor_col = new CounterDescriptor("AzRetriesPastHour");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 100;
            descriptor_col.PaintStyle.MinScale = 0;
            descriptor_col.PaintStyle.IgnoreMaxInHistory = true;
            descriptor_col.PaintStyle.NumberFormat = "";
            StressD = descriptor_col.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            // The high level is applied before the mid level, as in most columns here. The load
            // value 2 goes with high and 1 goes with mid.
            ApplyThreshold(StressD.HighValue, true, 20uL, 2);
            ApplyThreshold(StressD.MidValue, true, 10uL, 1);
            descriptorCollection.Add(descriptor_col);

            // A duration bar with MinScale 60 and MaxScale -17.
            descriptor_col = new CounterDescriptor("AvdAverageLogonDuration");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = -17;
            descriptor_col.PaintStyle.MinScale = 60;
            // Displays whole seconds: 45.2 shows as "45 sec". With the levels below, 45 lies
            // between the mid level (30) and the high level (60).
            descriptor_col.PaintStyle.NumberFormat = "#0 sec";
            StressD = descriptor_col.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            ApplyThreshold(StressD.HighValue, true, 60uL, 2);
            ApplyThreshold(StressD.MidValue, true, 30uL, 1);
            descriptorCollection.Add(descriptor_col);

            // A percent bar with levels at roughly thirds of 100: high at 66 and mid at 33.
            descriptor_col = new CounterDescriptor("AzureAipVariancePercentage");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 100;
            descriptor_col.PaintStyle.MinScale = 0;
            descriptor_col.PaintStyle.IgnoreMaxInHistory = true;
            descriptor_col.PaintStyle.NumberFormat = "#0\\%";
            StressD = descriptor_col.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            ApplyThreshold(StressD.HighValue, true, 66uL, 2);
            ApplyThreshold(StressD.MidValue, true, 33uL, 1);
            descriptorCollection.Add(descriptor_col);

            // These four names were also passed to AddScaledCounter at the top of this method.
            // Here each name goes through CounterDescriptorColAdd004 and gets a currency-formatted
            // descriptor.
            CounterDescriptorColAdd004(descriptorCollection, "AvdMachineCost");
            CounterDescriptorColAdd004(descriptorCollection, "AvdTotalDiskCost");
            CounterDescriptorColAdd004(descriptorCollection, "AvdOsDiskCost");
            CounterDescriptorColAdd004(descriptorCollection, "AvdDataDiskCost");

            // The four session-stress columns share one setup: MinScale and MaxScale are both 100,
            // and the format is a literal percent. Both levels are applied with false and 0, with
            // load values 2 and 1.
            descriptor_col = new CounterDescriptor("AvdLowStressedSessions");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 100;
            descriptor_col.PaintStyle.MinScale = 100;
            descriptor_col.PaintStyle.NumberFormat = "#0\\%";
            // Unlike the other inline columns in this method, SeverityBy is not assigned here. It
            // stays at whatever StressDescriptorEx.Default holds.
            StressD = descriptor_col.StressDescriptorEx.Default;
            ApplyThreshold(StressD.HighValue, false, 0uL, 2);
            ApplyThreshold(StressD.MidValue, false, 0uL, 1);
            descriptorCollection.Add(descriptor_col);

            // This column has the same settings as AvdLowStressedSessions. Only the name differs.
            descriptor_col = new CounterDescriptor("AvdMedStressedSessions");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 100;
            descriptor_col.PaintStyle.MinScale = 100;
            descriptor_col.PaintStyle.NumberFormat = "#0\\%";
            StressD = descriptor_col.StressDescriptorEx.Default;
            ApplyThreshold(StressD.HighValue, false, 0uL, 2);
            ApplyThreshold(StressD.MidValue, false, 0uL, 1);
            descriptorCollection.Add(descriptor_col);

            // This column also has the same settings as AvdLowStressedSessions.
            descriptor_col = new CounterDescriptor("AvdHighStressedSessions");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 100;
            descriptor_col.PaintStyle.MinScale = 100;
            descriptor_col.PaintStyle.NumberFormat = "#0\\%";
            StressD = descriptor_col.StressDescriptorEx.Default;
            ApplyThreshold(StressD.HighValue, false, 0uL, 2);
            ApplyThreshold(StressD.MidValue, false, 0uL, 1);
            descriptorCollection.Add(descriptor_col);

            // This is the last of the four identical session-stress columns.
            descriptor_col = new CounterDescriptor("AvdCriticalStressedSessions");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 100;
            descriptor_col.PaintStyle.MinScale = 100;
            descriptor_col.PaintStyle.NumberFormat = "#0\\%";
            StressD = descriptor_col.StressDescriptorEx.Default;
            ApplyThreshold(StressD.HighValue, false, 0uL, 2);
            ApplyThreshold(StressD.MidValue, false, 0uL, 1);
            descriptorCollection.Add(descriptor_col);

            // A labeled 0 to 1 state column that sets no high level. Only the mid level gets the
            // flag true, the threshold 2 and the load value 0.
            descriptor_col = new CounterDescriptor("AzBudgetState");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 1;
            descriptor_col.PaintStyle.MinScale = 0;
            descriptor_col.PaintStyle.IgnoreMaxInHistory = true;
            descriptor_col.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;
            StressD = descriptor_col.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            // This is the only column where the high and mid calls pass different flags: false
            // here and true for mid.
            ApplyThreshold(StressD.HighValue, false, 0uL, 0);
            ApplyThreshold(StressD.MidValue, true, 2uL, 0);
            descriptorCollection.Add(descriptor_col);

            // A plain count bar with MaxScale -17 and MinScale 0. Both levels are cleared with
            // false, 0, 0.
            descriptor_col = new CounterDescriptor("AzBudgetCount");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = -17;
            descriptor_col.PaintStyle.MinScale = 0;
            descriptor_col.PaintStyle.NumberFormat = "";
            StressD = descriptor_col.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            ApplyThreshold(StressD.HighValue, false, 0uL, 0);
            ApplyThreshold(StressD.MidValue, false, 0uL, 0);
            descriptorCollection.Add(descriptor_col);

            // The high level (5) is below the mid level (10), the reverse of the rate-limit and
            // retry columns.
            descriptor_col = new CounterDescriptor("AzBudgetPercentRemaining");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 100;
            descriptor_col.PaintStyle.MinScale = 0;
            descriptor_col.PaintStyle.IgnoreMaxInHistory = true;
            descriptor_col.PaintStyle.NumberFormat = "#0\\%";
            StressD = descriptor_col.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            // Applied in high-then-mid order, with load values 2 and 1 as elsewhere.
            ApplyThreshold(StressD.HighValue, true, 5uL, 2);
            ApplyThreshold(StressD.MidValue, true, 10uL, 1);
            descriptorCollection.Add(descriptor_col);

            // Formats whole days: 12 shows as "12 days". The high level is 5 and the mid level is
            // 30, so the high threshold is again the smaller number.
            descriptor_col = new CounterDescriptor("AzBudgetDaysToExpiration");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = -17;
            descriptor_col.PaintStyle.MinScale = 0;
            // With a value of 12, the number lies between the high level (5) and the mid level
            // (30).
            descriptor_col.PaintStyle.NumberFormat = "#0 days";
            StressD = descriptor_col.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            ApplyThreshold(StressD.HighValue, true, 5uL, 2);
            ApplyThreshold(StressD.MidValue, true, 30uL, 1);
            descriptorCollection.Add(descriptor_col);

            // A percent bar like AzBudgetPercentRemaining, but both levels are cleared, so it
            // carries no thresholds.
            descriptor_col = new CounterDescriptor("AzBudgetPercentOfSubscriptions");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 100;
            descriptor_col.PaintStyle.MinScale = 0;
            descriptor_col.PaintStyle.IgnoreMaxInHistory = true;
            descriptor_col.PaintStyle.NumberFormat = "#0\\%";
            StressD = descriptor_col.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            ApplyThreshold(StressD.HighValue, false, 0uL, 0);
            ApplyThreshold(StressD.MidValue, false, 0uL, 0);
            descriptorCollection.Add(descriptor_col);

            // The last column added: a 0 to 100 percent bar with its high level at 95 and its mid
            // level at 85.
            descriptor_col = new CounterDescriptor("CitrixProvisioningLimit");
            descriptor_col.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor_col.PaintStyle.DisplayBy = CounterProperties.Value;
            descriptor_col.PaintStyle.MaxScale = 100;
            descriptor_col.PaintStyle.MinScale = 0;
            descriptor_col.PaintStyle.IgnoreMaxInHistory = true;
            descriptor_col.PaintStyle.NumberFormat = "#0\\%";
            StressD = descriptor_col.StressDescriptorEx.Default;
            StressD.SeverityBy = CounterProperties.Value;
            // Shares the high level of 95 with AzRateLimitUsagePercentage but sets its mid level
            // five points lower, at 85 instead of 90.
            ApplyThreshold(StressD.HighValue, true, 95uL, 2);
            ApplyThreshold(StressD.MidValue, true, 85uL, 1);
            descriptorCollection.Add(descriptor_col);

            // The collection holds the descriptors in the order they were added above, and the
            // caller receives the new instance.
            return descriptorCollection;
        }
    }
}
