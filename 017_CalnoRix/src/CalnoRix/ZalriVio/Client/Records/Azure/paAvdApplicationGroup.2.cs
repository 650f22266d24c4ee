namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    using System;

    using CalnoRix.ZalriVio.Client.Records.DB;

    /// <summary>
    /// Dummy record used for indexing purposes to ensure folder building.
    /// </summary>
    /// <remarks>This class is used only internally by the paServer and will not be passed out to the Console.</remarks>
    public sealed class paAvdApplicationGroup : paAvdContainer
    {
        public paAvdApplicationGroup(AzureResourceCreationParam creationParam) :
            base(creationParam)
        { }

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override CalnoRix.ZalriVio.eEntityType EntityType => CalnoRix.ZalriVio.eEntityType.AvdApplicationGroup;

        /// <summary>
        /// Gets the AVD workspace on which this Application Group is associated
        /// </summary>
        public paAvdWorkspace AvdWorkspace { get; private set; }

        /// <summary>
        /// Associates Application Group with its workspace.
        /// </summary>
        /// <param name="avdWorkspace">Parent workspace or <c>null</c> if is the root.</param>
        public void AssociateToWorkspace(paAvdWorkspace avdWorkspace)
        {
            // Each call overwrites any earlier association. A null workspace leaves the group
            // without one, as for a root.
            this.AvdWorkspace = avdWorkspace;
        }

        public override string Identity
        {
            get
            {
                var name = Convert.ToString(Properties["Name"].Value);
                var resourceGroup = Convert.ToString(Properties["AzResourceGroup"].Value);
                // Example: "ag1 in rg1". A null property value becomes empty text.
                return $"{name} in {resourceGroup}";
            }
        }

        public string ResourceGroupGuid => Properties["AvdResourceGroupGuid"]?.Value?.ToString();

        /// <summary>
        /// This stored Guid is read from properties on its own; it is never compared with
        /// AvdWorkspace.
        /// </summary>
        public string WorkspaceGuid => Properties["AvdWorkspaceGuid"]?.Value?.ToString();

        /// <summary>
        /// This is null when the entry or its value is null.
        /// </summary>
        public string HostPoolGuid => Properties["AvdHostPoolGuid"]?.Value?.ToString();
    }
}
