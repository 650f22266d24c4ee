/*
 * Credential element tied to a resource id, built either empty or from a key-chain item whose data
 * and site details it copies.
 */
using CalnoRix.Configuration;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;

namespace CalnoRix.ZalriVio.Client
{
    public class CredentialConfigElement : SharedCredentialConfigElement
    {
        public CredentialConfigElement() { }

        public CredentialConfigElement(string resourceId)
        {
            ResourceId = resourceId;
        }
        public CredentialConfigElement(KeyChainItem item, string resourceId)
        {
            ResourceId = resourceId;
            // Each element made from an item gets a new object GUID.
            _ObjectGuid = Guid.NewGuid().ToString();
            UpdateData(item);
            // A null item gives a null SiteId and false for the deleted-site flag.
            SiteId = item?.SiteId;
            IsAssociatedWithDeletedSite = item?.IsAssociatedWithDeletedSite ?? false;
        }

        [ConfigAttribute(IsShouldAudit = false)]
        public string ResourceId { get; set; }

        public override string Type
        {
            get { return "Monitor Credentials"; }
        }
    }
}
