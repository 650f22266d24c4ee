/*
 * Holds the string keys that monitor action handlers use as property names, and the titles their
 * GetActionTitle overrides return.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class MonitorManagementActionsProperties
    {
        //action tag names

        public const string ComputerName = "ComputerName";
        /// <summary>
        /// Handlers write this key through nameof(MonitorManagementActionsProperties.Command), so
        /// its value must stay spelled exactly like the field name or the written property will not
        /// match the declared one.
        /// </summary>
        public const string Command = "Command";
        public const string TargetMonitorNodeID = "TargetMonitorNodeID";
        public const string Capacity = "Capacity";
        public const string LogLevel = "LogLevel";
        public const string EncryptedRequestId = "EncryptedRequestId";
        public const string LogDuration = "LogDuration";
        public const string Loggers = "Loggers";
        public const string PublicDNSName = "PublicDNSName";

        //Map ActionTitles with a few string constants

        public const string StartActionTitle = "Start Action";
        /// <summary>
        /// Handlers return these titles unchanged, whatever instructionId they receive.
        /// </summary>
        public const string StopActionTitle = "Stop Action";
        public const string RestartActionTitle = "Restart Action";
        public const string MaintenanceActionTitle = "Enter Maintenance Mode Action";
        public const string SetPublicDNSActionTitle = "Set Public DNS Name";
        public const string CapacityActionTitle = "Change Monitor Capacity Action";
        public const string LogLevelActionTitle = "Change Monitor LogLevel";
        public const string GetMiniDmp = "Get MiniDmp file";

    }
}
