namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    using System;

    using CalnoRix.ZalriVio.Client.Records.DB;

    /// <summary>
    /// Dummy record used for indexing purposes to ensure folder building.
    /// </summary>
    /// <remarks>This class is used only internally by the paServer and will not be passed out to the Console.</remarks>
    public sealed class paAvdUserSession : paAzureBaseRecord
    {
        /// <summary>
        /// User sessions derive straight from paAzureBaseRecord, so they carry no SubscriptionGuid.
        /// </summary>
        public paAvdUserSession(AzureResourceCreationParam creationParam) :
            base(creationParam)
        { }

        /// <inheritdoc />
        public override string Identity => this.Properties["AzureID"].GetStringValue();

        /// <summary>Gets the entity type.</summary>
        /// <value>The entity type.</value>
        public override eEntityType EntityType => eEntityType.AvdUserSession;

        /// <summary>
        /// Each of these returns null when its entry or value is null. The values are Guid strings
        /// as stored, not parsed.
        /// </summary>
        public string AvdHostPoolGuid => Properties["AvdHostPoolGuid"]?.Value?.ToString();
        public string AvdSessionHostGuid => Properties["AvdSessionHostGuid"]?.Value?.ToString();
        public string AvdWorkspaceGuid => Properties["AvdWorkspaceGuid"]?.Value?.ToString();
        public string ResourceGroupGuid => Properties["AvdResourceGroupGuid"]?.Value?.ToString();
    }
}
