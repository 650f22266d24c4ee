/*
 * Holds one permission entry: identifiers, a name and title, an entry type, two flags and a map
 * from string keys to PermissionRoleState. The constructor copies the incoming map into a
 * dictionary of its own. Equals compares every field and the map without regard to key order.
 * GetKey joins the parent and entry ids into one record key.
 */
namespace ZalriVio.ConfigurationModels.Models.SecurityPolicies
{
    using ZalriVio.Common.Enums;
    using ZalriVio.ConfigurationModels.Abstractions;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class PermissionEntryModel : IEquatable<PermissionEntryModel>, ICoreKeyedModel
    {
        /// <summary>
        /// This is exposed only as IReadOnlyDictionary and is never null, because a null argument
        /// yields an empty dictionary.
        /// </summary>
        private readonly Dictionary<string, PermissionRoleState> permissionRoleStates;
        private readonly string entryId;
        private readonly string parentId;
        private readonly string name;
        private readonly string title;
        private readonly PermissionEntryType entryType;
        private readonly bool isSba;
        private readonly bool isSbaConsole;

        public PermissionEntryModel(
            string entryId,
            string parentId,
            string name,
            string title,
            PermissionEntryType entryType,
            bool isSba,
            bool isSbaConsole,
            IReadOnlyDictionary<string, PermissionRoleState> permissionRoleStates)
        {
            this.entryId = entryId;
            this.parentId = parentId;
            this.name = name;
            this.title = title;
            this.entryType = entryType;
            this.isSba = isSba;
            this.isSbaConsole = isSbaConsole;
            // ToDictionary builds a new dictionary with the default string comparer, so later
            // changes to the caller's map do not reach this model.
            this.permissionRoleStates = permissionRoleStates?.ToDictionary(state => state.Key, state => state.Value)
                                   ?? new Dictionary<string, PermissionRoleState>();
        }
        
        public static int ConfigurationVersion => 11;

        public string EntryId => this.entryId;

        public string ParentId => this.parentId;

        public string Name => this.name;

        public string Title => this.title;

        public PermissionEntryType EntryType => this.entryType;

        public bool IsSba => this.isSba;

        public bool IsSbaConsole => this.isSbaConsole;

        public IReadOnlyDictionary<string, PermissionRoleState> PermissionRoleStates => this.permissionRoleStates;

        public override bool Equals(object obj)
        {
            // Pattern matching accepts any PermissionEntryModel, subclasses included, and a null
            // obj fails the match and returns false.
            return obj is PermissionEntryModel other && this.Equals(other);
        }

        public bool Equals(PermissionEntryModel other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Both maps are sorted by key before SequenceEqual, so {a:X, b:Y} equals {b:Y, a:X}.
            // Each pair compares both its key and its value.
            return
                this.EntryId == other.EntryId
                && this.ParentId == other.ParentId
                && this.Name == other.Name
                && this.Title == other.Title
                && this.EntryType == other.EntryType
                && this.IsSba == other.IsSba
                && this.IsSbaConsole == other.IsSbaConsole
                && this.PermissionRoleStates.OrderBy(pair => pair.Key).SequenceEqual(other.PermissionRoleStates.OrderBy(pair => pair.Key));
        }

        public string GetKey()
        {
            // Parent "p1" and entry "e2" give "p1_e2", and a null parent interpolates as empty,
            // giving "_e2".
            return $"{this.ParentId}_{this.EntryId}";
        }
    }
}
