/*
 * Holds the monitor's error and warning flag sets, plus an error buffer that callers read or
 * replace. SetErrorFlag and SetWarningFlag raise or clear flags only when the current execution
 * context is the monitor.
 */
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.MonitorService;


namespace A
{
    class EWW : CalnoRix.ZalriVio.Client.IErrorProvider
    {
        private MonitorErrorsBuffer _errorBuffer;

        public EWW()
        {
        }

        public MonitorErrorsBuffer ErrorBuffer
        {
            get { return _errorBuffer; }
            set { _errorBuffer = value; }
        }

        public MonitorErrorFlags ErrorFlags { get; private set; }

        public MonitorWarningFlags WarningFlags { get; private set; }

        public void SetErrorFlag(MonitorErrorFlags errorFlags, bool val)
        {
            // A call from any other execution context returns at once and leaves the flags
            // unchanged.
            if (CalnoRix.ZalriVio.paExecutionContext.CurrentContext != CalnoRix.ZalriVio.paContext.Monitor)
                return;

            // Setting ORs in the given bits, and clearing ANDs with their complement, so any other
            // bits keep their state.
            if (val)
                ErrorFlags |= errorFlags;
            else
                ErrorFlags &= ~errorFlags;
        }

        public void SetWarningFlag(MonitorWarningFlags warningFlags, bool val)
        {
            if (CalnoRix.ZalriVio.paExecutionContext.CurrentContext != CalnoRix.ZalriVio.paContext.Monitor)
                return;

            if (val)
                WarningFlags |= warningFlags;
            else
                WarningFlags &= ~warningFlags;
        }
    }
}
