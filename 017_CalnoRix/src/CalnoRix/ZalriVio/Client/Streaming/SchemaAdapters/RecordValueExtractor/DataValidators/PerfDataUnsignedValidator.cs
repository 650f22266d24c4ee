using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators
{
    /// <summary>
    /// Validates the value of a PerfData is Unsigned
    /// </summary>
    public class PerfDataUnsignedValidator : UnsignedValidator
    {
        #region Constructors

        /// <summary>
        /// Applies the UnsignedValidator rules to the current value inside a PerfData rather than
        /// to the PerfData itself.
        /// </summary>
        public PerfDataUnsignedValidator()
        {
        }
        #endregion

        #region Public members

        public override RecordValueExtractorType ExtractorType => RecordValueExtractorType.PerfDataUnsignedNumber;

        /// <summary>
        /// Check if the value is an unsigned number (and not null)
        /// </summary>
        /// <param name="value">the PerfData value to check</param>
        /// <returns>True if unsigned, false if it's null or negative</returns>
        public override bool IsValid(object value)
        {
            // The value must be a PerfData; the cast throws for other types. Only fCurrentValue is
            // checked, and real-data status is not.
            var perfData = (PerfData)value;
            // The base check needs fCurrentValue to box as one of the numeric types it lists.
            return base.IsValid(perfData.fCurrentValue);
        }
    #endregion
    }
}
