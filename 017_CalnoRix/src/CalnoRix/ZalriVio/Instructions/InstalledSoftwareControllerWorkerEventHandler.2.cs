/*
 * Declares the property set for the installed-software worker action and, once such an action
 * finishes, passes it to the installed-software provider factory to handle the response. The
 * default bag declares operation, provider, request, response and entity properties, then adds
 * base defaults whose lowercased names are not already keys. The factory is looked up by name
 * among the objects InstructionFactory stores. It has to be stored there before an action
 * completes, or the finished action is ignored.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.Controllers.InstalledSoftwareInstructions;
using log4net;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Operations;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class InstalledSoftwareControllerWorkerEventHandler : ActionEventHandler
    {
        public InstalledSoftwareControllerWorkerEventHandler() : base() { }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag properties = new ActionPropertyBag();

            try
            {
                var opCodeProperty = new ActionProperty("opCode", ActionPropertyType.String, false, "The operation code.");
                properties.AddOrEdit(opCodeProperty);

                var providerhashProperty = new ActionProperty("providerhash", ActionPropertyType.String, false, "The provider hashcode.");
                properties.AddOrEdit(providerhashProperty);

                var providerDescriptorProperty = new ActionProperty("ProviderDescriptor", ActionPropertyType.Object, false, "The provider info.");
                properties.AddOrEdit(providerDescriptorProperty);

                var requestIdProperty = new ActionProperty("requestId", ActionPropertyType.Object, false, "The request id.");
                properties.AddOrEdit(requestIdProperty);

                var responseProperty = new ActionProperty("response", ActionPropertyType.Boolean, false, "The response.");
                properties.AddOrEdit(responseProperty);

                var messageCodeProperty = new ActionProperty("messageCode", ActionPropertyType.Enum, false, "Messages.");
                properties.AddOrEdit(messageCodeProperty);

                var isMachineProperty = new ActionProperty("isMachine", ActionPropertyType.Boolean, false, "The operation entity.");
                properties.AddOrEdit(isMachineProperty);

                var programsProperty = new ActionProperty("isPrograms", ActionPropertyType.Enum, false, "Programs or updates operations.");
                properties.AddOrEdit(programsProperty);

                // Only base properties whose lowercased name is not yet a key are added, so the
                // eight entries above keep their definitions.
                foreach (var apProperty in base.CreateDefaultActionPropertyBag().Values.Where(apProperty => !properties.ContainsKey(apProperty.Name.ToLower())))
                    properties.AddOrEdit(apProperty);
            }
            catch (Exception ex)
            {
                // Errors are logged as warnings, and the partly built bag is still returned.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, String.Format("Unexpected error occurred during create default property bag for Installed software worker.\r\nError: {0}", ex.Message));
            }
            return properties;
        }

        public override void OnActionDone(paAction oAction)
        {
            // The stored object is cast with as, so a missing entry or one of another type yields
            // null, and the done action then goes unhandled.
            var factory = InstructionFactory.CreateFactory().GetStoredObject("InstalledSoftwareProviderFactory") as InstalledSoftwareProviderFactory;
            if (factory == null) return;
            factory.GetResponse(oAction);
        }

        public override bool HasUIComponent => false;
    }
}
