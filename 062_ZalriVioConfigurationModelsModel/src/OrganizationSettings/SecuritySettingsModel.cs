/*
 * Holds an owner, a roles manager, a screenshot restriction value and a custom-settings flag, with
 * copy-on-change updates and field-by-field equality. Each With method copies all four fields into
 * a new instance and changes one, so existing instances keep their values.
 */
using ZalriVio.ConfigurationModels.Models.SharedModels;
using System;

namespace ZalriVio.ConfigurationModels.Models.OrganizationSettings
{
    public class SecuritySettingsModel : IEquatable<SecuritySettingsModel>
    {
        public SecuritySettingsModel(RoleMember owner, RoleMember rolesManager, int screenShotRestriction, bool isCustomSecuritySettings)
        {
            this.Owner = owner;
            this.RolesManager = rolesManager;
            this.ScreenShotRestriction = screenShotRestriction;
            this.IsCustomSecuritySettings = isCustomSecuritySettings;
        }

        private RoleMember _owner;

        public RoleMember Owner
        {
            get => _owner;
            private set => _owner = value;
        }

        private RoleMember _rolesManager;

        public RoleMember RolesManager
        {
            get => _rolesManager;
            private set => _rolesManager = value;
        }

        private int _screenShotRestriction;

        public int ScreenShotRestriction
        {
            get => _screenShotRestriction;
            private set => _screenShotRestriction = value;
        }

        private bool _isCustomSecuritySettings;

        public bool IsCustomSecuritySettings
        {
            get => _isCustomSecuritySettings;
            private set => _isCustomSecuritySettings = value;
        }

        public SecuritySettingsModel WithNewScreenShotRestriction(int newScreenShotRestriction)
            => With(c => c.ScreenShotRestriction = newScreenShotRestriction);

        public SecuritySettingsModel WithNewOwner(RoleMember newOwner)
            => With(c => c.Owner = newOwner);

        public SecuritySettingsModel WithNewRolesManager(RoleMember newRolesManager)
            => With(c => c.RolesManager = newRolesManager);

        public SecuritySettingsModel WithNewCustomSecuritySettings(bool isCustomSecuritySettings)
            => With(c => c.IsCustomSecuritySettings = isCustomSecuritySettings);

        private SecuritySettingsModel With(Action<SecuritySettingsModel> mutate)
        {
            // Copies all four fields before mutate runs, so the result differs from this instance
            // only in the field the lambda sets.
            var updated = new SecuritySettingsModel(this.Owner, this.RolesManager, this.ScreenShotRestriction, this.IsCustomSecuritySettings);
            mutate(updated);
            return updated;
        }

        /// <summary>
        /// The as cast turns null, or an object of another type, into null, which the typed
        /// overload then reports as not equal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as SecuritySettingsModel);

        public bool Equals(SecuritySettingsModel other)
        {
            // The class has no == overload, so this is a plain reference check for null.
            if (other == null)
                return false;

            if (object.ReferenceEquals(this, other))
                return true;

            // Inside this class these Equals calls bind to the private static overload below,
            // which handles null role members.
            return Equals(this.Owner, other.Owner) &&
                Equals(this.RolesManager, other.RolesManager) &&
                this.ScreenShotRestriction == other.ScreenShotRestriction &&
                this.IsCustomSecuritySettings == other.IsCustomSecuritySettings;
        }

        /// <summary>
        /// Two nulls count as equal and a null against a non-null as unequal. Otherwise the result
        /// comes from RoleMember's own Equals.
        /// </summary>
        static private bool Equals(RoleMember a, RoleMember b) => a == null ? b == null : a.Equals(b);
    }
}
