/*
 * A monitor remediation handler for changing the monitor's log level. Each created action is
 * labelled with the ChangeLogLevel command. The signature offers three inputs: a level chosen from
 * a list, a numeric duration and free-text loggers. The default property bag adds its own LogLevel
 * entry, then merges in the base bag's entries.
 */
using CalnoRix.ZalriVio.Instructions;
using System;
using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers.Monitor
{
    public class LogLevelChangeEventHandler : MonitorRemediationEventHandler
    {
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The command is written as the enum member's name and set before
            // base.OnActionCreated, so the base sees it.
            e.Action.SetProperty("Command", MonitorRequestType.ChangeLogLevel.ToString());
            base.OnActionCreated(e);
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            // The parameters are chained with In in the order LogLevel, LogDuration, Loggers.
            // LogLevel uses a ListValidator over eight level names and defaults to ERROR.
            // LogDuration defaults to 60 and Loggers to an empty string.
            return new SignatureBuilder().In(new ActionParameter
            {
                Name = "LogLevel",
                ParameterType = ActionUIParameterType.List,
                Validator =
                    new ListValidator("ALL", "VERBOSE", "DEBUG", "INFO", "WARN", "ERROR", "FATAL", "OFF"),
                DefaultValue = "ERROR",
                Description = "Effective Monitor LogLevel"
            }).In(new ActionParameter
            {
                Name = "LogDuration",
                ParameterType = ActionUIParameterType.Number,
                DefaultValue = 60,
                Description = "Log duration"
            }).In(new ActionParameter
            {
                Name = "Loggers",
                ParameterType = ActionUIParameterType.Text,
                DefaultValue = "",
                Description = "Loggers"
            });
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var bag = new ActionPropertyBag();
            try
            {
                var actionProperty = new ActionProperty("LogLevel", ActionPropertyType.String, false,
                    "Desired Monitor LogLevel");
                bag.AddOrEdit(actionProperty);
                // A base property is added only when ContainsKey misses its lower-cased name, so
                // the LogLevel entry added above is not replaced by a base entry with the same
                // name.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                    if (!bag.ContainsKey(prop.Name.ToLower()))
                        bag.AddOrEdit(prop);
            }
            catch (Exception e)
            {
                // On any exception the message is logged and the partly built bag is still
                // returned.
                MonitorRemediationLog.Error("Unexpected error occurred during create property bag for ChangeLogLevelMonitorEventHandler/r/nError: " +
                          e.Message);
            }

            return bag;
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Change Monitor LogLevel";
        }
    }
}
