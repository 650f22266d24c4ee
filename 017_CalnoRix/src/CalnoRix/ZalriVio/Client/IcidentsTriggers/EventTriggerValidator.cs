/*
 * Checks whether an event-trigger filter, given as XML, lets Information or Verbose entry-type
 * conditions through without an AND-joined narrowing condition. The XML is parsed into a
 * FilterNodeDescriptor tree. BuildLogicalGroup splits each collection's children into runs that
 * share a connective and chains those runs through ConnectedGroup. CollectInformationNodes walks
 * the chains: it records, for each Information/Verbose leaf, the nearest AND group above it, and
 * it marks groups that hold an EventID, Source, Log or Message condition. IsProperlyProtected then
 * climbs from each recorded group through AndAncestorGroup until it finds a marked one.
 */
using FolderTreeSync;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.IcidentsTriggers
{
    /// <summary>
    /// Validates event trigger filters to ensure they are specific enough for production use
    /// </summary>
    public static class EventTriggerValidator
    {
        /// <summary>
        /// Validates the information event filter to ensure it has proper narrowing conditions
        /// </summary>
        /// <param name="filterXml">The filter XML string</param>
        /// <returns>ValidationResult indicating if the filter is valid</returns>
        public static ServicesTriggerValidator.ValidationResult ValidateInformationEventFilter(string filterXml)
        {
            // Empty or whitespace-only XML means there is no filter at all, and that passes.
            if (string.IsNullOrWhiteSpace(filterXml))
            {
                return new ServicesTriggerValidator.ValidationResult { IsValid = true };
            }

            var filters = FilterNodeDescriptor.FromXml(filterXml);
            var isValid = ValidateFilters(filters);

            if (!isValid)
            {
                return new ServicesTriggerValidator.ValidationResult
                {
                    IsValid = false,
                    Message = "Information and Verbose event triggers must be combined with at least one narrowing condition (EventID, Source, Log, or Message) using AND to prevent high-volume incidents."
                };
            }

            return new ServicesTriggerValidator.ValidationResult { IsValid = true };
        }

        private static bool ValidateFilters(FilterNodeDescriptor filterNodeDescriptor)
        {
            // A null parse result passes.
            if (filterNodeDescriptor == null)
            {
                return true;
            }

            // Only a collection with children gets the grouped analysis. A leaf root, or a
            // collection with no children, is judged by its own expression below.
            if (filterNodeDescriptor.IsCollection && filterNodeDescriptor.Childrens != null && filterNodeDescriptor.Childrens.Count > 0)
            {
                var rootGroup = BuildLogicalGroup(filterNodeDescriptor.Childrens);
                var informationNodes = new Dictionary<FilterNodeDescriptor, FilterGroup>();
                // Collection must finish before the checks in the loop. A narrowing condition that
                // comes after an Information node in the walk still sets HasNarrowing on the
                // shared group, and the loop must see that result.
                CollectInformationNodes(rootGroup, null, informationNodes);

                foreach (var node in informationNodes.Values)
                {
                    // A single unprotected node makes the whole filter invalid.
                    if (!IsProperlyProtected(node))
                    {
                        return false;
                    }
                }

                return true;
            }

            // A lone leaf has no sibling to narrow it, so a single Information/Verbose condition
            // such as "EntryType=Information" fails.
            return !IsInformationEventNode(filterNodeDescriptor);
        }

        /// <summary>
        /// Walks up the AND-ancestor chain, and reaching null without a marked group means the node
        /// is unprotected. An Information node gathered with no AND group above it maps to null and
        /// fails at once.
        /// </summary>
        private static bool IsProperlyProtected(FilterGroup logicalGroup)
        {
            if (logicalGroup == null)
            {
                return false;
            }

            if (logicalGroup.HasNarrowing)
            {
                return true;
            }

            return IsProperlyProtected(logicalGroup.AndAncestorGroup);
        }

        /// <summary>
        /// Example: children with connectives And, And, Or give group G1 {c0, c1} with And and
        /// group G2 {c2} with Or, whose ConnectedGroup is G1. G2 is returned, so the chain runs
        /// from the last run back to the first. Null children are skipped without breaking a run.
        /// Null or empty input, or input holding only nulls, returns null.
        /// </summary>
        private static FilterGroup BuildLogicalGroup(Collection<FilterNodeDescriptor> children)
        {
            if (children == null || children.Count == 0)
            {
                return null;
            }

            FilterGroup rootGroup = null;
            FilterGroup previousGroup = null;
            int previousConnective = -1;

            for (int index = 0; index < children.Count; index++)
            {
                var child = children[index];
                if (child == null)
                {
                    continue;
                }

                // A change of connective closes the current run and keeps it as previousGroup, so
                // the next run can link back to it.
                if (previousConnective != child.Connective && rootGroup != null)
                {
                    if (rootGroup.Members.Count > 0)
                    {
                        previousGroup = rootGroup;
                        rootGroup = null;
                    }
                }

                if (rootGroup == null)
                {
                    rootGroup = new FilterGroup
                    {
                        Connective = child.Connective
                    };
                    previousConnective = child.Connective;
                    if (previousGroup != null)
                    {
                        rootGroup.ConnectedGroup = previousGroup;
                    }
                }

                rootGroup.Members.Add(child);
            }

            if (rootGroup != null)
            {
                if (rootGroup.Members.Count > 0)
                {
                    previousGroup = rootGroup;
                }
            }

            // Returns the last run built, not the first.
            return previousGroup;
        }

        /// <summary>
        /// Each group gets the AND ancestor it was reached with. An And group then becomes the
        /// ancestor for its own members, its nested collections and the rest of its chain. Any
        /// other connective passes the inherited ancestor through unchanged.
        /// </summary>
        private static void CollectInformationNodes(FilterGroup currentGroup, FilterGroup andAncestorGroup, Dictionary<FilterNodeDescriptor, FilterGroup> informationNodes)
        {
            if (currentGroup == null || currentGroup.Members == null || currentGroup.Members.Count == 0)
            {
                return;
            }

            currentGroup.AndAncestorGroup = andAncestorGroup;

            FilterGroup nextAndAncestorGroup = currentGroup.Connective == (int)IncidentsActions.eLogicalConnectives.And
                ? currentGroup
                : andAncestorGroup;

            foreach (var child in currentGroup.Members)
            {
                if (child == null)
                {
                    continue;
                }

                if (child.IsCollection)
                {
                    // Nested collections are grouped on demand and inherit the current AND
                    // ancestor.
                    CollectInformationNodes(BuildLogicalGroup(child.Childrens), nextAndAncestorGroup, informationNodes);
                    continue;
                }

                var isInformationEvent = IsInformationEventNode(child);
                var hasNarrowing = HasNarrowingCondition(child);
                if (isInformationEvent)
                {
                    // Dictionary.Add throws if a key equal to one already present is added. The
                    // value is null when no And group encloses the node.
                    informationNodes.Add(child, nextAndAncestorGroup);
                }

                if (nextAndAncestorGroup != null)
                {
                    // Narrowing from any leaf, Information or not, is OR-ed into the enclosing AND
                    // group. So "EntryType=Information" and "EventID=100" in one And group mark it
                    // as protected. With Or between them, the Information node maps to null and
                    // fails.
                    nextAndAncestorGroup.HasNarrowing = nextAndAncestorGroup.HasNarrowing || hasNarrowing;
                }
            }

            // Continues down the chain with the updated ancestor, so an And run becomes the
            // ancestor of the earlier runs linked behind it.
            CollectInformationNodes(currentGroup.ConnectedGroup, nextAndAncestorGroup, informationNodes);
        }

        /// <summary>
        /// Only expressions holding "EntryType=" count. A positive condition counts when it
        /// mentions Information or Verbose. Any other negation counts when it mentions neither,
        /// because excluding some other type, as in "!EntryType=Error", still lets Information and
        /// Verbose events through.
        /// </summary>
        private static bool IsInformationEventNode(FilterNodeDescriptor filterNodeDescriptor)
        {
            if (filterNodeDescriptor == null)
            {
                return false;
            }

            var expression = filterNodeDescriptor.Expression ?? string.Empty;
            if (!expression.Contains("EntryType="))
            {
                return false;
            }

            if (filterNodeDescriptor.Negation == (int)IncidentsActions.eLogicalNegation.Is)
            {
                return expression.Contains("Information") ||
                       expression.Contains("Verbose");
            }

            return !expression.Contains("Information") &&
                   !expression.Contains("Verbose");
        }

        /// <summary>
        /// Matching is by substring, so only the "=" form of these fields counts: "EventID&gt;=5"
        /// does not contain "EventID=".
        /// </summary>
        private static bool HasNarrowingCondition(FilterNodeDescriptor filterNodeDescriptor)
        {
            if (filterNodeDescriptor == null)
            {
                return false;
            }

            var expression = filterNodeDescriptor.Expression ?? string.Empty;
            if (string.IsNullOrEmpty(expression))
            {
                return false;
            }

            return expression.Contains("EventID=") ||
                   expression.Contains("Source=") ||
                   expression.Contains("Log=") ||
                   expression.Contains("Message=");
        }
    }
}
