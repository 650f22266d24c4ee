/*
 * Builds the audit configuration for branch mapping records: the default audited properties are
 * cleared, DefaultValue is audited under its own label, and branch items are reported through a
 * custom details appender. The appender has ChangeDetector compare the old and new
 * BranchNameItems, passing a projection into a branch-name-to-IP-addresses dictionary and an
 * equality test that ignores item order. When the detector sets hasDeletedData, its comparison
 * result is stored under "Branch Name"; otherwise the new map's dictionary is stored there
 * instead.
 */
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Auditing.Models;

namespace FolderTreeSync
{
    internal class BranchMappingAuditConfigProvider
    {
        public AuditDetailsBuilderConfig<BranchMappingModel> CreateAuditConfig()
        {
           return new AuditDetailsBuilderConfig<BranchMappingModel>()
                    .ClearDefaultAuditProperties()
                    .WithEntityName("Branch Mapping")
                    .WithUpdateActivityPrefix("Edit")
                    .WithExplicitObjectGuid("b5e44a11-05ed-4d7f-8365-320b5b0a17fd")
                    .WithCustomAuditProperty(x => x.DefaultValue, "Default Value", false)
                    .WithCustomAuditDetailsAppender(BuildBranchMappingDetails);
        }

        private IDictionary<string, object> BuildBranchMappingDetails(BranchMappingModel oldMap, BranchMappingModel newMap, out bool hasDeletedData)
        {
            var details = new Dictionary<string, object>();

            object changes = ChangeDetector.CompareValues<BranchMappingModel, IReadOnlyCollection<BranchMappingItemModel>>(
                oldMap,
                newMap,
                x => x.BranchNameItems,
                (items, state) => items == null ? null : items.ToDictionary(x => x.BranchName, x => x.IpAddresses),
                out hasDeletedData,
                (oldValue, newValue) =>
                {
                    // Null or non-collection values become empty lists, so a missing list equals
                    // an empty one.
                    var oldItems = oldValue as IReadOnlyCollection<BranchMappingItemModel> ?? new List<BranchMappingItemModel>();
                    var newItems = newValue as IReadOnlyCollection<BranchMappingItemModel> ?? new List<BranchMappingItemModel>();

                    // Both lists are sorted by BranchName first, so [B, A] and [A, B] compare
                    // equal when the items themselves are equal.
                    return oldItems.OrderBy(x => x.BranchName).SequenceEqual(newItems.OrderBy(x => x.BranchName));
                });
            if(hasDeletedData)
            {
                details.Add("Branch Name", changes);
            }
            else
            {
                // When newMap is null, the stored value is null.
                details.Add("Branch Name", (newMap?.BranchNameItems.ToDictionary(x => x.BranchName, x => x.IpAddresses)));
            }

            return details;
        }
    }
}
