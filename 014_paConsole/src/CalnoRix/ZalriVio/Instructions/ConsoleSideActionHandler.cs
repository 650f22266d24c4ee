/*
 * Base for handlers that run inside the console. It fetches the UI manager stored under
 * "uiManager" in the instruction factory on first access and exposes that manager's engine to
 * derived handlers.
 */
using paConsole.UI;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Instructions
{
    public abstract class ConsoleSideActionHandler : ActionHandler
    {
        private ZalriVioUIManager _uiManager;
        #region Protected Constructors

        protected ConsoleSideActionHandler()
        {
        }
        #endregion

        #region Public Properties

        public ZalriVioUIManager UIManager
        {
            get
            {
                // Null is never cached, so the lookup is retried on every access while the stored
                // object is missing or is not a ZalriVioUIManager.
                if (_uiManager == null)
                {
                    _uiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as ZalriVioUIManager;
                }

                return _uiManager;
            }
        }

        public paConsoleEngine Engine
        {
            get
            {
                var uiMgr = UIManager;
                // Returns null instead of throwing when no UI manager is available.
                return uiMgr == null ? null : uiMgr.Engine;
            }
        }
        #endregion
    }
}
