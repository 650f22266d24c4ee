/*
 * Defines the configuration shapes for security policy roles. A role is keyed by RoleId and holds
 * members keyed by SID, and a policy-wide container holds the roles, the deleted built-in roles,
 * an owner and a roles manager. The role and the container describe themselves for auditing
 * through fixed type strings, and the container also uses a constant id. Both member-valued
 * setters on the container ignore a new value with the same SID as the current one. A small
 * event-args type carries an entry id, a record id and a flag.
 */
using System;
using System.ComponentModel;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy {
    [ConfigElementKey("RoleId")]
    public class SecurityPolicyRoleConfig : IKeyedItem, IConfigurationAuditElement {
        /// <summary>
        /// Starts each role with empty member collections and not deleted, so a fresh instance
        /// never yields null for RoleMembers or DeletedDefaultRoleMembers.
        /// </summary>
        public SecurityPolicyRoleConfig() {
            RoleMembers = new KeyedConfigurationCollection<SecurityPolicyRoleMember>();
            DeletedDefaultRoleMembers = new KeyedConfigurationCollection<SecurityPolicyRoleMember>();
            Deleted = false;
        }

        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string RoleId { get; set; }

        [ConfigAttribute(NotNull = true, IsShouldAudit = true, Category = "SecurityPolicyRoleName")]
        public string Name { get; set; }

        [ConfigAttribute()]
        public string Description { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public bool Deleted { get; set; }

        [ConfigElement(IsCollection = true, IsShouldAudit = true)]
        public KeyedConfigurationCollection<SecurityPolicyRoleMember> RoleMembers { get; set; }

        #region Implementation of IConfigurationAuditElement
        /// <summary>
        /// For auditing, a role is identified by its RoleId and named by its Name.
        /// </summary>
        public string ObjectGuid => RoleId;
        public string Type => "SecurityPolicyRole";
        public string ObjectType => "Settings";
        public string ObjectPath => string.Empty;
        public string sName => Name;
        #endregion

        [ConfigElement(IsCollection = true, IsShouldAudit = false)]
        public KeyedConfigurationCollection<SecurityPolicyRoleMember> DeletedDefaultRoleMembers { get; set; }

        /// <summary>
        /// Agrees with the ConfigElementKey and IsCollectionKey declarations, so collections treat
        /// two roles with the same RoleId as one entry.
        /// </summary>
        public string GetKey() {
            return RoleId;
        }
    }

    [ConfigElementKey("SID")]
    public class SecurityPolicyRoleMember : IKeyedItem {
        /// <summary>
        /// Each new member gets a fresh random ObjectGuid; GetKey ignores it and uses SID.
        /// </summary>
        public SecurityPolicyRoleMember() {
            ObjectGuid = Guid.NewGuid().ToString();
        }

        [ConfigAttribute(NotNull = true, AuditName = "MemberName")]
        public string DisplayName { get; set; }

        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string SID { get; set; }

        [ConfigAttribute(AuditName = "Provider")]
        public string Provider { get; set; }

        [ConfigAttribute(AuditName = "DomainName")]
        public string DomainName { get; set; }

        public string ObjectGuid { get; set; }

        public string GetKey() {
            return SID;
        }
    }

    public class SecurityPolicyRolesCollectionConfig : IConfigurationAuditElement {
        /// <summary>
        /// Returned as ObjectGuid, so every instance of this container reports the same audit id.
        /// </summary>
        private const string ELEMENT_GUID_PROPERTY_OWNER = "F4C72371-43F1-4070-A76C-B5012CA72F63";

        public SecurityPolicyRolesCollectionConfig() {
            Roles = new KeyedConfigurationCollection<SecurityPolicyRoleConfig>();
            DeletedBuiltInRoles = new KeyedConfigurationCollection<SecurityPolicyRoleConfig>();
        }

        /// <summary>
        /// Builds a new empty instance on each access, so callers never share one default object.
        /// </summary>
        public static SecurityPolicyRolesCollectionConfig Default => new SecurityPolicyRolesCollectionConfig();

        [ConfigElement(IsCollection = true, IsShouldAudit = false)]
        public KeyedConfigurationCollection<SecurityPolicyRoleConfig> Roles { get; set; }

        [ConfigElement(IsCollection = true, IsShouldAudit = false)]
        public KeyedConfigurationCollection<SecurityPolicyRoleConfig> DeletedBuiltInRoles { get; set; }

        private SecurityPolicyRoleMember owner;
        [ConfigElement(AuditName = "Organization Owner", Category = "SecurityPolicyConfigurationOwner")]
        public SecurityPolicyRoleMember Owner {
            get { return owner; }
            // When both the old and new values are non-null and their SIDs match ignoring case,
            // the old object is kept. A member that differs only in DisplayName, Provider or
            // DomainName therefore does not replace it. Assigning null always clears the field.
            set {
                if ((owner != null) && (value != null)) {
                    if (string.Equals(owner.SID, value.SID, StringComparison.OrdinalIgnoreCase))
                        return;
                }
                owner = value;
            }
        }

        [ConfigAttribute(IsShouldAudit = false, Category = "IsCustomSecuritySettings")]
        public bool IsCustomSecuritySettings { get; set; }

        private SecurityPolicyRoleMember rolesManager;
        [ConfigElement(AuditName = "Roles Manager", Category = "SecurityPolicyRolesManager")]
        public SecurityPolicyRoleMember RolesManager {
            get { return rolesManager; }
            // Same rule as Owner: a SID that is equal ignoring case keeps the existing member
            // object.
            set {
                if ((rolesManager != null) && (value != null)) {
                    if (string.Equals(rolesManager.SID, value.SID, StringComparison.OrdinalIgnoreCase))
                        return;
                }
                rolesManager = value;
            }
        }

        [ConfigAttribute(IsShouldAudit = false, Category = "SecurityPolicyScreenshotAdjustment")]
        public int ScreenshotRestriction { get; set; }

        #region Implementation of IConfigurationAuditElement
        public string ObjectGuid => ELEMENT_GUID_PROPERTY_OWNER;
        public string Type => "Security Policy";
        public string ObjectPath => string.Empty;
        public string sName => string.Empty;
        public string ObjectType => "Settings";
        #endregion
    }

    public class SecurityPolicyChangedEventArgs : EventArgs {
        /// <summary>
        /// RecordId is not set here and stays null until assigned.
        /// </summary>
        public SecurityPolicyChangedEventArgs(string securityEntryId, bool val) {
            SecurityEntryId = securityEntryId;
            Val = val;
        }
        public string SecurityEntryId { get; set; }
        public string RecordId { get; set; }
        public bool Val { get; set; }
    }
}
