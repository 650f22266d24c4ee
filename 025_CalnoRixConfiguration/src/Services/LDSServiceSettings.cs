/*
 * Builds LDS connection settings (instance name, server, port, application partition suffix) from
 * the local machine registry or from the application's appSettings, with fixed defaults as a
 * fallback. The registry readers open keys under HKEY_LOCAL_MACHINE and pass them to
 * GetLDSServiceSettingsFromReg. That method fills in the server from the machine's name and domain
 * when none is stored. Read failures do not escape: ReadFromReg falls back to Default,
 * ReadMigrationSettings returns null, and GetAllLDSSettings skips the instance that failed.
 */
using System;
using Microsoft.Win32;
using System.Configuration;
using System.Net.NetworkInformation;
using System.Text;

namespace CalnoRix.Configuration.Services
{
    public class LDSServiceSettings
    {
        private string ldsInstanceName;
        public string LDSInstanceName
        {
            get
            {
                return ldsInstanceName;
            }
            set
            {
                ldsInstanceName = value;
            }
        }
        private string serverName;

        public string ServerName
        {
            get
            {
                return serverName;
            }
            set
            {
                serverName = value;
            }
        }

        private string applicationPartitionSuffix;
        public string ApplicationPartitionSuffix
        {
            get
            {
                return applicationPartitionSuffix;
            }
            set
            {
                applicationPartitionSuffix = value;
            }
        }

        private int port;
        public int Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
            }

        }

        /// <summary>
        /// A new instance is named "cuconfig" unless a caller sets another name. ReadFromReg and
        /// ReadMigrationSettings keep this name, because GetLDSServiceSettingsFromReg never sets
        /// it.
        /// </summary>
        public LDSServiceSettings()
        {
            LDSInstanceName = "cuconfig";
        }

        /// <summary>
        /// Returns a new object on each read, so callers can change the result without affecting
        /// later defaults.
        /// </summary>
        public static LDSServiceSettings Default
        {
            get
            {
                return new LDSServiceSettings()
                {
                    ServerName = "localhost",
                    Port = 50500,
                    ApplicationPartitionSuffix = "o=calnorix"
                };
            }
        }

        /// <summary>
        /// Reads the migration subkey. It returns null both when the key is absent and when reading
        /// any value throws, so callers cannot tell the two cases apart.
        /// </summary>
        public static LDSServiceSettings ReadMigrationSettings(string configurationName)
        {
            StringBuilder sb = new StringBuilder();

            const string cMigrationRegistryPath = @"Software\CalnoRix\ConfigurationService\LDS Settings\Migration";
            
            sb.Append(cMigrationRegistryPath);

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(sb.ToString()))
            {
                if (key == null)
                    return null;

                try
                {
                    return GetLDSServiceSettingsFromReg(key);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            
        }

        public static LDSServiceSettings ReadFromReg()
        {
            bool isExplicit;
            return ReadFromReg(out isExplicit);
        }

        public static System.Collections.Generic.Dictionary<string, LDSServiceSettings> GetAllLDSSettings()
        {
            int checkInInterval;
            return GetAllLDSSettings(out checkInInterval);
        }

        public static System.Collections.Generic.Dictionary<string, LDSServiceSettings>
            GetAllLDSSettings(out int checkInInterval)
        {
            // Stays 0 when the settings key is missing or the CheckinInterval value cannot be
            // converted to an integer.
            checkInInterval = 0;
            const string cRegistryPath = @"Software\CalnoRix\ConfigurationService\LDS Settings";
            System.Collections.Generic.Dictionary<string, LDSServiceSettings> toReturn =
                new System.Collections.Generic.Dictionary<string, LDSServiceSettings>();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(cRegistryPath))
            {
                if (key == null)
                    return toReturn;

                try
                {
                    checkInInterval =
                        Convert.ToInt32(key.GetValue("CheckinInterval", 0));                    
                }
                catch (Exception) {}

                // Each subkey is treated as one LDS instance, named after the subkey.
                string[] instanceNames = key.GetSubKeyNames();
                
                foreach (string instanceName in instanceNames)
                {
                    try
                    {
                        using (RegistryKey instanceKey = key.OpenSubKey(instanceName))
                        {
                            LDSServiceSettings settings =
                                GetLDSServiceSettingsFromReg(instanceKey);
                            if (settings != null)
                            {
                                settings.LDSInstanceName = instanceName;
                                // Keys are lowercased, so subkeys whose names differ only in case
                                // overwrite each other and the one enumerated last wins.
                                // LDSInstanceName keeps the original casing.
                                toReturn[instanceName.ToLower()] = settings;
                            }
                                
                        }
                    }
                    catch (Exception)
                    {
                        // A subkey that cannot be opened or read is skipped, and the remaining
                        // instances are still returned.
                        continue;
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// isExplicit is true only when the settings key exists and its values were read without
        /// error. Otherwise Default is returned with isExplicit false.
        /// </summary>
        public static LDSServiceSettings ReadFromReg(out bool isExplicit)
        {
            isExplicit = false;
            
            const string cRegistryPath = @"Software\CalnoRix\ConfigurationService\LDS Settings";
            
            LDSServiceSettings toReturn = new LDSServiceSettings();

            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(cRegistryPath))
                {
                    if (key == null)
                        return Default;
                 
                    toReturn = GetLDSServiceSettingsFromReg(key);
                    isExplicit = true;
                }
            }
            catch
            {
                isExplicit = false;
                return Default;
            }


            return toReturn;
        }

        /// <summary>
        /// Builds settings from one registry key. An absent or empty ServerName becomes the machine
        /// name, a dot and the DNS domain name: machine "HOST1" in domain "lab" gives "HOST1.lab".
        /// A missing Port gives -1. A non-numeric Port makes Convert.ToInt32 throw, and each caller
        /// above catches that. AppPartitionSuffix is null when it is absent or not a string.
        /// </summary>
        private static LDSServiceSettings GetLDSServiceSettingsFromReg(RegistryKey key)
        {
            LDSServiceSettings toReturn = new LDSServiceSettings();

            string serverName = key.GetValue("ServerName", null) as string;
            if (string.IsNullOrEmpty(serverName))
            {
                serverName = string.Format("{0}.{1}",
                    Environment.MachineName,
                    IPGlobalProperties.GetIPGlobalProperties().DomainName);
            }
            int port = Convert.ToInt32(key.GetValue("Port", -1));
            toReturn.ServerName = serverName;
            toReturn.Port = port;
            toReturn.ApplicationPartitionSuffix = key.GetValue("AppPartitionSuffix") as string;
            return toReturn;
        }

        /// <summary>
        /// Port becomes -1 when the setting is missing or not an integer.
        /// ApplicationPartitionSuffix is not read here and stays null.
        /// </summary>
        public static LDSServiceSettings ReadFromAppSettings()
        {
            LDSServiceSettings toReturn = new LDSServiceSettings();
            toReturn.ServerName = LDSServiceSettings.ReadString("serverName", "localhost");
            int port;
            if(!int.TryParse(LDSServiceSettings.ReadString("port", "-1"),
                out port))
            {
                port = -1;
            }
           
            toReturn.Port = port;
            toReturn.LDSInstanceName = LDSServiceSettings.ReadString("ldsInstanceName", "cuconfig");
            return toReturn;
        }

        public static string ReadString(string p)
        {
            return ReadString(p, null);
        }

        /// <summary>
        /// A missing or empty setting, or any exception while reading configuration, yields
        /// defaultValue.
        /// </summary>
        public static string ReadString(string p, string defaultValue)
        {
            try
            {
                string appSetting = System.Configuration.ConfigurationManager.AppSettings[p];
                if (string.IsNullOrEmpty(appSetting))
                    return defaultValue;
                return appSetting;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }
    }
}
