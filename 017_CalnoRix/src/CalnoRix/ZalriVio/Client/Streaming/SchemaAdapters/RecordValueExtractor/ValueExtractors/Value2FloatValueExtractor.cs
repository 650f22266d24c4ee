using System;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors
{
    /// <summary>
    /// Converts numeric property values to float using Convert.ToSingle.
    /// </summary>
    public class Value2FloatValueExtractor : IValueExtractor
    {
        #region Public members

        /// <summary>
        /// Converts the provided value to a float using System.Convert.ToSingle
        /// </summary>
        /// <param name="propertyValue">The raw numeric property value</param>
        /// <returns>The converted float value</returns>
        public object ExtractValue(object propertyValue) => Convert.ToSingle(propertyValue);

        /// <summary>
        /// Gets the float value extractor type identifier
        /// </summary>
        public ValueExtractorType ExtractorType => ValueExtractorType.Value2Float;

        #endregion
    }
}
