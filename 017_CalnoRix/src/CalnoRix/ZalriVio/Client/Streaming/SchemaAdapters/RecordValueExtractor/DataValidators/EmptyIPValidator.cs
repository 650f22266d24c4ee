using System;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators
{
    /// <summary>
    /// Validates IP address strings to ensure they are not empty or represent empty/invalid IP addresses
    /// </summary>
    public class EmptyIPValidator : IDataValidator
    {
        #region Constructors

        /// <summary>
        /// Accepts only strings that are not empty and are not the all-zero unspecified address.
        /// </summary>
        public EmptyIPValidator()
        {
        }
        #endregion

        #region Public members

        /// <summary>
        /// Gets the extractor type for empty IP validation operations
        /// </summary>
        public RecordValueExtractorType ExtractorType => RecordValueExtractorType.EmptyIP;

        /// <summary>
        /// Validates that the provided value is not an empty or invalid IP address
        /// </summary>
        /// <param name="value">The value to be validated as an IP address</param>
        /// <returns>True if the value is a valid IP address string and not empty/invalid representation, false otherwise</returns>
        public bool IsValid(object value)
        {
            // Non-string values, such as an IPAddress object, are rejected outright.
            var stringVal = value as string;
            return stringVal != null && !stringVal.IsNullOrEmpty()
                && stringVal.Trim() != "0.0.0.0"
                && stringVal.Trim() != "::"
                && stringVal.Trim() != "0:0:0:0:0:0:0:0";
        }

        #endregion
    }
}
