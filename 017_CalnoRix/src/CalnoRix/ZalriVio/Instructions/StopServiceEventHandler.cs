/*
 * Action handler that marks an action as a service stop: after the base handler runs,
 * OnActionCreated stores the integer value of ServiceProviderOperationCode.Stop under opCode. Its
 * default property bag declares serviceName and then merges in the base's properties.
 */
using CalnoRix.ServicesDashboardShared;
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class StopServiceEventHandler : ActionEventHandler
    {
        public StopServiceEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            base.OnActionCreated(e);

            e.Action.SetProperty("opCode", Convert.ToInt32(ServiceProviderOperationCode.Stop));
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag pb = new ActionPropertyBag();

            try
            {
                ActionProperty ap = new ActionProperty("serviceName", ActionPropertyType.String, false, "The name of the service to stop.");
                pb.AddOrEdit(ap);

                // A base property is copied only when its lower-cased name is not already present,
                // so serviceName here takes precedence.
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!pb.ContainsKey(prop.Name.ToLower()))
                        pb.AddOrEdit(prop);
                }
            }
            catch (Exception ex)
            {
                // On any exception a warning is traced and the bag built so far is returned.
                General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Stop Service./r/nError: " + ex.Message);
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
