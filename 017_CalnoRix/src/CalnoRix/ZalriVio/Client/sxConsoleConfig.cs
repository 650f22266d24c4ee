/*
 * Holds one user's console settings as XML under the root element ZalriVio, the same root name
 * paConsoleConfig uses. Here the counter settings are stored as TablesCountersSettings, and there
 * are no table view, health or credential sections. Load deserializes the file, fills each absent
 * section with its default, and upgrades counter limits as paConsoleConfig does: limits matching
 * the old defaults are replaced, while others only have their null fields filled. On any load
 * error the partial result is dropped and Default is returned, and Save rethrows its errors.
 * BuildCountersSettings converts a paConsoleConfig's counter and health settings into this shape.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;
using CalnoRix.General;
using CalnoRix.ZalriVio.Instructions;
using System.Collections.Concurrent;
using CalnoRix.ZalriVio.Config;
using CalnoRix.ZalriVio.Common;
using System.Reflection;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Role of this class is to store settings that are specific to only one specific user.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [XmlRoot("ZalriVio")]
    public class sxConsoleConfig
    {
        [XmlElement("FoldersLayout")]
        [Browsable(false)]
        public paFolder RootFolder { get; set; }

        [XmlElement("CountersConfig")]
        public TablesCountersSettings oCountersConfig { get; set; }
        
        [XmlElement("AgentConfig")]
        public cuAgentConfig oAgentConfig { get; set; }

        [XmlElement("Instructions")]
        public InstructionsConfig oInstructionsConfig { get; set; }

        [XmlElement("AutoConnectInterval")]
        public int iAutoConnectInterval { get; set; }

        [XmlElement("EventLogFilter")]
        public EventLogFilter EventLogFilter { get; set; }

        [XmlElement("UserPreferences")]
        public UserPreferences UserPreferences { get; set; }
        
        public sxConsoleConfig()
        {
        }

        /// <summary>
        /// Overwrites five disk and network critical values in oAgentConfig with those from
        /// cuAgentConfig.DefaultConfig and leaves its other values as they were. oAgentConfig must
        /// already be set.
        /// </summary>
        private void UpgradeAgentConfig()
        {
            cuAgentConfig old = cuAgentConfig.DefaultConfig;
            this.oAgentConfig.CounterCriricalValues.MachineDiskReadTime = old.CounterCriricalValues.MachineDiskReadTime;
            this.oAgentConfig.CounterCriricalValues.MachineDiskWriteTime = old.CounterCriricalValues.MachineDiskWriteTime;
            this.oAgentConfig.CounterCriricalValues.MachineNetRecieved = old.CounterCriricalValues.MachineNetRecieved;
            this.oAgentConfig.CounterCriricalValues.MachineNetSent = old.CounterCriricalValues.MachineNetSent;
            this.oAgentConfig.CounterCriricalValues.MachineNetTotal = old.CounterCriricalValues.MachineNetTotal;
        }

        /// <summary>
        /// Copies the display options and limits from config.oCountersConfig, then rebuilds
        /// StressTables from config.TablesHealth. When the source counter settings are null, it
        /// returns early and leaves oCountersConfig unchanged.
        /// </summary>
        private void BuildCountersSettings(paConsoleConfig config)
        {
            if (config.oCountersConfig == null) return;
            this.oCountersConfig = new TablesCountersSettings();
            this.oCountersConfig.bShowGraph = config.oCountersConfig.bShowGraph;
            this.oCountersConfig.CounterLimits = config.oCountersConfig.CounterLimits;
            this.oCountersConfig.iGraphSlotInSeconds = config.oCountersConfig.iGraphSlotInSeconds;
            // The Font is assigned first; the name and size setters below then each rebuild it
            // from the current one.
            this.oCountersConfig.oTextFont = config.oCountersConfig.oTextFont;
            this.oCountersConfig.sFontFamilyName = config.oCountersConfig.sFontFamilyName;
            this.oCountersConfig.sFontSize = config.oCountersConfig.sFontSize;
            this.oCountersConfig.sNumberFormat = config.oCountersConfig.sNumberFormat;
            this.oCountersConfig.StressTables = new List<TableCountersSettings>();

            foreach (TableHealth table in config.TablesHealth.Tables)
            {
                // Each health table becomes one stress table with the same name and
                // ByVisibleColumns flag.
                this.oCountersConfig.StressTables.Add(new TableCountersSettings { Name = table.Name, ByVisibleColumns = table.ByVisibleColumns });
                
                foreach (ColumnHealth columDef in table.VisibleColumns)
                {
                    // Each column's Visible flag becomes the counter's IsInStress; for example, a
                    // Computers column "CPU" with Visible false clears IsInStress on MachineCPU. A
                    // name with no mapping resolves to CounterConfig.Default.
                    CounterConfig cc = this.oCountersConfig.GetConfigByTableAndCounter(table.Name, columDef.Name);
                    cc.IsInStress = columDef.Visible;
                }
            }
        }

        /// <summary>
        /// Built once by the static initializer, from InstructionFactory.PersistentFolder.
        /// </summary>
        public static string oldConfigPath = InstructionFactory.PersistentFolder + "\\ZalriVio.xml";

        /// <summary>
        /// Load the config XML file to the returned sxConsoleConfig instance
        /// When a config section does not exists in the file we load the default settings
        /// </summary>
        public static sxConsoleConfig Load(string sPath)
        {
            sxConsoleConfig Config = null;
            
            try
            {
                // A missing file leaves Config null, so the defaults are returned below.
                if (File.Exists(sPath))
                {
                    //Deserialize only when the file exists
                    XmlSerializer oReader = new XmlSerializer(typeof(sxConsoleConfig));
                    StreamReader oFile = new StreamReader(sPath);
                    Config = (sxConsoleConfig)oReader.Deserialize(oFile);
                    oFile.Close();


                    if (Config.oCountersConfig == null)
                    {
                        Config.oCountersConfig = TablesCountersSettings.Default;
                    }
                    
                    // Same upgrade rule as paConsoleConfig.Load: limits that are absent or still
                    // equal to the old defaults become the current defaults, and customised limits
                    // only get their missing fields filled.
                    if (Config.oCountersConfig.CounterLimits == null || Config.oCountersConfig.AreCounterLimitsSameAsOldDefaults())
                        Config.oCountersConfig.CounterLimits = paCountersValueLimits.Default;
                    else
                        EnsureAllCountersExistance(Config.oCountersConfig, TablesCountersSettings.Default);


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
                       Config.EventLogFilter = EventLogFilter.Default;
                   }
                    else if(Config.EventLogFilter.FilterIn == null)
                    {
                        Config.EventLogFilter.FilterIn = new paEventLogEntryFilterCollection();
                    }
                }
            }
            catch (System.Exception e)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Error during Loading Configuration File to sxConsoleConfig '" + sPath + "'. " + sxDebug.GetRecursiveException(e));
                // Any partly loaded object is dropped, so a load error always yields the defaults.
                Config = null;
            }

            if (Config == null)
            {
                Config = sxConsoleConfig.Default;
            }

            return Config;
        }

        /// <summary>
        /// The same reflection-based fill as in paConsoleConfig: each field that is null in the
        /// loaded limits takes the value from the default TablesCountersSettings limits.
        /// </summary>
        private static void EnsureAllCountersExistance(TablesCountersSettings counters, TablesCountersSettings def)
        {
            FieldInfo[] fields = def.CounterLimits.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance |System.Reflection.BindingFlags.Public);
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
                XmlSerializer oWriter = new XmlSerializer(this.GetType());
                StreamWriter oFile = new StreamWriter(sPath, false); //overwrite if already exists
                oWriter.Serialize(oFile, this);
                oFile.Close();
            }
            catch (System.Exception e)
            {
                // Failures reach the caller wrapped with the path, and the original exception is
                // kept as InnerException.
                throw new Exception("An error occured while Saving Configuration File '" + sPath + "'.", e);
            }
        }

        /// <summary>
        /// Built fresh on each read, with an auto-connect root folder and an interval of 5, as in
        /// paConsoleConfig.Default.
        /// </summary>
        public static sxConsoleConfig Default
        {
            get
            {
                sxConsoleConfig config = new sxConsoleConfig();
                config.RootFolder = new paFolder("RootFolder");
                config.RootFolder.eAutoConnect = AutoConnectState.True;

                config.oCountersConfig = TablesCountersSettings.Default;
                config.oAgentConfig = cuAgentConfig.DefaultConfig;
                config.oInstructionsConfig = InstructionsConfig.Default;
                config.UserPreferences = UserPreferences.Default;
                config.EventLogFilter = EventLogFilter.Default;
                config.iAutoConnectInterval = 5;

                return config;
            }
        }
    }
}
