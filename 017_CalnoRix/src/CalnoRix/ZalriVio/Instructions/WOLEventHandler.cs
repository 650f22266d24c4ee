/*
 * Handles a Wake-on-LAN action, handing most of the work to its interaction handler. Record
 * evaluation and completion are both forwarded to ActionInteractionHandler. The handler itself
 * only declares a macs property and has no UI component.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Schema;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Desktops;
using CalnoRix.ZalriVio.Configuration.Client.PresentationObjects.Configurations;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class WOLEventHandler : ActionEventHandler
    {
        #region Events Handler stuff
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Evaluation runs only when the interaction handler implements IWOLUIHandler.
            // Otherwise the selected records are left as they are.
            var workerAction = ActionInteractionHandler as IWOLUIHandler;

            workerAction?.EvaluateRecords(e);
        }

        #region IActions
        /// <summary>
        /// Adds a macs object property, then fills in base defaults whose lowercased names are not
        /// already keys.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var newPropBag = new ActionPropertyBag();

            try
            {
                var macs = new ActionProperty("macs", ActionPropertyType.Object, false,
                    "The mac adresses list to 'Wake On LAN'.");
                newPropBag.AddOrEdit(macs);

                foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
                    if (!newPropBag.ContainsKey(prop.Name.ToLower()))
                        newPropBag.AddOrEdit(prop);

            }
            catch (Exception ex)
            {
                // A failure is logged as a warning, and the bag built so far is returned.
                sxTrace.WriteEvent(TraceEventType.Warning,
                    "Unexpected error occurred during create propety bag for Get Screenshot./r/nError: " +
                    ex.Message);
            }
            return newPropBag;
        }



        /// <summary>
        /// This override is empty and does not call the base, so nothing is added to the action
        /// when it is created.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override void OnActionDone(paAction oAction)
        {
            // Completion handling is left entirely to the interaction handler.
            ActionInteractionHandler.OnActionDone(oAction);
        }
        #endregion

        #endregion

        #region ConfigUI stuff
        /// <summary>
        /// No configuration UI is offered for this action.
        /// </summary>
        public override bool HasUIComponent => false;
        #endregion
    } // type: WOLEventHandler
}
