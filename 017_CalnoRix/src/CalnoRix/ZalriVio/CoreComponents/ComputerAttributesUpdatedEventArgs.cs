/*
 * Carries the three outcomes of an attribute refresh as event data: attribute sets that were
 * added, before and after pairs for the ones that changed, and sets that were removed.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class ComputerAttributesUpdatedEventArgs : EventArgs
    {
        public ComputerAttributesUpdatedEventArgs(
            IReadOnlyCollection<cuComputerAttributes> addedComputerAttributes,
            IReadOnlyCollection<ComputerAttributesUpdate> updatedComputerAttributes,
            IReadOnlyCollection<cuComputerAttributes> removedComputerAttributes)
        {
            // Each collection is required, and a null argument throws ArgumentNullException naming
            // that parameter, so handlers can enumerate all three without null checks, although
            // any of them may be empty.
            AddedComputerAttributes = addedComputerAttributes ?? throw new ArgumentNullException(nameof(addedComputerAttributes));
            UpdatedComputerAttributes = updatedComputerAttributes ?? throw new ArgumentNullException(nameof(updatedComputerAttributes));
            // The removed collection is exposed as RemovedAttributeComputers.
            RemovedAttributeComputers = removedComputerAttributes ?? throw new ArgumentNullException(nameof(removedComputerAttributes));
        }

        public IReadOnlyCollection<cuComputerAttributes> AddedComputerAttributes { get; }

        public IReadOnlyCollection<ComputerAttributesUpdate> UpdatedComputerAttributes { get; }

        public IReadOnlyCollection<cuComputerAttributes> RemovedAttributeComputers { get; }
    }
}
