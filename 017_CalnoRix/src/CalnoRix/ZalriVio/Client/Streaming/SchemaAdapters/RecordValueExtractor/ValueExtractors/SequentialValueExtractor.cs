using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors
{
    /// <summary>
    /// Applies a sequence of value extractors in order, passing the result of each extractor to the next.
    /// </summary>
    public class SequentialValueExtractor : IValueExtractor
    {
        #region Constrouctors

        /// <summary>
        /// The extractors run in the order the sequence gives them; each receives the previous
        /// one's output.
        /// </summary>
        public SequentialValueExtractor(IEnumerable<IValueExtractor> extractors)
        {
            if(extractors == null)
            {
                throw new ArgumentNullException(nameof(extractors));
            }
            // The sequence is copied, so later changes to the caller's collection do not alter
            // this pipeline. It is enumerated exactly once.
            _extractors = new List<IValueExtractor>(extractors);

            // An empty pipeline is rejected so that ExtractValue always applies at least one
            // extractor.
            if (_extractors.Count == 0)
            {
                throw new ArgumentException("At least one IValueExtractor must be provided.", nameof(extractors));
            }
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the extractor type identifier for the pipeline
        /// </summary>
        public ValueExtractorType ExtractorType => ValueExtractorType.Sequential;

        /// <summary>
        /// Runs the raw property value through all extractors in order
        /// </summary>
        /// <param name="propertyValue">The original value to extract</param>
        /// <returns>The final output of the pipeline</returns>
        public object ExtractValue(object propertyValue)
        {
            var result = propertyValue;
            foreach (var extractor in _extractors)
            {
                // Null stops the chain, so later extractors never receive null. For example,
                // PerfDataValueExtractor returning null for estimated data ends the pipeline with
                // null.
                if (result is null)
                {
                    break;
                }
                result = extractor.ExtractValue(result);
            }
            return result;
        }

        #endregion

        #region Fields

        private readonly IList<IValueExtractor> _extractors;

        #endregion
    }
}
