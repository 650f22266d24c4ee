/*
 * Adds a validator to performance data extraction: a property must be non-null and also pass the
 * validator. The reported extractor type is taken from the validator at construction.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
    public class PerfDataValidatdRecordValueExtractor : PerfDataRecordValueExtractor
    {
        private readonly IDataValidator _dataValidator;
        private readonly RecordValueExtractorType _extractorType;

        public PerfDataValidatdRecordValueExtractor(IDataValidator dataValidator)
        {
            _dataValidator = dataValidator;
            _extractorType = dataValidator.ExtractorType;
        }

        public override RecordValueExtractorType ExtractorType => _extractorType;

        /// <summary>
        /// The base null check runs first, so the validator never sees a null value.
        /// </summary>
        protected override bool NotValidPropValue(RecordProperty recordProperty)
        {
            return base.NotValidPropValue(recordProperty)
                   || _dataValidator.IsValid(recordProperty.Value) == false;
        }
    }
}
