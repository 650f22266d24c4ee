using HorizonCommon;
using HorizonCommon.HorizonObjects;
using ZalriVio.Horizon.API;

namespace CalnoRix.ZalriVio.Horizon
{
    /// <summary>
    /// Base of the converters from API records to the shared Horizon model: each converter builds
    /// its own kind and gives null for a record of another kind.
    /// </summary>
    public abstract class HorizonRecordConverterBase : IHorizonRecordConverter
    {
        public HorizonRecord ToHorizonRecord(Record record)
        {
            return record == null ? null : CreateHorizonRecord(record);
        }

        protected abstract HorizonRecord CreateHorizonRecord(Record record);
    }
}
