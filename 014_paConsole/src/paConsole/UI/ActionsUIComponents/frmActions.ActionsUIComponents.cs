namespace paConsole.UI.ActionsUIComponents
{
    /// <summary>
    /// Implementation of IMachineWindowCloser interface
    /// </summary>
    public class MachineWindowCloserImpl : CalnoRix.ZalriVio.Instructions.IMachineWindowCloser
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MachineWindowCloserImpl"/> class.
        /// </summary>
        public MachineWindowCloserImpl()
        {
        }

        /// <summary>
        /// Closes all windows associated with a specific machine name.
        /// </summary>
        public int CloseWindowsForMachine(string machineName)
        {
            // All overloads delegate to the shared MachineWindowsManager, so windows registered
            // anywhere in the process are found.
            return MachineWindowsManager.Instance.CloseWindowsForMachine(machineName);
        }

        /// <summary>
        /// Closes all windows associated with a specific machine GUID.
        /// </summary>
        public int CloseWindowsForMachine(System.Guid machineGuid)
        {
            return MachineWindowsManager.Instance.CloseWindowsForMachine(machineGuid);
        }

        /// <summary>
        /// Closes all windows for multiple machine names.
        /// </summary>
        public int CloseWindowsForMachines(System.Collections.Generic.IEnumerable<string> machineNames)
        {
            return MachineWindowsManager.Instance.CloseWindowsForMachines(machineNames);
        }

        /// <summary>
        /// Checks if there are any open windows for a specific machine.
        /// </summary>
        public bool HasOpenWindowsForMachine(string machineName)
        {
            return MachineWindowsManager.Instance.HasOpenWindowsForMachine(machineName);
        }
    }
}
