using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors
{
    /// <summary>
    /// Extractor that returns the last value (without padding) from a PerfData.
    /// </summary>
    public class PerfDataLastValueValueExtractor : IValueExtractor
    {
        #region Public members

        /// <summary>
        /// Extracts the last value from the provided PerfData
        /// </summary>
        /// <param name="propertyValue">The PerfData instance to extract from</param>
        /// <returns>The last value float or null</returns>
        public object ExtractValue(object propertyValue) => ((PerfData)propertyValue).LastValue;
        

        /// <summary>
        /// Gets the PerfDataLastValue extractor type identifier
        /// </summary>
        public ValueExtractorType ExtractorType => ValueExtractorType.PerfDataLastValue;
        #endregion
    }
}
