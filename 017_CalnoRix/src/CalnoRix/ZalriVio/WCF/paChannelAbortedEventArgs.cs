using System;

namespace CalnoRix.ZalriVio.WCF
{
    /// <summary>
    /// Tells that a channel to an agent stopped being usable: how (faulted, closed, not answering)
    /// and, where known, why.
    /// </summary>
    public class paChannelAbortedEventArgs : EventArgs
    {
        public paChannelAbortedEventArgs()
        {
        }

        public paChannelAbortedEventArgs(eChannelUnAvailableSource source)
        {
            Source = source;
        }

        public eChannelUnAvailableSource Source { get; set; }

        public string ErrorMessage { get; set; }
    }
}
