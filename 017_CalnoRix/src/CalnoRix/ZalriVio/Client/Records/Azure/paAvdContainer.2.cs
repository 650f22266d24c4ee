namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    using System;

    /// <summary>
    /// Dummy record used for indexing purposes to ensure folder building.
    /// </summary>
    /// <remarks>
    /// This class is used only internally by the paServer and will not be passed out to the Console.
    /// </remarks>
    /// <seealso cref="paAzureBaseRecord" />
    public abstract class paAvdContainer : paAzureBaseRecord
    {
        /// <summary>
        /// Connection must be non-null here, because its Guid is read straight away.
        /// </summary>
        protected paAvdContainer(DB.AzureResourceCreationParam creationParam) :
            base(creationParam)
        {
            // The subscription Guid is captured once at construction and cannot change afterwards.
            this.SubscriptionGuid = creationParam.Connection.recordGuid;
        }

        /// <summary>
        /// Gets the subscription Guid which contains this resource group.
        /// </summary>
        public Guid SubscriptionGuid { get; }

        /// <inheritdoc />
        public override string Identity => ObjectGuid;

        /// <inheritdoc />
        public override string NameColumn => this.GetPropertyData<string>("Name");
    }
}
