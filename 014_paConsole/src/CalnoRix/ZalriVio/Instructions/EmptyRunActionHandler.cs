using paConsole.UI;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// This action does nothing.
    /// </summary>
    public class EmptyRunActionHandler : ActionHandler
    {
        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="EmptyRunActionHandler"/> instance.
        /// </summary>
        public EmptyRunActionHandler()
        {
        }
        #endregion

        #region ActionHandler Overriden Methods

        /// <summary>
        /// Does nothing!
        /// </summary>
        /// <param name="oAction">The action parameters.</param>
        public override void Run(paAction oAction)
        {
            // Run is empty on purpose, so this handler can stand in for actions that need no
            // console-side work.
            return;
        }
        #endregion
    }
}
