/*
 * Linux extension connection record that takes installation status sent from the server and writes
 * its state into a records database supplied by the caller.
 */
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.LinuxDC;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public interface ILinuxExtensionConnectionRecord : IExtensionConnectionRecord
    {
        void HandleInstalltionStatusFromServer(LinuxInstallationStatus linuxInstallationStatus);

        void FlushStateToDB(IRecordsDB db); 
    }
}
