/*
 * Reports one flush of a cached object: Flush creates it for the object, adds each changed
 * non-virtual property it writes, and hands it to listeners. Outside code sees only a read-only
 * view of that list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalnoRix.DS.Cache
{
    public class dsChachedObjectFlushedEventArgs: EventArgs
    {
        private dsCachedObject _oCachedObject;
        private List<dsCachedProperty> _lstProperties = new List<dsCachedProperty>();

        internal dsChachedObjectFlushedEventArgs(dsCachedObject oCachedObject)
        {
            _oCachedObject = oCachedObject;
        }

        public dsCachedObject oCachedObject { get { return _oCachedObject; } }
        public ReadOnlyCollection<dsCachedProperty> lstProperties { get { return _lstProperties.AsReadOnly(); } }

        internal void AddFlushedProperty(dsCachedProperty oProperty)
        {
            _lstProperties.Add(oProperty);
        }
    }
}
