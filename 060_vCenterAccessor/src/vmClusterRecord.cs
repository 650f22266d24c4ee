/*
 * Shared enums naming entity kinds, data source kinds and the stage where a vCenter connection
 * failed.
 */
namespace vCenterAccessor
{
    public enum vCenterEntity
    {
        None,
        Host,
        VM,
        DataStore,
        VDisk,
        DSHA
    }
    public enum DataType
    {
        MockUp,
        PSProvider,
        CSharp
    }
    public enum VCenterConnectionErrorType
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no named stage.
        /// </summary>
        GettingServiceContent = 1,
        Login = 2,
        QueryView = 3,
        QueryPerfManager = 4,
        QueryPerfMetrics = 5,
        ServiceProtocol = 6,
    }
}
