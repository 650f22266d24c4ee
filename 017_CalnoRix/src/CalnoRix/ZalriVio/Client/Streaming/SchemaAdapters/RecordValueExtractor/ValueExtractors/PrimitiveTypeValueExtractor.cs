namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors
{
    /// <summary>
    /// This is the identity extractor and the default for RecordValueExtractorBase.ValueExtractor.
    /// It passes the value through unchanged, including null.
    /// </summary>
    public class PrimitiveTypeValueExtractor : IValueExtractor
    {
        #region Public members

        /// <summary>
        /// Returns the primitive value as-is
        /// </summary>
        /// <param name="propertyValue">The primitive value</param>
        /// <returns>The unchanged value</returns>
        public object ExtractValue(object propertyValue) => propertyValue;

        /// <summary>
        /// Gets the primitive type extractor identifier
        /// </summary>
        public ValueExtractorType ExtractorType => _extractorType;
        #endregion
        #region Fields

        private readonly ValueExtractorType _extractorType;
        #endregion
    }
}
