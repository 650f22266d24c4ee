/*
 * Runs a user-side policy refresh whose "args" property holds gpupdate arguments. The signature
 * asks the user for force, logoff and wait. WriteInputParam turns those answers into the argument
 * string and writes it to the config. The default bag already holds a usable argument string, so
 * the action also runs without any input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RefreshUserPolicyEventHandler : ActionEventHandler
    {
        public RefreshUserPolicyEventHandler()
            : base() { }

        /// <summary>
        /// Left empty so that the base creation logic does not run for this action.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {

        }

        /// <summary>
        /// The wait parameter has a validator with Low = 0, so negative input is rejected at entry.
        /// </summary>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            return new SignatureBuilder()
                .In(new ActionParameter() { Name = "force", ParameterType = ActionUIParameterType.Boolean, Description = "" })
                .In(new ActionParameter() { Name = "logoff", ParameterType = ActionUIParameterType.Boolean, Description = "" })
                .In(new ActionParameter() { Name = "wait", ParameterType = ActionUIParameterType.Int, Description = "", Validator = new NumberValidator { Low = 0 } })
                ;
        }

        /// <summary>
        /// Switches are built in a fixed order, always starting with "/target:user"; for example
        /// force=false, logoff=true and wait=10 give "/target:user /logoff /wait:10".
        /// </summary>
        public override void WriteInputParam(UserInputEventArgs e)
        {
            var list = new List<string>();

            list.Add("/target:user");

            if (Convert.ToBoolean(e.Parameters.GetValueOrDefault("force", false)))
            {
                list.Add("/force");
            }

            if (Convert.ToBoolean(e.Parameters.GetValueOrDefault("logoff", false)))
            {
                list.Add("/logoff");
            }

            // When wait is missing it defaults to -1, and a value of 0 also adds no "/wait"
            // switch.
            var wait = Convert.ToInt32(e.Parameters.GetValueOrDefault("wait", -1));

            if (wait > 0)
            {
                list.Add($"/wait:{wait}");
            }

            e.Config.SetProperty("args", string.Join(" ", list));
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag result = new ActionPropertyBag();

            try
            {
                ActionProperty property = new ActionProperty("args", ActionPropertyType.String, false, "The arguments for gpupdate.");
                result.AddOrEdit(property);
                // This sets the value used when no user input has been written: force with a
                // 60-second wait on the user target.
                property.SetValue($"/force /wait:60 /target:user");

                // Base properties are added only where the name is not taken, so this "args" entry
                // always wins.
                foreach (var commonProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!result.ContainsKey(commonProperty.Name.ToLower()))
                    {
                        result.AddOrEdit(commonProperty);
                    }
                }
            }
            catch (Exception ex)
            {
                // On a failure a warning is logged, and the bag is returned with whatever it held
                // so far.
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Copy File/Folder./r/nError: " + ex.Message);
            }

            return result;
        }

        public override bool HasUIComponent
        {
            get { return true; }
        }
    }
}
