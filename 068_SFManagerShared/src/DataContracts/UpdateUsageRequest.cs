using System;
using System.Runtime.Serialization;

namespace SFManager.Shared.DataContracts
{
    /// <summary>
    /// Provides the details of the new usage, for which we need to update.
    /// </summary>
    [DataContract]
    public class UpdateUsageRequest
    {
        /// <summary>
        /// Get/Sets the directory globally unique identifier for the environment.
        /// </summary>
        [DataMember]
        public Guid EnvGuid { get; set; }
        /// <summary>
        /// Gets/Sets the userDirectory globally unique identifier for the user.
        /// </summary>
        [DataMember]
        public Guid UserGuid { get; set; }
        /// <summary>
        /// Gets/Sets the amount of usage time.
        /// </summary>
        [DataMember]
        public int ApplicationUsageTime { get; set; }
        /// <summary>
        /// Gets/Sets the amount of total usage time.
        /// </summary>
        [DataMember]
        public int TotalUsageTime { get; set; }
        /// <summary>
        /// Gets/Sets the amount of total foreground usage time.
        /// </summary>
        [DataMember]
        public int ForegroundUsageTime { get; set; }
        /// <summary>
        /// Gets/Sets the amount of total idle usage time.
        /// </summary>
        [DataMember]
        public int IdleUsageTime { get; set; }
        /// <summary>
        /// Gets/Sets the amount, in string format, what is the type of usage.
        /// </summary>
        [DataMember]
        public string CheckinType { get; set; }
        /// <summary>
        /// Get/Sets the amount of logon times.
        /// </summary>
        [DataMember]
        public int LogonCount { get; set; }
        /// <summary>
        /// Gets/Sets the snapshot time of the usage.
        /// </summary>
        [DataMember]
        public DateTime SnapshotDate { get; set; }
    }
}
