namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    using System;

    /// <summary>
    /// Dummy record used for indexing purposes to ensure folder building.
    /// </summary>
    /// <remarks>This class is used only internally by the paServer and will not be passed out to the Console.</remarks>
    public sealed class paAvdHostPoolRecord : paAvdContainer
    {
        public paAvdHostPoolRecord(DB.AzureResourceCreationParam creationParam) :
            base(creationParam)
        {
        }

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override CalnoRix.ZalriVio.eEntityType EntityType => CalnoRix.ZalriVio.eEntityType.AvdHostPool;

        public override string Identity
        {
            get
            {
                var name = Convert.ToString(Properties["Name"].Value);
                var resourceGroup = Convert.ToString(Properties["AzResourceGroup"].Value);
                // Example: Name "pool1" in AzResourceGroup "rg1" gives "pool1 in rg1". A null
                // value becomes empty text, giving " in rg1".
                return $"{name} in {resourceGroup}";
            }
        }

        /// <summary>
        /// This is null when the entry or its value is null. The Guid is returned as stored text,
        /// not parsed.
        /// </summary>
        public string ResourceGroupGuid => Properties["AvdResourceGroupGuid"]?.Value?.ToString();

        public string WorkspaceGuid => Properties["AvdWorkspaceGuid"]?.Value?.ToString();
    }
}
