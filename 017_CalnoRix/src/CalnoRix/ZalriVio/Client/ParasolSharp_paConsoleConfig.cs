/*
 * Defines the XML-serialized console configuration and the per-table settings it carries: counter
 * display options and thresholds, table views, column layouts and health column selections.
 * paConsoleConfig.Load reads the file with XmlSerializer and replaces each section that is absent
 * with its Default. For counter limits, it swaps in the current defaults when the limits still
 * match the old defaults, and otherwise fills only the null limit fields. Save writes the whole
 * object back. TablesCountersSettings maps a table name plus a counter name to one CounterConfig
 * inside CounterLimits, falling back to CounterConfig.Default. The name indexers match names
 * case-sensitively with ==, while the IEquatable implementations compare names with
 * string.Compare.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using CalnoRix.General;
using CalnoRix.ZalriVio.Instructions;
using System.Collections.Concurrent;
using System.Reflection;
using CalnoRix.ZalriVio.Config;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Client
{
    #region new sharp classes
    /// <summary>
    /// Counter display settings: graph options, number format, text font, severity limits and which
    /// tables are stressed. ExpandableObjectConverter lets a PropertyGrid expand this object, while
    /// Browsable(false) hides the font name and size there, since those two exist only for XML.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TablesCountersSettings
    {
        /// <summary>
        /// The font is created here so that the FontName and FontSize setters, which XmlSerializer
        /// calls after construction, always have a current Font to take the other half from.
        /// StressTables starts as an empty list rather than null.
        /// </summary>
        public TablesCountersSettings()
        {
            oTextFont = new Font("Microsoft Sans Serif", 8.25f);
            StressTables = new List<TableCountersSettings>();
        }

        [XmlElement("ShowGraph")]
        public bool bShowGraph { get; set; }

        [XmlElement("GraphSlotInSeconds")]
        public int iGraphSlotInSeconds { get; set; }

        /// <summary>
        /// The default "#0.##" prints at least one integer digit and up to two decimals, so 3.14159
        /// shows as "3.14", 0.5 as "0.5" and 12 as "12".
        /// </summary>
        [XmlElement("NumberFormat")]
        public string sNumberFormat { get; set; }

        /// <summary>
        /// Font has no parameterless constructor, so XmlSerializer cannot handle it directly; it is
        /// persisted through the FontName and FontSize properties below instead.
        /// </summary>
        [XmlIgnore]
        public Font oTextFont { get; set; }

        [XmlElement("FontName")]
        [Browsable(false)]
        public string sFontFamilyName
        {
            get { return oTextFont.FontFamily.Name; }
            set 
            {
                // Builds a new Font that keeps the current size; for example, size 8.25 with value
                // "Arial" gives Arial at 8.25.
                oTextFont = new Font(new FontFamily(value), oTextFont.Size);
            }
        }

        [Browsable(false)]
        [XmlElement("FontSize")]
        public float sFontSize 
        {
            get { return oTextFont.Size; }
            // Keeps the current family. Because FontName is set first and then FontSize, both
            // family and size end up taken from the file.
            set { oTextFont = new Font(oTextFont.FontFamily, value); }
        }

        [XmlElement("CounterLimits")]
        public paCountersValueLimits CounterLimits { get; set; }

        [XmlArray("StressTables")]
        [XmlArrayItem("Table")]
        public List<TableCountersSettings> StressTables { get; set; }

        /// <summary>
        /// Returns the first table whose Name equals sTableName exactly (case-sensitive ==), or
        /// null when none matches. Unlike Equals, "accounts" does not find "Accounts".
        /// </summary>
        [XmlIgnore]
        public TableCountersSettings this[string sTableName]
        {
            get 
            {
                TableCountersSettings tcs = null;
                foreach (var table in this.StressTables)
                {
                    if (table.Name == sTableName)
                    {
                        tcs = table;
                        break;
                    }
                }
                return tcs;
            }
        }

        /// <summary>
        /// Builds a new instance on each read, with a 3-second graph slot and the graph shown. The
        /// font comes from the constructor (Microsoft Sans Serif, 8.25), and the five stress tables
        /// use the names that GetConfigByTableAndCounter switches on.
        /// </summary>
        public static TablesCountersSettings Default
        {
            get 
            {
                return new TablesCountersSettings
                    {
                        iGraphSlotInSeconds = 3,
                        sNumberFormat = "#0.##",
                        CounterLimits = paCountersValueLimits.Default,
                        StressTables = GetDefaultStressCountersTable(),
                        bShowGraph = true
                    };
            }
        }

        /// <summary>
        /// Each default table starts with ByVisibleColumns set to true.
        /// </summary>
        private static List<TableCountersSettings> GetDefaultStressCountersTable()
        {
            return new List<TableCountersSettings>
            {
                new TableCountersSettings{ Name = "Accounts", ByVisibleColumns = true },
                new TableCountersSettings{ Name = "Computers", ByVisibleColumns = true },
                new TableCountersSettings{ Name = "ProcessGroups", ByVisibleColumns = true },
                new TableCountersSettings{ Name = "Sessions", ByVisibleColumns = true },
                new TableCountersSettings{ Name = "Processes", ByVisibleColumns = true }
            };
        }

        /// <summary>
        /// Returns true when every public property of CounterLimits whose type is CounterConfig has
        /// the same high and mid severity values as GetOldDefaults; Load uses this to upgrade
        /// untouched limits to the current defaults. It returns false when CounterLimits is null or
        /// at the first difference. It also changes CounterLimits: a property that is null there is
        /// filled from the current defaults and is not compared.
        /// </summary>
        public bool AreCounterLimitsSameAsOldDefaults()
        {
            paCountersValueLimits propLimits = this.CounterLimits;
            paCountersValueLimits defaults = paCountersValueLimits.Default;
            if (propLimits == null)
                return false;
            paCountersValueLimits oldDefaults = paCountersValueLimits.GetOldDefaults();

            var tPaCountersValueLimits = typeof(paCountersValueLimits);
            var tPaCounterConfig = typeof(CounterConfig);
            var propPropertyInfos = tPaCountersValueLimits.GetProperties();

            foreach (var pi in propPropertyInfos)
            {
                try
                {
                    //skip if not in type of CounterConfig
                    if (pi.PropertyType != tPaCounterConfig)
                        continue;

                    var currentProp = pi.GetValue(propLimits, null) as CounterConfig;

                    var oldDefaultConfig = pi.GetValue(oldDefaults, null) as CounterConfig;
                    // A limit with no old default has nothing to compare against and cannot make
                    // the result false.
                    if (oldDefaultConfig == null)
                        continue;

                    // A missing limit is filled with the current default instead of being
                    // compared, so it never makes the result false.
                    if (currentProp == null)
                    {
                        var defValue = pi.GetValue(defaults, null);
                        pi.SetValue(propLimits, defValue, null);
                        continue;
                    }

                    // For example, current high 90 and mid 70 against old 90 and 70 passes, while
                    // a mid of 75 returns false at once, and any later null properties are then
                    // left unfilled.
                    if (!this.AreEqueal(currentProp, oldDefaultConfig))
                        return false;
                }
                catch {}
            }


            return true;
        }

        /// <summary>
        /// Only the high and mid severity values are compared; any other CounterConfig members are
        /// ignored.
        /// </summary>
        private bool AreEqueal(CounterConfig currentProp, CounterConfig oldDefaultConfig)
        {
            return 
                currentProp.SeverityHighValue == oldDefaultConfig.SeverityHighValue &&
                currentProp.SeverityMidValue == oldDefaultConfig.SeverityMidValue;
        }

        /// <summary>
        /// Dispatches first on the table name, then on the counter name, to one CounterConfig
        /// inside CounterLimits; for example, ("Computers", "ServerLoad") yields MachineQFarmLoad.
        /// An unknown table or counter name returns CounterConfig.Default. The counter keys differ
        /// per table: Processes and Sessions use "CPU_Usage" where the others use "CPU", and
        /// Processes uses "WorkingSetSize" where Sessions uses "WorkingSet".
        /// </summary>
        public CounterConfig GetConfigByTableAndCounter(string sTableName, string sCounterName)
        {
            switch (sTableName)
            {
                case "Accounts": return this.AccountsCounter(sCounterName);
                case "Computers": return this.ComputerCounter(sCounterName);
                case "ProcessGroups": return this.ProcessGroupCounter(sCounterName);
                case "Sessions": return this.SessionCounter(sCounterName);
                case "Processes": return this.ProcessCounter(sCounterName);
            }

            return CounterConfig.Default;
        }

        private CounterConfig ProcessCounter(string sCounterName)
        {
            switch (sCounterName)
            {
                case "CPU_Usage": return this.CounterLimits.ProcCPU;
                case "PageFaultPerSec": return this.CounterLimits.ProcPFPerSec;
                case "PrivateUsage": return this.CounterLimits.ProcPrivateMemory;
                case "WorkingSetSize": return this.CounterLimits.ProcWorkingSet;
            }

            return CounterConfig.Default;
        }

        private CounterConfig SessionCounter(string sCounterName)
        {
            switch (sCounterName)
            {
                case "CPU_Usage": return this.CounterLimits.SessionCPU;
                case "PageFaultPerSec": return this.CounterLimits.SessionPFPerSec;
                case "PrivateUsage": return this.CounterLimits.SessionPrivateMemory;
                case "WorkingSet": return this.CounterLimits.SessionWorkingSet;
            }

            return CounterConfig.Default;
        }

        private CounterConfig ProcessGroupCounter(string sCounterName)
        {
            switch (sCounterName)
            {
                case "CPU": return this.CounterLimits.ProcessGroupCPU;
                case "PageFaultPerSec": return this.CounterLimits.ProcessGroupPFPerSec;
                case "PrivateBytes": return this.CounterLimits.ProcessGroupPrivateBytes;
                case "WorkingSet": return this.CounterLimits.ProcGrpWorkingSet;
                // The three instance aggregates all map to working-set limits: max, min and
                // average.
                case "cMaxInstance": return this.CounterLimits.ProcGrpWorkingSetMax;
                case "cMinInstance": return this.CounterLimits.ProcGrpWorkingSetMin;
                case "cAvgInstance": return this.CounterLimits.ProcGrpWorkingSetAvg;
            }

            return CounterConfig.Default;
        }

        private CounterConfig ComputerCounter(string sCounterName)
        {
            switch (sCounterName)
            {
                case "CPU": return this.CounterLimits.MachineCPU;
                case "oActiveSessions": return this.CounterLimits.MachineActiveSessions;
                case "oDisconnectedSessions": return this.CounterLimits.MachineDisconnectedSessions;
                case "AvgDiskQueue": return this.CounterLimits.MachineAvgDiskQueue;
                case "MinSpaceDrive": return this.CounterLimits.MachineMinFreeDriveSpace;
                case "MaxSpaceDrive": return this.CounterLimits.MachineMaxFreeDriveSpace;
                case "SystemDriveFreeSpace": return this.CounterLimits.SystemDriveFreeDriveSpace;
                case "PageFaultsPerSec": return this.CounterLimits.MachinePFPerSec;
                case "MemoryInUse": return this.CounterLimits.MachineRAM;
                case "oErrorRate": return this.CounterLimits.MachineErrorRate;
                case "oWarningRate": return this.CounterLimits.MachineWarningRate;
                case "oUserSessions": return this.CounterLimits.MachineUsersSessions;
                case "TotalSessions": return this.CounterLimits.MachineTotalSessions;
                case "AvgDiskReadPerSec": return this.CounterLimits.AvgDiskReadPerSec;
                case "AvgDiskWritePerSec": return this.CounterLimits.AvgDiskWritePerSec;
                case "NetSentData": return this.CounterLimits.NetSentData;
                case "NetReceivedData": return this.CounterLimits.NetReceivedData;
                case "NetTotalData": return this.CounterLimits.NetTotalData;
                case "ServerLoad": return this.CounterLimits.MachineQFarmLoad;
                case "DNSRegisteredIPs": return this.CounterLimits.MachineDNSRegisteredIPs;
                case "TotalProcesses": return this.CounterLimits.TotalProcesses;
            }

            return CounterConfig.Default;
        }

        private CounterConfig AccountsCounter(string sCounterName)
        {
            switch (sCounterName)
            {
                case "CPU": return this.CounterLimits.AccountCPU;
                case "PageFaultPerSec": return this.CounterLimits.AccountPFPerSec;
                case "PrivateBytes": return this.CounterLimits.AccountPrivateBytes;
            }

            return CounterConfig.Default;
        }

        /// <summary>
        /// Uses the same case-sensitive match as the indexer, but returns false for a null list
        /// instead of enumerating it.
        /// </summary>
        public bool ContainsStressTable(string sTableName)
        {
            if (this.StressTables == null)
                return false;

            foreach (var table in StressTables)
            {
                if (table.Name == sTableName)
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// One stress-table entry, stored as XML attributes. Equals compares only Name and ignores
    /// case, so List.Contains and IndexOf treat "Accounts" and "accounts" as the same table.
    /// </summary>
    public class TableCountersSettings : IEquatable<TableCountersSettings>
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("ByVisibleColumns")]
        public bool ByVisibleColumns { get; set; }

        public bool Equals(TableCountersSettings other)
        {
            if (other == null)
                return false;

            return string.Compare(this.Name, other.Name, ignoreCase: true) == 0;
        }
    }

    /// <summary>
    /// Root of the XML document, with element name ZalriVio. Each property maps to one child
    /// element, and Load fills the sections that are absent with their defaults.
    /// </summary>
    [XmlRoot("ZalriVio")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class paConsoleConfig
    {
        [XmlElement("FoldersLayout")]
        [Browsable(false)]
        public paFolder RootFolder { get; set; }

        [XmlElement("View")]
        [Browsable(false)]
        public TablesViewConfig TablesView { get; set; }

        [XmlElement("CountersConfig")]
        public paCountersDispalyConfig oCountersConfig { get; set; }

        [XmlElement("TablesHealth")]
        public TablesHealth TablesHealth { get; set; }

        [XmlElement("AgentConfig")]
        public cuAgentConfig oAgentConfig { get; set; }

        [XmlElement("Instructions")]
        public InstructionsConfig oInstructionsConfig { get; set; }

        [XmlElement("AutoConnectInterval")]
        public int iAutoConnectInterval { get; set; }

        [XmlElement("EventLogFilter")]
        public ZalriVio.Common.EventLogFilter EventLogFilter { get; set; }

        /// <summary>
        /// Without an XmlElement attribute, XmlSerializer uses the property name as the element
        /// name.
        /// </summary>
        public UserPreferences UserPreferences { get; set; }

        [XmlElement("sxCredentials")]
        public CalnoRix.Credentials.sxCredentials UserCredentials { get; set; }
        
        private object filterInGuard = new object();

        public paConsoleConfig()
        {
        }

        /// <summary>
        /// Load the config XML file to the returned paConsoleConfig instance
        /// When a config section does not exists in the file we load the default settings
        /// </summary>
        public static paConsoleConfig Load(string sPath)
        {
            // Config stays null until deserialization succeeds; the fallback after the catch
            // depends on that.
            paConsoleConfig Config = null;
            
            try
            {
                // A missing file is not an error; the defaults are returned without reading
                // anything.
                if(!File.Exists(sPath))
                    return paConsoleConfig.Default;

                XmlSerializer oReader = new XmlSerializer(typeof(paConsoleConfig));
                StreamReader oFile = new StreamReader(sPath);
                Config = (paConsoleConfig)oReader.Deserialize(oFile);
                oFile.Close();


                // XmlSerializer leaves absent elements null, so each section is checked and
                // replaced by its default. RootFolder and TablesHealth are kept as read.
                if (Config.oCountersConfig == null)
                {
                    Config.oCountersConfig = paCountersDispalyConfig.Default;
                }
                if (Config.TablesView == null)
                {
                    Config.TablesView = new TablesViewConfig();
                }
                    
                // Limits that are absent, or still equal to the old defaults, are replaced
                // wholesale with the current defaults. Customised limits are kept, and only their
                // null fields are filled in.
                if (Config.oCountersConfig.CounterLimits == null || Config.oCountersConfig.AreCounterLimitsSameAsOldDefaults())
                    Config.oCountersConfig.CounterLimits = paCountersValueLimits.Default;
                else
                    EnsureAllCountersExistance(Config.oCountersConfig, paCountersDispalyConfig.Default);

                if (Config.oAgentConfig == null)
                {
                    Config.oAgentConfig = cuAgentConfig.DefaultConfig;
                }

                if (Config.oInstructionsConfig == null)
                {
                    Config.oInstructionsConfig = InstructionsConfig.Default;
                }

                if (Config.UserPreferences == null)
                {
                    Config.UserPreferences = UserPreferences.Default;
                }
                else if (Config.UserPreferences.EventsRetentionPeriod <= 0)
                {
                    Config.UserPreferences.EventsRetentionPeriod = UserPreferences.Default.EventsRetentionPeriod;
                }

                if (Config.EventLogFilter == null)
                 {
                     Config.EventLogFilter = ZalriVio.Common.EventLogFilter.Default;
                }
                else if(Config.EventLogFilter.FilterIn == null)
                {
                    // An existing filter without a FilterIn collection gets an empty one, so
                    // callers can enumerate it without a null check.
                    Config.EventLogFilter.FilterIn = new paEventLogEntryFilterCollection();
                }

                return Config;
            }
            catch (System.Exception e)
            {
                // The error is only traced, and the caller still receives a config.
                Trace.WriteLine("Error during Loading Configuration File '" + sPath + "'. " + sxDebug.GetRecursiveException(e));
            }

            // Config is non-null here only if deserialization succeeded before the exception; in
            // that case the partly repaired object is returned instead of the defaults.
            if (Config == null)
            {
                Config = paConsoleConfig.Default;
            }

            return Config;
        }

        /// <summary>
        /// Walks every instance field, public or not, of the default limits' runtime type,
        /// including the backing fields of auto-properties. It copies the default value into each
        /// field that is null in the loaded limits. Value-type fields are never null and stay
        /// untouched, and non-null loaded values are kept even when they differ from the defaults.
        /// </summary>
        private static void EnsureAllCountersExistance(paCountersDispalyConfig counters, paCountersDispalyConfig def)
        {
            FieldInfo[] fields = def.CounterLimits.GetType().GetFields(System.Reflection.BindingFlags.NonPublic| System.Reflection.BindingFlags.Instance| System.Reflection.BindingFlags.Public);
            foreach (FieldInfo fi in fields)
            {
                if (fi.GetValue(counters.CounterLimits) == null)
                    fi.SetValue(counters.CounterLimits, fi.GetValue(def.CounterLimits));
            }
        }

        /// <summary>
        /// Save the config XML file to the given path 
        /// </summary>
        public void Save(string sPath)
        {
            try
            {
                // Serializes by runtime type, and the false argument below truncates an existing
                // file instead of appending to it.
                XmlSerializer oWriter = new XmlSerializer(this.GetType());
                StreamWriter oFile = new StreamWriter(sPath, false); //overwrite if already exists
                oWriter.Serialize(oFile, this);
                oFile.Close();
            }
            catch (System.Exception e)
            {
                // Unlike Load, which traces and falls back, Save reports failures to the caller,
                // with the path in the message and the cause as InnerException.
                throw new Exception("An error occured while Saving Configuration File '" + sPath + "'.", e);
            }
        }

        /// <summary>
        /// Built fresh on each read. The root folder is set to auto-connect, and TablesHealth and
        /// UserCredentials are left null.
        /// </summary>
        public static paConsoleConfig Default
        {
            get
            {
                paConsoleConfig config = new paConsoleConfig();
                config.RootFolder = new paFolder("RootFolder");
                config.RootFolder.eAutoConnect = AutoConnectState.True;

                config.oCountersConfig = paCountersDispalyConfig.Default;
                config.TablesView = TablesViewConfig.Default;
                config.oAgentConfig = cuAgentConfig.DefaultConfig;
                config.oInstructionsConfig = InstructionsConfig.Default;
                config.UserPreferences = UserPreferences.Default;
                config.EventLogFilter = ZalriVio.Common.EventLogFilter.Default;
                config.iAutoConnectInterval = 5;

                return config;
            }
        }
    }

    /// <summary>
    /// Per-table view settings, found by table name.
    /// </summary>
    public class TablesViewConfig
    {
        [XmlArray("Tables")]
        [XmlArrayItem("Table")]
        public List<TableConfig> Tables { get; set; }

        public TablesViewConfig()
        {
            this.Tables = new List<TableConfig>();

            this.TablesUpdateInterval = 5;
        }

        /// <summary>
        /// Returns the first table whose Name matches exactly (case-sensitive), or null when there
        /// is none.
        /// </summary>
        [XmlIgnore]
        public TableConfig this[string sTableName]
        {
            get 
            {
                TableConfig config = null;
                foreach (var table in this.Tables)
                {
                    if (table.Name == sTableName)
                    {
                        config = table;
                        break;
                    }
                }

                return config;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this value out of the file, so every loaded instance gets the
        /// constructor's 5.
        /// </summary>
        [XmlIgnore]
        public int TablesUpdateInterval { get; set; }

        /// <summary>
        /// Same as a plain new instance, since the constructor already sets the interval to 5 and
        /// an empty table list.
        /// </summary>
        public static TablesViewConfig Default
        {
            get 
            {
                return new TablesViewConfig
                {                    
                    TablesUpdateInterval = 5
                };
            }
        }
    }

    /// <summary>
    /// Column layout of one table. Equals compares Name ignoring case.
    /// </summary>
    public class TableConfig : IEquatable<TableConfig>
    {
        [XmlArray("Columns")]
        [XmlArrayItem("Column")]
        public BindingList<ColumnConfig> VisibleColumns { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        public TableConfig()
        {
            this.VisibleColumns = new BindingList<ColumnConfig>();
            this.NewColumns = new List<ColumnConfig>();
        }

        /// <summary>
        /// Not persisted, so after loading this is the empty list from the constructor.
        /// </summary>
        [XmlIgnore]
        public List<ColumnConfig> NewColumns { get; set; }

        /// <summary>
        /// Returns a new list of the visible columns that are not in NewColumns, in VisibleColumns
        /// order; for example, visible A, B, C with new B gives A, C. Membership uses
        /// List.Contains, so ColumnConfig's own equality decides what matches. When NewColumns is
        /// null, all visible columns are returned.
        /// </summary>
        public List<ColumnConfig> GetConfigurationColumns()
        {
            List<ColumnConfig> configurationColumns = new List<ColumnConfig>();
            if (!(this.NewColumns == null))
            {
                foreach (ColumnConfig columnDefinition in this.VisibleColumns)
                {
                    if (!this.NewColumns.Contains(columnDefinition))
                    {
                        configurationColumns.Add(columnDefinition);
                    }
                }
            }
            else
            {
                configurationColumns.AddRange(this.VisibleColumns);
            }

            return configurationColumns;
        }

        public bool Equals(TableConfig other)
        {
            if (other == null)
                return false;

            return string.Compare(this.Name, other.Name, ignoreCase: true) == 0;
        }
    }

    /// <summary>
    /// Four string criteria, each written as a child element; EventId is kept as text too.
    /// </summary>
    public class EventLogFilterEntry
    {
        [XmlElement("Log")]
        public string Log { get; set; }

        [XmlElement("Source")]
        public string Source { get; set; }

        [XmlElement("EventId")]
        public string EventId { get; set; }

        [XmlElement("Message")]
        public string Message { get; set; }
    }

    /// <summary>
    /// Persisted per-table health column selections. sxConsoleConfig.BuildCountersSettings turns
    /// each table into a stress-table entry and each column's Visible flag into the matching
    /// counter's IsInStress.
    /// </summary>
    public class TablesHealth
    {
        [XmlArray("Tables")]
        [XmlArrayItem("Table")]
        public List<TableHealth> Tables { get; set; }

        public TablesHealth()
        {
            this.Tables = new List<TableHealth>();
        }
    }

    /// <summary>
    /// Equals here compares Name case-sensitively with string.Compare, unlike TableConfig and
    /// TableCountersSettings, which ignore case.
    /// </summary>
    public class TableHealth : IEquatable<TableHealth>
    {
        [XmlArray("Columns")]
        [XmlArrayItem("Column")]
        public BindingList<ColumnHealth> VisibleColumns { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("ByVisibleColumns")]
        public bool ByVisibleColumns { get; set; }

        public TableHealth()
        {
            this.VisibleColumns = new BindingList<ColumnHealth>();
        }

        public bool Equals(TableHealth other)
        {
            if (other == null)
                return false;

            return string.Compare(this.Name, other.Name) == 0;
        }
    }

    /// <summary>
    /// Name is used as the counter key in GetConfigByTableAndCounter, and Visible becomes that
    /// counter's IsInStress. Equals is case-sensitive.
    /// </summary>
    public class ColumnHealth : IEquatable<ColumnHealth>
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Visible")]
        public bool Visible { get; set; }

        [XmlAttribute("HeaderText")]
        public string HeaderText { get; set; }

        public bool Equals(ColumnHealth other)
        {
            if (other == null)
                return false;

            return string.Compare(this.Name, other.Name) == 0;
        }
    }
    #endregion
}
