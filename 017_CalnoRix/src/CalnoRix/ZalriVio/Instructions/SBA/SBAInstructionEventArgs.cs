using System;

namespace CalnoRix.ZalriVio.Instructions.SBA
{
    /// <summary>
    /// Raised when a script based (or credentials) instruction is added to, removed from or updated
    /// in the security policy; Info is the instruction's catalogue entry.
    /// </summary>
    public class SBAInstructionEventArgs : EventArgs
    {
        public SBAInstructionEventArgs(InstructionInfo info, eSBAUpdateType updateType)
        {
            Info = info;
            UpdateType = updateType;
        }

        public InstructionInfo Info { get; private set; }

        public eSBAUpdateType UpdateType { get; private set; }
    }
}
