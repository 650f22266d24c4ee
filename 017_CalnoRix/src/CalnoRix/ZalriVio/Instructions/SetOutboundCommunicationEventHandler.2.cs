/*
 * Defines the no-UI action that turns on outbound communication. It declares Command and
 * RegistrationKey on top of the engine defaults. When the action is created, it stamps the command
 * name and copies the organization registration key from the engine's current agent settings into
 * the action.
 */
using CalnoRix.ZalriVio.CoreComponents;
using log4net;
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SetOutboundCommunicationEventHandler : EngineActionEventHandler
    {
        static ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.Instructions.SetOutboundCommunicationEventHandler");

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();

            try
            {
                // The command we want to use:
                ActionProperty command = new ActionProperty("Command", ActionPropertyType.IsConfigurable, true, "The command to run.");
                // Both properties are added through AddOrEdit, so each one replaces any base
                // default with the same name.
                bag.AddOrEdit(command);

                // Registration key required for outbound agents.
                ActionProperty registrationKey = new ActionProperty("RegistrationKey", ActionPropertyType.IsConfigurable, true, "Organization registration key.");
                bag.AddOrEdit(registrationKey);
            }
            catch (Exception t)
            {
                Log.Error("Unexpected error occurred during create property bag for SetOutboundCommunication action:" + t.Message);
            }

            return bag;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty("Command", "SetOutboundCommunication");

            // The key is read from the engine when the action is created, so the action carries
            // the key that was current at that moment.
            e.Action.SetProperty("RegistrationKey", Engine.AgentSettingsComponent.AgentSettings.RegistrationKey);

            // The base handler runs after both properties are set.
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Enable Outbound Communication";
        }

        public override bool HasUIComponent => false;
    }
}
