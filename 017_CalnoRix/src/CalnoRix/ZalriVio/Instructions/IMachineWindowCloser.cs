using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Closes the console's windows that are open on machines (remote control, dashboards) before
    /// those machines shut down or restart; the console sets it on the instruction factory.
    /// </summary>
    public interface IMachineWindowCloser
    {
        /// <summary>
        /// Closes the windows open on the named machines and returns how many it closed.
        /// </summary>
        int CloseWindowsForMachines(IEnumerable<string> machineNames);
    }
}
