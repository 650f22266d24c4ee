using System.ComponentModel;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Raised before the console asks the user for an action's properties; a handler that fills
    /// the properties itself sets Cancel so that no prompt is shown.
    /// </summary>
    public class BeforeActionPropertiesEventArgs : CancelEventArgs
    {
        public BeforeActionPropertiesEventArgs(ActionPropertiesPromptArgs e)
        {
            this.e = e;
        }

        /// <summary>
        /// The action whose properties are about to be asked for.
        /// </summary>
        public ActionPropertiesPromptArgs e { get; private set; }
    }

    /// <summary>
    /// The instruction and the configuration of the action that the properties prompt is for.
    /// </summary>
    public class ActionPropertiesPromptArgs
    {
        public ActionPropertiesPromptArgs(string instructionId, ActionConfig actionConfig)
        {
            iInstructionId = instructionId;
            oActionConfig = actionConfig;
        }

        public string iInstructionId { get; private set; }

        public ActionConfig oActionConfig { get; private set; }
    }
}
