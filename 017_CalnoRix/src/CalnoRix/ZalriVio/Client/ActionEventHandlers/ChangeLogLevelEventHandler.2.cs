/*
 * Declares an action handler whose action runs with no user-interface component.
 */
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers
{
    public class ChangeLogLevelEventHandler : ActionEventHandler
    {
        public override bool HasUIComponent => false;
    }
}
