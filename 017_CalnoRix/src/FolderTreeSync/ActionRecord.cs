using System;

namespace FolderTreeSync
{
    /// <summary>
    /// Holds one action run: which action ran, what triggered it, where it came from, and when it
    /// started.
    /// </summary>
    internal class ActionRecord
    {
        #region Public Members

        /// <summary>
        /// Gets or sets the Id of the action item.
        /// </summary>
        public string ActionId { get; set; }

        /// <summary>
        /// Gets or sets the RecordId of the action item.
        /// </summary>
        public int RecordId { get; set; }

        /// <summary>
        /// Gets or sets the timeout of the action item.
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// Gets or sets the target agent of the action item.
        /// </summary>
        public string TargetAgent { get; set; }

        /// <summary>
        ///  Gets or sets the Id of the trigger responsible for invoking the action item.
        /// </summary>
        public string TriggerId { get; set; }

        /// <summary>
        /// Gets or sets the name of the trigger responsible for invoking the action item.
        /// </summary>
        public string TriggerName { get; set; }

        ///<summary>
        /// Gets or sets the source computer that invoked the action item.
        /// </summary>
        public string SourceComputer { get; set; }

        /// <summary>
        /// Gets or sets the action processing start time.
        /// </summary>
        public DateTime StartTime { get; set; }
        #endregion
    }
}
