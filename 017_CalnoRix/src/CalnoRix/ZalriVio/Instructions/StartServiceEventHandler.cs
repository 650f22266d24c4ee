/*
 * Action handler that marks an action as a service start: after the base handler runs,
 * OnActionCreated stores the integer value of ServiceProviderOperationCode.Start under opCode. The
 * default property bag declares opCode and serviceName ahead of the base's properties, and
 * HasUIComponent reports true.
 */
using CalnoRix.ServicesDashboardShared;
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class StartServiceEventHandler : ActionEventHandler
    {
        public StartServiceEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            base.OnActionCreated(e);

            e.Action.SetProperty("opCode", Convert.ToInt32(ServiceProviderOperationCode.Start));
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag pb = new ActionPropertyBag();

            try
            {
                ActionProperty ap = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                pb.AddOrEdit(ap);

                ap = new ActionProperty("serviceName", ActionPropertyType.String, false, "The name of the service to start.");
                pb.AddOrEdit(ap);

                // Base properties are added only when their lower-cased name is absent, so opCode
                // and serviceName defined here win over same-named base entries.
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pb.ContainsKey(prop.Name.ToLower()))
                        pb.AddOrEdit(prop);
                }
            }
            catch (Exception ex)
            {
                // If anything throws, a warning is traced and the partial bag is returned.
                General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Start Service./r/nError: " + ex.Message);
            }

            return pb;
        }

        /// <summary>
        /// Returns a value indicating whether this action handler has a UI component.
        /// </summary>
        /// <value>Returns true.</value>
        public override bool HasUIComponent
        {
            get
            {
                return true;
            }
        }
    }
}
