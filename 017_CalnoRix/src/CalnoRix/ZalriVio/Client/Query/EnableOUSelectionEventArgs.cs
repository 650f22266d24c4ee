/*
 * Event data that carries a single flag for turning OU selection on or off.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Query
{
    public class EnableOUSelectionEventArgs : EventArgs
    {
        public bool Val { get; set; }

        public EnableOUSelectionEventArgs(bool val)
        {
            this.Val = val;
        }
    }
}
