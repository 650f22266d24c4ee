using System;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// A finished action whose outputs are to be reported to the caller of the actions API.
    /// </summary>
    public class UserOutputEventArgs : EventArgs
    {
        public paAction Action { get; set; }
    }
}
