using System;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors
{
    /// <summary>
    /// Converts numeric values to floats and rounds them to a specified precision
    /// </summary>
    public class RoundedFloatValueExtractor : IValueExtractor
    {
        #region Public members

        /// <summary>
        /// Precision is the step that results snap to. For example, 0.5 rounds to halves and 1
        /// rounds to whole numbers.
        /// </summary>
        public RoundedFloatValueExtractor(float precision)
        {
            _precision = precision;
        }

        /// <summary>
        /// Gets the extractor type identifier for rounded float values
        /// </summary>
        public ValueExtractorType ExtractorType => ValueExtractorType.RoundedFloat;

        /// <summary>
        /// Converts the property value to a float and rounds it according to the precision.
        /// Returns null if the property value is null or not convertible.
        /// </summary>
        /// <param name="propertyValue">The record property value to extract</param>
        /// <returns>Rounded float value or null if conversion fails</returns>
        public object ExtractValue(object propertyValue)
        {
            // Null and non-IConvertible values give null rather than throwing, which also ends a
            // SequentialValueExtractor chain.
            if(propertyValue == null || !(propertyValue is IConvertible))
            {
                return null;
            }
            // Round to the nearest multiple of the precision.
            return (float)(Math.Round(Convert.ToSingle(propertyValue) / _precision) * _precision);
        }
    
        #endregion

        #region Fields

        /// <summary>
        /// Math.Round uses banker's rounding here, so exact midpoints go to the even multiple. With
        /// precision 0.5, 1.3 gives 2.6, which rounds to 3, giving 1.5. Likewise 1.25 gives 2.5,
        /// which rounds to 2, giving 1.0.
        /// </summary>
        private readonly float _precision;
    #endregion
    }
}
