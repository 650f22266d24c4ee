using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents.Entities;
using System.Collections;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Computer tree items with lookups by id, name and association key.
    /// </summary>
    public interface IComputersComponent
    {
        bool IsLoaded { get; }
        IReadOnlyCollection<cuComputerTreeItem> ComputerItems { get; }

        event EventHandler<FolderTreeUpdatedEventArgs> ComputersUpdated;
        
        bool TryGetComputerById(string computerId, out cuComputerTreeItem computerItem);

        /// <summary>
        /// Tries to find a computer by name
        /// in case of multiple computers matching the name condition the first computer in the list is returned
        /// </summary>
        /// <param name="computerName">The computer name to search for</param>
        /// <returns>The computer or null if no matching computer found</returns>
        cuComputerTreeItem TryGetComputerByName(string computerName);
        /// <summary>
        /// True when at least one computer has the association key.
        /// </summary>
        bool HasAssociatedComputer(string associationKey);
        IEnumerable<cuComputerTreeItem> GetAssociatedComputers(string associationKey);
        /// <summary>
        /// Submits additions, updates and removals as one batch.
        /// </summary>
        Task SubmitChanges(IEnumerable<cuComputerTreeItem> computersForAdding, IEnumerable<cuComputerTreeItem> computersForUpdating, IEnumerable<cuComputerTreeItem> computersForRemoving, bool backgroundOperation, bool syncMode);
        /// <summary>
        /// Returns computers flagged as orphans; ClearOrphanComputers resets that list.
        /// </summary>
        IEnumerable<cuComputerTreeItem> GetOrphanComputers();
        void ClearOrphanComputers();

    }
}
