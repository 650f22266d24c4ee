using System;
using System.Collections.Generic;
using HorizonCommon.HorizonObjects;

namespace HorizonCommon
{
    /// <summary>
    /// The data of one sample: the records to add, remove and update. The lists are never null.
    /// </summary>
    public class HorizonSampleEventArgs : EventArgs
    {
        public HorizonSampleEventArgs()
        {
            ToAdd = new List<HorizonRecord>();
            ToRemove = new List<HorizonRecord>();
            ToUpdate = new List<HorizonRecord>();
        }

        public List<HorizonRecord> ToAdd { get; }

        public List<HorizonRecord> ToRemove { get; }

        public List<HorizonRecord> ToUpdate { get; }
    }
}
