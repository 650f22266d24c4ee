/*
 * Handles Wake-on-LAN actions by handing work to the interaction handler. Selected records go to
 * IWOLUIHandler.EvaluateRecords when the handler implements that interface, and OnActionDone
 * forwards the finished action. The property bag declares macs ahead of the base defaults.
 */
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class WOLEventHandler : ActionEventHandler
    {
        #region Action Events

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // With any other interaction handler nothing happens here, and the base version is not
            // called.
            if (this.ActionInteractionHandler is IWOLUIHandler)
            {
                ((IWOLUIHandler)this.ActionInteractionHandler).EvaluateRecords(e);
            }
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag Bag = new ActionPropertyBag();
            try
            {
                ActionProperty Action = new ActionProperty("macs", ActionPropertyType.String, false, "The mac adresses list to 'Wake On LAN'.");
                Bag.AddOrEdit(Action);


                // A base default is merged only under a name not yet present once lower-cased.
                foreach (ActionProperty P in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!Bag.ContainsKey(P.Name.ToLower()))
                    {
                        Bag.AddOrEdit(P);
                    }
                }
            }
            catch (Exception Ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for Get Screenshot./r/nError: " + Ex.Message);
            }
            return Bag;
        }

        /// <summary>
        /// The empty body replaces the base behaviour, so nothing is set on the action when it is
        /// created.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override void OnActionDone(paAction oAction)
        {
            ActionInteractionHandler.OnActionDone(oAction);
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
        #endregion
    }
}
