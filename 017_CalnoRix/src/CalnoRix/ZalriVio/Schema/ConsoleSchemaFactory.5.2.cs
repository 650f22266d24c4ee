/*
 * Builds the console's list of counter descriptors, one per named metric, and returns them in the
 * order they are added. Each counter is created by name and given paint settings: display type,
 * the property displayed, scale bounds, a number format and sometimes a formatter. Its Default
 * stress entry then gets a high and a medium condition through ApplyThreshold. Two variables,
 * _counter and _stress, are reused by every block, so each block must assign both before use. The
 * last group goes through a local helper that adds the counter itself and hands back only the
 * stress entry for threshold setup.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Enums;
using ZalriVio.ServiceDiscovery.SchemaCondition.Contracts;
using log4net;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.Configuration.Lib;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.Store;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        #region Counters Descriptor

        /// <summary>
        /// Creates a fresh collection on every call and fills it in a fixed order: inline blocks
        /// first, then the session counters, then more inline blocks, and finally the helper-built
        /// FsLogix counters. Every name, scale, format and threshold is a literal in this method,
        /// so changing a counter means editing its block directly.
        /// </summary>
        private CounterDescriptorCollection createCounterDescriptor()
        {
            // Every descriptor below goes into this one collection, which is the return value.
            // That includes the ones added inside the local helper at the end.
            CounterDescriptorCollection collection = new CounterDescriptorCollection();
            // These two locals are shared by all blocks. Each block overwrites _counter and then
            // takes _stress from it, and _stress keeps its last value until the next assignment.
            CounterDescriptor _counter = null;
            CounterStressDescriptor _stress = null;

            _counter = new CounterDescriptor("CPU");
            // CPU is displayed as a percentage of its Value, with MaxScale and MinScale both set
            // to 100.
            _counter.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            // The source string "#0\\%" becomes the .NET pattern #0\% at run time. The backslash
            // makes % a literal character instead of the percent specifier that multiplies by 100,
            // so a value of 85 prints as 85% rather than 8500%.
            _counter.PaintStyle.NumberFormat = "#0\\%";

            // Every counter takes the descriptor's Default stress entry, which holds the medium
            // (MidValue) and high (HighValue) conditions set by ApplyThreshold.
            _stress = _counter.StressDescriptorEx.Default;
            // Names Value as the property severity is taken from, the same property the paint
            // style displays.
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            // High gets 90 and medium gets 80, both passed with true. A CPU reading of 85 is at or
            // above the medium value but below the high one, while 95 is above both.
            ApplyThreshold(_stress.HighValue, true, 90, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 80, LoadLevelEnum.Medium);
            // Adding here makes CPU the first entry in the returned collection.
            collection.Add(_counter);



            // PageFaultPerSec is the only counter in this method displayed by DisplayValue rather
            // than Value. Its MaxScale is -17 and its MinScale 2000, and it is given an empty
            // NumberFormat rather than leaving it unset.
            _counter = new CounterDescriptor("PageFaultPerSec");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            _counter.PaintStyle.DisplayBy = CounterProperties.DisplayValue;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 2000;
            _counter.PaintStyle.NumberFormat = "";

            _stress = _counter.StressDescriptorEx.Default;
            // DisableThresholds runs before the two ApplyThreshold calls, which both pass false
            // and 0. Every other counter here that calls DisableThresholds uses the same order and
            // the same false, 0 arguments.
            _stress.DisableThresholds();
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);




            // OnlineMachines and DisconnectedComputers share identical settings: status color by
            // Value, MaxScale 0, MinScale 5, an empty format, and thresholds passed as false with
            // 0.
            _counter = new CounterDescriptor("OnlineMachines");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 0;
            _counter.PaintStyle.MinScale = 5;
            _counter.PaintStyle.NumberFormat = "";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);




            // Same configuration as OnlineMachines, differing only in the name.
            _counter = new CounterDescriptor("DisconnectedComputers");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 0;
            _counter.PaintStyle.MinScale = 5;
            _counter.PaintStyle.NumberFormat = "";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);




            // LowStressedComputers and MidStressedComputers pass false and 0 for both entries and
            // do not set SeverityBy. The High and Critical computer counters that follow do set
            // SeverityBy.
            _counter = new CounterDescriptor("LowStressedComputers");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // Identical to LowStressedComputers apart from the name.
            _counter = new CounterDescriptor("MidStressedComputers");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // HighStressedComputers passes 50 for high and 25 for medium. A value of 30 is at or
            // above 25 but below 50.
            _counter = new CounterDescriptor("HighStressedComputers");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            ApplyThreshold(_stress.HighValue, true, 50, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 25, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // CriticalStressedComputers uses lower values than the high counter: 20 and 10 against
            // 50 and 25. A value of 15 is at or above 10 but below 20.
            _counter = new CounterDescriptor("CriticalStressedComputers");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            ApplyThreshold(_stress.HighValue, true, 20, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 10, LoadLevelEnum.Medium);
            collection.Add(_counter);

            // These session counters are built by CreateStressedSessionCounter and
            // receive the stress descriptor last assigned above, the one from
            // CriticalStressedComputers. Moving or removing that block changes what is passed
            // here.
            collection.Add(CreateStressedSessionCounter(_stress, "LowStressedSessions"));
            // The plain session group gets only its Low and Mid entries here. Its High and
            // Critical counters are built inline further down, each with its own stress entry and
            // thresholds.
            collection.Add(CreateStressedSessionCounter(_stress, "MidStressedSessions"));
          

            // Managed-user sessions get four counters, named Low, Med, High and Critical, all
            // built from the same shared _stress. The name strings are passed exactly as written,
            // including the Med spelling.
            collection.Add(CreateStressedSessionCounter(_stress, "LowStressedManagedUserSessions"));
            collection.Add(CreateStressedSessionCounter(_stress, "MedStressedManagedUserSessions"));
            collection.Add(CreateStressedSessionCounter(_stress, "HighStressedManagedUserSessions"));
            collection.Add(CreateStressedSessionCounter(_stress, "CriticalStressedManagedUserSessions"));

            // User sessions repeat the same four-level pattern, again with the shared _stress.
            collection.Add(CreateStressedSessionCounter(_stress, "LowStressedUserSessions"));
            collection.Add(CreateStressedSessionCounter(_stress, "MedStressedUserSessions"));
            collection.Add(CreateStressedSessionCounter(_stress, "HighStressedUserSessions"));
            collection.Add(CreateStressedSessionCounter(_stress, "CriticalStressedUserSessions"));




            // HighStressedSessions is built inline rather than through
            // CreateStressedSessionCounter, and it reassigns _stress from its own descriptor. It
            // uses the same 50 and 25 values as HighStressedComputers but does not set SeverityBy.
            _counter = new CounterDescriptor("HighStressedSessions");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, true, 50, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 25, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // CriticalStressedSessions likewise matches CriticalStressedComputers with 20 and 10,
            // again without setting SeverityBy.
            _counter = new CounterDescriptor("CriticalStressedSessions");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, true, 20, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 10, LoadLevelEnum.Medium);
            collection.Add(_counter);

            // The four process counters and the four logical-disk counters all pass false and 0
            // for both entries. Within each group, only the Low entry calls DisableThresholds
            // first.
            _counter = new CounterDescriptor("LowStressedProcesses");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.DisableThresholds();
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // Same settings as LowStressedProcesses except that DisableThresholds is not called.
            _counter = new CounterDescriptor("MidStressedProcesses");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // Matches MidStressedProcesses apart from the name.
            _counter = new CounterDescriptor("HighStressedProcesses");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // Matches MidStressedProcesses apart from the name.
            _counter = new CounterDescriptor("CriticalStressedProcesses");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);




            // Logical-disk counters follow the process pattern, with DisableThresholds called only
            // on this Low entry.
            _counter = new CounterDescriptor("LowStressedLogicalDisks");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.DisableThresholds();
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // Same as LowStressedLogicalDisks without the DisableThresholds call.
            _counter = new CounterDescriptor("MidStressedLogicalDisks");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);




            _counter = new CounterDescriptor("HighStressedLogicalDisks");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            _counter = new CounterDescriptor("CriticalStressedLogicalDisks");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // Min, Avg and Max session-per-computer counters all have MinScale 0 and an empty
            // format. Avg uses MaxScale -15 while Min and Max use -17. Only Min and Max call
            // DisableThresholds.
            _counter = new CounterDescriptor("MinSessionPerComputer");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.DisableThresholds();
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // Differs from MinSessionPerComputer in its MaxScale of -15 and in skipping
            // DisableThresholds.
            _counter = new CounterDescriptor("AvgSessionPerComputer");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -15;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // Same settings as MinSessionPerComputer, including the DisableThresholds call.
            _counter = new CounterDescriptor("MaxSessionPerComputer");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.DisableThresholds();
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);

            // Machines, Sessions, Processes, MonitoredProcesses and UserSessions are set up alike:
            // status color by Value, MaxScale -17, MinScale 0, an empty format, and thresholds
            // passed as false with 0. Of these five, only Sessions calls DisableThresholds.
            _counter = new CounterDescriptor("Machines");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);

            _counter = new CounterDescriptor("Sessions");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.DisableThresholds();
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            _counter = new CounterDescriptor("Processes");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            _counter = new CounterDescriptor("MonitoredProcesses");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            _counter = new CounterDescriptor("UserSessions");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);




            // LogonDurationAvg uses the "#0 sec" format, which rounds to a whole number, so 12.6
            // prints as 13 sec. Its high value of 60 equals its MinScale.
            _counter = new CounterDescriptor("LogonDurationAvg");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 60;
            _counter.PaintStyle.NumberFormat = "#0 sec";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            // High is 60 and medium is 30. A 45-second average is at or above the medium value but
            // below the high one.
            ApplyThreshold(_stress.HighValue, true, 60, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 30, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // The "#0 ms" format rounds to whole milliseconds, so 1234.6 prints as 1235 ms.
            _counter = new CounterDescriptor("UserInputDelayAvg");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "#0 ms";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            // High is 2000 and medium is 400. A 500 ms average is past the medium value and well
            // short of the high one.
            ApplyThreshold(_stress.HighValue, true, 2000, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 400, LoadLevelEnum.Medium);
            collection.Add(_counter);

            // AppLoadTime uses "#0.0 sec", so 3.46 prints as 3.5 sec. Its MaxScale is 10.
            _counter = new CounterDescriptor("AppLoadTime");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 10;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "#0.0 sec";

            _stress = _counter.StressDescriptorEx.Default;
            // Passes true with 20 and 10, but gives LoadLevelEnum.None for both entries instead of
            // High and Medium.
            ApplyThreshold(_stress.HighValue, true, 20, LoadLevelEnum.None);
            ApplyThreshold(_stress.MidValue, true, 10, LoadLevelEnum.None);
            collection.Add(_counter);



            // AverageGPUUsage scales from 0 to 100 and prints whole percentages.
            _counter = new CounterDescriptor("AverageGPUUsage");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            // Threshold and LoadValue are written directly, with each LoadLevelEnum cast to int
            // for LoadValue. The ApplyThreshold calls below then receive the same 90 and 70 values
            // and the same levels.
            _stress.MidValue.Threshold = 70;
            _stress.MidValue.LoadValue = (int)LoadLevelEnum.Medium;
            _stress.HighValue.Threshold = 90;
            _stress.HighValue.LoadValue = (int)LoadLevelEnum.High;
            ApplyThreshold(_stress.HighValue, true, 90, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 70, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // Uses the same 90 and 70 as GPU usage, but sets them only through ApplyThreshold.
            _counter = new CounterDescriptor("AverageGPUFrameBufferUsage");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, true, 90, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 70, LoadLevelEnum.Medium);
            collection.Add(_counter);




            // ComputerswithGPU is formatted as a whole number with no percent sign, and it passes
            // None for both levels.
            _counter = new CounterDescriptor("ComputerswithGPU");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "#0";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            collection.Add(_counter);



            // ManagedComputerCount and the two RDP Shortpath counters assign no NumberFormat, so
            // they keep the value the CounterDescriptor constructor leaves there. All three use
            // MaxScale 30 and MinScale 1.
            _counter = new CounterDescriptor("ManagedComputerCount");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 30;
            _counter.PaintStyle.MinScale = 1;

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            collection.Add(_counter);




            // The managed-network and public-network Shortpath counters are the same apart from
            // the name. Both set SeverityBy, whereas ManagedComputerCount does not.
            _counter = new CounterDescriptor("AvdMachinesWithRDPShortpathSupportForManagedNetworks");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 30;
            _counter.PaintStyle.MinScale = 1;

            _stress = _counter.StressDescriptorEx.Default;
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            collection.Add(_counter);




            _counter = new CounterDescriptor("AvdMachinesWithRDPShortpathSupportForPublicNetworks");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 30;
            _counter.PaintStyle.MinScale = 1;

            _stress = _counter.StressDescriptorEx.Default;
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            collection.Add(_counter);



            // AverageComputerMemoryUtilization has MaxScale and MinScale both at 100, like CPU.
            _counter = new CounterDescriptor("AverageComputerMemoryUtilization");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 100;
            _counter.PaintStyle.MinScale = 100;
            _counter.PaintStyle.NumberFormat = "#0\\%";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            // The 70 and 80 written here are the same numbers then passed to ApplyThreshold. A 75%
            // reading is at or above 70 but below 80.
            _stress.MidValue.Threshold = 70;
            _stress.HighValue.Threshold = 80;
            ApplyThreshold(_stress.HighValue, true, 80, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 70, LoadLevelEnum.Medium);
            collection.Add(_counter);




            // "#0.#" keeps at most one decimal, so 3.26 prints as 3.3 and 4.0 prints as 4.
            _counter = new CounterDescriptor("ComputerDiskTransfersSec");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 4;
            _counter.PaintStyle.NumberFormat = "#0.#";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // ComputerDiskIOAvgLatency pairs "#0" with the TimeSpanCounterFormatter. It is the
            // only inline block in this method that assigns FormatterName.
            _counter = new CounterDescriptor("ComputerDiskIOAvgLatency");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 4;
            _counter.PaintStyle.NumberFormat = "#0";
            _counter.PaintStyle.FormatterName = CounterFormmaterName.TimeSpanCounterFormatter;

            _stress = _counter.StressDescriptorEx.Default;
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            // High is 20 and medium is 15. A value of 17 lies between them.
            ApplyThreshold(_stress.HighValue, true, 20, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 15, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // "#0.## Mbps" drops trailing zeros, so 1.5 prints as 1.5 Mbps and 2 prints as 2 Mbps.
            _counter = new CounterDescriptor("ComputerNetTotal");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -17;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "#0.## Mbps";

            _stress = _counter.StressDescriptorEx.Default;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // SessionsAvgProtocolLatency uses MaxScale -15, like AvgSessionPerComputer.
            _counter = new CounterDescriptor("SessionsAvgProtocolLatency");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -15;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "#0 ms";

            _stress = _counter.StressDescriptorEx.Default;
            // High is 1500 and medium is 200, so a 300 ms average sits between them.
            ApplyThreshold(_stress.HighValue, true, 1500, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 200, LoadLevelEnum.Medium);
            collection.Add(_counter);




            _counter = new CounterDescriptor("SessionsAvgProtocolBandwidth");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.Percentage;
            _counter.PaintStyle.DisplayBy = CounterProperties.Value;
            _counter.PaintStyle.MaxScale = -15;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "#0.## Mbps";
            // DevideFactor is set to MemorySize.KILO on this counter only; no other block in this
            // method assigns it.
            _counter.PaintStyle.DevideFactor = MemorySize.KILO;

            _stress = _counter.StressDescriptorEx.Default;
            // With high at 2 and medium at 1, a value of 1.5 is at or above medium but below high.
            ApplyThreshold(_stress.HighValue, true, 2, LoadLevelEnum.High);
            ApplyThreshold(_stress.MidValue, true, 1, LoadLevelEnum.Medium);
            collection.Add(_counter);



            // The two FsLogix log-size counters are built inline with the literal format "Bytes",
            // MaxScale 1, MinScale 0, SeverityBy set, and None for both levels.
            _counter = new CounterDescriptor("FsLogixOfficeLogSize");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 1;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "Bytes";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            collection.Add(_counter);




            // Identical to FsLogixOfficeLogSize apart from the name.
            _counter = new CounterDescriptor("FsLogixProfileLogSize");
            _counter.PaintStyle.DisplayType = eCounterDisplayType.StatusColor;
            _counter.PaintStyle.DisplayBy = ZalriVio.Common.Enums.CounterProperties.Value;
            _counter.PaintStyle.MaxScale = 1;
            _counter.PaintStyle.MinScale = 0;
            _counter.PaintStyle.NumberFormat = "Bytes";

            _stress = _counter.StressDescriptorEx.Default;
            _stress.SeverityBy = ZalriVio.Common.Enums.CounterProperties.Value;
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            collection.Add(_counter);
            // From here on, counters come from the local helper, which adds each counter to the
            // collection and returns its Default stress entry. _stress therefore moves to each new
            // counter, while _counter still refers to FsLogixProfileLogSize.
            _stress = createGenericCounterDescriptor(name:"FsLogixPercentSuccessfulDiskCompactionEvents", counterFormattter: CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, numberFormat : "#0\\%", maxScale: 100);
            
            // For these percentage counters with the reversed formatter, the medium value 99 is
            // larger than the high value 33, the opposite of the inline blocks. A value of 50 is
            // below 99 and above 33. The helper-built counters also call medium before high.
            ApplyThreshold(_stress.MidValue, true, 99, LoadLevelEnum.Medium);
            ApplyThreshold(_stress.HighValue, true, 33, LoadLevelEnum.High);

            // Count counters pass null as the number format and -17 as MaxScale, with false, 0 and
            // None for both entries.
            _stress = createGenericCounterDescriptor(name: "FsLogixTotalDiskCompactionEvents", counterFormattter: CounterFormmaterName.CleanLabeledCounterFormatter, numberFormat: null, maxScale: -17);

            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);


            // Mount-time counters use "#0.000 sec", so 1.5 prints as 1.500 sec. Medium is 30 and
            // high is 120, so a 45-second mount sits between them.
            _stress = createGenericCounterDescriptor(name: "FsLogixAverageMountTime", counterFormattter: CounterFormmaterName.CleanLabeledCounterFormatter, numberFormat: "#0.000 sec", maxScale: -17);

            ApplyThreshold(_stress.MidValue, true, 30, LoadLevelEnum.Medium);
            ApplyThreshold(_stress.HighValue, true, 120, LoadLevelEnum.High);

            // Same mount-time settings as FsLogixAverageMountTime.
            _stress = createGenericCounterDescriptor(name: "FsLogixOfficeContainersAverageMountTime", counterFormattter: CounterFormmaterName.CleanLabeledCounterFormatter, numberFormat: "#0.000 sec", maxScale: -17);

            ApplyThreshold(_stress.MidValue, true, 30, LoadLevelEnum.Medium);
            ApplyThreshold(_stress.HighValue, true, 120, LoadLevelEnum.High);


            // Same mount-time settings as FsLogixAverageMountTime.
            _stress = createGenericCounterDescriptor(name: "FsLogixProfileContainersAverageMountTime", counterFormattter: CounterFormmaterName.CleanLabeledCounterFormatter, numberFormat: "#0.000 sec", maxScale: -17);

            ApplyThreshold(_stress.MidValue, true, 30, LoadLevelEnum.Medium);
            ApplyThreshold(_stress.HighValue, true, 120, LoadLevelEnum.High);


            // The healthy-container and app-masking percentages reuse the 99 and 33 pair and the
            // reversed formatter of the compaction percentage.
            _stress = createGenericCounterDescriptor(name: "FsLogixPercentageHealthyOfficeContainers", counterFormattter: CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, numberFormat: "#0\\%", maxScale: 100);
            
            ApplyThreshold(_stress.MidValue, true, 99, LoadLevelEnum.Medium);
            ApplyThreshold(_stress.HighValue, true, 33, LoadLevelEnum.High);

            _stress = createGenericCounterDescriptor(name: "FsLogixPercentageHealthyProfileContainers", counterFormattter: CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, numberFormat: "#0\\%", maxScale: 100);
            
            ApplyThreshold(_stress.MidValue, true, 99, LoadLevelEnum.Medium);
            ApplyThreshold(_stress.HighValue, true, 33, LoadLevelEnum.High);

            _stress = createGenericCounterDescriptor(name: "FsLogixPercentageEnforcedAppMaskingRules", counterFormattter: CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, numberFormat: "#0\\%", maxScale: 100);
            
            ApplyThreshold(_stress.MidValue, true, 99, LoadLevelEnum.Medium);
            ApplyThreshold(_stress.HighValue, true, 33, LoadLevelEnum.High);

            // Container counts use a null format, MaxScale -17, and false, 0 and None for both
            // entries.
            _stress = createGenericCounterDescriptor(name: "FsLogixContainerCount", counterFormattter: CounterFormmaterName.CleanLabeledCounterFormatter, numberFormat: null, maxScale: -17);
            
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);

            _stress = createGenericCounterDescriptor(name: "FsLogixOfficeContainerCount", counterFormattter: CounterFormmaterName.CleanLabeledCounterFormatter, numberFormat: null, maxScale: -17);
            
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);

            _stress = createGenericCounterDescriptor(name: "FsLogixProfileContainerCount", counterFormattter: CounterFormmaterName.CleanLabeledCounterFormatter, numberFormat: null, maxScale: -17);
            
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);

            // Size counters use the literal "Bytes" format, MaxScale -17, and the same false, 0
            // and None pattern.
            _stress = createGenericCounterDescriptor(name: "FsLogixTotalContainerSize", counterFormattter: CounterFormmaterName.CleanLabeledCounterFormatter,  numberFormat: "Bytes", maxScale: -17);
            
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);

            _stress = createGenericCounterDescriptor(name: "FsLogixTotalOverProvisionedSize", counterFormattter: CounterFormmaterName.CleanLabeledCounterFormatter, numberFormat: "Bytes", maxScale: -17);
            
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);

            _stress = createGenericCounterDescriptor(name: "FsLogixTotalOfficeContainerSize", counterFormattter: CounterFormmaterName.CleanLabeledCounterFormatter,  numberFormat: "Bytes", maxScale: -17);
            
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);

            _stress = createGenericCounterDescriptor(name: "FsLogixTotalProfileContainerSize", counterFormattter: CounterFormmaterName.CleanLabeledCounterFormatter,  numberFormat: "Bytes", maxScale: -17);
            
            ApplyThreshold(_stress.MidValue, false, 0, LoadLevelEnum.None);
            ApplyThreshold(_stress.HighValue, false, 0, LoadLevelEnum.None);

            // The collection now holds every inline counter, every session counter and every
            // helper-built counter, in the order each was added.
            return collection;

            // This local function is declared after the return, which C# allows, and it captures
            // collection, so each call appends to the list the method returns. It sets only
            // MaxScale, NumberFormat and FormatterName, leaving DisplayType, DisplayBy and
            // MinScale at the descriptor's defaults. NumberFormat may be passed as null.
            CounterStressDescriptor createGenericCounterDescriptor(string name, CounterFormmaterName counterFormattter, string numberFormat, long maxScale)
            {
                CounterDescriptor counter = new CounterDescriptor(name);
                counter.PaintStyle.MaxScale = maxScale;
                counter.PaintStyle.NumberFormat = numberFormat;
                counter.PaintStyle.FormatterName = counterFormattter;
                // The counter is added before its thresholds are applied; the caller configures
                // them afterwards through the returned stress entry.
                collection.Add(counter);
                // Only the stress entry is returned, so callers of this helper never get a
                // reference to the counter itself.
                return counter.StressDescriptorEx.Default;
            }
        }
        #endregion
    }
}
