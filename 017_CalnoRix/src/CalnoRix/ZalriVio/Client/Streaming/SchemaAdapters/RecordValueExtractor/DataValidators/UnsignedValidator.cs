using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators
{
    /// <summary>
    /// Validates that the provided value is an unsigned number (non-negative)
    /// </summary>
    public class UnsignedValidator : IDataValidator
    {
        #region Constructors

        /// <summary>
        /// Accepts boxed numeric values that are zero or greater.
        /// </summary>
        public UnsignedValidator()
        {
        }
        #endregion

        #region Public members

        /// <summary>
        /// Gets the extractor type for unsigned number validation operations
        /// </summary>
        public virtual RecordValueExtractorType ExtractorType => RecordValueExtractorType.UnsignedNumber;

        /// <summary>
        /// Validates that the provided value is a non-negative number
        /// </summary>
        /// <param name="value">The value to be validated</param>
        /// <returns>True if the value is a non-negative number, false otherwise (null or negative value)</returns>
        public virtual bool IsValid(object value)
        {
            // The boxed type must match exactly; no conversion is tried. For example, int 5 and
            // ulong 0 pass, while int -1, the string "5" and char values fail. Unsigned types
            // always pass their branch. A float or double NaN fails because every comparison with
            // NaN is false.
            if ((value is int intVal && intVal >= 0) ||
                (value is float floatVal && floatVal >= 0) ||
                (value is byte byteVal && byteVal >= 0) ||
                (value is short shortVal && shortVal >= 0) ||
                (value is ushort ushortVal && ushortVal >= 0) ||
                (value is sbyte sbyteVal && sbyteVal >= 0) ||
                (value is uint uintVal && uintVal >= 0) ||
                (value is long longVal && longVal >= 0) ||
                (value is ulong ulongVal && ulongVal >= 0) ||
                (value is double doubleVal && doubleVal >= 0) ||
                (value is decimal decimalVal && decimalVal >= 0))
            {
                return true;
            }
            // Null and every non-numeric type end here.
            return false;
        }

        #endregion
    }
}
