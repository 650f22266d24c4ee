using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Reports progress of one machine of a setup operation: the machine item whose display is to
    /// be refreshed.
    /// </summary>
    public class SetupItemPropertyChangedEventArgs : EventArgs
    {
        public SetupItemPropertyChangedEventArgs(paMachineSetupItem machineItem)
        {
            MachineItem = machineItem;
        }

        public paMachineSetupItem MachineItem { get; private set; }
    }
}
