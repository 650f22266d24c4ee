/*
 * Defines the change-capacity monitor action. On creation it writes the ChangeCapacity request
 * name into Command, then lets the monitor base add the target node id. Its signature takes one
 * integer Capacity parameter checked by a number validator, and its default bag lists Capacity
 * ahead of the inherited entries.
 */
using log4net;
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class CapacityMonitorEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // nameof(MonitorManagementActionsProperties.Command) evaluates to "Command", the same
            // text as the constant's value, so this sets the key the base bag declares.
            e.Action.SetProperty(nameof(MonitorManagementActionsProperties.Command), MonitorRequestType.ChangeCapacity.ToString());
            base.OnActionCreated(e);
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            // NumberValidator bounds the entered Capacity with Low 0 and High 5000.
            return new SignatureBuilder().In(new ActionParameter
            {
                Name = MonitorManagementActionsProperties.Capacity,
                ParameterType = ActionUIParameterType.Integer,
                Description = "The capacity defines the maximum weight of all data sources that each monitor can handle.",
                Validator = new NumberValidator { Low = 0, High = 5000 }
            });
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var properties = new ActionPropertyBag();

            try
            {
                var capacityProperty = new ActionProperty(MonitorManagementActionsProperties.Capacity, ActionPropertyType.Text, false, "Required monitor capacity");

                properties.AddOrEdit(capacityProperty);

                // Base entries are merged after Capacity, skipping any whose lowercased name is
                // already a key; if anything throws, the error is logged and the partly filled bag
                // is still returned.
                foreach (var item in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!properties.ContainsKey(item.Name.ToLower()))
                    {
                        switch (item.Name)
                        {
                            default:

                                properties.AddOrEdit(item);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MonitorRemediationLog.Error("Unexpected error occurred during create property bag for MonitorRemediationEventHandler\r\nError: " + ex.Message);
            }

            return properties;
        }

        public override string GetActionTitle(string instructionId)
        {
            return MonitorManagementActionsProperties.CapacityActionTitle;
        }
    }
}
