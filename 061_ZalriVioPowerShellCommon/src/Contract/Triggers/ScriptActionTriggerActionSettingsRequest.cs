using System;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    /// <summary>
    /// Marked for DataContract serialization only, like RecordEventLogTriggerActionSettingsRequest.
    /// </summary>
    [DataContract]
    public class ScriptActionTriggerActionSettingsRequest
    {
        /// <summary>
        /// ID of the script action.
        /// </summary>
        [DataMember]
        public Guid ActionId { get; set; }

        /// <summary>
        /// Send the output of the script to all action recipients.
        /// </summary>
        [DataMember]
        public bool SendOutPut { get; set; }
    }
}
