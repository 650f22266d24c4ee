/*
 * Base handler for installed software and installed updates worker actions. Its property bag
 * declares the request fields exchanged with the worker: operation code, provider hash and
 * descriptor, request id, response flag, message code, and the entity and programs-or-updates
 * flags. It then merges in base properties whose lowercased names are not yet present. Any
 * exception while building is logged as a warning, and the partly filled bag is returned. When an
 * action finishes, it is handed to the InstalledSoftwareProviderFactory kept among the instruction
 * factory's stored objects, if one is stored.
 */
using System;
using CalnoRix.General;
using System.Diagnostics;
using paCommon.Core.InventoryController;
using CalnoRix.ZalriVio.Client.Controllers;

namespace CalnoRix.ZalriVio.Instructions
{
    public class InstalledSoftwareControllerWorkerEventHandler : ActionEventHandler
    {
        public InstalledSoftwareControllerWorkerEventHandler()
        {
        }

        /// <summary>
        /// Create a default Action Property Bag to hold parameters which this action will use
        /// </summary>
        /// <returns>Returns an ActionPropertyBag</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Own properties are added first; the merge below adds only base properties whose
            // lowercased name is not already a key.
            ActionPropertyBag actionPropertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty oActionProperty1 = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                actionPropertyBag.AddOrEdit(oActionProperty1);

                ActionProperty oActionProperty2 = new ActionProperty("providerhash", ActionPropertyType.String, false, "The provider hashcode.");
                actionPropertyBag.AddOrEdit(oActionProperty2);

                // ProviderDescriptor is Int32, and messageCode and isPrograms are Decimal, so
                // values set later must fit these declared types.
                ActionProperty oActionProperty3 = new ActionProperty("ProviderDescriptor", ActionPropertyType.Int32, false, "The provider info.");
                actionPropertyBag.AddOrEdit(oActionProperty3);

                ActionProperty oActionProperty4 = new ActionProperty("requestId", ActionPropertyType.Int32, false, "The request id.");
                actionPropertyBag.AddOrEdit(oActionProperty4);

                ActionProperty oActionProperty5 = new ActionProperty("response", ActionPropertyType.Boolean, false, "The response.");
                actionPropertyBag.AddOrEdit(oActionProperty5);

                ActionProperty oActionProperty6 = new ActionProperty("messageCode", ActionPropertyType.Decimal, false, "Messages.");
                actionPropertyBag.AddOrEdit(oActionProperty6);

                ActionProperty oActionProperty7 = new ActionProperty("isMachine", ActionPropertyType.Boolean, false, "The operation entity.");
                actionPropertyBag.AddOrEdit(oActionProperty7);

                ActionProperty oActionProperty8 = new ActionProperty("isPrograms", ActionPropertyType.Decimal, false, "Programs or updates operations.");
                actionPropertyBag.AddOrEdit(oActionProperty8);

                // add the base action propety for relation between console and service 
                foreach (ActionProperty actionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (actionPropertyBag.ContainsKey(actionProperty.Name.ToLower())) { continue; }
                    else
                    {
                        actionPropertyBag.AddOrEdit(actionProperty);
                    }
                }
            }
            catch (Exception exception)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for Installed software worker.\r\nError: {0}", exception.Message));
            }
            // Returned even after an exception, so callers may get a bag that lacks the entries
            // after the failing step.
            return actionPropertyBag;
        }

        /// <summary>
        /// Return a response
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
            // The factory is looked up by the name InstalledSoftwareProviderFactory each time an
            // action completes; a missing or differently typed stored object makes the as-cast
            // null.
            InstalledSoftwareInstructions.InstalledSoftwareProviderFactory factory =
                InstructionFactory.CreateFactory().GetStoredObject("InstalledSoftwareProviderFactory") as InstalledSoftwareInstructions.InstalledSoftwareProviderFactory;

            // With no stored factory, the completed action is dropped without any logging.
            if (factory == null) { return; }

            factory.GetResponse(oAction);
        }

        /// <summary>
        /// Return the value that indicates if the event handler support UI modification
        /// </summary>
        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
