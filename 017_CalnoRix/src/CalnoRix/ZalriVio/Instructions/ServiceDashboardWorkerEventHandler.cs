/*
 * Acts as the background worker for services dashboard requests and reports no UI component. It
 * declares the properties a services request carries: operation code, service name and display
 * name, request id, a read/write flag, the service property list and a ReadCloudResponse response.
 * When an action finishes, it is passed to the ServicesProviderFactory kept in the instruction
 * factory's stored objects.
 */
using System;
using CalnoRix.ZalriVio.Client.Base.Actions;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Managers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Actions.Instructions;
using CalnoRix.ZalriVio.Client.Actions;
using CalnoRix.ZalriVio.Client.ComponentsServices;
using CalnoRix.ZalriVio.Client.Controllers.ServicesInstructions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ServiceDashboardWorkerEventHandler : ActionEventHandler
    {
        public ServiceDashboardWorkerEventHandler()
            : base()
        {
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty oActionProperty1 = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                oPropertyBag.AddOrEdit(oActionProperty1);

                ActionProperty oActionProperty2 = new ActionProperty("serviceDisplayName", ActionPropertyType.String, false, "The service display name.");
                oPropertyBag.AddOrEdit(oActionProperty2);

                ActionProperty oActionProperty3 = new ActionProperty("serviceName", ActionPropertyType.String, false, "The service name.");
                oPropertyBag.AddOrEdit(oActionProperty3);

                ActionProperty oActionProperty4 = new ActionProperty("requestId", ActionPropertyType.Text, false, "The request id.");
                oPropertyBag.AddOrEdit(oActionProperty4);

                ActionProperty oActionProperty5 = new ActionProperty("response", ActionPropertyType.ReadCloudResponse, false, "The response.");
                oPropertyBag.AddOrEdit(oActionProperty5);

                ActionProperty oActionProperty6 = new ActionProperty("serviceProperties", ActionPropertyType.CollectionOfStrings, false, "The properties of the service.");
                oPropertyBag.AddOrEdit(oActionProperty6);

                ActionProperty oActionProperty7 = new ActionProperty("isRead", ActionPropertyType.Text, false, "Read or write operation");
                oPropertyBag.AddOrEdit(oActionProperty7);

                // Base properties are added only when no entry exists under their lowercased name,
                // so the seven definitions above take precedence.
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
                // A failure is logged as a warning, and the properties added before it are still
                // returned.
                CalnoRix.General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning,
                    "Unexpected error occurred during create default property bag for services controller worker.\r\nError: " + exc.Message);
            }

            return oPropertyBag;
        }

        public override void OnActionDone(paAction oAction)
        {
            // The provider factory is found under the stored key "serviceFactory". If it is
            // missing or of another type, the method returns and the finished action is not handed
            // on.
            ServicesProviderFactory servicesProviderFactory = InstructionFactory.CreateFactory().GetStoredObject("serviceFactory") as ServicesProviderFactory;
            if(servicesProviderFactory == null)
            {
                return;
            }

            // Handing the completed action to GetResponse is the only processing this handler does
            // on completion.
            bool getResponse = servicesProviderFactory.GetResponse(oAction);


        }
    }
}
