using System;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.Controls.Credentials
{
    /// <summary>
    /// Raised by the key chain combo once an item is selected (null for no key chain item).
    /// </summary>
    public class SelectedKeyChainChangedEventArgs : EventArgs
    {
        public KeyChainItem Selected { get; set; }
    }
}
