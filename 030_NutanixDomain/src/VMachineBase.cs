/*
 * Base for VM entities: subclasses must copy their data into a VMachine, and power-state text is
 * mapped to PowerState, along with the response wrapper for VM lists.
 */
using Newtonsoft.Json;

namespace NutanixDomain
{
    public abstract class VMachineBase : BaseEntity
    {
        public abstract void Update(VMachine dest);

        public PowerState GetVMPowerState(string powerState)
        {
            // Lower-casing makes the match case-insensitive, so "On" gives ON and "Running" falls
            // to UNKNOWN; a null string throws.
            switch (powerState.ToLower())
            {
                case "off":
                    return PowerState.OFF;
                case "on":
                    return PowerState.ON;
                case "paused":
                    return PowerState.PAUSED;
                case "suspended":
                    return PowerState.SUSPENDED;
                default:
                    return PowerState.UNKNOWN;
            }
        }
    }
    public class VMsResponse : BaseNutanixResponse
    {
        /// <summary>
        /// No JsonProperty here, so filling it relies on Json.NET's case-insensitive name matching.
        /// </summary>
        public VMachine[] Entities { get; set; }
        public override BaseEntity[] getEntities()
        {
            var entities = Entities;
            return (BaseEntity[])entities;
        }
    }
}
