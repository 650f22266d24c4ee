/*
 * Defines the action that changes a monitor's capacity. It stamps the ChangeCapacity command, asks
 * the user for a Capacity number from 0 to 5000, and adds a Capacity property ahead of the monitor
 * defaults inherited from the base class.
 */
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class CapacityMonitorEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The subclass sets its Command before calling the base, which then sets
            // TargetMonitorNodeID from the selected monitor record.
            e.Action.SetProperty("Command", MonitorRequestType.ChangeCapacity.ToString());
            base.OnActionCreated(e);
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            SignatureBuilder builder = new SignatureBuilder();
            // The validator accepts values from 0 through 5000. The parameter is passed to the
            // builder as the action's only input.
            ActionParameter machineNamesParameter = new ActionParameter()
            {
                Name = "Capacity",
                ParameterType = ActionUIParameterType.Number,
                Description = "The capacity defines the maximum weight of all data sources that each monitor can handle.",
                Validator = new NumberValidator() { Low = 0, High = 5000 }
            };
            return builder.In(machineNamesParameter);
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();
            
            try
            {
                // The numeric capacity we want to the setting dialog to display:
                ActionProperty capacity = new ActionProperty("Capacity", ActionPropertyType.String, false, "Required monitor capacity");
                // Capacity is added first, so the merge below cannot overwrite it.
                bag.AddOrEdit(capacity);

                // Grab the default properties:
                foreach(ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Each base default is added only when its lower-cased name is not already a
                    // key, which keeps Capacity and skips duplicates.
                    if (!bag.ContainsKey(prop.Name.ToLower()))
                    {
                        bag.AddOrEdit(prop);
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error("Unexpected error occurred during create property bag for MonitorRemediationEventHandler/r/nError: " + ex.Message);
            }

            return bag;
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Change Monitor Capacity Action";
        }
    }

}
