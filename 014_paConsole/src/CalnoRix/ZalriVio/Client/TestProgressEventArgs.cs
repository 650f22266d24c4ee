using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Reports how far a test run over the machines has got: Current of Total machines done.
    /// </summary>
    public class TestProgressEventArgs : EventArgs
    {
        public TestProgressEventArgs(int current, int total)
        {
            Current = current;
            Total = total;
        }

        public int Current { get; private set; }

        public int Total { get; private set; }
    }
}
