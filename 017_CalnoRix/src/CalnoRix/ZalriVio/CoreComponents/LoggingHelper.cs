/*
 * Builds a log message holding one JSON string of a security policy scheme's items and a set of
 * permission entries. Permission entries and scheme items are reduced to their ids, names, titles
 * and the two Sba flags. ProjectSchemeItem recurses into group items, so the JSON nests children
 * under their parents. The LINQ projections are lazy and are only enumerated when JsonConvert
 * serializes them.
 */
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using Newtonsoft.Json;
using paCompute.Core;
using paManaging.Core;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class LoggingHelper
    {
        public static string DumpPermissions(SecurityPolicyScheme policyScheme, IEnumerable<PermissionEntryModel> permissionModels)
        {
            var pmodels = permissionModels.Select(p =>
                new
                {
                    EntryId = p.EntryId,
                    ParentId = p.ParentId,
                    Name = p.Name,
                    Title = p.Title,
                    IsSba = p.IsSba,
                    IsSbaConsole = p.IsSbaConsole
                });
            var items = policyScheme.Items.Values.Select(ProjectSchemeItem);
            // Anonymous-type property names come from the variable names, so the JSON looks like
            // {"items":[...],"pmodels":[...]}.
            string data = "Duplication in scheme during initialization of the DefaultPermissions; Scheme: " + JsonConvert.SerializeObject(new { items, pmodels });
            return data;
        }

        internal static object ProjectSchemeItem(SecurityPolicySchemeItem item)
        {
            // Stays null for items that are not groups and for groups with no children, so those
            // serialize with a null Children value rather than an empty array.
            IEnumerable<object> children = null;
            var groupSchemeItem = item as SecurityPolicyGroupSchemeItem;
            if (groupSchemeItem != null)
            {
                if (groupSchemeItem.ChildrenCount > 0)
                {
                    // Recursion goes as deep as the group tree.
                    children = groupSchemeItem.GetChildren().Select(ProjectSchemeItem);
                }
            }

            return new
            {
                Id = item.Id,
                ParentId = item.ParentId,
                Name = item.Name,
                Title = item.Title,
                IsSba = item.IsSBA,
                IsSbaConsole = item.IsSBAConsole,
                Children = children
            };
        }
    }
}
