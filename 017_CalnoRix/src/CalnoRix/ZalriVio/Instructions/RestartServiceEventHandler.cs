/*
 * Sets up the restart-service instruction. When an action is created, the base handler runs first
 * and the action is then stamped with the integer value of the restart operation code. The default
 * property bag holds the operation code and the service name, followed by the base handler's
 * remaining properties.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.ComponentsServices;
using CalnoRix.ZalriVio.Client.Language;
using CalnoRix.ZalriVio.Client.Actions;
using CalnoRix.ServicesDashboardShared;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RestartServiceEventHandler : ActionEventHandler
    {
        public RestartServiceEventHandler() : base() { }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            base.OnActionCreated(e);
            // Set after the base call, so the restart code is what the action carries even if the
            // base handler wrote opCode.
            e.Action.SetProperty("opCode", Convert.ToInt32(ServiceProviderOperationCode.OPCODE_SERVICE_RESTART));
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty oActionProperty1 = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                oPropertyBag.AddOrEdit(oActionProperty1);

                ActionProperty oActionProperty2 = new ActionProperty("serviceName", ActionPropertyType.String, false, "The name of the service to restart.");
                oPropertyBag.AddOrEdit(oActionProperty2);

                // Base properties are merged only when no entry exists under their lowercased
                // name, so the definitions above win.
                foreach (ActionProperty oActionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oPropertyBag.ContainsKey(oActionProperty.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(oActionProperty);
                    }
                }
            }
            catch (Exception exc)
            {
                // Building errors are logged as a warning, and the bag built so far is still
                // returned.
                CalnoRix.General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Start Service./r/nError: " + exc.Message);
            }

            return oPropertyBag;
        }

        public override bool HasUIComponent
        {
            get
            {
                return true;
            }
        }
    }
}
