/*
 * Provides translators that turn raw audit values into readable names. TranslateRole looks a role
 * id up in the configured security policy roles and falls back to a fixed set of built-in names.
 * TranslateEntry asks the security policy factory for an entry's name. NameTranslator resolves
 * script action permission entries from the entry title, the store's script collection or the
 * store configuration's shared scripts. Values that cannot be resolved are passed through or
 * become an empty string.
 */
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.UI.Auditing;
using ZalriVio.Common.Enums.SecurityPolicy;
using UserManagement;
using static CalnoRix.ZalriVio.Client.ScriptBasedActions.OneOnOneScriptInvokeModifier;
using CalnoRix.ZalriVio.Client.SecurityPolicy.UI.Views.Converters;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Configuration;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Client.PATechMarket;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public class TranslateRole : AuditValTranslatorWithConfig
    {
        public TranslateRole(IPublicConfiguration publicConfiguration) : base(publicConfiguration)
        {
        }

        public override object GetVal(object val)
        {
            var roleCollection = this.PublicConfiguration.SecurityPolicyRoles;
            // Configured roles are checked first, so a configured role whose key equals one of the
            // fixed ids below shows its configured name.
            if (roleCollection.Roles.ContainsKey(val.ToString()))
            {
                return roleCollection.Roles[val.ToString()].Name;
            }
            else if (val.ToString() == "BC436F70-3E1F-466F-962F-0918569CEA53")
            {
                return "Local Admins";
            }
            else if (val.ToString() == "5BB612F2-CBE2-4B83-8023-BCABD67D4CF2")
            {
                return "Organization Members";
            }
            else if (val.ToString() == "044AD123-5256-4316-9FC8-A231C0734639")
            {
                return "ZalriVio Monitors";
            }
            else if (val.ToString() == "7A221FA4-AF92-4370-880B-937B69C50430")
            {
                return "Automation Admins";
            }
            else if (val.ToString() == "81FDC9A1-A818-43ED-B121-70CD06585739")
            {
                return "Helpdesk";
            }
            else if (val.ToString() == "C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015")
            {
                return "ZalriVio Admins";
            }

            // An unmatched id is returned as the original object, not as its string form.
            return val;
        }
    }

    public class TranslateEntry : AuditValTranslatorWithConfig
    {
        public TranslateEntry(IPublicConfiguration publicConfiguration) : base(publicConfiguration)
        {

        }

        public override object GetVal(object val)
        {
            // Resolution rests entirely on the factory's shared instance.
            return SecurityPolicyFactory.Instance.GetEntryName(val.ToString());
        }
    }

    public class NameTranslator : AuditValTranslatorWithConfig
    {
        private ZalriVioStore store;

        public NameTranslator(ZalriVioStore store) : base(null)
        {
            this.store = store;
        }

        /// <summary>
        /// The one-argument form passes values through, so names are resolved only by the
        /// two-argument overload.
        /// </summary>
        public override object GetVal(object val)
        {
            return val;
        }

        public override object GetVal(object val, object instance)
        {
            string name = string.Empty;
            // Only the value "Script Actions" starts the lookup, and the instance must be a
            // PermissionEntry or the result is empty.
            if (val.ToString() == "Script Actions")
            {
                PermissionEntry entry = instance as PermissionEntry;
                if (entry == null)
                    return string.Empty;

                // A title on the entry wins over any name looked up below.
                if (entry.Title != null)
                    return entry.Title;

                var guid = entry.ObjectGuid;
                if (store.SBACollection.TryGetValue(guid, out ScriptBasedActions.Domain.SBA sba))
                {
                    // Through null-conditional access, an action with no community version or
                    // descriptor yields a null name, and the search moves on to the shared
                    // scripts.
                    name = sba?.LatestCommunityVersion?.SBADescriptor?.Name;
                    if (!string.IsNullOrEmpty(name))
                        return name;
                }

                var zalriVioStoreConfiguration = store.Engine?.PublicConfiguration?.PublicConfig?.ZalriVioStoreConfiguration;
                if (zalriVioStoreConfiguration == null)
                    return string.Empty;

                // Shared scripts are used only when their sName is null. Otherwise the name found
                // so far is kept: if the store held the action without a name, name is null and
                // the empty string is returned.
                if (zalriVioStoreConfiguration.SharedScripts.TryGetValue(guid, out SBAConfigurationItem item) && item.sName == null)
                {
                    if (item.SBADescriptor != null)
                        name = item.SBADescriptor.Name;

                    if (!string.IsNullOrEmpty(name))
                        return name;
                }
                
                return name ?? string.Empty;
            }
            // Any other value goes to the base translator together with the instance.
            return base.GetVal(val, instance);
        }
    }
}
