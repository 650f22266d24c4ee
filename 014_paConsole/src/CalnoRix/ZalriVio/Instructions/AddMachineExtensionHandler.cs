/*
 * A console-side action handler whose Run returns immediately and ignores the action, so invoking
 * it changes nothing.
 */
using paConsole.UI;

namespace CalnoRix.ZalriVio.Instructions
{
    public class AddMachineExtensionHandler : ConsoleSideActionHandler
    {
        #region Constructors

        public AddMachineExtensionHandler()
        {
        }
        #endregion

        #region ConsoleSideActionHandler Overriden Methods

        public override void Run(paAction oAction)
        {
            return;
        }
        #endregion
    }
}
