/*
 * Turns a shared credential id recorded in the audit log into that credential's friendly name,
 * searching the credentials held by the component passed to the constructor.
 */
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using System.Linq;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// This class converts CredentialsId to Credentials Value in Audit log
    /// </summary>
    public partial class CredentialsIdToValue : CalnoRix.ZalriVio.Client.Auditing.AuditValTranslatorWithConfig
    {
        public CredentialsIdToValue(IPublicConfiguration publicConfiguration, ISharedCredentialsComponent sharedCredentialsComponent) : base(publicConfiguration)
        {
            Z = sharedCredentialsComponent;
        }

        public override object GetVal(object val)
        {
            var sCredID = val != null ? val.ToString() : null;

            if (string.IsNullOrEmpty(sCredID))
                return string.Empty;
            // Searches linearly by GetKey, and an id with no match, or a match whose FriendlyName
            // is null, yields an empty string.
            return Z.Objects.FirstOrDefault(credential => credential.GetKey() == sCredID)?.FriendlyName ?? string.Empty;
        }
    }
}
