/*
 * Marks the edit-properties service action as having a UI component and otherwise relies on
 * ActionEventHandler.
 */
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio;

namespace CalnoRix.ZalriVio.Instructions
{
    public class EditPropertiesServiceEventHandler : ActionEventHandler
    {
        public override bool HasUIComponent
        {
            get { return true; }
        }
    }
}
