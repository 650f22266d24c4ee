/*
 * Chooses the ID format per record: records whose IsPrivateCloud flag is false get the online
 * form, all others the on-premise form, each produced by a subclass.
 */
using CalnoRix.ZalriVio.Stats;

namespace CalnoRix.ZalriVio.Client.Records
{
    public abstract partial class LazyRecordIdentifierWithOnPrem<T> : LazyRecordIdentifier<T>
        where T : paRecord
    {
        public LazyRecordIdentifierWithOnPrem(paRecord r) : 
            base(r)
        {
        }

        override protected string GenerateId(T r)
        {
            if (!r.IsPrivateCloud)
            {
                return GenerateIdOnline(r);
            }

            return GenerateIdOnPrem(r);
        }
    }
}
