/*
 * Reads verbose tracing options from the local machine registry into one VerboseSettings object,
 * which VerboseSettingsProvider builds in its constructor and hands out. The presence of the
 * extensions verbose key turns on extension verbosity, and the presence of the agents verbose key
 * turns on agent verbosity, each with a RecordAll value that defaults to on. Agent settings are
 * read only when the extensions key exists. GetVerboseSettings returns the same instance every
 * time, so a later ReadOptions call changes what earlier callers already hold.
 */
using Microsoft.Win32;
using CalnoRix.ZalriVio.Client.Tracers;
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    /// <summary>
    /// Every flag starts false and FolderName null until the provider fills them in.
    /// </summary>
    public class VerboseSettings
    {
        public bool IsAgentVerbose
        {
            get
            {
                return _isAgentVerbose;
            }
            set
            {
                _isAgentVerbose = value;
            }
        }

        public bool IsExtensionVerbose
        {
            get
            {
                return _isExtensionVerbose;
            }
            set
            {
                _isExtensionVerbose = value;
            }
        }

        public string FolderName
        {
            get
            {
                return _folderName;
            }
            set
            {
                _folderName = value;
            }
        }

        public bool RecordAllAgents
        {
            get
            {
                return _recordAllAgents;
            }
            set
            {
                _recordAllAgents = value;
            }
        }

        public bool RecordAllExtensions
        {
            get
            {
                return _recordAllExtensions;
            }
            set
            {
                _recordAllExtensions = value;
            }
        }

        private bool _isAgentVerbose;
        private bool _isExtensionVerbose;
        private string _folderName;
        private bool _recordAllAgents;
        private bool _recordAllExtensions;
    }


    public class VerboseSettingsProvider : IVerboseSettingsProvider
    {
        public VerboseSettingsProvider()
        {
            _verboseSettings = new VerboseSettings();
            // Each provider gets a new random folder name, a GUID in its default text form.
            _verboseSettings.FolderName = String.Format("{0}", Guid.NewGuid());
            ReadOptions();
        }

        public void ReadOptions()
        {
            try
            {
                // Opened read-only; a missing key returns null and leaves both extension flags
                // false, and any registry exception is swallowed with the flags left unchanged.
                using (RegistryKey storeKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CalnoRix\\ZalriVio\\Extensions\\Verbose\\", false))
                {
                    if (storeKey != null)
                    {
                        _verboseSettings.IsExtensionVerbose = true;
                        // A missing value defaults to 1, so the key alone means record all; only a
                        // stored number 1 counts as true, so 0 or 2 give false, and a value that
                        // cannot convert throws into the empty catch.
                        _verboseSettings.RecordAllExtensions = Convert.ToInt32((storeKey.GetValue("RecordAllExtensions", 1))) == 1;
                    }
                }
            }
            catch
            {
            }

            // This open is outside any try, so a registry exception here leaves ReadOptions and,
            // on first use, the constructor; a missing extensions key returns early, leaving agent
            // flags false even when the agents key exists.
            using (RegistryKey storeKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CalnoRix\\ZalriVio\\Extensions\\Verbose", false))
            {
                if (storeKey == null)
                {
                    return;
                }
            }

            try
            {
                using (RegistryKey storeKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CalnoRix\\ZalriVio\\Agents\\Verbose\\", false))
                {
                    if (storeKey != null)
                    {
                        _verboseSettings.IsAgentVerbose = true;
                        // Same rule as for extensions: a missing RecordAllAgents value means all
                        // agents are recorded.
                        _verboseSettings.RecordAllAgents = Convert.ToInt32((storeKey.GetValue("RecordAllAgents", 1))) == 1;
                    }
                }
            }
            catch
            {
            }
        }

        public VerboseSettings GetVerboseSettings()
        {
            return _verboseSettings;
        }

        private VerboseSettings _verboseSettings;
    }
}
