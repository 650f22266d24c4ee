/*
 * Declares building blacklist filters for an InputTableInfo from a BlackListInfoMap and value
 * extractors keyed by ValueExtractorType.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.AdapterBuilder
{
    public interface IBlackListFilterBuilder
    {
        /// <summary>
        /// The BlacklistFilter comes back through the out parameter, and the bool tells whether it
        /// was built.
        /// </summary>
        bool TryBuildFilters(InputTableInfo inputTable, BlackListInfoMap blackListMap, IDictionary<ValueExtractorType, IValueExtractor> valueExtractorsByExtractorType, out BlacklistFilter blacklistFilter);
        IThresholdFilter BuildThresholdFilter(InputTableInfo inputTable, BlackListInfoMap blackListMap,
            IDictionary<ValueExtractorType, IValueExtractor> valueExtractorsByExtractorType);
    }
}
