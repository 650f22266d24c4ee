/*
 * Builds the console-role schema defaults and publishes them through static members. The static
 * constructor creates the shared field adapters and the memory factor, then builds one instance,
 * stores it in Factory and calls BuildSchema, the default search and sort setup and the preset
 * list, in that order. The instance constructor fills the static DefaultCounters map, which keys
 * each table name to per-column paint styles and stress thresholds, and the static formatter map.
 * Counter builders each return a fresh collection, and CreateConstraint sets each threshold level.
 * InitializeSchema does nothing itself; calling it only forces the static setup to run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Schema.FilterEditorInfos;
using CalnoRix.ZalriVio.Schema.Sources;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Schema.TableLayoutStore.Constraints;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Created empty for each instance in the constructor; keyed by two strings per entry.
        /// </summary>
        private Collections.Dictionary<string, string, ZalriVioFieldDescriptor> incidentFieldsIndex;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ConsoleSchemaFactory));
        /// <summary>
        /// Multiplier for the memory columns' MinScale in ProcessGroupsCounters. It has no
        /// initializer, so it reads 0 until the static constructor sets it, and it must be set
        /// before any instance is built.
        /// </summary>
        private static uint AvailableMemoryFactor;
        /// <summary>
        /// These adapters are created once, in the static constructor, and are shared by every
        /// instance.
        /// </summary>
        private static PerfCounterFieldAdapter perfCounterFieldAdapter;
        private static ScoringCounterFieldAdapter scoringCounterFieldAdapter;
        private static SeverityLevelFieldAdapter severityLevelFieldAdapter;
        private static LabeledFieldAdapter labeledFieldAdapter;
        private static ConfigurableSeverityLevelFieldAdapter configurableSeverityLevelCounterAdapter;
        /// <summary>
        /// False while the static constructor is still building the schema and true only once all
        /// of its steps have finished, so code reached during that setup can tell it is running
        /// inside type initialization.
        /// </summary>
        private static bool hasStaticConstructorRun;
        /// <summary>
        /// Maps table name to column name to editor. AddEditorInfo fills it, and a later entry for
        /// the same table and column replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, FilterEditorInfo>> CustomeFilterEditors = new Dictionary<string, Dictionary<string, FilterEditorInfo>>();

        /// <summary>
        /// Role is set to Console before the builders run. BuildTablesCounters and
        /// BuildFormaterDictionary assign static properties, so each new instance replaces the maps
        /// that every caller reads.
        /// </summary>
        protected ConsoleSchemaFactory()
        {
            incidentFieldsIndex = new Collections.Dictionary<string, string, ZalriVioFieldDescriptor>();
            this.Role = SchemaRole.Console;
            BuildTablesCounters();
            BuildFormaterDictionary();
            BuildFilterModelDictionary();
        }

        /// <summary>
        /// Runs once per AppDomain, before the first use of any static member of this type. The
        /// order matters: AvailableMemoryFactor and the adapters are set before the instance is
        /// created, because the counter builders read the factor. If construction moved above them,
        /// memory MinScale would come out as 500 * 0. Factory is assigned before BuildSchema and
        /// the default setup run, and hasStaticConstructorRun turns true only after the preset list
        /// is made. An exception anywhere here fails the type initializer, and every later use of
        /// the type throws.
        /// </summary>
        static ConsoleSchemaFactory()
        {
            AvailableMemoryFactor = (uint)MemorySize.MEGA;

            perfCounterFieldAdapter = new PerfCounterFieldAdapter();
            scoringCounterFieldAdapter = new ScoringCounterFieldAdapter();
            severityLevelFieldAdapter = new SeverityLevelFieldAdapter();
            labeledFieldAdapter = new LabeledFieldAdapter();
            labeledMemorySizeFieldAdapter = new LabeledMemorySizeFieldAdapter();
            zeroIsNullFieldAdapter = new ZeroIsNullFieldAdapter();
            configurableSeverityLevelCounterAdapter = new ConfigurableSeverityLevelFieldAdapter();

            hasStaticConstructorRun = false;

            // The instance constructor runs here and already fills DefaultCounters and
            // CountersFormatterDictionary.
            var schemaFactory = new ConsoleSchemaFactory();
            Factory = schemaFactory;
            schemaFactory.BuildSchema();

            schemaFactory.SetDefaultSearchColumns();
            schemaFactory.SetDefaultSortColumns();
            CreatePresetsSupportedList();
            hasStaticConstructorRun = true;
        }

        /// <summary>
        /// Has a private setter, so only this class assigns it; CreatePresetsSupportedList is
        /// called in the static constructor.
        /// </summary>
        public static HashSet<string> PresetsSupported { get; private set; }

        /// <summary>
        /// Reading no state and ignoring monitor, it still makes the runtime run the static
        /// constructor first. Callers use it to trigger schema setup at a chosen point instead of
        /// on the first incidental access.
        /// </summary>
        public static void InitializeSchema(bool monitor = false)
        {
            //Do nothing, only wakeup the after static ctor execution
        }

        /// <summary>
        /// Creates the inner column map on the first editor added for a table, then writes through
        /// the indexer. Adding the same table and column twice keeps only the last editor, with no
        /// error. The out value is not used; the second lookup reads the map that was just stored.
        /// </summary>
        private void AddEditorInfo(string tableName, string columnName, FilterEditorInfo filterEditor)
        {
            Dictionary<string, FilterEditorInfo> columnEditors;

            if (CustomeFilterEditors.TryGetValue(tableName, out columnEditors) == false)
            {
                CustomeFilterEditors[tableName] = new Dictionary<string, FilterEditorInfo>();
            }

            CustomeFilterEditors[tableName][columnName] = filterEditor;
        }

        public static Dictionary<string, TableLayoutCollection> DefaultTableSettings { get; private set; }

        /// <summary>
        /// Assigned once per construction in BuildTablesCounters as a read-only wrapper over a
        /// local map, so readers cannot add or remove tables through it.
        /// </summary>
        public static ReadOnlyDictionary<string, CounterDescriptorCollection> DefaultCounters { get; private set; }

        /// <summary>
        /// Keyed by formatter name; each counter's PaintStyle.FormatterName picks its entry.
        /// Rebuilt by BuildFormaterDictionary.
        /// </summary>
        public static Dictionary<CounterFormmaterName, CounterFormatter> CountersFormatterDictionary { get; private set; }

        /// <summary>
        /// Builds the default counter set for each table and publishes it read-only in one step, at
        /// the end, so readers never see a partial map. Each key is assigned with the indexer, so a
        /// repeated table name would silently keep only the last collection. Some keys are literal
        /// strings and others come from ZalriVioTableNames, and they must match the table names
        /// used to look the counters up.
        /// </summary>
        private void BuildTablesCounters()
        {
            Dictionary<string, CounterDescriptorCollection> counters = new Dictionary<string, CounterDescriptorCollection>();
            CounterDescriptorCollection counterCollection = null;
            counterCollection = BuildCounterDescriptors6();
            counters[ZalriVioTableNames.Computers] = counterCollection;

            counterCollection = BuildCounterCollection();
            counters["Sessions"] = counterCollection;

            counterCollection = CreateExtendedCounterSet();
            counters[ZalriVioTableNames.Processes] = counterCollection;

            counterCollection = CreateBasicCounterSet();
            counters[ZalriVioTableNames.Accounts] = counterCollection;

            counterCollection = ProcessGroupsCounters();
            counters[ZalriVioTableNames.ProcessGroups] = counterCollection;

            counterCollection = CreateCounterDescriptors3();
            counters[ZalriVioTableNames.Folders] = counterCollection;

            counterCollection = EventCounters();
            counters[ZalriVioTableNames.Events] = counterCollection;

            counterCollection = BuildCounterDescriptors();
            counters[ZalriVioTableNames.Hosts] = counterCollection;

            counterCollection = BuildDefaultCounters();
            counters["VMs"] = counterCollection;

            counterCollection =  CreateCounterDescriptors2();
            counters[ZalriVioTableNames.HFolders] = counterCollection;

            counterCollection = CreateDefaultCounters();
            counters[ZalriVioTableNames.LogicalDisks] = counterCollection;

            counterCollection = BuildCounterDescriptors5();
            counters[ZalriVioTableNames.FsLogixDisks] = counterCollection;

            counterCollection = BuildCounterDescriptors2();
            counters[ZalriVioTableNames.Datastores] = counterCollection;

            counterCollection = BuildCounterDescriptors4();
            counters["Datastores on Hosts"] = counterCollection;

            counterCollection =  CreateStorageCounters();
            counters["vDisks"] = counterCollection;

            counterCollection = CreateLicenseCounters();
            counters["Citrix Licenses"] = counterCollection;

            counterCollection = BuildMainCounterSchema();
            counters["XD_VDA"] = counterCollection;

            counterCollection = BuildBrokerCounterSchema();
            counters["XD_Brokers"] = counterCollection;

            counterCollection = CreateSessionTimingCounters();
            counters["XD_Sessions"] = counterCollection;

            counterCollection = CreateCounterDescriptors();
            counters["XD_DeliveryGroups"] = counterCollection;

            counterCollection = BuildCounterDescriptors3();
            counters["XD_Site"] = counterCollection;

            counterCollection = CreateHzCounters();
            counters["XD_Folder"] = counterCollection;

            counterCollection = BuildAwsCounterDescriptors();
            counters[ZalriVioTableNames.AwsComputer] = counterCollection;

            counterCollection = CreateAwsCounterDescriptors();
            counters["AwsFolder"] = counterCollection;

            counterCollection = AwsWorkspace();
            counters[ZalriVioTableNames.AwsWorkspace] = counterCollection;

            counterCollection = CreateAzureCounters();
            counters["AzureComputer"] = counterCollection;

            counterCollection = BuildAvdWorkspaceCounters();
            counters[ZalriVioTableNames.AvdWorkspaces] = counterCollection;

            counterCollection = BuildApplicationGroupCounters();
            counters[ZalriVioTableNames.AvdApplicationGroups] = counterCollection;

            counterCollection = BuildAvdHostPoolCounters();
            counters[ZalriVioTableNames.AvdHostPools] = counterCollection;

            counterCollection = BuildSessionStateCounters();
            counters[ZalriVioTableNames.AvdUserSessions] = counterCollection;

            counterCollection = BuildDiskStateCounters();
            counters[ZalriVioTableNames.AzureVirtualDisk] = counterCollection;

            counterCollection = BuildAzureCounters();
            counters["AzureFolder"] = counterCollection;

            counterCollection = BuildCloudCounters();
            counters[ZalriVioTableNames.CloudConnectionsFolder] = counterCollection;

            counterCollection = CreateXdCounterDescriptors();
            counters["XD_Applications"] = counterCollection;

            counterCollection = CreateAvdCounters();
            counters[ZalriVioTableNames.AvdRemoteApps] = counterCollection;

            counterCollection = CreateUsageCounterDescriptors();
            counters["XD_Users"] = counterCollection;

            counterCollection = BuildNetScalerCounters();
            counters[ZalriVioTableNames.NetScalers] = counterCollection;

            counterCollection = BuildLoadBalancerCounters();
            counters[ZalriVioTableNames.LoadBalancers] = counterCollection;

            counterCollection = CreateGatewayCounters();
            counters[ZalriVioTableNames.Gateways] = counterCollection;

            counterCollection = GetNetworkCounters();
            counters[ZalriVioTableNames.NICs] = counterCollection;

            counterCollection = GetServiceCounters();
            counters[ZalriVioTableNames.LBServiceGroups] = counterCollection;

            counterCollection = GetLoadBalancingCounters();
            counters[ZalriVioTableNames.LBServices] = counterCollection;

            counterCollection = GetNetScalerCounters();
            counters["NetScalerFolder"] = counterCollection;

            counterCollection = GetLogOnDurationCounters();
            counters["XD_Application_Instances"] = counterCollection;

            // Cloud connectors
            counterCollection = CloudConnectors();
            counters["CloudConnector"] = counterCollection;

            //Cloud connection failure
            counterCollection = CloudConnectionFailure();
            counters["CitrixConnectionFailureLog"] = counterCollection;

            counterCollection = RegistrationFailure();
            // RegistrationFailure is called once for each of the two tables, so they get separate
            // collection instances and a change to one table's descriptors does not reach the
            // other.
            counters[ZalriVioTableNames.RegistrationFailureEvents] = counterCollection;

            counterCollection = RegistrationFailure();
            counters["GlobalRegistrationFailureEvents"] = counterCollection;

            counterCollection = BuildGpuCounters();
            counters[ZalriVioTableNames.GPUs] = counterCollection;

            counterCollection = BuildVgpuCounters();
            counters["vGPUs"] = counterCollection;

            counterCollection = CreateHealthCounters();
            counters[ZalriVioTableNames.UAGs] = counterCollection;
 

            DefaultCounters = new ReadOnlyDictionary<string, CounterDescriptorCollection>(counters);
        }

        /// <summary>
        /// Returns an empty collection, so the AwsWorkspace table still has a key in
        /// DefaultCounters but no counter columns.
        /// </summary>
        private CounterDescriptorCollection AwsWorkspace()
        {
            return new CounterDescriptorCollection();
        }

        /// <summary>
        /// Both columns are shown as a bar of the current value, labelled, on a 0 to 1 scale. Each
        /// one alerts at only one level.
        /// </summary>
        private CounterDescriptorCollection CloudConnectors()
        {
            CounterDescriptorCollection collection = new CounterDescriptorCollection();
            CounterDescriptor counter = null;

            counter = new CounterDescriptor(ZalriVioColumnNames.ConnectorStatus);

            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 1;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            // Default is the stress profile the severity settings below change; SeverityBy makes
            // severity follow the current value.
            var descriptor = counter.StressDescriptorEx.Default;
            descriptor.SeverityBy = CounterProperties.CurrentValue;
            // The mid level is turned off; its threshold of 1 is stored but takes no part while
            // Enabled is false. Only the high level is enabled, at threshold 2 with load 2.
            descriptor.MidValue.Enabled = false;
            descriptor.MidValue.Threshold = 1;
            CreateConstraint(descriptor.HighValue, true, 2, 2);

            collection.Add(counter);

            counter = new CounterDescriptor(ZalriVioColumnNames.VersionState);

            counter.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            counter.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            counter.PaintStyle.MaxScale = 1;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            descriptor = counter.StressDescriptorEx.Default;
            descriptor.SeverityBy = CounterProperties.CurrentValue;
            // The reverse of ConnectorStatus: high is turned off with threshold 2 kept, and only
            // the mid level is enabled, also at threshold 2 with load 2.
            descriptor.HighValue.Enabled = false;
            descriptor.HighValue.Threshold = 2;
            CreateConstraint(descriptor.MidValue, true, 2, 2);
            
            collection.Add(counter);
            
            return collection;
        }

        /// <summary>
        /// Empty collection: the connection-failure log table is registered with no counter
        /// columns.
        /// </summary>
        private CounterDescriptorCollection CloudConnectionFailure()
        {
            return new CounterDescriptorCollection();
        }

        /// <summary>
        /// A single Level column drawn as a labelled bar on a 0 to 1 scale. Two levels are enabled:
        /// high at threshold 3 with load 2 and mid at threshold 2 with load 1, so a Level of 3
        /// meets both thresholds and a Level of 2 only the mid one.
        /// </summary>
        private CounterDescriptorCollection RegistrationFailure()
        {
            CounterDescriptorCollection collection = new CounterDescriptorCollection();
            CounterDescriptor descriptor = new CounterDescriptor(ZalriVioColumnNames.Level);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            descriptor.PaintStyle.MaxScale = 1;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            var memDescriptor = descriptor.StressDescriptorEx.Default;
            memDescriptor.SeverityBy = CounterProperties.CurrentValue;

            CreateConstraint(memDescriptor.HighValue, true, 3, 2);
            CreateConstraint(memDescriptor.MidValue, true, 2, 1);

            collection.Add(descriptor);
            return collection;
        }

        /// <summary>
        /// Writes a debug dump of a counter map: a banner with each table's display name, a header
        /// row, then one comma-separated line per counter with column header, DisplayBy, MinScale
        /// and MaxScale. All of the text is logged in one Debug call at the end.
        /// </summary>
        private void PrateCounter(Dictionary<string, CounterDescriptorCollection> col)
        {
            StringBuilder counterDebug = new StringBuilder();
            foreach(KeyValuePair<string, CounterDescriptorCollection> tableCounters in col)
            {
                // The try wraps each table separately, so a failure in one table's lookup logs its
                // message and the loop moves on to the next table. Lines already added for that
                // table stay in the output.
                try
                {
                    counterDebug.AppendLine("======================" + ZalriVioSchema.TableNameToTableDisplayName(tableCounters.Key) + "==================");
                    counterDebug.AppendLine("ColumnName, DisplayBy, MinScale, MaxScale");

                    foreach (KeyValuePair<string, CounterDescriptor> counter in tableCounters.Value)
                    {
                        var counterDescriptor = counter.Value;
                        var defaultStress = counterDescriptor.StressDescriptorEx.Default;
                        var high = defaultStress.HighValue;
                        var mid = defaultStress.MidValue;
                        var paint = counterDescriptor.PaintStyle;
                        var parseBy = paint.DisplayBy;
                        var minScale = paint.MinScale;
                        var maxScale = paint.MaxScale;

                            // Turns the stored counter name into the header text shown for that
                            // column in this table.
                            string currentColumnName = ZalriVioSchema.GetHeaderFromColumnName(tableCounters.Key, counterDescriptor.CounterName);

                        counterDebug.AppendLine(String.Format("{0},{1},{2},{3}", currentColumnName,parseBy, minScale, maxScale));
                    }
                }

                catch (Exception e) 
                {
                    log.Debug(e.Message);
                }
            }
            log.Debug(counterDebug.ToString());
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each formatter name may appear only once
        /// here, or construction fails inside the static constructor. Each name maps to a single
        /// formatter object that is shared by every counter using that name.
        /// </summary>
        private void BuildFormaterDictionary()
        {
            CountersFormatterDictionary = new Dictionary<CounterFormmaterName, CounterFormatter>();
            CountersFormatterDictionary.Add(CounterFormmaterName.CounterFormatter, new CounterFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.RatioCounterFormatter, new RatioCunterFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.DriveSpaceCounterFormatter, new DriveSpaceCounterFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.LabeledCounterFormatter, new LabeledCounterFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.SeverityLevelCounterFormatter, new SeverityLevelCounterFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.ScoringCounterFormatter, new ScoringCounterFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.TimeSpanCounterFormatter, new TimeSpanCounterFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.CleanLabeledCounterFormatter, new CleanLabeledCounterFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.ReveresedCleanLabeledCounterFormatter, new ReveresedCleanLabeledCounterFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.StrightRatioCounterFormatter, new StrightRatioCounterFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.DaysCounterFormatter, new DaysCounterFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.ExpirationDays, new CounterFormatterExpirationDays());            
            CountersFormatterDictionary.Add(CounterFormmaterName.ValueTagFormat, new ValueTagFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.TagOnlyFormat, new TagOnlyFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.ConfigurableSeverityLevelCounterFormatter, new ConfigurableSeverityLevelCounterFormatter());
            CountersFormatterDictionary.Add(CounterFormmaterName.CurrencyCounterFormatter, new CurrencyCounterFormatter());
        }

        /// <summary>
        /// Takes the table's default descriptor, collects all its columns and keeps only their
        /// names, in the order GetAllColumns returns them. An unknown table name fails inside
        /// GetDefaultTableDescriptor, before any columns are read.
        /// </summary>
        public static List<string> GetDefaultPresetColumns(string tableName)
        {
            return GetDefaultTableDescriptor(tableName).GetAllColumns().ConvertAll(columnName => columnName.Name);
        }

        #region Counters

        #region Citrix Machine Manageent

        /// <summary>
        /// Sets all three fields of one threshold level in one call. Threshold is a ulong, so it
        /// cannot be negative. Callers here pass load 2 for a high level and 1 for a mid level,
        /// except AppLoadTime, which passes 0 for both.
        /// </summary>
        private static void CreateConstraint(CounterThresholdDescriptor constraint, bool enabled, ulong threshold, int Load)
        {
            constraint.Enabled = enabled;
            constraint.Threshold = threshold;
            constraint.LoadValue = Load;
        }

        #endregion

        /// <summary>
        /// Empty collection: the Events table has a DefaultCounters entry with no counter columns.
        /// </summary>
        private CounterDescriptorCollection EventCounters()
        {
            return new CounterDescriptorCollection();
        }

        #region Process Descriptors

        /// <summary>
        /// Builds the process-group columns in the order they are added, each with its own paint
        /// style and default stress profile. Columns whose levels are created with enabled set to
        /// false still get thresholds and loads, but they take no part until someone enables them.
        /// </summary>
        private CounterDescriptorCollection ProcessGroupsCounters()
        {
            CounterDescriptorCollection collection = new CounterDescriptorCollection();
            CounterDescriptor descriptor = null;

            descriptor = new CounterDescriptor(ZalriVioColumnNames.CPU);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            descriptor.PaintStyle.MaxScale = 100;
            descriptor.PaintStyle.MinScale = 100;
            // Inside a custom .NET number format, the backslash makes the percent sign a literal
            // instead of multiplying the value by 100. For example, 42 is shown as "42%", not
            // "4200%".
            descriptor.PaintStyle.NumberFormat = "#0\\%";
            var cpuDescriptor = descriptor.StressDescriptorEx.Default;
            // CPU is the one column here with both levels enabled from the start: high at 20 with
            // load 2 and mid at 10 with load 1.
            CreateConstraint(cpuDescriptor.HighValue, true, 20, 2);
            CreateConstraint(cpuDescriptor.MidValue, true, 10, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor("PageFaultPerSec");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            // DisplayBy AverageInHistory, unlike the CurrentValue used by the other columns in this table.
            descriptor.PaintStyle.DisplayBy = CounterProperties.AverageInHistory;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 2000;
            descriptor.PaintStyle.NumberFormat = "";
            var paintDescriptor = descriptor.StressDescriptorEx.Default;
            CreateConstraint(paintDescriptor.HighValue, false, 0, 2);
            CreateConstraint(paintDescriptor.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor("PrivateBytes");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            descriptor.PaintStyle.MaxScale = -17;
            // 500 times AvailableMemoryFactor, which the static constructor sets to
            // MemorySize.MEGA before this runs. EditTresholdFactor below uses the same MEGA unit.
            descriptor.PaintStyle.MinScale = 500 * AvailableMemoryFactor;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            var memDescriptor = descriptor.StressDescriptorEx.Default;
            memDescriptor.SeverityBy = CounterProperties.CurrentValue;
            // Both levels are off with threshold 0, so PrivateBytes shows a bar but has no default
            // alert.
            CreateConstraint(memDescriptor.HighValue, false, 0, 2);
            CreateConstraint(memDescriptor.MidValue, false, 0, 1);

            collection.Add(descriptor);

            descriptor = new CounterDescriptor("WorkingSet");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 500 * AvailableMemoryFactor;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            memDescriptor = descriptor.StressDescriptorEx.Default;
            memDescriptor.SeverityBy = CounterProperties.CurrentValue;
            CreateConstraint(memDescriptor.HighValue, false, 0, 2);
            CreateConstraint(memDescriptor.MidValue, false, 0, 1);

            collection.Add(descriptor);


            descriptor = new CounterDescriptor("cMaxInstance");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 500 * AvailableMemoryFactor;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            memDescriptor = descriptor.StressDescriptorEx.Default;
            memDescriptor.SeverityBy = CounterProperties.CurrentValue;
            // Unlike PrivateBytes and WorkingSet, these instance columns have both levels enabled.
            // The thresholds are raw numbers, not multiplied by AvailableMemoryFactor, so changing
            // that factor moves MinScale but leaves these thresholds where they are.
            CreateConstraint(memDescriptor.HighValue, true, 524288000, 2);
            CreateConstraint(memDescriptor.MidValue, true, 367001600, 1);

            collection.Add(descriptor);

            descriptor = new CounterDescriptor("cMinInstance");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 500 * AvailableMemoryFactor;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            memDescriptor = descriptor.StressDescriptorEx.Default;
            memDescriptor.SeverityBy = CounterProperties.CurrentValue;
            CreateConstraint(memDescriptor.HighValue, true, 524288000, 2);
            CreateConstraint(memDescriptor.MidValue, true, 367001600, 1);

            collection.Add(descriptor);

            descriptor = new CounterDescriptor("cAvgInstance");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 500 * AvailableMemoryFactor;
            descriptor.PaintStyle.NumberFormat = "Bytes";
            descriptor.EditTresholdFactor = MemorySize.MEGA;
            memDescriptor = descriptor.StressDescriptorEx.Default;
            memDescriptor.SeverityBy = CounterProperties.CurrentValue;
            CreateConstraint(memDescriptor.HighValue, true, 524288000, 2);
            CreateConstraint(memDescriptor.MidValue, true, 367001600, 1);

            collection.Add(descriptor);

            // Processes and Machines are plain count bars with MinScale 0, an empty number format
            // and no enabled levels.
            descriptor = new CounterDescriptor("Processes");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = "";
            var procDescriptor = descriptor.StressDescriptorEx.Default;
            CreateConstraint(procDescriptor.HighValue, false, 0, 2);
            CreateConstraint(procDescriptor.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor("Machines");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = "";
            var machDescriptor = descriptor.StressDescriptorEx.Default;
            CreateConstraint(machDescriptor.HighValue, false, 0, 2);
            CreateConstraint(machDescriptor.MidValue, false, 0, 1);
            collection.Add(descriptor);

            // The read and write operation rates are drawn as graphs of the current value with
            // MinScale 10; neither has an enabled level.
            descriptor = new CounterDescriptor("IOReadOperationsPerSec");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "";
            var iorDescriptor = descriptor.StressDescriptorEx.Default;
            CreateConstraint(iorDescriptor.HighValue, false, 0, 2);
            CreateConstraint(iorDescriptor.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor("IOWriteOperationsPerSec");
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Graph;
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            descriptor.PaintStyle.MaxScale = -17;
            descriptor.PaintStyle.MinScale = 10;
            descriptor.PaintStyle.NumberFormat = "";
            var iowDescriptor = descriptor.StressDescriptorEx.Default;
            CreateConstraint(iowDescriptor.HighValue, false, 0, 2);
            CreateConstraint(iowDescriptor.MidValue, false, 0, 1);
            collection.Add(descriptor);

            descriptor = new CounterDescriptor(ZalriVioColumnNames.AppLoadTime);
            descriptor.PaintStyle.DisplayType = eCounterDisplayType.Bar;
            descriptor.PaintStyle.DisplayBy = CounterProperties.CurrentValue;
            // Bar from 0 to 10 with one decimal place, for example 4.56 is shown as "4.6 sec".
            descriptor.PaintStyle.MaxScale = 10;
            descriptor.PaintStyle.MinScale = 0;
            descriptor.PaintStyle.NumberFormat = "#0.0 sec";
            var alDescriptor = descriptor.StressDescriptorEx.Default;
            // Both levels are enabled, at 20 and 10, and both carry load 0, unlike the 2 and 1
            // used for the other columns.
            CreateConstraint(alDescriptor.HighValue, true, 20, 0);
            CreateConstraint(alDescriptor.MidValue, true, 10, 0);
            collection.Add(descriptor);

            return collection;
        }

        #endregion

        #endregion
    }
}
