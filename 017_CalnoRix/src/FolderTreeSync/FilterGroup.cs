/*
 * Holds one group of filter node descriptors plus links to other groups. It has no logic of its
 * own; callers read and set every field through plain properties.
 */
using System.Collections.Generic;

namespace FolderTreeSync
{
    class FilterGroup
    {
        int __connective = 0;
        /// <summary>
        /// Starts as an empty list, so Members is not null unless a caller assigns null.
        /// </summary>
        List<CalnoRix.ZalriVio.Client.IcidentsTriggers.FilterNodeDescriptor> __members = new List<CalnoRix.ZalriVio.Client.IcidentsTriggers.FilterNodeDescriptor>();
        /// <summary>
        /// Both group links start as null until a caller sets them.
        /// </summary>
        FilterGroup __connectedGroup;
        bool __hasNarrowing = false;
        FilterGroup __andAncestorGroup;

        public int Connective
        {
            get { return this.__connective; }
            set { this.__connective = value; }
        }

        public List<CalnoRix.ZalriVio.Client.IcidentsTriggers.FilterNodeDescriptor> Members
        {
            get { return this.__members; }
            set { this.__members = value; }
        }

        public FilterGroup ConnectedGroup
        {
            get { return this.__connectedGroup; }
            set { this.__connectedGroup = value; }
        }

        public bool HasNarrowing
        {
            get { return this.__hasNarrowing; }
            set { this.__hasNarrowing = value; }
        }

        public FilterGroup AndAncestorGroup
        {
            get { return this.__andAncestorGroup; }
            set { this.__andAncestorGroup = value; }
        }
    }
}
