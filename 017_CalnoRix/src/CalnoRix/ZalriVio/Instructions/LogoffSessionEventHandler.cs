/*
 * Builds the default property bag for a logoff-session action: an integer wait and an integer
 * sessionId, merged with the base handler's defaults.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    ///     Represents logoff session event handler.
    /// </summary>
    public class LogoffSessionEventHandler : ActionEventHandler
    {
        /// <summary>
        ///     Method for creating the default bag of properties on the executing server side.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var newPropBag = new ActionPropertyBag();

            try
            {
                var wait = new ActionProperty("wait", ActionPropertyType.Int, false,
                    "If value is true , wait before logoff.");
                newPropBag.AddOrEdit(wait);

                var sessionId = new ActionProperty("sessionId", ActionPropertyType.Int, false, "The session id.");
                newPropBag.AddOrEdit(sessionId);

                // Base defaults are copied only when their lowercased name is not already a key,
                // so the base bag cannot replace the properties added above.
                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                    if (!newPropBag.ContainsKey(prop.Name.ToLower()))
                        newPropBag.AddOrEdit(prop);
            }
            catch (Exception ex)
            {
                // Failures are not rethrown. They are logged as a warning, and execution continues
                // to the return.
                sxTrace.WriteEvent(TraceEventType.Warning,
                    "Unexpected error occurred during create propety bag for logoff session./r/nError: " +
                    ex.Message);
            }
            // This can be a partial bag if an exception stopped the additions early.
            return newPropBag;
        }

        /// <summary>
        /// The action runs without a configuration UI.
        /// </summary>
        public override bool HasUIComponent => false;
    } // type: LogoffSessionEventHandler
}
