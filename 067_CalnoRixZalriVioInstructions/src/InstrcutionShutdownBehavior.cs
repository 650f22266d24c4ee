/*
 * Holds how a session end was handled: the Windows session-end reason, together with an action
 * result and a message.
 */
using Microsoft.Win32;

namespace CalnoRix.ZalriVio.Instructions
{
    public class InstrcutionShutdownBehavior
    {
        public SessionEndReasons Reason
        {
            get;set;
        }
        public eActionResult ActionResult{
            get;set;
        }
        public string ActionMessage{
            get;set;
        }
    }
}
