using System;
using System.ComponentModel;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.Controls.Credentials
{
    /// <summary>
    /// Raised by the key chain combo before a selection takes; a handler that sets Cancel puts the
    /// previous item back.
    /// </summary>
    public class BeforeSelectedKeyChainChangedEventArgs : CancelEventArgs
    {
        public KeyChainItem Selected { get; set; }
    }
}
