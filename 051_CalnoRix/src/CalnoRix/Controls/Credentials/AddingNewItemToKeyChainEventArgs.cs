using System;

namespace CalnoRix.Controls.Credentials
{
    /// <summary>
    /// Raised by the key chain combo before its dialog for a new key chain item opens.
    /// </summary>
    public class AddingNewItemToKeyChainEventArgs : EventArgs
    {
    }
}
