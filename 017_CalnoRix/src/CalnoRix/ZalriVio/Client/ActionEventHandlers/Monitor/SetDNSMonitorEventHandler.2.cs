/*
 * Defines the action that sets a monitor machine's public DNS name. It stamps the SetDNS command
 * and asks the user for a PublicDNSName that passes a character regex. It also puts a
 * PublicDNSName property ahead of the inherited monitor defaults.
 */
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using System;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class SetDNSMonitorEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Command is assigned before the base call, which adds the target monitor ID.
            e.Action.SetProperty("Command", MonitorRequestType.SetDNS.ToString());
            base.OnActionCreated(e);
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            SignatureBuilder builder = new SignatureBuilder();
            ActionParameter machineNamesParameter = new ActionParameter()
            {
                Name = "PublicDNSName",
                ParameterType = ActionUIParameterType.String,
                Description = "This fields sets the public DNS name for this machine",
                Validator = new TextValidator() { ValidationRegex = @"^[A-Za-z0-9,_.-]{0,253}$" }
            };
            return builder.In(machineNamesParameter);
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();

            try
            {
                // The DNS name we want to the setting dialog to display:
                ActionProperty DNSNAme = new ActionProperty("PublicDNSName", ActionPropertyType.String, false, "Public DNS Name");
                // PublicDNSName is added first, so merged defaults cannot overwrite it.
                bag.AddOrEdit(DNSNAme);

                // Grab the default properties:
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                {
                    // A base default is copied only when its lower-cased name is absent, which
                    // avoids duplicate entries.
                    if (!bag.ContainsKey(prop.Name.ToLower()))
                    {
                        bag.AddOrEdit(prop);
                    }
                }

            }
            catch (Exception ex)
            {
                MonitorRemediationLog.Error("Unexpected error occurred during create property bag for MonitorRemediationEventHandler/r/nError: " + ex.Message);
            }

            return bag;
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Set Public DNS Name";
        }
    }

}
