/*
 * Represents a user session record whose identity is its Azure ID, and exposes the GUIDs of its
 * host pool, session host, workspace and resource group.
 */
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public sealed class paAvdUserSession : paAzureBaseRecord
    {
        public paAvdUserSession(AzureResourceCreationParam creationParam) : base(creationParam)
        {
        }

        public override string Identity => Properties["AzureID"].GetStringValue();

        public override eEntityType EntityType => eEntityType.AvdUserSession;

        /// <summary>
        /// Each GUID getter returns null rather than throwing when its property or value is
        /// missing.
        /// </summary>
        public string AvdHostPoolGuid => Properties["AvdHostPoolGuid"]?.Value?.ToString();
        public string AvdSessionHostGuid => Properties["AvdSessionHostGuid"]?.Value?.ToString();
        public string AvdWorkspaceGuid => Properties["AvdWorkspaceGuid"]?.Value?.ToString();
        public string ResourceGroupGuid => Properties["AvdResourceGroupGuid"]?.Value?.ToString();
    }
}
