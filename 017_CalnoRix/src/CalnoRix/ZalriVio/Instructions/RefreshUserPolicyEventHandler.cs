/*
 * Builds a user-policy refresh action driven by gpupdate arguments. The signature declares force
 * and logoff flags and a wait count validated to be at least 0. WriteInputParam turns the user's
 * choices into a single args string that always starts with /target:user. The default bag holds
 * args preset to /force /wait:60 /target:user, then merges in base properties whose lowercased
 * names are absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalnoRix.General;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RefreshUserPolicyEventHandler : ActionEventHandler
    {
        public RefreshUserPolicyEventHandler()
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override ISignatureBuilder CreateSignatureBuilder() =>
            new SignatureBuilder().In(new ActionParameter
            {
                Name = "force",
                ParameterType = ActionUIParameterType.Bool,
                Description = ""
            }).In(new ActionParameter
            {
                Name = "logoff",
                ParameterType = ActionUIParameterType.Bool,
                Description = ""
            }).In(new ActionParameter
            {
                Name = "wait",
                ParameterType = ActionUIParameterType.Int,
                Description = "",
                Validator = (ParameterValidator)new NumberValidator() { Low = 0 }
            });

        /// <summary>
        /// Example: force true, logoff false and wait 30 give "/target:user /force /wait:30"; with
        /// no choices the string is just "/target:user".
        /// </summary>
        public override void WriteInputParam(UserInputEventArgs e)
        {
            {
                List<string> stringList = new List<string>();

                stringList.Add(@"/target:user");

                if (Convert.ToBoolean(e.Parameters.GetValueOrDefault<string, object>("force", (object)false)))
                    stringList.Add(@"/force");

                if (Convert.ToBoolean(e.Parameters.GetValueOrDefault<string, object>("logoff", (object)false)))
                    stringList.Add(@"/logoff");

                // A missing wait defaults to -1, and any value of 0 or below adds no /wait switch,
                // so the validator's lower bound of 0 also means no wait argument.
                int num = Convert.ToInt32(e.Parameters.GetValueOrDefault<string, object>("wait", (object)-1));

                if (num > 0)
                    stringList.Add(string.Format("/wait:{0}", num));

                // The parts are joined with single spaces and stored under args, the same property
                // that the default bag presets.
                e.Config.SetProperty(@"args", (object)string.Join(" ", (IEnumerable<string>)stringList));
            }
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag actionPropertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty oActionProperty1 = new ActionProperty(@"args", ActionPropertyType.String, false, "The arguments for gpupdate.");

                actionPropertyBag.AddOrEdit(oActionProperty1);

                // Default value used when no input is written: /force /wait:60 /target:user.
                oActionProperty1.SetValue((object)string.Format(@"/force /wait:{0} /target:{1}", 60, @"user"));

                // add the base action propety for relation between console and service
                foreach (ActionProperty oActionProperty2 in (IEnumerable<ActionProperty>)base.CreateDefaultActionPropertyBag().Values)
                {
                    // Only base properties whose lowercased name is not already a key are added,
                    // so a base entry cannot replace args.
                    if (!((Dictionary<string, ActionProperty>)actionPropertyBag).ContainsKey(oActionProperty2.Name.ToLower()))
                        actionPropertyBag.AddOrEdit(oActionProperty2);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Copy File/Folder./r/nError: " + ex.Message);
            }
            return actionPropertyBag;
        }

        /// <summary>
        /// Return the value that indicates if the event handler support UI modification
        /// </summary>
        public override bool HasUIComponent
        {
            get { return true; }
        }
    }
}
