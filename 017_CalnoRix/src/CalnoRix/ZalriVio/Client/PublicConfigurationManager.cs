/*
 * Root of the XML configuration, with root element ZalriVio, holding the folder layout, counter
 * settings, agent config and security policy roles. Load deserializes a file, replaces each
 * missing counter, agent or roles section with its default, and merges any default counters absent
 * from the loaded counter settings. A missing file or any load error falls back to Default, so
 * Load never returns null. Save writes the whole object back through XmlSerializer, replacing the
 * file, and Default builds a fresh instance on each access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Config.CountersSettings;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Client
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [XmlRoot("ZalriVio")]
    public class PublicConfigurationManager
    {
        public PublicConfigurationManager()
        {
        }

        /// <summary>
        /// Built once when the type is initialized, from InstructionFactory.PersistentFolder plus
        /// the file name.
        /// </summary>
        public static string oldConfigPath = InstructionFactory.PersistentFolder + @"\ZalriVio.xml";

        [XmlElement("FoldersLayout")]
        [Browsable(false)]
        public paFolder RootFolder { get; set; }

        [XmlElement("CountersConfig")]
        public CountersSettings oCountersConfig { get; set; }

        [XmlElement("AgentConfig")]
        public cuAgentConfig oAgentConfig { get; set; }

        [XmlElement("SecurityPolicyRoles")]
        public SecurityPolicyRolesCollectionConfig SecurityPolicyRoles { get; set; }
        
        /// <summary>
        /// Returns Default when the file does not exist, since oRet stays null and the fallback
        /// after the try block runs.
        /// </summary>
        public static PublicConfigurationManager Load(string sPath)
        {
            PublicConfigurationManager oRet = null;
            try
            {
                if (File.Exists(sPath))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(PublicConfigurationManager));
                    StreamReader reader = new StreamReader(sPath);
                    oRet = ((PublicConfigurationManager)(serializer.Deserialize(reader)));
                    reader.Close();

                    // A section missing from the XML deserializes as null; the counter section is
                    // defaulted before the merge below, which dereferences it.
                    if (oRet.oCountersConfig == null)
                        oRet.oCountersConfig = CountersSettings.Default;

                    // Make sure that all default counters are in the persistencked config 
                    EnsureAllCountersExistance(oRet.oCountersConfig, CountersSettings.Default);

                    if (oRet.oAgentConfig == null)
                        oRet.oAgentConfig = cuAgentConfig.DefaultConfig;

                    if (oRet.SecurityPolicyRoles == null)
                        oRet.SecurityPolicyRoles = SecurityPolicyRolesCollectionConfig.Default;
                }
            }
            catch (Exception ex)
            {
                // The error is only logged; oRet is reset to null, so the caller gets Default
                // instead of a half-built object.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Error during load public configuration from '" + sPath + "'. " + sxDebug.GetRecursiveException(ex));
                oRet = null;
            }

            if (oRet == null)
            {
                oRet = PublicConfigurationManager.Default;
            }

            return oRet;
        }

        /// <summary>
        /// Only adds what is missing and never changes a table or counter that is already present.
        /// Example: defaults hold tables A and B, A with counters x and y; the loaded config holds
        /// only A with x, so y is added to A and B is added whole. The default objects are inserted
        /// as they are, and no copies are made here.
        /// </summary>
        private static void EnsureAllCountersExistance(CountersSettings countersSettings, CountersSettings defaultSettings)
        {
            if (countersSettings.CountersDisplaySettings == null)
            {
                countersSettings.CountersDisplaySettings = defaultSettings.CountersDisplaySettings;
            }

            // If either the calc settings or their table dictionary is missing, the whole calc
            // section is taken from the defaults, and the loop below then finds every table
            // present.
            if ((countersSettings.CountersCalcSettings == null) || (countersSettings.CountersCalcSettings.TablesCountersSettings == null))
            {
                countersSettings.CountersCalcSettings = defaultSettings.CountersCalcSettings;
            }
            
            foreach (KeyValuePair<string, TableCountersCalcSettings> defaultPair in defaultSettings.CountersCalcSettings.TablesCountersSettings)
            {
                TableCountersCalcSettings currentTableSettings = null;

                if (!countersSettings.CountersCalcSettings.TablesCountersSettings.TryGetValue(defaultPair.Key, out currentTableSettings))
                {
                    // Add the entire default setting for this table
                    countersSettings.CountersCalcSettings.TablesCountersSettings[defaultPair.Key] = defaultPair.Value;
                }
                else
                {
                    // A table that exists but has no counter dictionary takes the default table's
                    // dictionary as a whole.
                    if (currentTableSettings.CountersSettings == null)
                    {
                        currentTableSettings.CountersSettings = defaultPair.Value.CountersSettings;
                    }
                    else
                    {
                        // Add any missing counter calc settings
                        foreach (KeyValuePair<string, CounterConfig> defaultCounterPair in defaultPair.Value.CountersSettings)
                        {
                            CounterConfig currentCounterSetting = null;

                            if (!currentTableSettings.CountersSettings.TryGetValue(defaultCounterPair.Key, out currentCounterSetting))
                            {
                                currentTableSettings.CountersSettings[defaultCounterPair.Key] = defaultCounterPair.Value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The false argument makes StreamWriter overwrite the file rather than append.
        /// </summary>
        public void Save(string sPath)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(this.GetType());
                StreamWriter writer = new StreamWriter(sPath, false);
                serializer.Serialize(writer, this);
                writer.Close();
            }
            catch (Exception ex)
            {
                // Unlike Load, failures are not swallowed; they are rethrown with the path, and
                // the original error is kept as the inner exception.
                throw new Exception("Error during save public configuration to '" + sPath + "'.", ex);
            }
        }

        /// <summary>
        /// Each access returns a new instance, so changing one result does not affect later ones;
        /// RootFolder starts as an empty folder named RootFolder.
        /// </summary>
        public static PublicConfigurationManager Default
        {
            get
            {
                return new PublicConfigurationManager()
                {
                    oAgentConfig = cuAgentConfig.DefaultConfig,
                    oCountersConfig = CountersSettings.Default,
                    RootFolder = new paFolder("RootFolder"),
                    SecurityPolicyRoles = SecurityPolicyRolesCollectionConfig.Default 
                };
            }
        }
    }
}
