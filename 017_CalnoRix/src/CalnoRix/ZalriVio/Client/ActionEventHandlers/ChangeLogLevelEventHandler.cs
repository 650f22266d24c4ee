/*
 * Defines an action event handler that only overrides HasUIComponent, making it report false for
 * every instance.
 */
using CalnoRix.ZalriVio.DataContracts;
using ActionEventHandler = CalnoRix.ZalriVio.Instructions.ActionEventHandler;

namespace CalnoRix.ZalriVio.Client.ActionEventHandlers
{
    public class ChangeLogLevelEventHandler : ActionEventHandler
    {
        public override bool HasUIComponent { 
            get { return false; } 
        }
    }
}
