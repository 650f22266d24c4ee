/*
 * Passes SBA action events to the UI component registered under "SBAUIComponentKey", after the
 * base class has handled them. Creation events reach that component only when the instruction's
 * execution descriptor does not set SupressOutputDialog. Completion events always reach it.
 */
using System;
using CalnoRix.ZalriVio.ActionEventHandlerExtention;
using CalnoRix.ZalriVio.Instructions.SBA;
using CalnoRix.ZalriVio.SBAScripting;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SBAActionEventHandler : SBAActionEventHandlerForMonitor
    {
        public SBAActionEventHandler()
        {
        }
        
        #region Events Handling

        public override IActionInteractionHandler ActionInteractionHandler
        {
            // The handler is looked up again on every access rather than kept in a field.
            get { return InteractionManager.GetActionInteractionHandler("SBAUIComponentKey"); }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            base.OnActionCreated(e);

            // The SBA version is resolved from the action's instruction id on each created action.
            if (!GetSBAVersionFromInstructionid(e.Action.InstructionId).SBADescriptor.ExecutionDescriptor.SupressOutputDialog)
            {
                ActionInteractionHandler.OnActionCreated(e);
            }
        }

        public override void OnActionDone(paAction oAction)
        {
            base.OnActionDone(oAction);

            ActionInteractionHandler.OnActionDone(oAction);
        }

        #endregion

        #region IActionEventHandler Members

        public override bool HasUIComponent
        {
            get { return true; }
        }

        #endregion
    }
}
