/*
 * Supplies the ucEditPropertiesService control for an action, with HasUIComponent reporting true
 * to match; the done hook is empty and default properties come from the base class.
 */
using ZalriVio.Common.EventHandlers;
using paConsole.UI.ActionsUIComponents;

namespace CalnoRix.ZalriVio.Instructions
{
    public class EditPropertiesServiceEventHandler : ActionEventHandler
    {
        public override void OnActionDone(paAction oAction)
        {
        }

        public override IActionUIComponent GetUIComponent()
        {
            return new ucEditPropertiesService();
        }

        public override bool HasUIComponent
        {
            get { return true; }
        }
    }
}
