/*
 * Builds and publishes the schema factory's default counter setup. For each table name it keeps a
 * collection of counter descriptors. Each descriptor carries a paint style (display type, the
 * property that drives the display, scale bounds, and a number format or formatter name) and a
 * default stress descriptor with a mid and a high threshold level. InitializeDefaultCounters calls
 * one builder per table, gathers the results in a local dictionary and only then stores them in
 * the static DefaultCounters property, which every instance shares. InitializeCountersFormatters
 * fills a separate static map from formatter names to formatter objects, which a paint style's
 * FormatterName refers to.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Common;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Records a filter editor for one counter of one table in the two-level
        /// CustomeFilterEditors map. The inner per-table dictionary is created the first time a
        /// table is seen. Both levels are written through the indexer, so calling again with the
        /// same table and counter name replaces the earlier editor instead of throwing.
        /// </summary>
        private void AddCustomFilterEditor(string tableName, string counterName, FilterEditorInfos.FilterEditorInfo counterFilter)
        {
            if(!CustomeFilterEditors.TryGetValue(tableName, out var dictionary))
            {
                CustomeFilterEditors[tableName] = new Dictionary<string, FilterEditorInfos.FilterEditorInfo>();
            }

            CustomeFilterEditors[tableName][counterName] = counterFilter;
        }

        /// <summary>
        /// Static, so the table layout settings are shared by every factory instance; the private
        /// setter means only code in this class can replace the dictionary.
        /// </summary>
        public static Dictionary<string, TableLayoutCollection> DefaultTableSettings
        {
            get { return defaultTableSettings; }
            private set { defaultTableSettings = value; }
        }

        /// <summary>
        /// Static map from table name to default counters, shared by every instance and assigned
        /// from inside this class by InitializeDefaultCounters.
        /// </summary>
        public static Miscellaneous.ReadOnlyDictionary<string, CounterDescriptorCollection> DefaultCounters
        {
            get { return defaultCounters; }
            private set { defaultCounters = value; }
        }

        /// <summary>
        /// Builds the default counter collection for every listed table and publishes it as
        /// DefaultCounters. Each key is a table name and each value comes from one builder call.
        /// Keys are written with the indexer, so a repeated key would silently keep the last
        /// builder's result rather than throw. The property is assigned only as the final step, so
        /// readers see either the previous map or the complete new one, never a half-filled one.
        /// </summary>
        private void InitializeDefaultCounters()
        {
            // Entries are collected in a plain dictionary first and wrapped only once all tables
            // have been added.
            var dictionary = new Dictionary<string, CounterDescriptorCollection>();
            CounterDescriptorCollection counterCollection = null;

            counterCollection = this.BuildCounterDescriptors6();
            dictionary["Computers"] = counterCollection;

            counterCollection = this.BuildCounterCollection();
            dictionary["Sessions"] = counterCollection;

            counterCollection = this.CreateExtendedCounterSet();
            dictionary["Processes"] = counterCollection;

            counterCollection = this.CreateBasicCounterSet();
            dictionary["Accounts"] = counterCollection;

            // CreateSystemPerformanceCounters, defined below, supplies the ProcessGroups table.
            // Builder names do not follow table names, so check this assignment, not the builder's
            // name, when changing which counters a table gets.
            counterCollection = this.CreateSystemPerformanceCounters();
            dictionary["ProcessGroups"] = counterCollection;

            counterCollection = this.CreateCounterDescriptors3();
            dictionary["Folders"] = counterCollection;

            // CreateEventsCounters returns an empty collection, so Events has an entry with no
            // counters.
            counterCollection = this.CreateEventsCounters();
            dictionary["Events"] = counterCollection;

            counterCollection = this.BuildCounterDescriptors();
            dictionary["Hosts"] = counterCollection;

            counterCollection = this.BuildDefaultCounters();
            dictionary["VMs"] = counterCollection;

            counterCollection = this.CreateCounterDescriptors2();
            dictionary["HFolders"] = counterCollection;

            counterCollection = this.CreateDefaultCounters();
            dictionary["LogicalDisks"] = counterCollection;

            counterCollection = this.BuildCounterDescriptors5();
            dictionary["FsLogixDisks"] = counterCollection;

            counterCollection = this.BuildCounterDescriptors2();
            dictionary["Datastores"] = counterCollection;

            counterCollection = this.BuildCounterDescriptors4();
            dictionary["Datastores on Hosts"] = counterCollection;

            counterCollection = this.CreateStorageCounters();
            dictionary["vDisks"] = counterCollection;

            counterCollection = this.CreateLicenseCounters();
            dictionary["Citrix Licenses"] = counterCollection;

            counterCollection = this.BuildMainCounterSchema();
            dictionary["XD_VDA"] = counterCollection;

            counterCollection = this.BuildBrokerCounterSchema();
            dictionary["XD_Brokers"] = counterCollection;

            counterCollection = this.CreateSessionTimingCounters();
            dictionary["XD_Sessions"] = counterCollection;

            counterCollection = this.CreateCounterDescriptors();
            dictionary["XD_DeliveryGroups"] = counterCollection;

            counterCollection = this.BuildCounterDescriptors3();
            dictionary["XD_Site"] = counterCollection;

            counterCollection = this.CreateHzCounters();
            dictionary["XD_Folder"] = counterCollection;

            counterCollection = this.BuildAwsCounterDescriptors();
            dictionary["AwsComputer"] = counterCollection;

            counterCollection = this.CreateAwsCounterDescriptors();
            dictionary["AwsFolder"] = counterCollection;

            // AwsWorkspace likewise maps to an empty collection.
            counterCollection = this.CreateAwsWorkspaceCounters();
            dictionary["AwsWorkspace"] = counterCollection;

            counterCollection = this.CreateAzureCounters();
            dictionary["AzureComputer"] = counterCollection;

            counterCollection = this.BuildAvdWorkspaceCounters();
            dictionary["AvdWorkspaces"] = counterCollection;

            counterCollection = this.BuildApplicationGroupCounters();
            dictionary["AvdApplicationGroups"] = counterCollection;

            counterCollection = this.BuildAvdHostPoolCounters();
            dictionary["AvdHostPools"] = counterCollection;

            counterCollection = this.BuildSessionStateCounters();
            dictionary["AvdUserSessions"] = counterCollection;

            counterCollection = this.BuildDiskStateCounters();
            dictionary["AzureVirtualDisk"] = counterCollection;

            counterCollection = this.BuildAzureCounters();
            dictionary["AzureFolder"] = counterCollection;

            counterCollection = this.BuildCloudCounters();
            dictionary["CloudConnectionsFolder"] = counterCollection;

            counterCollection = this.CreateXdCounterDescriptors();
            dictionary["XD_Applications"] = counterCollection;

            counterCollection = this.CreateAvdCounters();
            dictionary["AvdRemoteApps"] = counterCollection;

            counterCollection = this.CreateUsageCounterDescriptors();
            dictionary["XD_Users"] = counterCollection;


            counterCollection = this.BuildNetScalerCounters();
            dictionary["NetScalers"] = counterCollection;

            counterCollection = this.BuildLoadBalancerCounters();
            dictionary["LoadBalancers"] = counterCollection;

            counterCollection = this.CreateGatewayCounters();
            dictionary["Gateways"] = counterCollection;

            counterCollection = this.GetNetworkCounters();
            dictionary["NICs"] = counterCollection;

            counterCollection = this.GetServiceCounters();
            dictionary["LBServiceGroups"] = counterCollection;

            counterCollection = this.GetLoadBalancingCounters();
            dictionary["LBServices"] = counterCollection;

            counterCollection = this.GetNetScalerCounters();
            dictionary["NetScalerFolder"] = counterCollection;

            counterCollection = this.GetLogOnDurationCounters();
            dictionary["XD_Application_Instances"] = counterCollection;

            counterCollection = this.CreateConnectorCounters();
            dictionary["CloudConnector"] = counterCollection;

            // Another empty collection, so this table also has an entry without counters.
            counterCollection = this.CreateCitrixConnectionFailureCounters();
            dictionary["CitrixConnectionFailureLog"] = counterCollection;

            // Both registration-failure tables use the same builder. Each call creates a new
            // collection and descriptor, so the two entries are separate objects, and editing one
            // table's Level counter does not change the other's.
            counterCollection = this.CreateRegistrationFailureCounters();
            dictionary["RegistrationFailureEvents"] = counterCollection;

            counterCollection = this.CreateRegistrationFailureCounters();
            dictionary["GlobalRegistrationFailureEvents"] = counterCollection;

            counterCollection = BuildGpuCounters();
            dictionary["GPUs"] = counterCollection;

            counterCollection = this.BuildVgpuCounters();
            dictionary["vGPUs"] = counterCollection;

            counterCollection = this.CreateHealthCounters();
            dictionary["UAGs"] = counterCollection;

            // The completed dictionary is wrapped and stored in the static property, replacing any
            // earlier map for all instances at once.
            DefaultCounters = new Miscellaneous.ReadOnlyDictionary<string, CounterDescriptorCollection>(dictionary);
        }

        /// <summary>
        /// Returns a new, empty collection, giving its table a default entry with no counters.
        /// </summary>
        private CounterDescriptorCollection CreateAwsWorkspaceCounters()
        {
            var counterCollection = new CounterDescriptorCollection();
            return counterCollection;
        }

        /// <summary>
        /// Builds two bar counters, ConnectorStatus and VersionState, both driven by the LOAD
        /// property on a 0 to 1 scale and shown with the clean labeled formatter. They differ only
        /// in which threshold level is live: ConnectorStatus enables just the high level, and
        /// VersionState enables just the mid level.
        /// </summary>
        private CounterDescriptorCollection CreateConnectorCounters()
        {
            var counterCollection = new CounterDescriptorCollection();
            CounterDescriptor counter;

            counter = new CounterDescriptor("ConnectorStatus");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bars;
            counter.PaintStyle.DisplayBy = CounterProperties.LOAD;
            counter.PaintStyle.MaxScale = 1;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            // The default stress descriptor is edited in place through this reference, so the
            // changes land on the counter without being assigned back.
            CounterStressDescriptor cDescriptor = counter.StressDescriptorEx.Default;
            cDescriptor.SeverityBy = CounterProperties.LOAD;
            // The mid level is switched off. Its threshold of 1 is still stored, and its load
            // value is left as it was.
            cDescriptor.MidValue.Enabled = false;
            cDescriptor.MidValue.Threshold = 1;
            // High level on at threshold 2 with load value 2, so this is the only active severity
            // level for ConnectorStatus.
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, true, 2, 2);

            counterCollection.Add(counter);

            counter = new CounterDescriptor("VersionState");
            counter.PaintStyle.DisplayType = eCounterDisplayType.Bars;
            counter.PaintStyle.DisplayBy = CounterProperties.LOAD;
            counter.PaintStyle.MaxScale = 1;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            // cDescriptor is reused and now points at VersionState's default stress descriptor.
            cDescriptor = counter.StressDescriptorEx.Default;
            cDescriptor.SeverityBy = CounterProperties.LOAD;
            // This is the reverse of ConnectorStatus. High is disabled, though its value 2 is
            // kept, and mid is enabled through ApplyThreshold at threshold 2 with load value 2.
            cDescriptor.HighValue.Enabled = false;
            cDescriptor.HighValue.Threshold = 2;
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, true, 2, 2);

            counterCollection.Add(counter);

            return counterCollection;
        }

        /// <summary>
        /// Returns a new, empty collection for its table.
        /// </summary>
        private CounterDescriptorCollection CreateCitrixConnectionFailureCounters()
        {
            var counterCollection = new CounterDescriptorCollection();
            return counterCollection;
        }

        /// <summary>
        /// Builds a single bar counter named Level on a 0 to 1 LOAD scale. Severity comes from LOAD
        /// with two enabled levels: mid at threshold 2 with load value 1, and high at threshold 3
        /// with load value 2. A fresh collection is made on every call, so the two tables
        /// InitializeDefaultCounters fills from this builder get distinct objects.
        /// </summary>
        private CounterDescriptorCollection CreateRegistrationFailureCounters()
        {
            var counterCollection = new CounterDescriptorCollection();
            var counter = new CounterDescriptor("Level");

            counter.PaintStyle.DisplayType = eCounterDisplayType.Bars;
            counter.PaintStyle.DisplayBy = CounterProperties.LOAD;
            counter.PaintStyle.MaxScale = 1;
            counter.PaintStyle.MinScale = 0;
            counter.PaintStyle.FormatterName = CounterFormmaterName.CleanLabeledCounterFormatter;

            CounterStressDescriptor cDescriptor = counter.StressDescriptorEx.Default;
            cDescriptor.SeverityBy = CounterProperties.LOAD;
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, true, 3, 2);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, true, 2, 1);

            counterCollection.Add(counter);

            return counterCollection;
        }

        #region debug code
        /// <summary>
        /// Writes every table's counters to the debug log as comma-separated text. Each table gets
        /// a banner line with its display name and a header row, then one row per counter with its
        /// column header, DisplayBy, MinScale and MaxScale. All text goes into one StringBuilder
        /// and is logged once at the end.
        /// </summary>
        private void DumpCountersToLog(Dictionary<string, CounterDescriptorCollection> collection)
        {
            System.Text.StringBuilder csvSB = new System.Text.StringBuilder();

            foreach (var kv in collection)
            {
                // The try covers one table at a time. If a step throws, only the exception message
                // is logged, the rest of that table's rows are skipped, rows already appended stay
                // in the output, and the loop moves on to the next table.
                try
                {
                    csvSB.AppendLine("======================" + ZalriVioSchema.TableNameToTableDisplayName(kv.Key) + "==================");
                    csvSB.AppendLine("ColumnName, DisplayBy, MinScale, MaxScale");

                    // Enumerating a collection yields name/descriptor pairs; only the descriptor
                    // part is used below.
                    foreach (KeyValuePair<string, CounterDescriptor> counterDescriptor in kv.Value)
                    {
                        CounterDescriptor descriptor = counterDescriptor.Value;
                        CounterThresholdDescriptor highValue = descriptor.StressDescriptorEx.Default.HighValue;
                        CounterThresholdDescriptor midValue = descriptor.StressDescriptorEx.Default.MidValue;

                        CounterPaintStyle paintStyle = descriptor.PaintStyle;

                        var displayBy = paintStyle.DisplayBy;

                        var minScale = paintStyle.MinScale;
                        var maxScale = paintStyle.MaxScale;

                        // The header is resolved from the table key and the descriptor's own
                        // CounterName, not from the pair's key.
                        var name = ZalriVioSchema.GetHeaderFromColumnName(kv.Key, descriptor.CounterName);

                        csvSB.AppendLine(string.Format("{0},{1},{2},{3}", name, displayBy, minScale, maxScale));
                    }
                }
                catch (Exception exc)
                {
                    log.Debug(exc.Message);
                }
            }

            // One debug entry holds the whole dump, including any table whose section was cut
            // short by an exception.
            log.Debug(csvSB.ToString());
        }


        #endregion

        /// <summary>
        /// Creates a new static map from each formatter name to one shared formatter instance,
        /// replacing any previous map. Add throws on a duplicate key, so each name can appear only
        /// once, and a name left out of this list has no entry. Paint styles refer to these
        /// formatters by name, as the connector and registration counters do with
        /// CleanLabeledCounterFormatter.
        /// </summary>
        private void InitializeCountersFormatters()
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
        /// Static and shared by all instances; only this class can assign a new dictionary.
        /// </summary>
        public static Dictionary<CounterFormmaterName, CounterFormatter> CountersFormatterDictionary
        {
            get { return countersFormatters; }
            private set { countersFormatters = value; }
        }

        /// <summary>
        /// Returns the column names of the given table's default descriptor, in the order
        /// GetAllColumns yields them. ConvertAll builds a new list, so callers can change the
        /// result without touching the descriptor's columns.
        /// </summary>
        public static List<string> GetDefaultPresetColumns(string tableName)
        {
            return GetDefaultTableDescriptor(tableName).GetAllColumns().ConvertAll(cl => cl.ColumnName);
        }

        /// <summary>
        /// Writes the three settings of one threshold level together. Callers switch a level off by
        /// passing enabled=false with threshold 0, which still overwrites any threshold already
        /// stored. Elsewhere in this file the high level usually gets load value 2 and the mid
        /// level 1.
        /// </summary>
        private static void ApplyThreshold(CounterThresholdDescriptor thresholdDescriptor, bool enabled, ulong threshold, int loadValue)
        {
            thresholdDescriptor.Enabled = enabled;
            thresholdDescriptor.Threshold = threshold;
            thresholdDescriptor.LoadValue = loadValue;
        }

        /// <summary>
        /// Returns a new, empty collection, so the Events table has an entry with no counters.
        /// </summary>
        private CounterDescriptorCollection CreateEventsCounters()
        {
            var counterCollection = new CounterDescriptorCollection();
            return counterCollection;
        }

        /// <summary>
        /// Builds the counters for the table stored as ProcessGroups: CPU, page faults, five
        /// counters in "Bytes" format, process and machine counts, IO read and write rates, and
        /// AppLoadTime. Each region creates a descriptor, sets its paint style, writes both
        /// threshold levels and adds it. The locals counter, style and cDescriptor are reused
        /// across regions, so each must be reassigned at the top of its region before use.
        /// </summary>
        CounterDescriptorCollection CreateSystemPerformanceCounters()
        {
            var cdc = new CounterDescriptorCollection();

            CounterDescriptor counter = null;

            CounterPaintStyle style = null;

            #region CPU
            counter = new CounterDescriptor("CPU");
            style = counter.PaintStyle;
            // CPU is shown as a label with "#0\%". The doubled backslash in the C# literal leaves
            // one backslash, which makes .NET print % literally instead of multiplying by 100, so
            // 37 shows as "37%" rather than "3700%".
            style.DisplayType = eCounterDisplayType.Label;
            style.DisplayBy = CounterProperties.LOAD;
            style.MaxScale = 100;
            style.MinScale = 100;
            style.NumberFormat = "#0\\%";


            // SeverityBy is not set for CPU, so it keeps whatever the default descriptor already
            // holds. Both levels are enabled: high at 20 with load value 2 and mid at 10 with load
            // value 1.
            CounterStressDescriptor cDescriptor = counter.StressDescriptorEx.Default;
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, true, 20, 2);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, true, 10, 1);

            cdc.Add(counter);
            #endregion

            #region PageFaultsPerSec
            counter = new CounterDescriptor("PageFaultPerSec");
            style = counter.PaintStyle;
            style.DisplayType = eCounterDisplayType.Label;
            // Unlike the other counters here, page faults are displayed by the ID property rather
            // than LOAD.
            style.DisplayBy = CounterProperties.ID;
            style.MaxScale = -17;
            style.MinScale = 2000;
            style.NumberFormat = "";


            cDescriptor = counter.StressDescriptorEx.Default;
            // Both levels are turned off, and these calls also reset their stored thresholds to 0.
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, false, 0, 2);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, false, 0, 1);

            cdc.Add(counter);
            #endregion

            #region PrivateBytes
            counter = new CounterDescriptor("PrivateBytes");
            style = counter.PaintStyle;
            style.DisplayType = eCounterDisplayType.Bars;
            style.DisplayBy = CounterProperties.LOAD;
            style.MaxScale = -17;
            // 500u is an unsigned literal multiplied by ByteUnitScale; all five "Bytes" counters
            // in this method share this MinScale.
            style.MinScale = 500u * ByteUnitScale;
            style.NumberFormat = "Bytes";
            // Every counter here that uses the "Bytes" format also sets EditTresholdFactor to
            // MemorySize.MEGA.
            counter.EditTresholdFactor = MemorySize.MEGA;


            cDescriptor = counter.StressDescriptorEx.Default;
            // Severity is taken from LOAD, but both levels below are disabled, so no threshold
            // level is active by default.
            cDescriptor.SeverityBy = CounterProperties.LOAD;
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, false, 0, 2);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, false, 0, 1);



            cdc.Add(counter);
            #endregion

            #region WorkingSet
            counter = new CounterDescriptor("WorkingSet");
            style = counter.PaintStyle;
            style.DisplayType = eCounterDisplayType.Bars;
            style.DisplayBy = CounterProperties.LOAD;
            style.MaxScale = -17;
            style.MinScale = 500u * ByteUnitScale;
            style.NumberFormat = "Bytes";
            counter.EditTresholdFactor = MemorySize.MEGA;


            cDescriptor = counter.StressDescriptorEx.Default;
            cDescriptor.SeverityBy = CounterProperties.LOAD;
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, false, 0, 2);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, false, 0, 1);

            cdc.Add(counter);
            #endregion

            #region cMaxInstance
            // cMaxInstance, cMinInstance and cAvgInstance carry identical settings, so change all
            // three together to keep them consistent.
            counter = new CounterDescriptor("cMaxInstance");
            style = counter.PaintStyle;
            style.DisplayType = eCounterDisplayType.Bars;
            style.DisplayBy = CounterProperties.LOAD;
            style.MaxScale = -17;
            style.MinScale = 500u * ByteUnitScale;
            style.NumberFormat = "Bytes";
            counter.EditTresholdFactor = MemorySize.MEGA;



            cDescriptor = counter.StressDescriptorEx.Default;
            cDescriptor.SeverityBy = CounterProperties.LOAD;
            // Unlike PrivateBytes and WorkingSet, both levels are enabled here, with the high
            // threshold 524288000 set above the mid threshold 367001600.
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, true, 524288000, 2);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, true, 367001600, 1);

            cdc.Add(counter);
            #endregion

            #region cMinInstance
            counter = new CounterDescriptor("cMinInstance");
            style = counter.PaintStyle;
            style.DisplayType = eCounterDisplayType.Bars;
            style.DisplayBy = CounterProperties.LOAD;
            style.MaxScale = -17;
            style.MinScale = 500u * ByteUnitScale;
            style.NumberFormat = "Bytes";
            counter.EditTresholdFactor = MemorySize.MEGA;



            cDescriptor = counter.StressDescriptorEx.Default;
            cDescriptor.SeverityBy = CounterProperties.LOAD;
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, true, 524288000, 2);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, true, 367001600, 1);

            cdc.Add(counter);
            #endregion

            #region cAvgInstance
            counter = new CounterDescriptor("cAvgInstance");
            style = counter.PaintStyle;
            style.DisplayType = eCounterDisplayType.Bars;
            style.DisplayBy = CounterProperties.LOAD;
            style.MaxScale = -17;
            style.MinScale = 500u * ByteUnitScale;
            style.NumberFormat = "Bytes";
            counter.EditTresholdFactor = MemorySize.MEGA;



            cDescriptor = counter.StressDescriptorEx.Default;
            cDescriptor.SeverityBy = CounterProperties.LOAD;
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, true, 524288000, 2);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, true, 367001600, 1);

            cdc.Add(counter);
            #endregion

            #region Processes
            // Processes and Machines are plain bar counts with MinScale 0, an empty number format
            // and no active thresholds.
            counter = new CounterDescriptor("Processes");
            style = counter.PaintStyle;
            style.DisplayType = eCounterDisplayType.Bars;
            style.DisplayBy = CounterProperties.LOAD;
            style.MaxScale = -17;
            style.MinScale = 0;
            style.NumberFormat = "";


            cDescriptor = counter.StressDescriptorEx.Default;
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, false, 0, 2);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, false, 0, 1);

            cdc.Add(counter);
            #endregion

            #region Machines
            counter = new CounterDescriptor("Machines");
            style = counter.PaintStyle;
            style.DisplayType = eCounterDisplayType.Bars;
            style.DisplayBy = CounterProperties.LOAD;
            style.MaxScale = -17;
            style.MinScale = 0;
            style.NumberFormat = "";


            cDescriptor = counter.StressDescriptorEx.Default;
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, false, 0, 2);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, false, 0, 1);

            cdc.Add(counter);
            #endregion

            #region IOReadOperationsPerSec
            // The IO read and write rates are labels with MinScale 10 and no active thresholds.
            counter = new CounterDescriptor("IOReadOperationsPerSec");
            style = counter.PaintStyle;
            style.DisplayType = eCounterDisplayType.Label;
            style.DisplayBy = CounterProperties.LOAD;
            style.MaxScale = -17;
            style.MinScale = 10;
            style.NumberFormat = "";


            cDescriptor = counter.StressDescriptorEx.Default;
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, false, 0, 2);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, false, 0, 1);

            cdc.Add(counter);
            #endregion

            #region IOWriteOperationsPerSec
            counter = new CounterDescriptor("IOWriteOperationsPerSec");
            style = counter.PaintStyle;
            style.DisplayType = eCounterDisplayType.Label;
            style.DisplayBy = CounterProperties.LOAD;
            style.MaxScale = -17;
            style.MinScale = 10;
            style.NumberFormat = "";


            cDescriptor = counter.StressDescriptorEx.Default;
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, false, 0, 2);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, false, 0, 1);

            cdc.Add(counter);
            #endregion

            #region AppLoadTime
            // AppLoadTime is a bar on a 0 to 10 scale. "#0.0 sec" prints one decimal place and a
            // literal suffix, so 3.14 appears as "3.1 sec".
            counter = new CounterDescriptor("AppLoadTime");
            style = counter.PaintStyle;
            style.DisplayType = eCounterDisplayType.Bars;
            style.DisplayBy = CounterProperties.LOAD;
            style.MaxScale = 10;
            style.MinScale = 0;
            style.NumberFormat = "#0.0 sec";


            cDescriptor = counter.StressDescriptorEx.Default;
            // Both levels are enabled, at 20 and 10, but pass 0 as load value instead of the 2 and
            // 1 used by the CPU counter.
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.HighValue, true, 20, 0);
            ConsoleSchemaFactory.ApplyThreshold(cDescriptor.MidValue, true, 10, 0);

            cdc.Add(counter);
            #endregion

            return cdc;
        }
    }
}
