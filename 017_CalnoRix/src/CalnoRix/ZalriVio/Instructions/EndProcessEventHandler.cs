/*
 * Prepares the end-process action. Creating it from a process record stores that process's session
 * id and pid. The user gives one timeout in seconds, which becomes two millisecond timeouts. The
 * default bag declares these four properties and then adds base defaults that are not already
 * present.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class EndProcessEventHandler : ActionEventHandler
    {
        #region CTOR
        public EndProcessEventHandler() : base() { }
        #endregion

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Any record other than a process record returns before ActionInteractionHandler runs,
            // so the action gets neither the interaction setup nor a session id and pid.
            if (!(e.Record is paProcessRecord process))
                return;

            ActionInteractionHandler.OnActionCreated(e);
            e.Action.SetProperty("sessionId", process.oData.iSessionID);
            e.Action.SetProperty("pid", process.oData.iPID);
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            return new SignatureBuilder()
                .In(new ActionParameter
                {
                    Name = "timeout",
                    ParameterType = ActionUIParameterType.INT,
                    Validator = new NumberValidator { Low = 0 },
                    Description = "Time to wait for the process to end gracefully before killing it."
                });
        }

        public override void WriteInputParam(UserInputEventArgs e)
        {
            // When no timeout is given, it falls back to 60 seconds.
            var timeout = Convert.ToInt32(e.Parameters.GetValueOrDefault<string, object>("timeout", 60));
            // Both values are in milliseconds, and failing the action waits 20 seconds longer than
            // the graceful end, e.g. timeout 60 gives TimeoutEndProcess 60000 and Timeout 80000.
            e.Config.SetProperty("TimeoutEndProcess", timeout * 1000);
            e.Config.SetProperty("Timeout", (timeout + 20) * 1000);
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oProperties = new ActionPropertyBag();

            try
            {
                var sessionIdProperty = new ActionProperty("sessionId", ActionPropertyType.String, false, "The session id.");
                oProperties.AddOrEdit(sessionIdProperty);
                var pidProperty = new ActionProperty("pid", ActionPropertyType.String, false, "The process id.");
                oProperties.AddOrEdit(pidProperty);

                var timeout = new ActionProperty("TimeoutEndProcess", ActionPropertyType.String, false, "The time to wait before close the process.");
                oProperties.AddOrEdit(timeout);

                var timeoutFail = new ActionProperty("Timeout", ActionPropertyType.String, false, "The time to wait before fail the action.");
                oProperties.AddOrEdit(timeoutFail);

                // A base default is added only when its lowercased name is not already a key, so
                // the four entries above are kept.
                foreach (ActionProperty apProperty in base.CreateDefaultActionPropertyBag().Values)
                    if (!oProperties.ContainsKey(apProperty.Name.ToLower()))
                        oProperties.AddOrEdit(apProperty);

            }
            catch (Exception ex)
            {
                // On failure the bag is still returned, holding only the entries added before the
                // exception.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for End Process./r/nError: " + ex.Message);
            }

            return oProperties;
        }

        public override bool HasUIComponent => true;
    }
}
