/*
 * Supplies a virtual property giving the time the owner of an association record was deleted,
 * either as that time or as the seconds elapsed since it. BuildGetter binds a getter to the record
 * carried by a record cache context. The getter reads the owner's DeletedTime on every call and
 * returns null when there is no record or no deletion time.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Common;
using System;

namespace CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties
{

    public class OwnerDeletedTimeGetterBuilder : IPropertyGetterBuilder
    {
        public enum GetterOptions
        {
            Timestamp,
            Elapsed
        }

        private GetterOptions getterOptions;

        public OwnerDeletedTimeGetterBuilder(GetterOptions getterOptions = GetterOptions.Timestamp)
        {
            this.getterOptions = getterOptions;
        }

        public IPropertyGetter BuildGetter(CacheCreationContext context)
        {
            // Any other kind of context gets the shared empty getter.
            if (!(context is RecordCacheCreationContext ownerDeletedContext))
            {
                return EmptyGetter.Empty;
            }

            // A record that is not an AssociationRecord becomes null here, and the getter then
            // always returns null.
            return new OwnerDeletedTimeGetter(ownerDeletedContext.Record as AssociationRecord, getterOptions);
        }

        private class OwnerDeletedTimeGetter : IPropertyGetter
        {
            private AssociationRecord ownerDeletedRecord;
            private GetterOptions getterOptions;

            public OwnerDeletedTimeGetter(AssociationRecord ownerDeletedRecord, GetterOptions getterOptions)
            {
                this.ownerDeletedRecord = ownerDeletedRecord;
                this.getterOptions = getterOptions;
            }

            public object GetPropertyValue()
            {
                object retVal = null;
                if (ownerDeletedRecord == null)
                {
                    return retVal;
                }

                DateTime deletedTime = ownerDeletedRecord.Owner.DeletedTime;
                // DateTime.MinValue marks an owner with no recorded deletion, which is reported as
                // null.
                if (deletedTime == DateTime.MinValue)
                {
                    return retVal;
                }

                switch (getterOptions)
                {
                    case GetterOptions.Timestamp:
                        retVal = deletedTime;
                        break;
                    case GetterOptions.Elapsed:
                        // Gives seconds as a double, worked out again on each call: a deletion 90
                        // seconds before UtcNow gives about 90.0.
                        retVal = DateTime.UtcNow.Subtract(deletedTime).TotalSeconds;
                        break;
                }

                return retVal;
            }
        }
    }
}
