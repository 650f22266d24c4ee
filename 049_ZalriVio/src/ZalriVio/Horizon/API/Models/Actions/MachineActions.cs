/*
 * Action model for a machine, identified by its id.
 */
namespace ZalriVio.Horizon.API.Models.Actions
{
    public class MachineActions :BaseActions
    {
        public MachineActions(string machineId) : base(machineId) 
        { }
    }
}
