/*
 * Acts as the shared base for monitor remediation actions. Its default bag holds a Command and a
 * TargetMonitorNodeID, followed by the generic action defaults. When an action is created, it
 * stamps the selected monitor's ID. Each subclass sets its own Command before calling this
 * OnActionCreated, so both properties are filled.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.MonitorRecord;
using CalnoRix.ZalriVio.Instructions;
using log4net;
using System;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class MonitorRemediationEventHandler : ActionEventHandler
    {

        /// <summary>
        /// This logger is protected and static, so every monitor subclass writes through this one
        /// logger.
        /// </summary>
        protected static ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor.MonitorRemediationEventHandler");

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();


            try
            {
                // The command to execute remotely:
                ActionProperty command = new ActionProperty("Command", ActionPropertyType.IsConfigurable, true, "The command to run.");
                // Command is only declared here and is left empty; a subclass gives it a value in
                // OnActionCreated.
                bag.AddOrEdit(command);

                // The identity property (the target monitor node's ID):
                ActionProperty targetMonitorNodeID = new ActionProperty("TargetMonitorNodeID", ActionPropertyType.IsConfigurable, true, "Target monitor node id");
                bag.AddOrEdit(targetMonitorNodeID);


                // Grab the default properties:
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    // Generic defaults are added only when their lower-cased name is free, so the
                    // two monitor properties are never replaced.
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

        public override void OnActionCreated(ActionCreatedEventArgs eventArgs)
        {
            // The record must be a paMonitorRecord, or the cast throws InvalidCastException before
            // the base handler runs.
            eventArgs.Action.SetProperty("TargetMonitorNodeID", ((paMonitorRecord)eventArgs.Record).ID);

            base.OnActionCreated(eventArgs);
        }

        public override string GetActionTitle(string instructionId)
        {
            // The base title is empty, and each concrete monitor action overrides it.
            return string.Empty;
        }

        public override bool HasUIComponent => false;
    }
}
