using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using CalnoRix;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Connect;

namespace A
{
    /// <summary>
    /// Two-way index between normalized attribute strings and computer GUIDs; every mutation
    /// happens under lockObject so both dictionaries stay consistent with each other.
    /// </summary>
    internal sealed class AttributesFilter : YNP
    {
        private readonly object lockObject = new object();
        /// <summary>
        /// Attribute keys ignore case, so "AB" and "ab" map to the same computer set; the inner
        /// sets compare GUIDs with the default comparer.
        /// </summary>
        private readonly ConcurrentDictionary<string, HashSet<string>> attributeToComputerGuidsDict = new ConcurrentDictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds exactly the attribute set last indexed for each computer, which AddComputer diffs
        /// against; computers with no attributes have no entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, HashSet<string>> computerGuidToAttributesDict = new ConcurrentDictionary<string, HashSet<string>>();
    
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributesFilter"/> class.
        /// </summary>
        public AttributesFilter()
        {
        }

        /// <summary>
        /// Checks if the specified attribute exists in the filter's set.
        /// </summary>
        /// <param name="attributeName">The name of the attribute to check</param>
        /// <returns>True if the attribute exists, false otherwise</returns>
        public bool ContainsAttribute(string attributeName)
        {
            // Reads without the lock; the concurrent dictionary keeps this lookup consistent, but
            // it may race with an update in progress.
            return this.attributeToComputerGuidsDict.ContainsKey(attributeName);
        }


        /// <summary>
        /// Gets the GUIDs of the computers that match the specified attribute.
        /// </summary>
        /// <param name="attributeName">The attribute name to search for</param>
        /// <returns>List of GUIDs of the computers that match the attribute</returns>
        public IEnumerable<string> GetComputersByAttribute(string attributeName)
        {
            lock (this.lockObject)
            {
                if (!this.attributeToComputerGuidsDict.TryGetValue(attributeName, out HashSet<string> computerGuids))
                {
                    return Enumerable.Empty<string>();
                }

                // Returns a copy so callers can enumerate after the lock is released while the
                // live set keeps changing.
                return computerGuids.ToList();
            }
        }
    

        /// <summary>
        /// Adds a computer to the filter or updates its attributes.
        /// </summary>
        /// <param name="computer">The computer to add</param>
        public void AddComputer(CalnoRix.ZalriVio.Client.cuComputerTreeItem computer)
        {
            lock (this.lockObject)
            {
                // Builds the new attribute set before touching the index, so the old and new sets
                // can be diffed.
                var currentAttributes = GetAttributesForComputer(computer.ComputerAttributes);
                computerGuidToAttributesDict.TryGetValue(computer.ObjectGuid, out HashSet<string> attributesToCompare);
                if (attributesToCompare != null)
                {
                    // Only attributes the computer no longer has are unlinked; unchanged ones are
                    // left in place.
                    foreach (var attribute in attributesToCompare)
                    {
                        if (!currentAttributes.Contains(attribute))
                        {
                            this.RemoveComputerFromAttribute(attribute, computer.ObjectGuid);
                        }
                    }
                }

                foreach (var attribute in currentAttributes)
                {
                    // A computer seen for the first time has no previous set, so every current
                    // attribute is linked.
                    if (attributesToCompare == null || !attributesToCompare.Contains(attribute))
                    {
                        this.AddComputerToAttribute(attribute, computer.ObjectGuid);
                    }
                }

                // Dropping the entry for an empty set keeps RemoveComputer's early return correct
                // and avoids storing empty sets.
                if (currentAttributes.Count == 0)
                {
                    computerGuidToAttributesDict.TryRemove(computer.ObjectGuid, out HashSet<string> existingAttributes);
                }
                else
                {
                    this.computerGuidToAttributesDict[computer.ObjectGuid] = currentAttributes;
                }
            }
        }

        /// <summary>
        /// Removes a computer from the filter.
        /// </summary>
        /// <param name="computerGuid">The GUID of the computer to remove</param>
        public void RemoveComputer(string computerGuid)
        {
            lock (this.lockObject)
            {
                // Removing the reverse entry first yields the exact attributes to unlink; an
                // unknown GUID is a no-op.
                if (!computerGuidToAttributesDict.TryRemove(computerGuid, out HashSet<string> attributesForComputer))
                {
                    return; // Computer doesn't exist
                }

                // Remove computer from all attributes
                foreach (var attribute in attributesForComputer)
                {
                    this.RemoveComputerFromAttribute(attribute, computerGuid);
                }
            }
        }

        /// <summary>
        /// Clears all attribute and computer mappings.
        /// </summary>
        public void Clear()
        {
            lock (this.lockObject)
            {
                this.attributeToComputerGuidsDict.Clear();
                this.computerGuidToAttributesDict.Clear();
            }
        }

        /// <summary>
        /// Gets all normalized attributes from computer attributes.
        /// </summary>
        /// <param name="attributes">The computer attributes</param>
        /// <returns>Collection of normalized attributes</returns>
        private static HashSet<string> GetAttributesForComputer(cuComputerAttributes attributes)
        {
            var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            
            if (attributes == null)
                return result;

            if (!string.IsNullOrEmpty(attributes.PhysicalAddresses))
            {
                // Addresses may be separated by line breaks or semicolons; empty pieces such as
                // those from "\r\n" are skipped.
                var macAddresses = attributes.PhysicalAddresses.Split(new[] { '\r', '\n', ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string macAddressValue in macAddresses)
                {
                    // Each address goes through MacAddress and back to a string so differently
                    // written forms of the same address land on one key.
                    var macAddress = (MacAddress)macAddressValue;
                    result.Add(macAddress.ToString());
                }
            }
            AddNonEmptyAttribute(result, attributes.EntraJoinedHostName);
            AddNonEmptyAttribute(result, attributes.UnitedAssociationPropertyForComputer);
            AddNonEmptyAttribute(result, attributes.UnitedAssociationPropertyForConnectionServer);
            AddNonEmptyAttribute(result, attributes.AzureMachineId);

            return result;
        }

        private static void AddNonEmptyAttribute(HashSet<string> attributes, string value)
        {
 
            if (!string.IsNullOrEmpty(value))
            {
     
                attributes.Add(value);
            }
        }


        /// <summary>
        /// Adds a computer to an attribute's set.
        /// </summary>
        /// <param name="attribute">The attribute</param>
        /// <param name="computerGuid">The computer GUID</param>
        private void AddComputerToAttribute(string attribute, string computerGuid)
        {
            this.attributeToComputerGuidsDict.GetOrAdd(attribute, _ => new HashSet<string>())
                .Add(computerGuid);
        }

        /// <summary>
        /// Removes a computer from an attribute's set.
        /// </summary>
        /// <param name="attribute">The attribute</param>
        /// <param name="computerGuid">The computer GUID</param>
        private void RemoveComputerFromAttribute(string attribute, string computerGuid)
        {
            if (this.attributeToComputerGuidsDict.TryGetValue(attribute, out var computerGuids))
            {
                // An attribute whose last computer is removed is deleted, so ContainsAttribute
                // reports only attributes that still have matches.
                if (computerGuids.Remove(computerGuid) && computerGuids.Count == 0)
                {
                    this.attributeToComputerGuidsDict.TryRemove(attribute, out _);
                }
            }
        }
    }
}
