using System;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Thrown when an operation is started with no target it can legibly run on; the console
    /// catches it, logs the targets and drops the operation without a message.
    /// </summary>
    [Serializable]
    public class NoLegibleTargetsForActionException : Exception
    {
    }
}
