/*
 * Reports whether each of three roles is turned off, reading its flag afresh from one registry key
 * under HKLM on every call. All three checks share one helper; any nonzero value means disabled,
 * while a missing key, missing value or read error means enabled.
 */
using Common.Logging;
using Microsoft.Win32;
using System;

namespace ZalriVio.ClusterMonitor
{
    //This settings class will load the last settings from the registry
    public class RolesActivationSettings : IRolesActivationSettings
    {
        private const string MonitorRegKey = @"Software\CalnoRix\ZalriVio\Monitor\Roles";
        const string FOLDER_AGGREGATOR_DISABLED = "FolderAggregatorDisabled";
        const string GLOBAL_AGGREGATOR_DISABLED = "GlobalAggregatorDisabled";
        const string INCIDENT_MANAGER_DISABLED_FOR_CITRIX = "CitrixIncidentManagerDisabled";
        private static readonly ILog _Log = LogManager.GetLogger("RolesActivationSettings");

        public bool FolderAggregatorIsDisabled()
        {
            return RolesRegKeyFlagIsSet(FOLDER_AGGREGATOR_DISABLED);
        }

        public bool GlobalAggregatorIsDisabled()
        {
            return RolesRegKeyFlagIsSet(GLOBAL_AGGREGATOR_DISABLED);
        }

        public bool CitrixIncidentManagerIsDisabled()
        {
            return RolesRegKeyFlagIsSet(INCIDENT_MANAGER_DISABLED_FOR_CITRIX);
        }

        private static bool RolesRegKeyFlagIsSet(string serverInternalRegKey)
        {
            try
            {
                using (var monitorRolesKey = Registry.LocalMachine.OpenSubKey(MonitorRegKey))
                {
                    if (monitorRolesKey != null)
                    {
                        // An absent value defaults to 0, which means enabled; a string such as "1"
                        // also converts to 1, and a non-numeric string throws and is caught below.
                        return Convert.ToInt32(monitorRolesKey.GetValue(serverInternalRegKey, 0)) != 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, then fall through to false.
                _Log.Info("Error while reading monitor roles registry keys.", ex);
            }
            return false;
        }
        
    }
}
