/*
 * Event data carrying the user's yes-or-no choice on keeping default triggers.
 */
using System;

namespace paConsole.UI.LoginWizards
{
    public class KeepDefaultTriggersEventArgs : EventArgs
    {
        #region Properties

        public bool KeepDefaultTriggers { get; set; }

        #endregion
    }
}
