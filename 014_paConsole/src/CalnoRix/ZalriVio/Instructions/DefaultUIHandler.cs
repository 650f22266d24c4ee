/*
 * A concrete handler whose action callbacks do nothing, used where an instruction id needs a
 * handler but no custom behavior; report form support comes from the base.
 */
using System.Windows.Forms;

using paGUITools;
using paGUITools.utils;

using paCommon.Core.Security;
using paCommon.Core;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.ExtentionEvents;


namespace CalnoRix.ZalriVio.Instructions
{
    public class DefaultUIHandler : ConsoleUIHandlerBase
    {
        public DefaultUIHandler(string instructionId) : base(instructionId) {}
        public override void OnActionDone(paAction oAction)
        {
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }
    }
}
