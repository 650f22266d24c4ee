/*
 * Event data naming the script descriptor whose download may be retried, with the inherited Cancel
 * flag that handlers can set.
 */
using System.ComponentModel;
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    public class RetryDownloadEventArgs : CancelEventArgs
    {
        public RetryDownloadEventArgs(SBADescriptor descriptor)
        {
            Descriptor = descriptor;
        }
        public SBADescriptor Descriptor { get; private set; }
    }
}
