/*
 * Declares conversions from plain strings to the typed View API identifiers used by service calls.
 * One string can become either a single MachineId or a MachineId array. ToUpdates instead turns a
 * key and a value into a MapEntry array.
 */
namespace HorizonViewAccessor
{
    using HorizonViewAccessor.ViewApiService;

    public interface IHorizonConverter
    {
        DesktopId                   ToDesktopId (string desktopId);
        MachineId                   ToMachineId (string machineId);
        MachineId[]                 ToMachineIdArray (string machineId);
        SessionId                   ToSessionId (string sessionId);
        MapEntry[]                  ToUpdates (string key, object value);
        ConnectionServerId          ToConnectionServerId (string connectionServerId);
        RDSServerId                 ToRdsServerId (string rdsServerId);
        FarmId                      ToFarmId (string farmId);
        ApplicationId               ToApplicationId (string applicationPoolId);
    }
}
