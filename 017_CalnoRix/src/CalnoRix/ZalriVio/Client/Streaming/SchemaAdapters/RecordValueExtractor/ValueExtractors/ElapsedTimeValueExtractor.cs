namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors
{
    /// <summary>
    /// Extracts the Elapsed property from an ElapsedTime struct.
    /// </summary>
    public class ElapsedTimeValueExtractor : IValueExtractor
    {
        #region Public mebers

        /// <summary>
        /// Extracts the elapsed time from the provided ElapsedTime struct
        /// </summary>
        /// <param name="propertyValue">The ElapsedTime struct to extract from</param>
        /// <returns>The elapsed time value</returns>
        public object ExtractValue(object propertyValue) => ((ElapsedTime)propertyValue).Elapsed;

        /// <summary>
        /// Gets the elapsed time extractor type identifier
        /// </summary>
        public ValueExtractorType ExtractorType => ValueExtractorType.ElapsedTimeElapsed;

        #endregion
    }
}
