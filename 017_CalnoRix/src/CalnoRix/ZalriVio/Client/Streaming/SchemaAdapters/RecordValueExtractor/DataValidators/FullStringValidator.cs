using System;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators
{
    /// <summary>
    /// Validates that the provided value is a non-null, non-empty string
    /// </summary>
    public class FullStringValidator : IDataValidator
    {
        #region Constructors

        /// <summary>
        /// Only string instances can pass. Numbers and other objects are rejected even when they
        /// print as text.
        /// </summary>
        public FullStringValidator()
        {
        }
        #endregion

        #region Public members

        /// <summary>
        /// Gets the extractor type for full string validation operations
        /// </summary>
        public RecordValueExtractorType ExtractorType => RecordValueExtractorType.FullString;

        /// <summary>
        /// Validates that the provided value is not null, empty, or consists only of whitespace
        /// </summary>
        /// <param name="value">The value to be validated</param>
        /// <returns>True if the value is a non-null, non-empty string, false otherwise</returns>
        public bool IsValid(object value)
        {
            // Null fails the type pattern and reaches the false branch.
            if (value is string stringVal)
            {
                return !stringVal.IsNullOrEmpty();
            }
            return false;
        }
    #endregion
    }
}
