/*
 * Turns a generic API Record into a HorizonUagNic by copying its Id, Name, NicData, UagId and
 * UagName.
 */
using HorizonCommon;
using HorizonCommon.HorizonObjects;
using ZalriVio.Horizon.API.Uag;
using ZalriVio.Horizon.API;

namespace HorizonCommon.RestConverters
{
    public class HorizonUagNicRecordConverter : CalnoRix.ZalriVio.Horizon.HorizonRecordConverterBase
    {
        /* ============================================================ */
        #region CTOR
        /* ============================================================ */
        public HorizonUagNicRecordConverter() {}
        #endregion CTOR
        /* ============================================================ */
        #region Overrided methods
        /* ============================================================ */
        protected override HorizonRecord CreateHorizonRecord(Record record)
        {
            var _record = record as UagNicRecord;

            // Any record that is not a UagNicRecord, including null, yields null instead of
            // throwing, so callers must handle a missing result.
            if (_record == null) return null;

            // Only these five values are carried over; any other HorizonUagNic members keep their
            // defaults.
            return new HorizonUagNic()
            {
                Id = _record.Id,
                Name = _record.Name,
                NicData = _record.NicData,
                UagId = _record.UagId,
                UagName = _record.UagName,
            };
        }
        #endregion Overrided methods
    }
}
