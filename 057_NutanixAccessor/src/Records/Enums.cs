/*
 * Holds two enums: API versions numbered one to three, and host and VM actions numbered from one.
 */
namespace NutanixAccessor.Records
{
    public class Enums
    {
        public enum ApiVersion
        {
            /// <summary>
            /// Starting at 1 gives VersionTwo the value 2 and VersionThree the value 3.
            /// </summary>
            VersionOne = 1,
            VersionTwo,
            VersionThree
        }
        public enum Action
        {
            HostEnterMaintainanceMode = 1,
            HostExitMaintainanceMode,
            ForcePowerOffVM,
            ForceResetVM,
            PowerOnVM,
            RestartGuest,
            ShutdownGuest
        }
    }
}
