using System;

using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.ElvaVelMonitor
{
    /// <summary>
    /// Reports a new validation state and test state for an item. Both values are fixed at
    /// construction, because the setters are private.
    /// </summary>
    public class ValidationItemUpdateEventArgs: EventArgs
    {
        public ValidationItemUpdateEventArgs(eValidationState validationState, eTestState testState)
        {
            ValidationState = validationState;
            TestState = testState;
        }

        /// <summary>
        /// Read-only outside this class. It can only be set by the constructor.
        /// </summary>
        public eValidationState ValidationState
        {
            get;
            private set;
        }

        public eTestState TestState
        {
            get;
            private set;
        }
    }
}
