namespace HorizonViewAccessor
{
    using HorizonViewAccessor.ViewApiService;

    /// <summary>
    /// Wraps the text ids of the collected records in the View API's id objects, and one key and
    /// value in the update list that the API's Update calls take.
    /// </summary>
    public class HorizonConverter : IHorizonConverter
    {
        public DesktopId ToDesktopId(string desktopId) => new DesktopId { id = desktopId };
        public MachineId ToMachineId(string machineId) => new MachineId { id = machineId };
        public MachineId[] ToMachineIdArray(string machineId) => new[] { ToMachineId(machineId) };
        public SessionId ToSessionId(string sessionId) => new SessionId { id = sessionId };
        public MapEntry[] ToUpdates(string key, object value) => new[] { new MapEntry { key = key, value = value } };
        public ConnectionServerId ToConnectionServerId(string connectionServerId) => new ConnectionServerId { id = connectionServerId };
        public RDSServerId ToRdsServerId(string rdsServerId) => new RDSServerId { id = rdsServerId };
        public FarmId ToFarmId(string farmId) => new FarmId { id = farmId };
        public ApplicationId ToApplicationId(string applicationPoolId) => new ApplicationId { id = applicationPoolId };
    }
}
