/*
 * A monitor remediation handler that sets the machine's public DNS name. Each created action is
 * labelled with the SetDNS command. The signature has a single text parameter checked by a regex.
 * The default property bag holds its own PublicDNSName entry plus the base bag's entries that
 * don't clash with it.
 */
using CalnoRix.ZalriVio.Instructions;
using System;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class SetDNSMonitorEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The command is set before calling the base, so it is present when base logic runs.
            e.Action.SetProperty("Command", MonitorRequestType.SetDNS.ToString());
            base.OnActionCreated(e);
        }


        public override ISignatureBuilder CreateSignatureBuilder()
        {
            // The regex allows 0 to 253 characters drawn from letters, digits, comma, underscore,
            // dot and hyphen. An empty value matches, and so does "web_01.local", while any value
            // containing a space fails.
            return new SignatureBuilder().In(new ActionParameter
            {
                Name = "PublicDNSName",
                ParameterType = ActionUIParameterType.Text,
                Description = "This fields sets the public DNS name for this machine",
                Validator = new TextValidator
                {
                    ValidationRegex = @"^[A-Za-z0-9,_.-]{0,253}$"
                }
            });
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var bag = new ActionPropertyBag();
            try
            {
                var actionProperty = new ActionProperty("PublicDNSName", ActionPropertyType.String, false,
                    "Public DNS Name");

                bag.AddOrEdit(actionProperty);
                // Base properties are merged only when the lower-cased name is absent, so
                // PublicDNSName keeps the definition added above.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                    if (!bag.ContainsKey(prop.Name.ToLower()))
                        bag.AddOrEdit(prop);
            }
            catch (Exception e)
            {
                // Exceptions are logged rather than rethrown, so callers may get a bag holding
                // fewer properties.
                MonitorRemediationLog.Error("Unexpected error occurred during create property bag for MonitorRemediationEventHandler/r/nError: " +
                          e.Message);
            }

            return bag;
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Set Public DNS Name";
        }
    }
}
