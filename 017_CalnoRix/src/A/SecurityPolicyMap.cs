/*
 * Converts security policy permission data between the client configuration types and the
 * configuration models, in both directions. ToModels walks a permission set and passes each entry
 * with a parseable Guid id to ToModel, which uses the private enum converters for entry type and
 * cell state. UpdateFromModel goes the other way and writes a model's fields and role states back
 * onto an existing PermissionEntry through the ToConfiguration converters. The enum converters map
 * the four states and two entry types one to one and throw NotSupportedException for any other
 * value, so an out-of-range enum fails the whole conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace A
{
    internal static class SecurityPolicyMap
    {
        /// <summary>
        ///     Convert PermissionSet into PermissionEntryModel
        /// </summary>
        /// <param name="set">PermissionSet object</param>
        /// <param name="invalidEntries">List of the invalid id's</param>
        /// <returns>IEnumerable<PermissionEntryModel> generated from the data</returns>
        public static IEnumerable<PermissionEntryModel> ToModels(this PermissionSet set, out IList<string> invalidEntries)
        {
            // Both lists are created fresh on each call, so the out list is never null, even when
            // the set has no entries.
            invalidEntries = new List<string>();
            var entries = new List<PermissionEntryModel>();

            foreach (var perm in set.PermissionEntries.Values)
            {
                // Only entries whose Id parses as a Guid are converted. The rest are not dropped
                // silently; their ids are reported through invalidEntries so the caller can see
                // which were skipped. A null Id fails the parse and is reported as null.
                if (Guid.TryParse(perm.Id, out _))
                {
                    entries.Add(perm.ToModel());
                }
                else
                {
                    invalidEntries.Add(perm.Id);
                }
            }

            return entries;
        }

        /// <summary>
        ///     Convert PermissionEntry into PermissionEntryModel
        /// </summary>
        /// <param name="entry">PermissionEntry object</param>
        /// <returns>PermissionEntry model</returns>
        public static PermissionEntryModel ToModel(this PermissionEntry entry)
        {
            // Title falls back to Name when null, and NotSet cells are left out of the role map,
            // so cells {r1: Allow, r2: NotSet} yield {r1: Allow}. ToDictionary throws
            // ArgumentException if two remaining cells share a RoleId.
            return new PermissionEntryModel(entry.Id, entry.RecordId, entry.Name, entry.Title ?? entry.Name, entry.EntryType.ToModel(), entry.IsSBA, entry.IsSBAConsole,
                entry.SecurityPolicyCells
                    .Select(x => x.Value)
                    .Where(x => x.State != eSecurityPolicyState.NotSet)
                    .ToDictionary(x => x.RoleId, x => x.State.ToModel()));
        }

        /// <summary>
        ///     Convert eSecurityPolicyEntryType into PermissionEntryType
        /// </summary>
        /// <param name="state">eSecurityPolicyEntryType</param>
        /// <returns>PermissionEntryType corresponding to the given state</returns>
        private static ZalriVio.Common.Enums.PermissionEntryType ToModel(this eSecurityPolicyEntryType state)
        {
            switch (state)
            {
                case eSecurityPolicyEntryType.Permission:
                    return ZalriVio.Common.Enums.PermissionEntryType.Permission;

                case eSecurityPolicyEntryType.Right:
                    return ZalriVio.Common.Enums.PermissionEntryType.Right;

                default:
                    throw new NotSupportedException(string.Format("Security policy entry type is not supported: {0}", state));
            }
        }

        /// <summary>
        ///     Convert eSecurityPolicyState to PermissionRoleState
        /// </summary>
        /// <param name="state">eSecurityPolicyState</param>
        /// <returns>PermissionRoleState</returns>
        private static ZalriVio.Common.Enums.PermissionRoleState ToModel(this eSecurityPolicyState state)
        {
            switch (state)
            {
                case eSecurityPolicyState.NotSet:
                    return ZalriVio.Common.Enums.PermissionRoleState.NotSet;
                case eSecurityPolicyState.Allow:
                    return ZalriVio.Common.Enums.PermissionRoleState.Allow;
                case eSecurityPolicyState.Deny:
                    return ZalriVio.Common.Enums.PermissionRoleState.Deny;
                case eSecurityPolicyState.Indeterminate:
                    return ZalriVio.Common.Enums.PermissionRoleState.Indeterminate;
                default:
                    throw new NotSupportedException(string.Format("Security policy state type is not supported: {0}", state));
            }
        }

        /// <summary>
        ///     Convert PermissionEntryModel into PermissionEntry
        /// </summary>
        /// <param name="dest">Initial PermissionEntry</param>
        /// <param name="model">PermissionEntryModel to be converted</param>
        public static void UpdateFromModel(this PermissionEntry dest, PermissionEntryModel model)
        {
            // Every scalar field is overwritten, and Title is copied as given, so after a ToModel
            // round trip an entry whose Title was null now holds its Name.
            dest.Id = model.EntryId;
            dest.RecordId = model.ParentId;
            dest.Name = model.Name;
            dest.Title = model.Title;
            dest.EntryType = model.EntryType.ToConfiguration();
            dest.IsSBA = model.IsSba;
            dest.IsSBAConsole = model.IsSbaConsole;

            // The model's role states are copied into a new dictionary before being passed on. The
            // lambda fills each cell with the role id from the key, the entry and parent ids from
            // the model, and the state converted to the configuration enum.
            dest.SecurityPolicyCells = SBB.G<SecurityPolicyCell, ZalriVio.Common.Enums.PermissionRoleState>(dest.SecurityPolicyCells, model.PermissionRoleStates.ToDictionary(x => x.Key, x => x.Value), (cell, s, arg3) =>
            {
                cell.RoleId = s;
                cell.EntryId = model.EntryId;
                cell.RecordId = model.ParentId;
                cell.State = arg3.ToConfiguration();
            });
        }

        /// <summary>
        ///     Convert PermissionEntryType to eSecurityPolicyEntryType
        /// </summary>
        /// <param name="state">PermissionEntryType</param>
        /// <returns>eSecurityPolicyEntryType</returns>
        private static eSecurityPolicyEntryType ToConfiguration(this ZalriVio.Common.Enums.PermissionEntryType state)
        {
            switch (state)
            {
                case ZalriVio.Common.Enums.PermissionEntryType.Permission:
                    return eSecurityPolicyEntryType.Permission;

                case ZalriVio.Common.Enums.PermissionEntryType.Right:
                    return eSecurityPolicyEntryType.Right;

                default:
                    throw new NotSupportedException(string.Format("Security policy entry type is not supported: {0}", state));
            }
        }

        /// <summary>
        ///     Convert PermissionRoleState to eSecurityPolicyState
        /// </summary>
        /// <param name="state">PermissionRoleState</param>
        /// <returns>eSecurityPolicyState</returns>
        private static eSecurityPolicyState ToConfiguration(this ZalriVio.Common.Enums.PermissionRoleState state)
        {
            // NotSet is mapped like the other states here, even though ToModel leaves NotSet cells
            // out of the model, so it only reaches this switch when a model's role map contains it
            // explicitly.
            switch (state)
            {
                case ZalriVio.Common.Enums.PermissionRoleState.NotSet:
                    return eSecurityPolicyState.NotSet;
                case ZalriVio.Common.Enums.PermissionRoleState.Allow:
                    return eSecurityPolicyState.Allow;
                case ZalriVio.Common.Enums.PermissionRoleState.Deny:
                    return eSecurityPolicyState.Deny;
                case ZalriVio.Common.Enums.PermissionRoleState.Indeterminate:
                    return eSecurityPolicyState.Indeterminate;
                default:
                    throw new NotSupportedException(string.Format("Security policy state type is not supported: {0}", state));
            }
        }
    }
}
