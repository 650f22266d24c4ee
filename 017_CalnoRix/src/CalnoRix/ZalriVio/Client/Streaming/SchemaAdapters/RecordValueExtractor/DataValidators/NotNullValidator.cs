using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators
{
    /// <summary>
    /// Validates that the provided value is not null
    /// </summary>
    public class NotNullValidator : IDataValidator
    {
        #region Constructors

        /// <summary>
        /// This is the most permissive validator: any non-null object passes, whatever its type or
        /// content.
        /// </summary>
        public NotNullValidator()
        {
        }
        #endregion

        #region Public members

        /// <summary>
        /// Gets the extractor type for null validation operations
        /// </summary>
        public RecordValueExtractorType ExtractorType => RecordValueExtractorType.NotNull;

        /// <summary>
        /// Validates that the provided value is not null
        /// </summary>
        /// <param name="value">The value to be validated for null</param>
        /// <returns>True if the value is not null, false otherwise</returns>
        public bool IsValid(object value)
        {
            // Empty strings and zero values pass; only null is rejected.
            return value != null;
        }

        #endregion
    }
}
