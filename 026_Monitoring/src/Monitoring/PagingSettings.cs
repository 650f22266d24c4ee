/*
 * Holds optional paging settings as nullable values, so each one can be left unset (null) and told
 * apart from an explicit zero or false. The properties only read and write their backing fields,
 * with no checks, defaults or links between them.
 */
namespace Monitoring
{
    internal class PagingSettings
    {
        private bool? _useODataPagination;

        private int? _maxRetries;

        private int? _minPageSize;

        private int? _dataLossThresholdPercentage;

        private int? _slipDelaySeconds;

        private int? _maxSlipCount;

        public bool? UseODataPagination
        {
            get { return _useODataPagination; }
            set { _useODataPagination = value; }
        }

        public int? MaxRetries
        {
            get { return _maxRetries; }
            set { _maxRetries = value; }
        }

        public int? MinPageSize
        {
            get { return _minPageSize; }
            set { _minPageSize = value; }
        }

        /// <summary>
        /// No range check is applied, so any int, including negative values or ones above 100, is
        /// accepted.
        /// </summary>
        public int? DataLossThresholdPercentage
        {
            get { return _dataLossThresholdPercentage; }
            set { _dataLossThresholdPercentage = value; }
        }

        public int? SlipDelaySeconds
        {
            get { return _slipDelaySeconds; }
            set { _slipDelaySeconds = value; }
        }

        public int? MaxSlipCount
        {
            get { return _maxSlipCount; }
            set { _maxSlipCount = value; }
        }
    }
}
