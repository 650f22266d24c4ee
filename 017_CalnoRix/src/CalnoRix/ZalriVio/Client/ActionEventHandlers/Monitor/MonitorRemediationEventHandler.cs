/*
 * Base handler for monitor actions. Its default bag declares visible Command and
 * TargetMonitorNodeID properties on top of the inherited ones. On action creation it copies the
 * selected monitor record's ID into TargetMonitorNodeID. Subclasses set Command first and then
 * call this OnActionCreated, so both values are on the action before the general handler's step
 * runs.
 */
using log4net;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.MonitorRecord;
using System;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class MonitorRemediationEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Shared with subclasses; the capacity handler logs its own bag errors through this
        /// logger.
        /// </summary>
        internal static readonly ILog MonitorRemediationLog = LogManager.GetLogger(typeof(MonitorRemediationEventHandler));

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var properties = new ActionPropertyBag();

            try
            {
                var commandProperty = new ActionProperty(MonitorManagementActionsProperties.Command, ActionPropertyType.Visible, true, "The command to run.");
                properties.AddOrEdit(commandProperty);

                var monitorNodeProperty = new ActionProperty(MonitorManagementActionsProperties.TargetMonitorNodeID, ActionPropertyType.Visible, true, "Target monitor node id");
                properties.AddOrEdit(monitorNodeProperty);

                foreach (var item in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!properties.ContainsKey(item.Name.ToLower()))
                    {
                        properties.AddOrEdit(item);
                    }
                }
            }
            catch (Exception ex)
            {
                MonitorRemediationLog.Error("Unexpected error occurred during create property bag for MonitorRemediationEventHandler\r\nError: " + ex.Message);
            }

            return properties;
        }

        public override void OnActionCreated(ActionCreatedEventArgs eventArgs)
        {
            // The direct cast requires the record to be a paMonitorRecord: any other type throws
            // InvalidCastException, and a null record fails when ID is read.
            paMonitorRecord monitorRecord = (paMonitorRecord)eventArgs.Record;

            var targetMonitorNodeID = (monitorRecord).ID;
            eventArgs.Action.SetProperty(MonitorManagementActionsProperties.TargetMonitorNodeID, targetMonitorNodeID);

            base.OnActionCreated(eventArgs);
        }

        public override string GetActionTitle(string instructionId)
        {
            // Empty title for the base; the Capacity, Maintenance, Restart, Start and Stop
            // handlers override this with their own titles.
            string title = string.Empty;

            return title;
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

    }
}
