using System;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Tells the instruction factory that an action's report form was opened, hidden or closed;
    /// the form's hash code ties the three notifications to one form.
    /// </summary>
    public class ActionReportEventArgs : EventArgs
    {
        public int FormHash { get; set; }

        public string InstructionId { get; set; }
    }
}
