/*
 * Prepares the pause-service action. OnActionCreated lets the base class run first, then writes
 * opCode as the integer value of ServiceProviderOperationCode.Stop. The default bag declares
 * opCode and serviceName ahead of the inherited defaults, and the ucPauseService control is
 * offered for editing.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;
using CalnoRix.ZalriVio.HelperLibs;

namespace CalnoRix.ZalriVio.Instructions
{
    public class PauseServiceEventHandler : ActionEventHandler
    {
        public PauseServiceEventHandler() { }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The base call runs first, so any opCode it may set is overwritten by the line below.
            base.OnActionCreated(e);
            // Convert.ToInt32 stores the enum member's numeric value, not its name.
            e.Action.SetProperty("opCode", Convert.ToInt32(CalnoRix.ServicesDashboardShared.ServiceProviderOperationCode.Stop));
        }

        public override void OnActionDone(paAction oAction)
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                ActionProperty opCodeActionProperty = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                bag.AddOrEdit(opCodeActionProperty);

                ActionProperty serviceNameActionProperty = new ActionProperty("serviceName", ActionPropertyType.String, false, "The name of the service to pause.");
                bag.AddOrEdit(serviceNameActionProperty);

                // Inherited defaults are skipped when their lowercased name is already present, so
                // opCode and serviceName stay as declared here.
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                    if (!bag.ContainsKey(prop.Name.ToLower()))
                        bag.AddOrEdit(prop);

            }
            catch (Exception ex)
            {
                // Failures are logged, and the bag is returned as built so far.
                sxTrace.WriteEvent(TraceEventType.Warning,
                    "Unexpected error occurred during create propety bag for Pause Service./r/nError: " +
                    ex.Message);
            }

            return bag;
        }

        public override IActionUIComponent GetUIComponent()
        {
            return new paConsole.UI.ActionsUIComponents.ucPauseService();
        }

        public override bool HasUIComponent
        {
            get { return true; }
        }

    }
}
