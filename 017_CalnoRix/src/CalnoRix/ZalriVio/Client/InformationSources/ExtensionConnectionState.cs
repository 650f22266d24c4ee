/*
 * Lists the states an extension connection can be in, each with a Description attribute holding a
 * readable label.
 */
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public enum ExtensionConnectionState
    {
        /// <summary>
        /// Disconnected is 0, so a new or default-initialized value reads as Disconnected, not
        /// NoState.
        /// </summary>
        [System.ComponentModel.Description("Disconnected")]
        Disconnected,
        [System.ComponentModel.Description("Selecting Target")]
        SelectingTarget,
        [System.ComponentModel.Description("Starting Agent")]
        StartingAgent,
        [System.ComponentModel.Description("Action Request Sent")]
        ActionRequestSent,
        [System.ComponentModel.Description("Installing Extension")]
        InstallingExtension,
        [System.ComponentModel.Description("Waiting Snapshot")]
        WaitingSnapshot,
        [System.ComponentModel.Description("Connected")]
        Connected,
        [System.ComponentModel.Description("Error")]
        Error,
        /// <summary>
        /// The underscored member names carry their spaced, readable form only in the Description
        /// attributes.
        /// </summary>
        [System.ComponentModel.Description("Agent Data Collector Version Not Supported")]
        Agent_Data_Collector_Version_Not_Supported,

        [System.ComponentModel.Description("Agent Data Collector Version Partial Supported")]
        Agent_Data_Collector_Version_Partial_Supported,

        [System.ComponentModel.Description("Agent Console Mismatch Version")]
        Agent_Console_Mismatch_Version,
        
        [System.ComponentModel.Description("Connected With Warning")]
        ConnectedWithWarning,
        
        /// <summary>
        /// NoState is last, so adding a member after it leaves existing values alone; inserting one
        /// earlier renumbers every later member, which matters wherever the integer value is kept.
        /// </summary>
        [System.ComponentModel.Description("No State")]
        NoState
    }
}
