namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    using System;

    using CalnoRix.ZalriVio.Client.Records.DB;

    /// <summary>
    /// Dummy record used for indexing purposes to ensure folder building.
    /// </summary>
    /// <remarks>This class is used only internally by the paServer and will not be passed out to the Console.</remarks>
    public sealed class paAvdWorkspace : paAvdContainer
    {
        public paAvdWorkspace(AzureResourceCreationParam creationParam) :
            base(creationParam)
        {
        }

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override CalnoRix.ZalriVio.eEntityType EntityType => CalnoRix.ZalriVio.eEntityType.AvdWorkspace;

        public override string Identity
        {
            get
            {
                var name = Convert.ToString(Properties["Name"].Value);
                var resourceGroup = Convert.ToString(Properties["AzResourceGroup"].Value);
                // Example: "ws1 in rg1". A null property value becomes empty text.
                return $"{name} in {resourceGroup}";
            }
        }

        /// <summary>
        /// This is null when the entry or its value is null.
        /// </summary>
        public string ResourceGroupGuid => Properties["AvdResourceGroupGuid"]?.Value?.ToString();
    }
}
