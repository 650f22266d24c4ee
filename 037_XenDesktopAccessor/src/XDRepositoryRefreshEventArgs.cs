/*
 * Event arguments that pass a list of XDChanges records to handlers of a repository refresh.
 */
using System;
using System.Collections.Generic;

namespace XenDesktopAccessor
{
    public class XDRepositoryRefreshEventArgs : EventArgs
    {
        private List<XDChanges> _collectionChanges;

        /// <summary>
        /// The list reference is stored as passed, so later edits by the caller are visible to
        /// handlers.
        /// </summary>
        public XDRepositoryRefreshEventArgs(List<XDChanges> changes)
        {
            CollectionChanges = changes;
        }

        public List<XDChanges> CollectionChanges
        {
            get { return _collectionChanges; }
            set { _collectionChanges = value; }
        }
    }
}
