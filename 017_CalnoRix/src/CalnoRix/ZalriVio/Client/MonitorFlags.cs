/*
 * Monitor error and warning flags, each a distinct power of two so several can be combined with
 * bitwise OR. For example, Login | Uploader is 0x06. The file also holds the result of an SBA
 * download. The two flag enums carry no [Flags] attribute, so ToString on a combined value prints
 * the number rather than member names.
 */
namespace CalnoRix.ZalriVio.Client
{
    public enum MonitorErrorFlags
    {
        None = 0, ScheduleExport = 0x01, Login = 0x02, Uploader = 0x04, Master = 0x08, Cluster = 0x10, SolVEConnection = 0x20
    }
    public enum MonitorWarningFlags
    {
        /// <summary>
        /// SolVEConnection is 0x20 among errors but 0x200 among warnings; the enums are separate
        /// types, so the same name does not clash.
        /// </summary>
        None = 0, License = 0x01, Configuration = 0x02, Incident = 0x04, MassiveUsex86 = 0x08, OfflineFileExpired = 0x10, SharedCredentialsSync = 0x20, MonitorSharedCredentialsSync = 0x40,MonitorSharedADConnectionsSync = 0x80,MonitorSharedSMTPSettingsSync = 0x100,
        SolVEConnection = 0x200
    }

    public enum SbaDownloadState
    {
        RemediationSuccess = 0,
        DownloadFailedTimeout = 1,
        DownloadFailed = 2
    }
}
