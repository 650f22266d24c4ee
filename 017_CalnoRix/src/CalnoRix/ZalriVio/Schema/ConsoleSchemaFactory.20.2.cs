using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using TimeUnits = CalnoRix.ZalriVio.Client.TimeUnits;

namespace CalnoRix.ZalriVio.Schema {
/// <summary>
/// Creates counter schema information for all the known console treeitems.
/// </summary>
public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
{

    /// <summary>
    /// Builds the counters for the connection server and gateway tree item. Each counter is a new
    /// descriptor whose paint style sets how it is drawn, and whose default stress descriptor is
    /// then changed in place before the descriptor is added to the collection.
    /// </summary>
    private CounterDescriptorCollection CreateCitrixHzObjectSchemaCounters()
    {
        var descriptors = new CounterDescriptorCollection();
        CounterDescriptor counterDescriptor = null;
        CounterStressDescriptor counterStressDescriptor = null;

        counterDescriptor = new CounterDescriptor("HzHealthyConnectionServersPercent")
        {
            PaintStyle =
            {
                DisplayType = eCounterDisplayType.LABELED,
                DisplayBy = CounterProperties.CUFolderName,
                MaxScale = 100,
                MinScale = 0,
                NumberFormat = "#0\\%"
            },
        };

        // Default is read from the descriptor just built, so everything set below lands on that
        // counter's own stress settings. Reusing the variable for each counter is only valid
        // because it is reassigned from the new descriptor every time.
        counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
        counterStressDescriptor.SeverityBy = CounterProperties.CUFolderName;
        // Warning is at 95 and critical at 90, so this percentage grows worse as it falls. For
        // example, 93% healthy sits between the two levels, and 88% is past both.
        counterStressDescriptor.MidValue.Threshold = 95;
        // Load value 1 goes with the mid level and 2 with the high level, the same pairing every
        // ApplyThreshold call in this class uses.
        counterStressDescriptor.MidValue.LoadValue = 1;
        counterStressDescriptor.MidValue.TimeUnits = TimeUnits.SECONDS;
        counterStressDescriptor.MidValue.Enabled = true;
        counterStressDescriptor.HighValue.Threshold = 90;
        counterStressDescriptor.HighValue.LoadValue = 2;
        counterStressDescriptor.HighValue.TimeUnits = TimeUnits.SECONDS;
        counterStressDescriptor.HighValue.Enabled = true;

        descriptors.Add(counterDescriptor);

        // Plain counts carry no thresholds. A minimum scale of 1 keeps the axis from collapsing
        // when every reading is zero.
        counterDescriptor = new CounterDescriptor("HzConnectionServers")
        {
            PaintStyle =
            {
                DisplayType = eCounterDisplayType.LABELED,
                DisplayBy = CounterProperties.CUFolderName,
                MinScale = 1,
                NumberFormat = "#,###,0"
            },
        };

        counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
        counterStressDescriptor.SeverityBy = CounterProperties.CUFolderName;
        counterStressDescriptor.DisableThresholds();

        descriptors.Add(counterDescriptor);

        counterDescriptor = new CounterDescriptor("HzHealthyConnectionServers")
        {
            PaintStyle =
            {
                DisplayType = eCounterDisplayType.LABELED,
                DisplayBy = CounterProperties.CUFolderName,
                MinScale = 1,
                NumberFormat = "#,###,0"
            },
        };

        counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
        counterStressDescriptor.SeverityBy = CounterProperties.CUFolderName;
        counterStressDescriptor.DisableThresholds();

        descriptors.Add(counterDescriptor);

        counterDescriptor = new CounterDescriptor("HzTotalConnections")
        {
            PaintStyle =
            {
                DisplayType = eCounterDisplayType.LABELED,
                DisplayBy = CounterProperties.CUFolderName,
                MinScale = 1,
                NumberFormat = "#,###,0"
            },
        };

        counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
        counterStressDescriptor.SeverityBy = CounterProperties.CUFolderName;
        counterStressDescriptor.DisableThresholds();
        descriptors.Add(counterDescriptor);

        counterDescriptor = new CounterDescriptor("HzMaxConnectionCount")
        {
            PaintStyle =
            {
                DisplayType = eCounterDisplayType.LABELED,
                DisplayBy = CounterProperties.CUFolderName,
                MinScale = 1,
                NumberFormat = "#,###,0"
            },
        };

        counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
        counterStressDescriptor.SeverityBy = CounterProperties.CUFolderName;
        counterStressDescriptor.DisableThresholds();

        descriptors.Add(counterDescriptor);

        // The same helper builds both families of session stress counters, so the four Xd and four
        // Hz names all get one identical display and threshold setup.
        descriptors.Add(
            this.CreateSessionStressCounter(counterStressDescriptor, "XdLowStressedSessions"));
        descriptors.Add(
            this.CreateSessionStressCounter(counterStressDescriptor, "XdMedStressedSessions"));
        descriptors.Add(
            this.CreateSessionStressCounter(counterStressDescriptor, "XdHighStressedSessions"));
        descriptors.Add(
            this.CreateSessionStressCounter(counterStressDescriptor, "XdCriticalStressedSessions"));
        
        descriptors.Add(
            this.CreateSessionStressCounter(counterStressDescriptor, "HzLowStressedSessions"));
        descriptors.Add(
            this.CreateSessionStressCounter(counterStressDescriptor, "HzMedStressedSessions"));
        descriptors.Add(
            this.CreateSessionStressCounter(counterStressDescriptor, "HzHighStressedSessions"));
        descriptors.Add(
            this.CreateSessionStressCounter(counterStressDescriptor, "HzCriticalStressedSessions"));

        counterDescriptor = new CounterDescriptor("HzUagCpuLoadAvg")
        {
            PaintStyle =
            {
                DisplayType = eCounterDisplayType.LABELED,
                DisplayBy = CounterProperties.CUFolderName,
                MaxScale = 100,
                MinScale = 0,
                NumberFormat = "#0\\%"
            }
        };
        counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
        counterStressDescriptor.SeverityBy = CounterProperties.CUFolderName;
        // Both levels are enabled here and rise with the value: 80% or more is the warning range
        // and 95% or more is critical. The gateway CPU, disk, session capacity and memory averages
        // all share this pair.
        ApplyThreshold(counterStressDescriptor.HighValue, true, 95, 2);
        ApplyThreshold(counterStressDescriptor.MidValue, true, 80, 1);
        descriptors.Add(counterDescriptor);

        counterDescriptor = new CounterDescriptor("HzUagUsedDiskSpaceAvg")
        {
            PaintStyle =
            {
                DisplayType = eCounterDisplayType.LABELED,
                DisplayBy = CounterProperties.CUFolderName,
                MaxScale = 100,
                MinScale = 0,
                NumberFormat = "#0\\%"
            }
        };

        counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
        counterStressDescriptor.SeverityBy = CounterProperties.CUFolderName;
        ApplyThreshold(counterStressDescriptor.HighValue, true, 95, 2);
        ApplyThreshold(counterStressDescriptor.MidValue, true, 80, 1);
        descriptors.Add(counterDescriptor);

        counterDescriptor = new CounterDescriptor("HzUagBlastSessionCapacityAvg")
        {
            PaintStyle =
            {
                DisplayType = eCounterDisplayType.LABELED,
                DisplayBy = CounterProperties.CUFolderName,
                MaxScale = 100,
                MinScale = 0,
                NumberFormat = "#0\\%"
            }
        };

        counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
        counterStressDescriptor.SeverityBy = CounterProperties.CUFolderName;
        ApplyThreshold(counterStressDescriptor.HighValue, true, 95, 2);
        ApplyThreshold(counterStressDescriptor.MidValue, true, 80, 1);
        descriptors.Add(counterDescriptor);

        counterDescriptor = new CounterDescriptor("HzUagPCoIPSessionCapacityAvg")
        {
            PaintStyle =
            {
                DisplayType = eCounterDisplayType.LABELED,
                DisplayBy = CounterProperties.CUFolderName,
                MaxScale = 100,
                MinScale = 0,
                NumberFormat = "#0\\%"
            }
        };

        counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
        counterStressDescriptor.SeverityBy = CounterProperties.CUFolderName;
        ApplyThreshold(counterStressDescriptor.HighValue, true, 95, 2);
        ApplyThreshold(counterStressDescriptor.MidValue, true, 80, 1);
        descriptors.Add(counterDescriptor);

        counterDescriptor = new CounterDescriptor("HzUagMemoryUtilizationPercentAvg")
        {
            PaintStyle =
            {
                DisplayType = eCounterDisplayType.LABELED,
                DisplayBy = CounterProperties.CUFolderName,
                MaxScale = 100,
                MinScale = 0,
                NumberFormat = "#0\\%"
            }
        };

        counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
        counterStressDescriptor.SeverityBy = CounterProperties.CUFolderName;
        ApplyThreshold(counterStressDescriptor.HighValue, true, 95, 2);
        ApplyThreshold(counterStressDescriptor.MidValue, true, 80, 1);
        descriptors.Add(counterDescriptor);

        return descriptors;
    }

    /// <summary>
    /// Builds one labeled percentage counter for a session stress bucket. Only the mid and high
    /// entries of the descriptor's own default stress settings are changed, and both are passed
    /// false.
    /// </summary>
    private CounterDescriptor CreateSessionStressCounter(CounterStressDescriptor counterStressDescriptor, string name)
    {
        // Display settings come from the object initializer, while thresholds are set only after
        // construction because they live on the descriptor's stress settings.
        var counterDescriptor = new CounterDescriptor(name) { PaintStyle =
        {
            DisplayType = eCounterDisplayType.LABELED,
            DisplayBy = CounterProperties.CUFolderName,
            MaxScale = 100,
            MinScale = 100,
            NumberFormat = "#0\\%"
        }
        };

        counterStressDescriptor = counterDescriptor.StressDescriptorEx.Default;
        ApplyThreshold(counterStressDescriptor.HighValue, false, 0, 2);
        ApplyThreshold(counterStressDescriptor.MidValue, false, 0, 1);
        return counterDescriptor;
    }


    /// <summary>
    /// Builds the host pool counters: one ratio with thresholds, two plain counts, and an
    /// application status value.
    /// </summary>
    private CounterDescriptorCollection CreateCitrixAvdHostPoolSchemaCounters()
    {
        var descriptors = new CounterDescriptorCollection();
        // AddPercentageCounter returns the stress descriptor of the counter it added, so the two
        // ApplyThreshold calls below configure that same counter.
        var header = AddPercentageCounter(descriptors, "AvdAvailablePublishedRatio", eCounterDisplayType.PERCENT);
        // Critical is at 33 and warning at 99, so the ratio grows worse as it falls. For example,
        // 60% is between the levels.
        ApplyThreshold(header.HighValue, true, 33, 2);
        ApplyThreshold(header.MidValue, true, 99, 1);

        AddCountCounter(descriptors, "AvdPublishedOnCount", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdAvailableOnCount", eCounterDisplayType.LABELED);
       
        // The status is drawn on a 0 to 1 scale through the clean labeled formatter, and
        // IgnoreMaxInHistory is set so history does not stretch that scale.
        var cd = new CounterDescriptor("ApplicationStatus")
        {
            PaintStyle =
            {
                DisplayType = eCounterDisplayType.LABELED,
                DisplayBy = CounterProperties.CUFolderName,
                MaxScale = 1,
                MinScale = 0,
                IgnoreMaxInHistory = true,
                FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter
            }
        };

        descriptors.Add(cd);

        var csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        // Only the high level is enabled, at threshold 2. The mid level is passed false with
        // zeros.
        ApplyThreshold(csd.HighValue, true, 2, 2);
        ApplyThreshold(csd.MidValue, false, 0, 0);

        return descriptors;
    }

    /// <summary>
    /// Adds a labeled counter that never changes severity. minScale and maxScale are optional, and
    /// a null argument leaves the paint style's own value in place.
    /// </summary>
    private void AddNoThresholdCounter(CounterDescriptorCollection descriptors, string name, uint? minScale = null, uint? maxScale = null)
    {
        var cd = new CounterDescriptor(name);
        cd.PaintStyle.DisplayType = eCounterDisplayType.LABELED;
        cd.PaintStyle.DisplayBy = CounterProperties.CUFolderName;
        if (minScale != null)
        {
            // The cast cannot fail because null was ruled out just above.
            cd.PaintStyle.MinScale = (uint) minScale;
        }

        if (maxScale != null)
        {
            cd.PaintStyle.MaxScale = (uint) maxScale;
            // A fixed maximum goes with IgnoreMaxInHistory, the same pairing the state counters in
            // this class use.
            cd.PaintStyle.IgnoreMaxInHistory = true;
        }

        var csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        // Load values are zeroed as well as the levels being passed false, so no severity is
        // attached to either level.
        csd.HighValue.LoadValue = 0;
        csd.MidValue.LoadValue = 0;

        ApplyThreshold(csd.HighValue, false, 0, 0);
        ApplyThreshold(csd.MidValue, false, 0, 0);

        descriptors.Add(cd);
    }

    /// <summary>
    /// Builds the cloud virtual machine counters. A DescriptorContext carries the collection
    /// because AddHealthCheckCounter takes the context by reference.
    /// </summary>
    private CounterDescriptorCollection CreateCitrixAzureVmObjectSchemaCounters()
    {
        var context = new DescriptorContext();
        context.Descriptors = new CounterDescriptorCollection();

        // Cost counters are added without scale bounds, so their paint style keeps its own
        // defaults.
        this.AddNoThresholdCounter(context.Descriptors, "AzureTotalComputeCost");
        this.AddNoThresholdCounter(context.Descriptors, "AzureTotalMachineCost");
        this.AddNoThresholdCounter(context.Descriptors, "AzureTotalDisksCost");
        this.AddNoThresholdCounter(context.Descriptors, "AzureTotalDataDisksCost");
        this.AddNoThresholdCounter(context.Descriptors, "AzureTotalOsDiskCost");
        this.AddNoThresholdCounter(context.Descriptors, "AzureInterContinentalBandwidthCost");
        this.AddNoThresholdCounter(context.Descriptors, "AzureInterRegionBandwidthCost");
        this.AddNoThresholdCounter(context.Descriptors, "AzureGlobalNetworkRoutingBandwidthIngressCost");
        this.AddNoThresholdCounter(context.Descriptors, "AzureGlobalNetworkRoutingBandwidthEgressCost");
        this.AddNoThresholdCounter(context.Descriptors, "AzureTotalBandwidthCost");

        // Provisioning state is a 0 to 1 labeled state. Its thresholds of 2 and 3 are written
        // directly, with load value 0 on both levels.
        var cd = new CounterDescriptor("AzureProvState");
        cd.PaintStyle.DisplayType = eCounterDisplayType.LABELED;
        cd.PaintStyle.DisplayBy = CounterProperties.CUFolderName;
        cd.PaintStyle.MaxScale = 1;
        cd.PaintStyle.MinScale = 0;
        cd.PaintStyle.IgnoreMaxInHistory = true;
        cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

        var csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        csd.HighValue.Threshold = 3;
        csd.HighValue.LoadValue = 0;
        csd.MidValue.Threshold = 2;
        csd.MidValue.LoadValue = 0;
        context.Descriptors.Add(cd);

        cd = new CounterDescriptor("AzureBootDiagnosticState");
        cd.PaintStyle.DisplayType = eCounterDisplayType.LABELED;
        cd.PaintStyle.DisplayBy = CounterProperties.CUFolderName;
        cd.PaintStyle.MaxScale = 1;
        cd.PaintStyle.MinScale = 0;
        cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

        csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        // Boot diagnostics, auto updates and agent provisioning share one setup in which both
        // levels are passed false.
        ApplyThreshold(csd.HighValue, false, 1, 1);
        ApplyThreshold(csd.MidValue, false, 0, 1);
        context.Descriptors.Add(cd);

        cd = new CounterDescriptor("AzurePowerState");
        cd.PaintStyle.DisplayType = eCounterDisplayType.LABELED;
        cd.PaintStyle.DisplayBy = CounterProperties.CUFolderName;
        cd.PaintStyle.MaxScale = 1;
        cd.PaintStyle.MinScale = 0;
        // The power state is the only counter here with a threshold calculation factor. Its levels
        // of 1 and 6 are enabled, and it uses the reversed formatter.
        cd.ValueForThresholdCalculationFactor = 10;
        cd.PaintStyle.IgnoreMaxInHistory = true;
        cd.PaintStyle.FormatterName = CounterFormmaterName.ReveresedCleanLabeledCounterFormatter;

        csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        ApplyThreshold(csd.HighValue, true, 1, 2);
        ApplyThreshold(csd.MidValue, true, 6, 1);
        context.Descriptors.Add(cd);

        cd = new CounterDescriptor("AzureWinAutoUpdates");
        cd.PaintStyle.DisplayType = eCounterDisplayType.LABELED;
        cd.PaintStyle.DisplayBy = CounterProperties.CUFolderName;
        cd.PaintStyle.MaxScale = 1;
        cd.PaintStyle.MinScale = 0;
        cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

        csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        ApplyThreshold(csd.HighValue, false, 1, 1);
        ApplyThreshold(csd.MidValue, false, 0, 1);
        context.Descriptors.Add(cd);

        cd = new CounterDescriptor("AzureAgentProvEnabled");
        cd.PaintStyle.DisplayType = eCounterDisplayType.LABELED;
        cd.PaintStyle.DisplayBy = CounterProperties.CUFolderName;
        cd.PaintStyle.MaxScale = 1;
        cd.PaintStyle.MinScale = 0;
        cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

        csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        ApplyThreshold(csd.HighValue, false, 1, 1);
        ApplyThreshold(csd.MidValue, false, 0, 1);
        context.Descriptors.Add(cd);

        // Health check percentage: warning at 66 and critical at 33 are passed false, so they are
        // set but not enabled.
        cd = new CounterDescriptor("AvdMachineHealthCheckPercentage");
        cd.PaintStyle.DisplayType = eCounterDisplayType.LABELED;
        cd.PaintStyle.DisplayBy = CounterProperties.CUFolderName;
        cd.PaintStyle.MaxScale = 100;
        cd.PaintStyle.MinScale = 1;
        cd.PaintStyle.NumberFormat = "#0\\%";

        csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        ApplyThreshold(csd.MidValue, false, 66, 1);
        ApplyThreshold(csd.HighValue, false, 33, 2);
        context.Descriptors.Add(cd);

        // Each health check result is added through the shared helper, which registers it in the
        // context's collection.
        this.AddHealthCheckCounter("AvdAgentLastUpdateResult", ref context);
        this.AddHealthCheckCounter("AvdDomainJoinedHealthCheckResult", ref context);
        this.AddHealthCheckCounter("AvdSxSStackHealthCheckResult", ref context);
        this.AddHealthCheckCounter("AvdMonitoringAgentHealthCheckResult", ref context);
        this.AddHealthCheckCounter("AvdMetaDataServiceHealthCheckResult", ref context);
        this.AddHealthCheckCounter("AvdAppAttachServiceHealthCheckResult", ref context);
        this.AddHealthCheckCounter("AvdDomainTrustHealthCheckResult", ref context);

        // The helper returns the stress descriptor it created, and the calls after it override
        // that counter's levels. They must stay after the call or the helper's settings would win.
        var sd = this.AddHealthCheckCounter("AvdState", ref context);
        ApplyThreshold(sd.MidValue, true, 2, 1);
        ApplyThreshold(sd.HighValue, true, 3, 2);

        // Drain mode only warns: the mid level is enabled at 2 and the high level is cleared.
        sd = this.AddHealthCheckCounter("AvdDrainMode", ref context);
        ApplyThreshold(sd.MidValue, true, 2, 1);
        ApplyThreshold(sd.HighValue, false, 0, 0);

        // The three session counters are percent displays with an empty number format, and both
        // levels are passed false.
        cd = new CounterDescriptor("AvdUserSessions");
        cd.PaintStyle.DisplayType = eCounterDisplayType.PERCENT;
        cd.PaintStyle.DisplayBy = CounterProperties.CUFolderName;
        cd.PaintStyle.MaxScale = -17;
        cd.PaintStyle.MinScale = 10;
        cd.PaintStyle.NumberFormat = "";

        csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        ApplyThreshold(csd.MidValue, false, 0, 0);
        ApplyThreshold(csd.HighValue, false, 0, 0);
        context.Descriptors.Add(cd);

        cd = new CounterDescriptor("AvdActiveSessions");
        cd.PaintStyle.DisplayType = eCounterDisplayType.PERCENT;
        cd.PaintStyle.DisplayBy = CounterProperties.CUFolderName;
        cd.PaintStyle.MaxScale = -17;
        cd.PaintStyle.MinScale = 10;
        cd.PaintStyle.NumberFormat = "";

        csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        ApplyThreshold(csd.MidValue, false, 0, 0);
        ApplyThreshold(csd.HighValue, false, 0, 0);
        context.Descriptors.Add(cd);

        cd = new CounterDescriptor("AvdDisconnectedSessions");
        cd.PaintStyle.DisplayType = eCounterDisplayType.PERCENT;
        cd.PaintStyle.DisplayBy = CounterProperties.CUFolderName;
        cd.PaintStyle.MaxScale = -17;
        cd.PaintStyle.MinScale = 10;
        cd.PaintStyle.NumberFormat = "";

        csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        ApplyThreshold(csd.MidValue, false, 0, 0);
        ApplyThreshold(csd.HighValue, false, 0, 0);
        context.Descriptors.Add(cd);

        return context.Descriptors;
    }

    /// <summary>
    /// Builds the workspace counters: two with thresholds, and the rest as plain or cost counters.
    /// </summary>
    private CounterDescriptorCollection CreateCitrixAvdWorkspaceSchemaCounters()
    {
        var descriptors = new CounterDescriptorCollection();

        // This is the same falling pattern as the host pool ratio, with warning at 99 and critical
        // at 33.
        var cd = AddPercentageCounter(descriptors, "AvdAvailableMachinePercentage", eCounterDisplayType.PERCENT);
        ApplyThreshold(cd.MidValue, true, 99, 1);
        ApplyThreshold(cd.HighValue, true, 33, 2);

        // The service limit rises toward its ceiling: warning at 90 and critical at 95. For
        // example, a reading of 92 is a warning only.
        cd = AddPercentageCounter(descriptors, "AvdWorkspaceServiceLimit", eCounterDisplayType.LABELED);
        ApplyThreshold(cd.MidValue, true, 90, 1);
        ApplyThreshold(cd.HighValue, true, 95, 2);

        AddCountCounter(descriptors, "AvdActiveSessionCount", eCounterDisplayType.PERCENT);
        AddCountCounter(descriptors, "AvdApplicationGroupCount", eCounterDisplayType.LABELED);

        // Cost counters go through AddCurrencyCounter, whose setup is shared by every tree item that
        // shows costs.
        AddCurrencyCounter(descriptors, "AzureTotalComputeCost");
        AddCurrencyCounter(descriptors, "AvdMachineCost");
        AddCurrencyCounter(descriptors, "AvdTotalDiskCost");
        AddCurrencyCounter(descriptors, "AvdOsDiskCost");
        AddCurrencyCounter(descriptors, "AvdDataDiskCost");
        AddCountCounter(descriptors, "AvdWorkspaceDisconnectedSessions", eCounterDisplayType.PERCENT);
        AddCountCounter(descriptors, "AvdHostPoolCount", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdMachines", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdWorkspaceServerOsMachines", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdWorkspaceDesktopOsMachines", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdRemoteAppCount", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdWorkspaceUnavailableMachines", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdUserSessionCount", eCounterDisplayType.PERCENT);
        AddCountCounter(descriptors, "RemoteAppSessionsCount", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "DesktopSessionsCount", eCounterDisplayType.LABELED);
        return descriptors;
    }

    /// <summary>
    /// Builds the application group counters, where only the service limit percentage carries
    /// thresholds.
    /// </summary>
    private CounterDescriptorCollection CreateCitrixAvdApplicationGroupSchemaCounters()
    {
        var descriptors = new CounterDescriptorCollection();

        var cd = new CounterDescriptor("AvdApplicationGroupServiceLimitPercentage");
        cd.PaintStyle.DisplayType = eCounterDisplayType.LABELED;
        cd.PaintStyle.DisplayBy = CounterProperties.CUFolderName;
        cd.PaintStyle.MaxScale = 100;
        cd.PaintStyle.MinScale = 0;
        cd.PaintStyle.NumberFormat = "#0\\%";

        var csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        // These are the same rising levels as the workspace service limit, 90 for warning and 95
        // for critical.
        ApplyThreshold(csd.MidValue, true, 90, 1);
        ApplyThreshold(csd.HighValue, true, 95, 2);

        descriptors.Add(cd);

        AddCountCounter(descriptors, "AvdMsixApps", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdRemoteApps", eCounterDisplayType.LABELED);

        return descriptors;
    }

    /// <summary>
    /// The packaged app item has a single session state counter, drawn on a 0 to 1 scale with the
    /// clean labeled formatter.
    /// </summary>
    private CounterDescriptorCollection CreateCitrixAvdApplicationMsixAppSchemaCounters()
    {
        var descriptors = new CounterDescriptorCollection();

        var cd = new CounterDescriptor("AvdSessionState");
        cd.PaintStyle.DisplayType = eCounterDisplayType.LABELED;
        cd.PaintStyle.DisplayBy = CounterProperties.CUFolderName;
        cd.PaintStyle.MaxScale = 1;
        cd.PaintStyle.MinScale = 0;
        cd.PaintStyle.IgnoreMaxInHistory = true;
        cd.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

        var csd = cd.StressDescriptorEx.Default;
        csd.SeverityBy = CounterProperties.CUFolderName;
        // Both levels are enabled, with 2 for warning and 3 for critical, the same pair used for
        // the machine state counter.
        ApplyThreshold(csd.MidValue, true, 2, 1);
        ApplyThreshold(csd.HighValue, true, 3, 2);

        descriptors.Add(cd);
        return descriptors;
    }

    /// <summary>
    /// Builds the host pool machine counters. Names such as AvdAvailableMachinePercentage also
    /// appear in other factories, but each factory fills its own collection, so their settings stay
    /// separate.
    /// </summary>
    private CounterDescriptorCollection CreateCitrixAvdHostPoolVirtualMachineSchemaCounters()
    {
        var descriptors = new CounterDescriptorCollection();

        var csd = AddPercentageCounter(descriptors, "AvdAvailableMachinePercentage", eCounterDisplayType.PERCENT);
        ApplyThreshold(csd.MidValue, true, 99, 1);
        ApplyThreshold(csd.HighValue, true, 33, 2);

        // Agent upgrade success falls toward danger like machine availability, with warning at 99
        // and critical at 33.
        csd = AddPercentageCounter(descriptors, "AvdMachinesWithSuccessfulAgentUpgradePercentage", eCounterDisplayType.LABELED);
        ApplyThreshold(csd.MidValue, true, 99, 1);
        ApplyThreshold(csd.HighValue, true, 33, 2);

        csd = AddPercentageCounter(descriptors, "AvdHostPoolServiceLimitPercentage", eCounterDisplayType.LABELED);
        ApplyThreshold(csd.MidValue, true, 90, 1);
        ApplyThreshold(csd.HighValue, true, 95, 2);

        // Used sessions share the rising 90 and 95 levels of the service limit counters.
        csd = AddPercentageCounter(descriptors, "AvdUsedSessionsPercentage", eCounterDisplayType.LABELED);
        ApplyThreshold(csd.MidValue, true, 90, 1);
        ApplyThreshold(csd.HighValue, true, 95, 2);

        // AddCountCounter also returns a stress descriptor, so this counter gets a warning level at 2
        // and has its high level cleared.
        csd = AddCountCounter(descriptors, "AvdHostPoolPublicNetworkAccess", eCounterDisplayType.LABELED);
        ApplyThreshold(csd.MidValue, true, 2, 1);
        ApplyThreshold(csd.HighValue, false, 0, 0);

        AddCountCounter(descriptors, "AvdActiveSessions", eCounterDisplayType.PERCENT);
        AddCountCounter(descriptors, "AvdAvailableMachines", eCounterDisplayType.LABELED);

        AddCurrencyCounter(descriptors, "AzureTotalComputeCost");
        AddCurrencyCounter(descriptors, "AvdMachineCost");
        AddCurrencyCounter(descriptors, "AvdTotalDiskCost");
        AddCurrencyCounter(descriptors, "AvdOsDiskCost");
        AddCurrencyCounter(descriptors, "AvdDataDiskCost");
        AddCountCounter(descriptors, "AvdDisconnectedSessions", eCounterDisplayType.PERCENT);
        AddCountCounter(descriptors, "AvdMachines", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdDesktopMachines", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdServerMachines", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AzureStoppedMachines", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdUnavailableMachines", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdMachinesUpgrading", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdMachinesInUse", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdApplicationGroupCount", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdRemoteAppsCount", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "AvdUserSessions", eCounterDisplayType.PERCENT);
        AddCountCounter(descriptors, "RemoteAppSessionsCount", eCounterDisplayType.LABELED);
        AddCountCounter(descriptors, "DesktopSessionsCount", eCounterDisplayType.LABELED);

        return descriptors;
    }

}
}
