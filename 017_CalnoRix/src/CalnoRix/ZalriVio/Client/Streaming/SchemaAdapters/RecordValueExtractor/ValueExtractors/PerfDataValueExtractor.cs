using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors
{
    /// <summary>
    /// Extractor that returns the current value from PerfData and returns null if the data is not real.
    /// </summary>
    public class PerfDataValueExtractor : IValueExtractor
    {
        #region Public methods

        /// <summary>
        /// Extracts the current value from the provided PerfData
        /// </summary>
        /// <param name="propertyValue">The PerfData instance to extract from</param>
        /// <returns>The current value or null if data is estimated</returns>
        public object ExtractValue(object propertyValue)
        {
            // The value must be a PerfData; the cast throws for any other type.
            var perfData = (PerfData)propertyValue;
            // Data that is not real yields null rather than a number. Inside a
            // SequentialValueExtractor, that stops the remaining steps.
            return (perfData.IsRealData())
                ? perfData.fCurrentValue
                : null;
        }

        /// <summary>
        /// Gets the PerfData value extractor type identifier
        /// </summary>
        public ValueExtractorType ExtractorType => ValueExtractorType.PerfData;

        #endregion
    }
}
