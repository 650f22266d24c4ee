/*
 * Configures the service-restart action. After the base creation logic runs, it stamps the
 * action's opCode with the restart operation code as an integer. Its default property bag declares
 * "opCode" and "serviceName" and then adds base defaults whose lowercase names are not already
 * present. Unlike the session handlers, it supplies a UI component.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Services;
using CalnoRix.ServicesDashboardShared;
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RestartServiceEventHandler : ActionEventHandler
    {
        public RestartServiceEventHandler()
        {

        }
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The base runs first, so the opCode set below overrides any value the base assigned.
            base.OnActionCreated(e);
            e.Action.SetProperty("opCode", Convert.ToInt32(ServiceProviderOperationCode.Restart));
        }
        /// <summary>
        /// Completion needs no follow-up work here.
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {

        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();
            try
            {
                ActionProperty actionProp = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                bag.AddOrEdit(actionProp);
                actionProp = new ActionProperty("serviceName", ActionPropertyType.String, false, "The name of the service to restart.");
                bag.AddOrEdit(actionProp);
                // Base defaults fill in only names the two entries above do not already cover.
                foreach (ActionProperty baseProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (bag.ContainsKey(baseProp.Name.ToLower()) == false)
                        bag.AddOrEdit(baseProp);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged as warnings and swallowed, so a partial bag may be returned.
                CalnoRix.General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Start Service.\r\nError: " + ex.Message);
            }
            return bag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            // Each call returns a new control instance.
            return new paConsole.UI.ActionsUIComponents.Services.ucRestartService();
        }

        public override bool HasUIComponent
        {
            get { return true; }
        }
    }
}
