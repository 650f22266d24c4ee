namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors
{
    /// <summary>
    /// Extracts the StartTime property from an ElapsedTime struct.
    /// </summary>
    public class ElapsedTimeStartTimeValueExtractor : IValueExtractor
    {
        #region Public members

        /// <summary>
        /// Extracts the StartTime from the provided ElapsedTime struct
        /// </summary>
        /// <param name="propertyValue">The ElapsedTime struct to extract from</param>
        /// <returns>The StartTime value</returns>
        public object ExtractValue(object propertyValue) => ((ElapsedTime)propertyValue).StartTime;

        /// <summary>
        /// Gets the elapsed time start time extractor type identifier
        /// </summary>
        public ValueExtractorType ExtractorType => ValueExtractorType.ElapsedTimeStartTime;
        #endregion
    }
}
