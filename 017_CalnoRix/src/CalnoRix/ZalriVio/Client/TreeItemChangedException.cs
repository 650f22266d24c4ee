using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Raised when a tree item cannot be changed yet because it is still waiting in the pending
    /// configuration.
    /// </summary>
    [Serializable]
    public class TreeItemChangedException : Exception
    {
        public TreeItemChangedException() { }
    }
}
