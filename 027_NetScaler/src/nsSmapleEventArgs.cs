/*
 * Event arguments carrying three lists of NetScaler records to add, remove and update. The
 * constructor creates each list empty.
 */
using System;
using System.Collections.Generic;

namespace NetScaler
{
    public class nsSmapleEventArgs:EventArgs
    {
        public nsSmapleEventArgs()
        {
            ToAdd = new System.Collections.Generic.List<NetScalerRecord>();
            ToRemove = new List<NetScalerRecord>();
            ToUpdate = new List<NetScalerRecord>();
        }

        /// <summary>
        /// The setters are private, so callers fill the existing lists rather than replace them.
        /// </summary>
        public List<NetScalerRecord> ToAdd { get; private set; }
        public List<NetScalerRecord> ToRemove { get; private set; }
        public List<NetScalerRecord> ToUpdate { get; private set; }
    }
}
