using System;
using System.Collections;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    ///  This event arg passed to the action event handler for validation
    ///  of the zalrivio atomic record.
    /// </summary>
    public class AtomicRecordValidationEventArgs:EventArgs
    {
        /// <summary>
        /// Gets or sets the atomic records.
        /// </summary>
        /// <value>
        /// The atomic records.
        /// </value>
        public IEnumerable AtomicRecords { get; set; }

        /// <summary>
        /// Gets or sets the selected record.
        /// </summary>
        /// <value>
        /// The selected record.
        /// </value>
        public Object SelectedRecord { get; set; }

        /// <summary>
        /// Gets or sets the instruction whose action is being validated.
        /// </summary>
        public Instruction InstructionAction { get; set; }

        /// <summary>
        /// Set by the handler when the records are not valid for the action.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Why the handler cancelled the action.
        /// </summary>
        public string CancleReason { get; set; }
    }
}
