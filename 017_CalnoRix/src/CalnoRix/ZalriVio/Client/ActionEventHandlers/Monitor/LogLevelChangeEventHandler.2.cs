/*
 * Defines the action that changes a monitor's log level. It stamps the ChangeLogLevel command and
 * builds a property bag that starts with a LogLevel entry for the settings dialog. The monitor
 * defaults are then merged in behind that entry.
 */
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class LogLevelChangeEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Command is set before the base call, and the base call then adds the
            // TargetMonitorNodeID.
            e.Action.SetProperty("Command", MonitorRequestType.ChangeLogLevel.ToString());
            base.OnActionCreated(e);
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                // The parameter we want to the setting dialog to display:
                ActionProperty logLevel = new ActionProperty("LogLevel", ActionPropertyType.String, false,"Desired Monitor LogLevel");
                // LogLevel is added before the defaults are merged, so it takes priority over any
                // default property with the same name.
                bag.AddOrEdit(logLevel);

                // Grab the default properties:
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    // A base property is copied only if its lower-cased name is missing, so
                    // LogLevel, Command and TargetMonitorNodeID each appear once.
                    if (!bag.ContainsKey(prop.Name.ToLower()))
                    {
                        bag.AddOrEdit(prop);
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error("Unexpected error occurred during create property bag for ChangeLogLevelMonitorEventHandler/r/nError: " + ex.Message);
            }

            return bag;
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Change Monitor LogLevel";
        }
    }
}
