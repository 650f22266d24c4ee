/*
 * Event arguments that carry the list of change entries they were built with, each one pairing an
 * item with its change type.
 */
using System;
using System.Collections.Generic;

namespace NutanixAccessor
{
    public class NutanixRepositoryRefreshEventArgs: EventArgs
    {
        public NutanixRepositoryRefreshEventArgs(List<NutanixChanges> changes)
        {
            CollectionModifications = changes;
        }

        public List<NutanixChanges> CollectionModifications { get; set; }

    }
}
