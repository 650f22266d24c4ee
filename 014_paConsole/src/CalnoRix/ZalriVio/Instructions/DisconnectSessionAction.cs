/*
 * Two action handlers, one for disconnecting a session and one for logging off a session, with
 * identical code. Each builds a default property bag that starts with its own "wait" and
 * "sessionId" entries and then adds any base-class defaults those entries do not already cover.
 * Neither handler does anything when the action completes, and neither supplies a UI component.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Services;
using CalnoRix.ServicesDashboardShared;
using System;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Instructions
{
    public class DisconnectSessionEventHandler : ActionEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();
            try
            {
                // Both entries are added before the base defaults are merged, so if the base also
                // defines "wait" or "sessionId", the definitions here win.
                ActionProperty actionProp = new ActionProperty("wait", ActionPropertyType.Boolean, false, "If value is true , wait before logoff.");
                bag.AddOrEdit(actionProp);
                actionProp = new ActionProperty("sessionId", ActionPropertyType.Boolean, false, "The session id.");
                bag.AddOrEdit(actionProp);
                // A base property is copied only when no entry with the lowercase form of its name
                // is already present, so an existing entry is never overwritten.
                foreach (ActionProperty baseProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (bag.ContainsKey(baseProp.Name.ToLower()) == false)
                        bag.AddOrEdit(baseProp);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged as a warning and not rethrown, so the caller still gets
                // a bag holding whatever was added before the failure.
                CalnoRix.General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for logoff session.\r\nError: " + ex.Message);
            }
            return bag;
        }

        /// <summary>
        /// Completion needs no follow-up work here.
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
        }

        /// <summary>
        /// Returning null matches HasUIComponent being false.
        /// </summary>
        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }

    public class LogoffSessionEventHandler : ActionEventHandler
    {
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();
            try
            {
                ActionProperty actionProp = new ActionProperty("wait", ActionPropertyType.Boolean, false, "If value is true , wait before logoff.");
                bag.AddOrEdit(actionProp);
                // The same two entries and merge rule as the disconnect handler apply here.
                actionProp = new ActionProperty("sessionId", ActionPropertyType.Boolean, false, "The session id.");
                bag.AddOrEdit(actionProp);
                foreach (ActionProperty baseProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (bag.ContainsKey(baseProp.Name.ToLower()) == false)
                        bag.AddOrEdit(baseProp);
                }
            }
            catch (Exception ex)
            {
                CalnoRix.General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for logoff session.\r\nError: " + ex.Message);
            }
            return bag;
        }

        public override void OnActionDone(paAction oAction)
        {
        }


        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }

    }
}
