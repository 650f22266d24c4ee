/*
 * Builds the enable-outbound-communication action. The bag gains visible Command and
 * RegistrationKey properties. Each created action receives the fixed SetOutboundCommunication
 * command plus the registration key from the engine's agent settings.
 */
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SetOutboundCommunicationEventHandler : EngineActionEventHandler
    {
        private static readonly ILog _log = log4net.LogManager.GetLogger(typeof(SetOutboundCommunicationEventHandler));

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var bag = base.CreateDefaultActionPropertyBag();

            try
            {
                var commandProperty = new ActionProperty(nameof(ActionProperties.Command), ActionPropertyType.Visible, true, "The command to run.");
                bag.AddOrEdit(commandProperty);
                var registrationKeyProperty = new ActionProperty(nameof(ActionProperties.RegistrationKey), ActionPropertyType.Visible, true, "Organization registration key.");
                bag.AddOrEdit(registrationKeyProperty);
            }
            catch (Exception ex)
            {
                // Errors while adding properties are logged, and the inherited bag is returned as
                // it stands.
                _log.Error("Unexpected error occurred during create property bag for SetOutboundCommunication action:" + ex.Message);
            }

            return bag;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty(nameof(ActionProperties.Command), "SetOutboundCommunication");
            // The key is read through Engine at creation time, so each action carries the value
            // that was current when it was created.
            e.Action.SetProperty(nameof(ActionProperties.RegistrationKey), Engine.AgentSettingsComponent.AgentSettings.RegistrationKey);
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Enable Outbound Communication";
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }
    }
}
