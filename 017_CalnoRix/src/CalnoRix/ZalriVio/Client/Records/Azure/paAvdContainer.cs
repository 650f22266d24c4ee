/*
 * Base class for Avd container records built from an AzureResourceCreationParam. At construction
 * it caches the connection's recordGuid as SubscriptionGuid; it uses ObjectGuid as Identity and
 * takes its display name from the Name property.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using System;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public abstract class paAvdContainer : paAzureBaseRecord
    {
        private readonly Guid _subscriptionGuid;

        protected paAvdContainer(AzureResourceCreationParam creationParam) : base(creationParam)
        {
            _subscriptionGuid = creationParam.Connection.recordGuid;
        }

        public Guid SubscriptionGuid => _subscriptionGuid;

        public override string Identity
        {
            get { return ObjectGuid; }
        }

        public override string NameColumn
        {
            get { return GetPropertyData<string>("Name"); }
        }
    }
}
