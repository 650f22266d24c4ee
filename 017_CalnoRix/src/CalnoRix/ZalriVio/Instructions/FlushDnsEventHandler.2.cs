/*
 * Registers the flush-DNS action handler with no design-time UI, inheriting everything else from
 * ActionEventHandler.
 */
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FlushDnsEventHandler : ActionEventHandler
    {
        public FlushDnsEventHandler() : base()
        {

        }
        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }
    }

}
