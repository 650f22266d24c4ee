/*
 * Keeps a two-way index between computer identifiers and computer object GUIDs; the identifiers
 * are MAC addresses, host names, association properties and a machine ID read from the attributes.
 * One map links each identifier, compared case-insensitively, to the GUIDs that report it, and the
 * other links each GUID to the identifier set last collected for it. RemoveItem reconciles one
 * tree item against its current attributes, RemovePath drops a GUID, and ClearCache empties both
 * maps. Each method that changes or copies the sets takes syncRoot, because the dictionaries are
 * concurrent but the HashSet values inside them are not.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal sealed class ComputerIdentityIndex : IFolderPathCache
    {
        /// <summary>
        /// Guards both maps as a unit so that they stay consistent with each other.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Several computers can report the same identifier, so each value is a set of GUIDs.
        /// </summary>
        private readonly ConcurrentDictionary<string, HashSet<string>> computerGuidByIdentifier =
            new ConcurrentDictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// GUID keys use the default case-sensitive comparer.
        /// </summary>
        private readonly ConcurrentDictionary<string, HashSet<string>> identifiersByComputerGuid =
            new ConcurrentDictionary<string, HashSet<string>>();

        /// <summary>
        /// Reads without the lock and is true while any GUID still reports the identifier.
        /// </summary>
        public bool IsPathExcluded(string identifier)
        {
            return computerGuidByIdentifier.ContainsKey(identifier);
        }

        public IEnumerable<string> GetChildPaths(string identifier)
        {
            lock (syncRoot)
            {
                // Copies the GUID set to a list under the lock, so callers can enumerate it while
                // the index changes; an unknown identifier gives an empty sequence.
                return !computerGuidByIdentifier.TryGetValue(identifier, out HashSet<string> identifiers)
                    ? Enumerable.Empty<string>()
                    : identifiers.ToList();
            }
        }

        /// <summary>
        /// Diffs the freshly collected identifiers against the stored ones. For example, stored
        /// {A,B} and current {B,C} unlinks A, links C, leaves B alone and stores {B,C}.
        /// </summary>
        public void RemoveItem(cuComputerTreeItem treeItem)
        {
            lock (syncRoot)
            {
                HashSet<string> newIdentifiers = CollectIdentifiers(treeItem.ComputerAttributes);
                identifiersByComputerGuid.TryGetValue(treeItem.ObjectGuid, out HashSet<string> oldIdentifiers);

                if (oldIdentifiers != null)
                {
                    foreach (string oldIdentifier in oldIdentifiers)
                    {
                        if (!newIdentifiers.Contains(oldIdentifier))
                            RemoveIdentifier(oldIdentifier, treeItem.ObjectGuid);
                    }
                }

                foreach (string newIdentifier in newIdentifiers)
                {
                    if (oldIdentifiers != null && oldIdentifiers.Contains(newIdentifier))
                        continue;

                    AddIdentifier(newIdentifier, treeItem.ObjectGuid);
                }

                // An item that reports nothing is dropped from the reverse map rather than stored
                // with an empty set, which leaves the same state that RemovePath leaves.
                if (newIdentifiers.Count == 0)
                {
                    identifiersByComputerGuid.TryRemove(treeItem.ObjectGuid, out _);
                    return;
                }

                identifiersByComputerGuid[treeItem.ObjectGuid] = newIdentifiers;
            }
        }

        public void RemovePath(string computerGuid)
        {
            lock (syncRoot)
            {
                // An unknown GUID has nothing to undo.
                if (!identifiersByComputerGuid.TryRemove(computerGuid, out HashSet<string> identifiers))
                    return;

                foreach (string identifier in identifiers)
                    RemoveIdentifier(identifier, computerGuid);
            }
        }

        public void ClearCache()
        {
            lock (syncRoot)
            {
                computerGuidByIdentifier.Clear();
                identifiersByComputerGuid.Clear();
            }
        }

        private static HashSet<string> CollectIdentifiers(cuComputerAttributes attributes)
        {
            // Null attributes give an empty set, which makes RemoveItem unlink the GUID
            // completely.
            var identifiers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            if (attributes == null)
                return identifiers;

            if (!string.IsNullOrEmpty(attributes.PhysicalAddresses))
            {
                // Several addresses may be separated by CR, LF or semicolons, and empty pieces are
                // skipped.
                foreach (string physicalAddress in attributes.PhysicalAddresses.Split(
                             new[] { '\r', '\n', ';' },
                             System.StringSplitOptions.RemoveEmptyEntries))
                {
                    MacAddress macAddress = (CalnoRix.ZalriVio.MacAddress)physicalAddress;
                    // The key stored is the MacAddress ToString form, not the raw text.
                    identifiers.Add(macAddress.ToString());
                }
            }


            AddIdentifier(identifiers, attributes.EntraJoinedHostName);
            AddIdentifier(identifiers, attributes.UnitedAssociationPropertyForComputer);
            AddIdentifier(identifiers, attributes.UnitedAssociationPropertyForConnectionServer);
            AddIdentifier(identifiers, attributes.AzureMachineId);
            return identifiers;
        }

        private static void AddIdentifier(HashSet<string> computerIdentifiers, string identifier)
        {
            // Null or empty values are skipped, so they never become keys.
            if (!string.IsNullOrEmpty(identifier))
                computerIdentifiers.Add(identifier);
        }

        private void AddIdentifier(string identifier, string computerGuid)
        {
            // Creates the GUID set the first time an identifier is seen.
            computerGuidByIdentifier
                .GetOrAdd(identifier, _ => new HashSet<string>())
                .Add(computerGuid);
        }

        private void RemoveIdentifier(string identifier, string computerGuid)
        {
            if (!computerGuidByIdentifier.TryGetValue(identifier, out HashSet<string> identifiers))
                return;

            if (!identifiers.Remove(computerGuid))
                return;

            // Deletes the identifier key once its last GUID is gone, so IsPathExcluded becomes
            // false for it.
            if (identifiers.Count == 0)
                computerGuidByIdentifier.TryRemove(identifier, out _);
        }
    }
}
