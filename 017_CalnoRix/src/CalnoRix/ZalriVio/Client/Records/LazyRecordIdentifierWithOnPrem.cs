/*
 * Lets a record type have two ID formats. GenerateId picks one of two abstract methods from the
 * record's IsPrivateCloud flag, so each subclass must implement both.
 */
using paClient.Core;

namespace CalnoRix.ZalriVio.Client.Records
{
    public abstract class LazyRecordIdentifierWithOnPrem<T> : LazyRecordIdentifier<T> where T : paRecord
    {
        public LazyRecordIdentifierWithOnPrem(paRecord r) : base(r)
        {
        }

        protected abstract string GenerateIdOnline(T record);
        protected abstract string GenerateIdOnPrem(T record);

        protected override string GenerateId(T record)
        {
            // Records not flagged private cloud get the online format, and flagged ones get the
            // on-prem format.
            if (!record.IsPrivateCloud)
            {
                return GenerateIdOnline(record);
            }
            else
            {
                return GenerateIdOnPrem(record);
            }
        }
    }
}
