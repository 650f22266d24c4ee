/*
 * Turns a stored credentials key into that credential's friendly name for audit text by searching
 * the shared credentials component's objects. A null, empty or unmatched key yields an empty
 * string rather than null.
 */
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Auditing;
using System.Linq;

namespace CalnoRix.ZalriVio.Client
{
    public class CredentialsIdToValue : AuditValTranslatorWithConfig, ICredentialsTranslator
    {
        private readonly ZalriVio.CoreComponents.ISharedCredentialsComponent _sharedCredentialsComponent;

        public CredentialsIdToValue(Interfaces.IPublicConfiguration publicConfiguration, ZalriVio.CoreComponents.ISharedCredentialsComponent sharedCredentialsComponent) : base(publicConfiguration)
        {
            _sharedCredentialsComponent = sharedCredentialsComponent;
        }

        public override object GetVal(object val)
        {
            var credsId = val?.ToString();
            if (string.IsNullOrEmpty(credsId))
            {
                return string.Empty;
            }

            // The search is linear and compares each object's key with the key's text form. The
            // first match wins, so duplicate keys resolve to the earliest entry.
            return _sharedCredentialsComponent.Objects.FirstOrDefault(c => c.GetKey() == credsId)?.FriendlyName ?? string.Empty;
        }
    }
}
