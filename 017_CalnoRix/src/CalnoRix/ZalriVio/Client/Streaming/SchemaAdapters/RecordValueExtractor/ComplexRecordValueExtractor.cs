/*
 * Wraps another record value extractor and lets its result through only when the record passes at
 * least one threshold filter. The inner extractor runs first and supplies every out value and the
 * reported extractor type. The filters are then asked in order, and the first one that reports a
 * crossing ends the call with true. If none does, the value is cleared and false is returned, so a
 * caller sees the same false as a failed extraction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
    /// <summary>
    /// Combining default and thresholds
    /// </summary>
    public class ComplexRecordValueExtractor : RecordValueExtractorBase
    {
        private readonly IEnumerable<IThresholdFilter> _thresholdFilters;
        private readonly IRecordValueExtractor _recordValueExtractor;

        public ComplexRecordValueExtractor(IRecordValueExtractor recordValueExtractor,
            IEnumerable<IThresholdFilter> thresholdFilters)
        {
            // Both dependencies are required, and a null for either throws at construction, so
            // TryExtractValue never has to check them.
            _thresholdFilters = thresholdFilters ?? throw new ArgumentNullException(nameof(thresholdFilters));

            _recordValueExtractor = recordValueExtractor ??
                                    throw new ArgumentNullException(nameof(recordValueExtractor));
        }

        static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public override RecordValueExtractorType ExtractorType => _recordValueExtractor.ExtractorType;

        public override bool TryExtractValue(RecordProperty recordProperty, object defaultValue, DateTime updateTime, IRecordEventArgs recordEventArgs, out CalcState calcState, out CalcLastDurationState calcLastDurationState, out object extractedValue, out float? extractedNumericValue)
        {
            if (_recordValueExtractor.TryExtractValue(recordProperty, defaultValue, updateTime, recordEventArgs, out calcState, out calcLastDurationState, out extractedValue, out extractedNumericValue))
            {

                // Filters see every property of the record by name, not only the one being
                // extracted, so a threshold on one column can admit or block another.
                var propName2Value = recordEventArgs.Record.Properties.ToDictionary(x => x.Key, x => x.Value.Value);
                foreach (var thresholdFilter in _thresholdFilters)
                {
                    if (thresholdFilter.IsCrossed(propName2Value))
                    {
                        Logger.Debug($"ComplexRecordValueExtractor: Thresholds filters passed. recordProperty={recordProperty}, ExtractorType={ExtractorType}, defaultValue={defaultValue}, updateTime={updateTime}");
                        return true;
                    }
                }

                // With an empty filter list this branch is always taken, so every value is
                // blocked.
                extractedValue = null;
                extractedNumericValue = null;
                Logger.Debug($"ComplexRecordValueExtractor: Thresholds filters blocked. recordProperty={recordProperty}, ExtractorType={ExtractorType}, defaultValue={defaultValue}, updateTime={updateTime}");
                return false;
            }
            else
            {
                // A failure of the inner extractor is logged as an error and passed on as false.
                Logger.Error($"ComplexRecordValueExtractor: TryExtractValue failed. recordProperty={recordProperty}, ExtractorType={ExtractorType}, defaultValue={defaultValue}, updateTime={updateTime}");
                extractedNumericValue = null;
                return false;
            }
        }
    }
}
