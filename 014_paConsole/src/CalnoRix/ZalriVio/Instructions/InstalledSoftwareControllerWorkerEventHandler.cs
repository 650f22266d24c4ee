/*
 * Base handler for installed software and installed updates actions. It declares the properties
 * such a request carries: operation code, provider hash and descriptor, request id, response,
 * message code, and the machine and programs-or-updates flags. When an action finishes, it passes
 * the action to the stored InstalledSoftwareProviderFactory to process the response. It has no UI
 * component of its own.
 */
using System;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client.Adapters;
using paConsole.UI.Instructions.InstalledSoftwareInstructions;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class InstalledSoftwareControllerWorkerEventHandler : ActionEventHandler
    {
        public InstalledSoftwareControllerWorkerEventHandler()
            : base()
        {
        }

        /// <summary>
        /// The own properties go in before the base merge, so a base default with the same
        /// lower-cased name is skipped. "ProviderDescriptor" and "requestId" are string arrays, and
        /// "messageCode" and "isPrograms" carry booleans as text, unlike the plain Boolean
        /// "response" and "isMachine".
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();

            try
            {
                ActionProperty oOpCodeProperty = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                oBag.AddOrEdit(oOpCodeProperty);

                ActionProperty oProviderHashProperty = new ActionProperty("providerhash", ActionPropertyType.String, false, "The provider hashcode.");
                oBag.AddOrEdit(oProviderHashProperty);

                ActionProperty oProviderDescriptorProperty = new ActionProperty("ProviderDescriptor", ActionPropertyType.StringArray, false, "The provider info.");
                oBag.AddOrEdit(oProviderDescriptorProperty);

                ActionProperty oRequestIdProperty = new ActionProperty("requestId", ActionPropertyType.StringArray, false, "The request id.");
                oBag.AddOrEdit(oRequestIdProperty);

                ActionProperty oResponseProperty = new ActionProperty("response", ActionPropertyType.Boolean, false, "The response.");
                oBag.AddOrEdit(oResponseProperty);

                ActionProperty oMessageCodeProperty = new ActionProperty("messageCode", ActionPropertyType.BooleanAsText, false, "Messages.");
                oBag.AddOrEdit(oMessageCodeProperty);

                ActionProperty oIsMachineProperty = new ActionProperty("isMachine", ActionPropertyType.Boolean, false, "The operation entity.");
                oBag.AddOrEdit(oIsMachineProperty);

                ActionProperty oIsProgramsProperty = new ActionProperty("isPrograms", ActionPropertyType.BooleanAsText, false, "Programs or updates operations.");
                oBag.AddOrEdit(oIsProgramsProperty);

                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (oBag.ContainsKey(oProp.Name.ToLower()) == false)
                    {
                        oBag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are traced as warnings and the partly built bag is still returned.
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for Installed software worker.\r\nError: {0}", ex.Message));
            }

            return oBag;
        }

        public override void OnActionDone(paAction oAction)
        {
            // If no factory has been stored under this key, the finished action's response is
            // ignored.
            InstalledSoftwareProviderFactory oFactory = InstructionFactory.CreateFactory().GetStoredObject("InstalledSoftwareProviderFactory") as InstalledSoftwareProviderFactory; ;
            if (oFactory == null) return;

            oFactory.GetResponse(oAction);            
        }

        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
