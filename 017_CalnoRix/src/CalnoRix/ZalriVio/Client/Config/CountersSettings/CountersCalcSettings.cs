/*
 * Holds per-table display and severity settings for counters. The outer dictionary maps a table
 * name to a TableCountersCalcSettings, whose CountersSettings dictionary maps a counter name to a
 * CounterConfig. GetConfigForCounter looks up a setting and falls back to CounterConfig.Default
 * when it is missing. TryGetConfigForCounter yields null instead and turns any exception into a
 * trace line plus null, and TryGetCloneConfigForCounter layers a reflection-based field copy on
 * top of it. The static Default property and GetDefaultCountersForEntity build fresh objects from
 * private per-table factory methods on every call, and memory thresholds are written as multiples
 * of MEGA (1024 * 1024).
 */
using System;

using System.Diagnostics;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.General;
using Systm = System;
using CalnoRix.Configuration;
using System.Reflection;
using CalnoRix.Collections;
using eCounterProperties = ZalriVio.Common.Enums.CounterProperties;

namespace CalnoRix.ZalriVio.Client.Config.CountersSettings
{
    public class CountersCalcSettings
    {
        /// <summary>
        /// Starts with an empty dictionary so that Default can add tables through the indexer right
        /// away. The public setter can still replace it, even with null, and only
        /// TryGetConfigForCounter checks for that case.
        /// </summary>
        public CountersCalcSettings()
        {
            TablesCountersSettings = new SynchronizedDictionary<string, TableCountersCalcSettings>();
        }
        
        /// <summary>
        /// Marked as a collection element for the configuration layer. Keys are table names such as
        /// "Computers" or "Processes", and each value's CountersSettings is keyed by counter name.
        /// </summary>
        [ConfigElement(IsCollection = true)]
        public SynchronizedDictionary<string, TableCountersCalcSettings> TablesCountersSettings { get; set; }

        /// <summary>
        /// Two-level lookup, table first and then counter, returning CounterConfig.Default when
        /// either key is absent. The stored instance itself is returned, not a copy, so a caller
        /// that edits it changes the shared settings; TryGetCloneConfigForCounter gives a private
        /// copy. Example: on Default settings, ("Computers", "PageFaultPerSec") falls through to
        /// CounterConfig.Default, because that table's key is spelled "PageFaultsPerSec".
        /// </summary>
        public CounterConfig GetConfigForCounter(string sTableName, string sCounterName)
        {
            TableCountersCalcSettings configTable;
            if (!TablesCountersSettings.TryGetValue(sTableName, out configTable))
                return CounterConfig.Default;

            // Unlike TryGetConfigForCounter, this path has no null check on the dictionary or on
            // the table entry and no exception handler, so any exception reaches the caller.
            CounterConfig configCounter = null;
            if (!configTable.CountersSettings.TryGetValue(sCounterName, out configCounter))
                return CounterConfig.Default;

            return configCounter;
        }

        /// <summary>
        /// Creates a CounterConfig with the parameterless constructor, then copies each public and
        /// non-public instance field that reflection returns from the source onto it. This also
        /// covers the backing fields of auto-properties, so property values come across too. The
        /// copy is shallow: reference-type fields end up shared by the source and the copy. Every
        /// copied field overwrites whatever the constructor put there.
        /// </summary>
        private static CounterConfig CreateCopyOfCounterConfig(CounterConfig config)
        {
            CounterConfig result = new CounterConfig();

            // The field list comes from the new object's type, which is exactly CounterConfig. The
            // same FieldInfo is then used to read from config and write to result.
            FieldInfo[] fields = result.GetType().GetFields(BindingFlags.Instance
                                                            | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (FieldInfo fi in fields)
            {
                fi.SetValue(result, fi.GetValue(config));
            }

            return result;
        }

        /// <summary>
        /// Null-returning variant of GetConfigForCounter. It returns null when the dictionary
        /// property is null, when the table is absent or maps to null, or when the counter is
        /// absent. Any exception thrown along the way is written to the trace output using
        /// sxDebug.GetRecursiveException and also becomes null. Callers therefore treat null as "no
        /// setting" and get no error to react to.
        /// </summary>
        public CounterConfig TryGetConfigForCounter(string sTableName, string sCounterName)
        {
            try
            {
                if(TablesCountersSettings == null)
                    return null;
                
                TableCountersCalcSettings configTable = null;
                // A table key that is present but holds a null value is handled the same as a
                // missing table.
                if (!TablesCountersSettings.TryGetValue(sTableName, out configTable) || configTable == null)
                    return null;

                CounterConfig configCounter = null;
                // The bool result is not needed here: a miss leaves configCounter at null, which
                // is then the value returned.
                configTable.CountersSettings.TryGetValue(sCounterName, out configCounter);
                return configCounter;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during TryGetConfigForCounter. " + sxDebug.GetRecursiveException(ex));
                return null;
            }
        }

        /// <summary>
        /// Returns a shallow, reflection-made copy of the stored setting, so the caller can edit it
        /// without touching TablesCountersSettings. It yields null for every case in which
        /// TryGetConfigForCounter yields null.
        /// </summary>
        public CounterConfig TryGetCloneConfigForCounter(string sTableName, string sCounterName)
        {
            try
            {
                var config = TryGetConfigForCounter(sTableName, sCounterName);
                
                if(config == null)
                    return null;
                
                // Copying runs inside the try block, so a reflection failure is traced and
                // reported as null, just like a miss.
                CounterConfig result = CreateCopyOfCounterConfig(config);
                return result;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error during TryGetConfigForCounter. " + sxDebug.GetRecursiveException(ex));
                return null;
            }
        }

        /// <summary>
        /// 1024 * 1024 = 1,048,576, converted once to UInt32. Thresholds below scale it, for
        /// example 500 * MEGA = 524,288,000, 350 * MEGA = 367,001,600, 200 * MEGA = 209,715,200 and
        /// 10 * MEGA = 10,485,760.
        /// </summary>
        private static readonly UInt32 MEGA = Systm.Convert.ToUInt32(1024 * 1024);

        /// <summary>
        /// Builds a brand-new settings object on each get, with five tables whose keys match the
        /// TableName that each factory sets. A caller may therefore modify the result without
        /// affecting anyone else's Default. Event log entries get no table here;
        /// GetDefaultCountersForEntity maps them to a factory that returns null.
        /// </summary>
        public static CountersCalcSettings Default
        {
            get
            {
                CountersCalcSettings config = new CountersCalcSettings();

                // Indexer assignment adds or replaces, so if a key were repeated only the last
                // table assigned would stay.
                config.TablesCountersSettings["Accounts"] = GetAccountsDefaultsCounters();
                // The "ProcessGroups" table is built by GetExecutablesDefaultsCounters, the same
                // factory GetDefaultCountersForEntity uses for eEntityType.ProcessGroup.
                config.TablesCountersSettings["ProcessGroups"] = GetExecutablesDefaultsCounters();
                // "Computers" is built by GetMachinesDefaultsCounters, which
                // GetDefaultCountersForEntity returns for eEntityType.Machine.
                config.TablesCountersSettings["Computers"] = GetMachinesDefaultsCounters();
                config.TablesCountersSettings["Processes"] = GetProcessesDefaultsCounters();
                config.TablesCountersSettings["Sessions"] = GetSessionsDefaultsCounters();
               
                return config;
            }
        }


        /// <summary>
        /// Three counters for the Accounts table: CPU as a percent-formatted graph, PageFaultPerSec
        /// as an unformatted graph of the history average, and PrivateBytes as a memory-formatted
        /// bar. Each entry is a separate CounterConfig whose Name is set to the same text as its
        /// dictionary key.
        /// </summary>
        private static TableCountersCalcSettings GetAccountsDefaultsCounters()
        {
            TableCountersCalcSettings config = new TableCountersCalcSettings();

            config.TableName = "Accounts";
            // All five default tables set this flag to true.
            config.IsTableStressByVisibility = true;

            CounterConfig counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = 100;
            counterConfig.iMinScale = 100;
            // Account CPU severity is judged on the current value with thresholds 25 and 50. The
            // ProcessGroups and Computers CPU entries judge the history average instead.
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 25;
            counterConfig.SeverityHighValue = 50;
            counterConfig.NumberFormat = CounterConfig.PercentNumberFormat;
            counterConfig.Name = "CPU";
            config.CountersSettings["CPU"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.AverageInHistory;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 2000;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "PageFaultPerSec";
            config.CountersSettings["PageFaultPerSec"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            // 500 * MEGA = 524,288,000. This is the iMinScale of every MemoryNumberFormat counter
            // in this file except the three Computers drive counters, which use 10 * MEGA.
            counterConfig.iMinScale = 500 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "PrivateBytes";
            config.CountersSettings["PrivateBytes"] = counterConfig;

            return config;
        }
        
        /// <summary>
        /// Returns null, so GetDefaultCountersForEntity yields null for eEntityType.EventLogEntry
        /// just as it does for an unlisted entity type.
        /// </summary>
        private static TableCountersCalcSettings GetEventssDefaultsCounters()
        {
            return null;
        }

        /// <summary>
        /// Seven counters for the ProcessGroups table. CPU displays the current value but rates
        /// severity on the history average, with thresholds 10 and 20. cMaxInstance, cMinInstance
        /// and cAvgInstance share memory thresholds of mid 350 * MEGA = 367,001,600 and high 500 *
        /// MEGA = 524,288,000. PrivateBytes and WorkingSet leave both thresholds at 0.
        /// </summary>
        private static TableCountersCalcSettings GetExecutablesDefaultsCounters()
        {
            TableCountersCalcSettings config = new TableCountersCalcSettings();

            config.TableName = "ProcessGroups";
            config.IsTableStressByVisibility = true;

            CounterConfig counterConfig = new CounterConfig();

            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = 100;
            counterConfig.iMinScale = 100;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 10;
            counterConfig.SeverityHighValue = 20;
            counterConfig.NumberFormat = CounterConfig.PercentNumberFormat;
            counterConfig.Name = "CPU";
            config.CountersSettings["CPU"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.AverageInHistory;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 2000;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "PageFaultPerSec";
            config.CountersSettings["PageFaultPerSec"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 500 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "PrivateBytes";
            config.CountersSettings["PrivateBytes"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 500 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "WorkingSet";
            config.CountersSettings["WorkingSet"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 500 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 350 * MEGA;
            counterConfig.SeverityHighValue = 500 * MEGA;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "cMaxInstance";
            config.CountersSettings["cMaxInstance"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 500 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 350 * MEGA;
            counterConfig.SeverityHighValue = 500 * MEGA;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "cMinInstance";
            config.CountersSettings["cMinInstance"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 500 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 350 * MEGA;
            counterConfig.SeverityHighValue = 500 * MEGA;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "cAvgInstance";
            config.CountersSettings["cAvgInstance"] = counterConfig;

            return config;
        }

        /// <summary>
        /// The largest default table: twenty-one counters for the Computers table, covering CPU,
        /// page faults, disk, network, drive space, memory, error and warning rates, session
        /// counts, DNS registrations, server load and process count. Each key is distinct and
        /// equals the counter's Name.
        /// </summary>
        private static TableCountersCalcSettings GetMachinesDefaultsCounters()
        {
            TableCountersCalcSettings config = new TableCountersCalcSettings();

            config.TableName = "Computers";
            config.IsTableStressByVisibility = true;

            CounterConfig counterConfig = new CounterConfig();

            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = 100;
            counterConfig.iMinScale = 100;
            // Machine CPU is rated on the history average with thresholds 80 and 90. That is far
            // above the account (25/50) and process-group (10/20) CPU thresholds.
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 80;
            counterConfig.SeverityHighValue = 90;
            counterConfig.NumberFormat = CounterConfig.PercentNumberFormat;
            counterConfig.Name = "CPU";
            config.CountersSettings["CPU"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.AverageInHistory;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 2000;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 10;
            counterConfig.SeverityHighValue = 20;
            counterConfig.NumberFormat = Systm.String.Empty;
            // This key is "PageFaultsPerSec", with an s after Fault, while the other tables use
            // "PageFaultPerSec". A Computers lookup must use this exact spelling or it misses.
            counterConfig.Name = "PageFaultsPerSec";
            config.CountersSettings["PageFaultsPerSec"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 4;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 10;
            counterConfig.SeverityHighValue = 50;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "AvgDiskReadPerSec";
            config.CountersSettings["AvgDiskReadPerSec"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 4;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 10;
            counterConfig.SeverityHighValue = 50;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "AvgDiskWritePerSec";
            config.CountersSettings["AvgDiskWritePerSec"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.AverageInHistory;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 2000;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "NetSentData";
            config.CountersSettings["NetSentData"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.AverageInHistory;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 2000;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "NetReceivedData";
            config.CountersSettings["NetReceivedData"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.AverageInHistory;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 2000;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "NetTotalData";
            config.CountersSettings["NetTotalData"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            // Drive counters use iMinScale 10 * MEGA = 10,485,760. MinSpaceDrive and
            // SystemDriveFreeSpace also get severity thresholds of 200 * MEGA = 209,715,200 (mid)
            // and 500 * MEGA = 524,288,000 (high), while MaxSpaceDrive leaves both at 0.
            counterConfig.iMinScale = 10 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 200 * MEGA;
            counterConfig.SeverityHighValue = 500 * MEGA;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "MinSpaceDrive";
            config.CountersSettings["MinSpaceDrive"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 10 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 200 * MEGA;
            counterConfig.SeverityHighValue = 500 * MEGA;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "SystemDriveFreeSpace";
            config.CountersSettings["SystemDriveFreeSpace"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 10 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "MaxSpaceDrive";
            config.CountersSettings["MaxSpaceDrive"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            // MemoryInUse is the only counter given IntPrecentNumberFormat. Its scale values are
            // 100 and its thresholds 70 and 80.
            counterConfig.iMaxScale = 100;
            counterConfig.iMinScale = 100;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 70;
            counterConfig.SeverityHighValue = 80;
            counterConfig.NumberFormat = CounterConfig.IntPrecentNumberFormat;
            counterConfig.Name = "MemoryInUse";
            config.CountersSettings["MemoryInUse"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 4;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 1;
            counterConfig.SeverityHighValue = 2;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "AvgDiskQueue";
            config.CountersSettings["AvgDiskQueue"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.AverageInHistory;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 10;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "oErrorRate";
            config.CountersSettings["oErrorRate"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.AverageInHistory;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 10;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "oWarningRate";
            config.CountersSettings["oWarningRate"] = counterConfig;

            // The four session counts use the five-argument CounterConfig constructor instead of
            // field assignments. They then set only the display source, the severity source and
            // the name, so NumberFormat and every other field keep whatever that constructor gives
            // them.
            counterConfig = new CounterConfig(0, 0, eCounterDisplayType.Bar, 5, 0);
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.Name = "oActiveSessions";
            config.CountersSettings["oActiveSessions"] = counterConfig;

            counterConfig = new CounterConfig(0, 0, eCounterDisplayType.Bar, 5, 0);
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.Name = "oDisconnectedSessions";
            config.CountersSettings["oDisconnectedSessions"] = counterConfig;

            counterConfig = new CounterConfig(0, 0, eCounterDisplayType.Bar, 5, 0);
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.Name = "oUserSessions";
            config.CountersSettings["oUserSessions"] = counterConfig;

            counterConfig = new CounterConfig(0, 0, eCounterDisplayType.Bar, 5, 0);
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.Name = "TotalSessions";
            config.CountersSettings["TotalSessions"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 1;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            // DNSRegisteredIPs never assigns NumberFormat, so it keeps the value that
            // CounterConfig's parameterless constructor leaves.
            counterConfig.SeverityHighValue = 0;
            counterConfig.SeverityMidValue = 0;
            counterConfig.Name = "DNSRegisteredIPs";
            config.CountersSettings["DNSRegisteredIPs"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 10;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "ServerLoad";
            config.CountersSettings["ServerLoad"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 50;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 0;
            counterConfig.SeverityHighValue = 0;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "TotalProcesses";
            config.CountersSettings["TotalProcesses"] = counterConfig;

            return config;
        }

        /// <summary>
        /// Four counters for the Processes table. CPU is keyed "CPU_Usage" here rather than "CPU",
        /// uses iMinScale 10 and rates severity on the history average with thresholds 10 and 20.
        /// PageFaultPerSec gets thresholds 1000 and 4000. Both memory bars display and rate the
        /// history average, whereas the matching Sessions counters use the current value.
        /// </summary>
        private static TableCountersCalcSettings GetProcessesDefaultsCounters()
        {
            TableCountersCalcSettings config = new TableCountersCalcSettings();

            config.TableName = "Processes";
            config.IsTableStressByVisibility = true;

            CounterConfig counterConfig = new CounterConfig();

            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 10;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 10;
            counterConfig.SeverityHighValue = 20;
            counterConfig.NumberFormat = CounterConfig.PercentNumberFormat;
            counterConfig.Name = "CPU_Usage";
            config.CountersSettings["CPU_Usage"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.AverageInHistory;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 10;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 1000;
            counterConfig.SeverityHighValue = 4000;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "PageFaultPerSec";
            config.CountersSettings["PageFaultPerSec"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.AverageInHistory;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 500 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 350 * MEGA;
            counterConfig.SeverityHighValue = 500 * MEGA;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "PrivateUsage";
            config.CountersSettings["PrivateUsage"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.AverageInHistory;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 500 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 350 * MEGA;
            counterConfig.SeverityHighValue = 500 * MEGA;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "WorkingSetSize";
            config.CountersSettings["WorkingSetSize"] = counterConfig;

            return config;
        }
        
        /// <summary>
        /// Four counters for the Sessions table, parallel to the Processes defaults: CPU_Usage with
        /// thresholds 25 and 50, PageFaultPerSec with 1000 and 4000, and two memory bars. The
        /// working-set key here is "WorkingSet", not the Processes key "WorkingSetSize", so code
        /// that reads both tables must use each spelling.
        /// </summary>
        private static TableCountersCalcSettings GetSessionsDefaultsCounters()
        {
            TableCountersCalcSettings config = new TableCountersCalcSettings();

            config.TableName = "Sessions";
            config.IsTableStressByVisibility = true;

            CounterConfig counterConfig = new CounterConfig();

            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 10;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 25;
            counterConfig.SeverityHighValue = 50;
            counterConfig.NumberFormat = CounterConfig.PercentNumberFormat;
            counterConfig.Name = "CPU_Usage";
            config.CountersSettings["CPU_Usage"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Graph;
            counterConfig.DisplayValue = eCounterProperties.AverageInHistory;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 10;
            counterConfig.SeverityValue = eCounterProperties.AverageInHistory;
            counterConfig.SeverityMidValue = 1000;
            counterConfig.SeverityHighValue = 4000;
            counterConfig.NumberFormat = Systm.String.Empty;
            counterConfig.Name = "PageFaultPerSec";
            config.CountersSettings["PageFaultPerSec"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 500 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 350 * MEGA;
            counterConfig.SeverityHighValue = 500 * MEGA;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "PrivateUsage";
            config.CountersSettings["PrivateUsage"] = counterConfig;

            counterConfig = new CounterConfig();
            counterConfig.eType = eCounterDisplayType.Bar;
            counterConfig.DisplayValue = eCounterProperties.CurrentValue;
            counterConfig.iMaxScale = -17;
            counterConfig.iMinScale = 500 * MEGA;
            counterConfig.SeverityValue = eCounterProperties.CurrentValue;
            counterConfig.SeverityMidValue = 350 * MEGA;
            counterConfig.SeverityHighValue = 500 * MEGA;
            counterConfig.NumberFormat = CounterConfig.MemoryNumberFormat;
            counterConfig.Name = "WorkingSet";
            config.CountersSettings["WorkingSet"] = counterConfig;

            return config;
        }
        
        /// <summary>
        /// Maps an entity type to a freshly built table of defaults, using the same factories as
        /// Default: Machine yields the Computers table and ProcessGroup the ProcessGroups table.
        /// EventLogEntry, and any type not listed, returns null, so callers need a null check.
        /// Because every call builds new objects, a caller may modify the result without touching
        /// Default or other callers.
        /// </summary>
        public static TableCountersCalcSettings GetDefaultCountersForEntity(eEntityType entity)
        {
            switch (entity)
            {
                case eEntityType.Machine:
                    return GetMachinesDefaultsCounters();
                case eEntityType.Session:
                    return GetSessionsDefaultsCounters();
                case eEntityType.Process:
                    return GetProcessesDefaultsCounters();
                case eEntityType.Account:
                    return GetAccountsDefaultsCounters();
                case eEntityType.ProcessGroup:
                    return GetExecutablesDefaultsCounters();
                case eEntityType.EventLogEntry:
                    return GetEventssDefaultsCounters();
                default:
                    return null;
            }
        }
    } 
}
