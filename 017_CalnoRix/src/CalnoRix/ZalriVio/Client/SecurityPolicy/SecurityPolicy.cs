/*
 * Holds the configuration model for per-record security policy permissions, plus the audit
 * translators that turn stored ids into readable names. A PermissionSet keys PermissionEntry
 * objects by Id. Each entry keys its SecurityPolicyCell objects by RoleId, so one cell holds one
 * role's state for that entry and record. The attributes on these members tell the configuration
 * and auditing layers which values are required, which are collection keys, which must be unique
 * within a collection and which translator renders a value in audit output. TranslateRole,
 * TranslateEntry and NameTranslator supply those renderings from public configuration, the policy
 * factory or the store.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Configuration;
using CalnoRix.Services;
using System.Collections;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyTypes;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.ManagementAgent;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Extensions;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// Object for holding permission set
    /// </summary>
    [System.ObsoleteAttribute("Use SecurityPoliciesComponent instead")]
    public class PermissionSet
    {
        /// <summary>
        /// Starts as an empty collection, so IsEmpty and Keys work on a new set; both read through
        /// the property and so see whatever collection the setter last assigned.
        /// </summary>
        private KeyedConfigurationCollection<PermissionEntry> permissionEntries = new KeyedConfigurationCollection<PermissionEntry>();
        /// <summary>
        /// True only when the current collection holds no entries.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return (this.PermissionEntries.Count == 0);
            }
        }

        /// <summary>
        /// Returns the current collection's keys, which are entry Ids per ConfigElementKey("Id") on
        /// PermissionEntry, cast to IEnumerable&lt;string&gt;.
        /// </summary>
        public IEnumerable<string> Keys
        {
            get
            {
                return (IEnumerable<string>)this.PermissionEntries.Keys;
            }
        }

        /// <summary>
        /// Marked as a collection element, so auditing treats it as a nested collection under the
        /// name PermissionEntries.
        /// </summary>
        [ConfigElement(AuditName = "PermissionEntries", IsCollection = true)]
        public KeyedConfigurationCollection<PermissionEntry> PermissionEntries
        {
            get
            {
                return this.permissionEntries;
            }
            set
            {
                this.permissionEntries = value;
            }
        }

        public PermissionSet()
        {
        }
    }
    /// <summary>
    /// Entry in permission set
    /// </summary>
    [System.ObsoleteAttribute("Use SecurityPoliciesComponent instead")]
    [UniqueRestriction(new string[] { "PermissionEntryId" }, RestrictionScope.Collection, ErrorDescription = "There is already an explicit permission for the specified record on the requested action.")]
    [ConfigElementKey("Id")]
    public class PermissionEntry : IKeyedItem, CalnoRix.ZalriVio.Client.Auditing.IConfigurationAuditElement
    {
        private string id;
        private string recordId;
        private string name;
        private string title;
        private eSecurityPolicyEntryType entryType;
        private bool isSBA;
        private bool isSBAConsole;
        private string type;
        // Each entry starts with its own empty cell collection, keyed by role id.
        private KeyedConfigurationCollection<SecurityPolicyCell> securityPolicyCells = new KeyedConfigurationCollection<SecurityPolicyCell>();

        // Id is both the collection key and the only member of the PermissionEntryId uniqueness
        // restriction, so it is checked for uniqueness within the collection; it is excluded from
        // audit.
        [RestrictionMember("PermissionEntryId")]
        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        // Audited under FolderPath, with the stored id rendered by IFolderPathTranslator;
        // ObjectPath resolves the same translator.
        [ConfigAttribute(NotNull = true, AuditValTranslator = typeof(IFolderPathTranslator), AuditName = "FolderPath", AuditOnUpdate = true)]
        public string RecordId
        {
            get
            {
                return this.recordId;
            }
            set
            {
                this.recordId = value;
            }
        }

        // Audited as PermissionName through INameTranslator; NameTranslator's two-argument GetVal
        // receives this entry so it can fall back to Title or a script name.
        [ConfigAttribute(NotNull = true, AuditName = "PermissionName", AuditValTranslator = typeof(INameTranslator), AuditOnUpdate = true)]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        // Title has no config attribute; the five-argument constructor copies the name into it,
        // and NameTranslator returns it for Script Actions whenever it is not null.
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        [ConfigAttribute(NotNull = true, IsShouldAudit = false)]
        public eSecurityPolicyEntryType EntryType
        {
            get
            {
                return this.entryType;
            }
            set
            {
                this.entryType = value;
            }
        }

        [ConfigAttribute(IsShouldAudit = false)]
        public bool IsSBA
        {
            get
            {
                return this.isSBA;
            }
            set
            {
                this.isSBA = value;
            }
        }

        [ConfigAttribute(IsShouldAudit = false)]
        public bool IsSBAConsole
        {
            get
            {
                return this.isSBAConsole;
            }
            set
            {
                this.isSBAConsole = value;
            }
        }

        [ConfigElement(AuditOnUpdate = true, AuditName = "Security Policy Roles", IsCollection = true)]
        public KeyedConfigurationCollection<SecurityPolicyCell> SecurityPolicyCells
        {
            get
            {
                return this.securityPolicyCells;
            }
            set
            {
                this.securityPolicyCells = value;
            }
        }

        // Only Type is set here; Id, RecordId and the other members stay null or default until the
        // configuration layer fills them.
        public PermissionEntry()
        {
            this.Type = "Security Policy";
        }

        // RecordId gets Guid.Empty's string form and Title starts equal to name, so an entry built
        // here has non-null values for its NotNull members Id, Name and RecordId, provided id and
        // name are passed non-null.
        public PermissionEntry(string id, string name, eSecurityPolicyEntryType entryType, bool isSBA, bool isSBAConsole)
        {
            this.Id = id;
            this.Name = name;
            this.Title = name;
            this.EntryType = entryType;
            this.RecordId = Guid.Empty.ToString();
            this.IsSBA = isSBA;
            this.IsSBAConsole = isSBAConsole;
            this.Type = "Security Policy";
        }

        // ObjectGuid, Type, ObjectPath, sName and ObjectType feed the audit element interface;
        // ObjectGuid is simply the entry Id.
        public string ObjectGuid
        {
            get
            {
                return this.Id;
            }
        }

        public string Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        public string ObjectPath
        {
            // Resolves the folder translator from ServiceDirector on every read and returns an
            // empty string when the translation yields null.
            get { return ((IAuditValTRanlator)ServiceDirector.GetService<IFolderPathTranslator>()).GetVal(this.RecordId)?.ToString() ?? ""; }
        }

        public string sName
        {
            get { return this.Name; }
        }

        public string ObjectType
        {
            get { return "Settings"; }
        }
        // Returns Id, matching the ConfigElementKey("Id") on the class.
        public string GetKey()
        {
            return this.Id;
        }
    }

    /// <summary>
    /// RoleId is the uniqueness member, so within one entry's cell collection each role may have
    /// only one cell.
    /// </summary>
    [UniqueRestriction(new string[] { "PermissionCellByRole" }, RestrictionScope.Collection, ErrorDescription = "There was a conflict on the permission settings for the requested role. A different value was just set by another user.")]
    [ConfigElementKey("RoleId")]
    [System.ObsoleteAttribute("Use SecurityPoliciesComponent instead")]
    public class SecurityPolicyCell : IKeyedItem
    {
        private string roleId;
        private string entryId;
        private string recordId;
        private eSecurityPolicyState state;


        [RestrictionMember("PermissionCellByRole")]
        [ConfigAttribute(AuditName = "Role", NotNull = true, IsCollectionKey = true, AuditValTranslator = typeof(IRoleTranslator), AuditOnUpdate = true)]
        public string RoleId
        {
            get
            {
                return this.roleId;
            }
            set
            {
                this.roleId = value;
            }
        }

        // EntryId is not audited itself but becomes the cell's ObjectGuid.
        [ConfigAttribute(NotNull = true, AuditValTranslator = typeof(TranslateEntry), AuditName = "Permission", IsShouldAudit = false)]
        public string EntryId
        {
            get
            {
                return this.entryId;
            }
            set
            {
                this.entryId = value;
            }
        }

        [ConfigAttribute(AuditName = "FolderPath", NotNull = true, IsShouldAudit = false, AuditValTranslator = typeof(IFolderPathTranslator), AuditOnUpdate = true)]
        public string RecordId
        {
            get
            {
                return this.recordId;
            }
            set
            {
                this.recordId = value;
            }
        }

        // Audited under the name State with no translator; of the four cell properties, only
        // RoleId and State are audited.
        [ConfigAttribute(AuditName = "State")]
        public eSecurityPolicyState State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }


        public SecurityPolicyCell()
        {
        }

        // A cell reports its parent entry's id as ObjectGuid, not its own RoleId key.
        public string ObjectGuid
        {
            get
            {
                return this.EntryId;
            }
        }

        public string Type
        {
            get { return "Security Policy Role"; }
        }

        public string ObjectPath
        {
            // Unlike PermissionEntry.ObjectPath, a null translation passes through here as null
            // rather than an empty string.
            get { return ((IAuditValTRanlator)ServiceDirector.GetService<IFolderPathTranslator>()).GetVal(this.RecordId)?.ToString(); }
        }

        public string sName
        {
            get { return string.Empty; }
        }

        public string ObjectType
        {
            get { return "Settings"; }
        }

        // Returns RoleId, matching the ConfigElementKey("RoleId") on the class.
        public string GetKey()
        {
            return this.RoleId;
        }
    }

    #region Translators

    /// <summary>
    /// Implements IRoleTranslator, the translator named on SecurityPolicyCell.RoleId for audit
    /// output.
    /// </summary>
    public class TranslateRole : AuditValTranslatorWithConfig, IRoleTranslator
    {
        public TranslateRole(CalnoRix.ZalriVio.Client.Interfaces.IPublicConfiguration publicConfiguration) : base(publicConfiguration) { }

        public override object GetVal(object val)
        {
            // Custom roles from public configuration are checked first, so a configured role whose
            // key equals one of the fixed ids below shows its configured name.
            SecurityPolicyRolesCollectionConfig spr = this.PublicConfiguration.SecurityPolicyRoles;

            // if this is a custom role return its name
            if (spr.Roles.ContainsKey(val.ToString()))
                return spr.Roles[val.ToString()].Name;
                    
            // else we'd get the default roles name
            if (val.ToString() == "BC436F70-3E1F-466F-962F-0918569CEA53") return "Local Admins";
            if (val.ToString() == "5BB612F2-CBE2-4B83-8023-BCABD67D4CF2") return "Organization Members";
            if (val.ToString() == "044AD123-5256-4316-9FC8-A231C0734639") return "ZalriVio Monitors";
            if (val.ToString() == "7A221FA4-AF92-4370-880B-937B69C50430") return "Automation Admins";
            if (val.ToString() == "81FDC9A1-A818-43ED-B121-70CD06585739") return "Helpdesk";
            if (val.ToString() == "C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015") return "ZalriVio Admins";
            // Exactly six fixed ids are mapped, compared case-sensitively against val.ToString();
            // any other value, including a lowercase form of a listed id, is returned unchanged as
            // the original object.
            return val;
        }
    }

    public class TranslateEntry : AuditValTranslatorWithConfig
    {
        public TranslateEntry(CalnoRix.ZalriVio.Client.Interfaces.IPublicConfiguration publicConfiguration) : base(publicConfiguration) { }

        public override object GetVal(object val)
        {
            // Delegates to the SecurityPolicyFactory singleton; val must be non-null because
            // ToString is called on it.
            return SecurityPolicyFactory.Instance.GetEntryName(val.ToString());
        }
    }
    #endregion

    /// <summary>
    /// Carries the id of a permission entry; the constructor sets it, and EntryId stays writable
    /// afterwards.
    /// </summary>
    public class PermissionEntryChangedEventArgs : EventArgs
    {
        private string entryId;
        /// <summary>
        /// Gets or sets the Entry id.
        /// </summary>
        public string EntryId
        {
            get
            {
                return this.entryId;
            }
            set
            {
                this.entryId = value;
            }
        }

        public PermissionEntryChangedEventArgs(string entryId)
        {
            this.EntryId = entryId;
        }
    }

    #region Translators

    public class NameTranslator : AuditValTranslatorWithConfig, INameTranslator
    {
        private CalnoRix.ZalriVio.Store.ZalriVioStore store;

        /// <summary>
        /// Passes null as the public configuration to the base; names come from the store instead.
        /// </summary>
        public NameTranslator(CalnoRix.ZalriVio.Store.ZalriVioStore store) : base(null)
        {
            this.store = store;
        }

        /// <summary>
        /// The single-argument overload returns the value unchanged; only the two-argument overload
        /// does any lookup.
        /// </summary>
        public override object GetVal(object val)
        {
            return val;
        }

        public override object GetVal(object val, object instance)
        {
            string sbaName = string.Empty;
            // Only the value Script Actions triggers the lookup; all other names go to the base
            // two-argument overload.
            if (val.ToString() == "Script Actions")
            {
                PermissionEntry entry = instance as PermissionEntry;

                if (entry == null)
                    return string.Empty;

                // If title is not null it is a SBA folder
                if (entry.Title != null)
                    return entry.Title;

                // The entry's ObjectGuid, which is its Id, is the script key for both the store's
                // SBA collection and the shared scripts.
                string sbaGuid = entry.ObjectGuid;
                CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain.SBA sba;
                if (store.SBACollection.TryGetValue(sbaGuid, out sba))
                {
                    // Any missing link in this chain yields null, and control then falls through
                    // to the shared-script lookup.
                    sbaName = sba?.LatestCommunityVersion?.SBADescriptor?.Name;
                    if (!string.IsNullOrEmpty(sbaName))
                        return sbaName;
                }

                CalnoRix.ZalriVio.Client.ScriptBasedActions.ZalriVioStoreConfiguration conf =
                    store.Engine?.PublicConfiguration?.PublicConfig?.ZalriVioStoreConfiguration;

                if (conf == null)
                    return string.Empty;

                CalnoRix.ZalriVio.Client.ScriptBasedActions.SBAConfigurationItem sharedScript;
                if (conf.SharedScripts.TryGetValue(sbaGuid, out sharedScript))
                {
                    // A shared script's descriptor name is used only when its sName is null;
                    // otherwise the method ends with whatever sbaName already holds.
                    if (sharedScript.sName == null)
                    {
                        if (sharedScript.SBADescriptor != null)
                            sbaName = sharedScript.SBADescriptor.Name;

                        if (!string.IsNullOrEmpty(sbaName))
                            return sbaName;
                    }
                }

                // Example: if the SBA was found but had no descriptor, sbaName is null; if no
                // shared script then matches, ?? turns that null into an empty string.
                return sbaName ?? string.Empty;
            }
            else
                return base.GetVal(val, instance);
        }
    }

    #endregion

    /// <summary>
    /// Carries only an error code string, which is null until set.
    /// </summary>
    public class SecurityEvaluationStatus
    {
        private string errorCode;

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public string ErrorCode
        {
            get
            {
                return this.errorCode;
            }
            set
            {
                this.errorCode = value;
            }
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityEvaluationStatus"/> class.
        /// </summary>

        public SecurityEvaluationStatus()
        {
        }

        #endregion
    }


}
